/*
 * Forwards each call to the SqlDataReader it was built with, and looks up a column name with
 * GetOrdinal on every by-name read. Dispose disposes that reader, so the wrapper owns it.
 */
using System;
using System.Data.SqlClient;

namespace Syvetix
{
    /// <summary>
    /// Wraps a SqlDataReader so columns can be read by name.
    /// </summary>
    public class GSSqlDataReader : IDisposable
    {
        private readonly SqlDataReader reader;

        public GSSqlDataReader(SqlDataReader reader)
        {
            this.reader = reader;
        }

        public static explicit operator GSSqlDataReader(SqlDataReader reader)
        {
            return new GSSqlDataReader(reader);
        }

        public bool Read()
        {
            return this.reader.Read();
        }

        public string GetString(int ordinal)
        {
            return this.reader.GetString(ordinal);
        }

        public string GetString(string column)
        {
            return this.reader.GetString(this.reader.GetOrdinal(column));
        }

        /// <summary>
        /// GetInt32 does no conversion, so a bigint, decimal or NULL column throws instead of
        /// giving an int.
        /// </summary>
        public int GetInt(string column)
        {
            return this.reader.GetInt32(this.reader.GetOrdinal(column));
        }

        public void Dispose()
        {
            this.reader.Dispose();
        }
    }
}
