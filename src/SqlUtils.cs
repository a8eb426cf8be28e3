using System.Data.SqlClient;

namespace Syvetix.GSUtils
{
    public static class SqlUtils
    {
        /// <summary>
        /// Runs the SQL on the open connection and returns the rows affected.
        /// </summary>
        public static int ExecuteNonQuery(string sql, SqlConnection cn)
        {
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
