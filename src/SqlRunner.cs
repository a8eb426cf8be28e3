/*
 * Runs the typed text as one command on the caller's connection string; server and database only
 * label the window. Each click opens a new connection and reports the rows returned or affected.
 * Any failure goes to the label and the log instead of leaving the click handler.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Syvetix.GSUtils;

namespace SL_GOConnector
{
    /// <summary>
    /// The "Sql Support" window: runs the typed SQL against one company database and shows the
    /// rows that come back, the rows affected or the error.
    /// </summary>
    public partial class SqlRunner : Form
    {
        private string connectionString;

        public SqlRunner(string server, string database, string username, string password, string connectionString)
        {
            InitializeComponent();
            this.connectionString = connectionString;
            this.Text = "Sql Support - " + server + " / " + database;
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(this.connectionString))
                {
                    con.Open();
                    SqlCommand cmd = new SqlCommand(txtSql.Text, con);
                    DataTable table = new DataTable();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // A statement with no result set, such as an UPDATE, has no fields.
                        // Skipping Load leaves the table without columns, and that selects the
                        // rows-affected message.
                        if (reader.FieldCount > 0)
                        {
                            table.Load(reader);
                        }
                        // RecordsAffected is only reliable once the reader is closed. Example: an
                        // UPDATE of 3 rows shows 3 row(s) affected, while a SELECT that returns
                        // nothing still has columns and shows 0 row(s) returned.
                        reader.Close();
                        dgvResults.DataSource = table;
                        lblResult.Text = table.Columns.Count > 0
                            ? table.Rows.Count + " row(s) returned"
                            : reader.RecordsAffected + " row(s) affected";
                    }
                }
            }

            catch (Exception exc)
            {
                lblResult.Text = exc.Message;
                Logger.WriteToLog("Error running Sql Support query", exc);
            }
        }
    }
}
