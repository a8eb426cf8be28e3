/*
 * Base for the UI tests. Test parallelization is turned off because every test shares the two
 * databases and Application.OpenForms. The constructor empties PayGroup, GO_Extras, gsSutaTotals
 * and gsSutaInfo in both company databases, and Dispose closes every open form. xUnit builds a new
 * instance for each test, so each test starts from empty tables and no leftover windows. Helpers
 * build settings from environment variables, insert and read rows with parameters, and host a
 * control on a shown form.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using SL_GOConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SL_GOConnector.Tests
{
    /// <summary>
    /// Two company databases on the SQL Server stand-in that tests/run.sh starts, emptied before
    /// each test; the pages under test are shown on forms that are closed after it.
    /// </summary>
    public abstract class StandInTest : IDisposable
    {
        /// <summary>
        /// Static instances shared by all tests, so list items and dictionary keys can be compared
        /// against these same objects.
        /// </summary>
        protected static readonly SLTheirCompany A = new SLTheirCompany { TheirCompanyID = "10", CompanyId = "CA", Database = "TESTA" };
        protected static readonly SLTheirCompany B = new SLTheirCompany { TheirCompanyID = "20", CompanyId = "CB", Database = "TESTB" };

        protected StandInTest()
        {
            foreach (SLTheirCompany company in new[] { A, B })
            {
                // One batch per database; the reader gets no rows, so Query returns an empty list.
                Query(company, "DELETE FROM PayGroup; DELETE FROM GO_Extras; DELETE FROM gsSutaTotals; DELETE FROM gsSutaInfo");
            }
        }

        public void Dispose()
        {
            // ToList copies the collection first, because closing a form removes it from OpenForms
            // and would break a live enumeration.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Close();
            }
        }

        /// <summary>
        /// Called with no companies, it only supplies connection details, as Query does; an unset
        /// variable leaves that setting null.
        /// </summary>
        protected static SLConnectorSettings Settings(params SLTheirCompany[] companies)
        {
            SLConnectorSettings settings = new SLConnectorSettings();
            settings.Server = Environment.GetEnvironmentVariable("SQLSERVER_ADDRESS");
            settings.Username = Environment.GetEnvironmentVariable("SQLSERVER_USER");
            settings.Password = Environment.GetEnvironmentVariable("SQLSERVER_PASSWORD");
            settings.CurrentlySyncingSLIDs.AddRange(companies);
            return settings;
        }

        /// <summary>
        /// Inserts each row, its values sent as parameters.
        /// </summary>
        protected static void Insert(SLTheirCompany company, string table, params object[][] rows)
        {
            foreach (object[] row in rows)
            {
                // No column list is given, so the values must follow the table's column order; for
                // example, a two-value row becomes VALUES (@p0, @p1).
                Query(company, "INSERT INTO " + table + " VALUES (" +
                    string.Join(", ", row.Select((value, i) => "@p" + i)) + ")", row);
            }
        }

        /// <summary>
        /// Runs the SQL on the company's database; returns each row's values joined by "|".
        /// </summary>
        protected static List<string> Query(SLTheirCompany company, string sql, params object[] values)
        {
            List<string> rows = new List<string>();
            // Only the connection string is needed from these company-less settings.
            using (SqlConnection con = new SqlConnection(Settings().CompanyConnectionString(company.Database)))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand(sql, con);
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // For example, a PayGroup row of HOURLY and CA becomes "HOURLY|CA"; a
                        // DBNull value turns into an empty segment.
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => reader[i])));
                    }
                }
            }
            return rows;
        }

        protected static object[] Row(params object[] values)
        {
            return values;
        }

        protected static T Show<T>(T page) where T : Control
        {
            Form form = new Form();
            // The form is sized to the page so the whole control fits in the client area.
            form.ClientSize = page.Size;
            form.Controls.Add(page);
            // Show is not modal, so the test keeps running while the form's handles are created
            // and its events can fire.
            form.Show();
            return page;
        }

        protected static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all descendants; Single throws on zero or several matches, and the cast
            // throws if the control is another type.
            return (T)root.Controls.Find(name, true).Single();
        }
    }
}
