/*
 * Lists the given companies. On each click it opens the caller's connection, switches to the
 * picked company's database and deletes the GO_Extras rows whose Name starts with that company's
 * lookback prefix. The count or the error goes to the label and the log.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using Syvetix.GSUtils;

namespace SL_GOConnector
{
    /// <summary>
    /// The "Truncate Support" window: deletes the picked company's lookback rows in GO_Extras, so
    /// the next sync reads its pay runs again.
    /// </summary>
    public partial class TruncateScreen : Form
    {
        private string connectionString;

        public TruncateScreen(List<SLTheirCompany> companies, string connectionString, string server)
        {
            InitializeComponent();
            this.connectionString = connectionString;
            this.Text = "Truncate Support - " + server;
            cbCompanies.Items.AddRange(companies.ToArray());
            // Setting index 0 throws when the list is empty, so callers must pass at least one
            // company. It also means SelectedItem is already set when the click handler casts it.
            cbCompanies.SelectedIndex = 0;
        }

        private void btnTruncate_Click(object sender, EventArgs e)
        {
            try
            {
                SLTheirCompany company = (SLTheirCompany)cbCompanies.SelectedItem;
                using (SqlConnection con = new SqlConnection(this.connectionString))
                {
                    con.Open();
                    // The lookback rows live in the company's own database.
                    con.ChangeDatabase(company.Database);
                    SqlCommand cmd = new SqlCommand("DELETE FROM GO_Extras WHERE Name LIKE @NamePattern", con);
                    // The ID goes in as a parameter, not into the SQL text. The trailing % makes
                    // it a prefix match, so TheirCompanyID A1 gives the pattern CheckLookbackDate
                    // A1%.
                    cmd.Parameters.AddWithValue("@NamePattern", "CheckLookbackDate " + company.TheirCompanyID + "%");
                    int rows = cmd.ExecuteNonQuery();
                    lblResult.Text = rows + " lookback row(s) deleted for " + company;
                    Logger.WriteToLog(lblResult.Text);
                }
            }

            catch (Exception exc)
            {
                lblResult.Text = exc.Message;
                Logger.WriteToLog("Error truncating lookback rows", exc);
            }
        }
    }
}
