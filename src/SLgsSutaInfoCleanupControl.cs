/*
 * Lists the active SUTA report entries of one company, read from gsSutaTotals, and lets the user
 * delete an entry from both gsSutaTotals and gsSutaInfo. By default the grid shows only entries
 * whose quarter, year and state are shared with another entry, which after the DISTINCT query
 * means they differ in SUTAID; "Show All" lists every entry. The connection string and current
 * company id are set by the constructor and by the company combo handler, then read by both the
 * loader and the delete handler. Every change of company, filter or data reloads the whole grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SL_GOConnector
{
    public partial class SLgsSutaInfoCleanupControl : UserControl
    {
        /// <summary>
        /// One distinct row from gsSutaTotals, tagged with the company id it was read for; the
        /// duplicate scan compares instances by reference.
        /// </summary>
        private class BadReport
        {
            public int Quarter { get; set; }
            public int Year { get; set; }
            public string StateName { get; set; }
            public string SutaID { get; set; }
            public string Company { get; set; }

            public BadReport()
            {

            }

            public BadReport(int quarter, int year, string statename, string sutaID, string company)
            {
                Quarter = quarter;
                Year = year;
                StateName = statename;
                SutaID = sutaID;
                Company = company;
            }
        }

        SLConnectorSettings settings;
        private string companyConnectionString;
        private List<SLTheirCompany> companies;

        public string currentCompany;

        /// <summary>
        /// Leaves settings, connection string and company unset, so any later load only logs and
        /// returns.
        /// </summary>
        public SLgsSutaInfoCleanupControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The company list must hold at least one entry, since index 0 is read unconditionally.
        /// </summary>
        public SLgsSutaInfoCleanupControl(SLConnectorSettings settings)
        {
            InitializeComponent();
            this.settings = settings;
            companies = settings.CurrentlySyncingSLIDs;
            companyNameLabel.Text = companies[0].ToString();
            if (companies.Count > 1)
            {
                foreach (SLTheirCompany company in companies)
                {
                    companyComboBox.Items.Add(company);
                }
                companyPanel.Visible = true;
                companyNameLabel.Visible = false;
                // Setting the index raises SelectedIndexChanged, which reads settings and loads
                // the grid; settings is assigned above so that handler works here.
                companyComboBox.SelectedIndex = 0;
            }
            companyConnectionString = settings.CompanyConnectionString(companies[0].Database);
            currentCompany = companies[0].TheirCompanyID;
            LoadMappingDGV(false);
        }

        private void removeGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the column header arrive with RowIndex -1.
            if (e.RowIndex < 0)
            {
                return;
            }
            DataGridView dgv = (DataGridView)sender;
            DataGridViewColumn dgvColumn = dgv.Columns[e.ColumnIndex];
            DataGridViewRow dgvRow = dgv.Rows[e.RowIndex];

            // The link column is recognised by its header text, so renaming that header disables
            // deletion.
            if (dgvColumn.HeaderText == "Remove")
            {
                var name = dgv.Rows[e.RowIndex].Cells[0].Value.ToString();

                using (SqlConnection conn = new SqlConnection(companyConnectionString))
                {
                    conn.Open();
                    SqlCommand comm = new SqlCommand();
                    comm.Connection = conn;
                    // A null cell becomes DBNull, and SQL equality with NULL is never true, so no
                    // row would match and nothing is deleted.
                    comm.Parameters.AddWithValue("@qtr", dgvRow.Cells[0].Value ?? DBNull.Value);
                    comm.Parameters.AddWithValue("@yr", dgvRow.Cells[1].Value ?? DBNull.Value);
                    comm.Parameters.AddWithValue("@state", dgvRow.Cells[2].Value ?? DBNull.Value);
                    comm.Parameters.AddWithValue("@sutaid", dgvRow.Cells[3].Value ?? DBNull.Value);
                    comm.Parameters.AddWithValue("@cpnyid", (object)currentCompany ?? DBNull.Value);

                    // Both deletes reuse the same parameters on one open connection; totals go
                    // first, then info, and the grid is reloaded with the current filter.
                    comm.CommandText = "DELETE FROM gsSutaTotals WHERE RPTQTR = @qtr AND RPTYR = @yr AND STATENAME = @state AND SUTAID = @sutaid AND CPNYID = @cpnyid";
                    comm.ExecuteNonQuery();
                    comm.CommandText = "DELETE FROM gsSutaInfo WHERE RPTQTR = @qtr AND RPTYR = @yr AND STATENAME = @state AND SUTAID = @sutaid AND CPNYID = @cpnyid";
                    comm.ExecuteNonQuery();
                    LoadMappingDGV(showallCB.Checked);
                }
            }
        }

        private void LoadMappingDGV(bool showall)
        {
            // Guards against a load before a company has been chosen.
            if (companyConnectionString == null)
            {
                Syvetix.GSUtils.Logger.WriteToLog("Tried to load the bad reports without a connection string");
                return;
            }

            // Clearing first means the grid shows nothing if the query below throws.
            removeGrid.Rows.Clear();
            List<BadReport> reports = new List<BadReport>();

            using (SqlConnection conn = new SqlConnection(companyConnectionString))
            {
                conn.Open();
                SqlCommand comm = new SqlCommand();
                comm.Connection = conn;

                // DISTINCT over four columns keeps rows that differ only in SUTAID, which is what
                // the duplicate scan looks for.
                comm.CommandText = "SELECT DISTINCT RPTQTR, RPTYR, STATENAME, SUTAID FROM gsSutaTotals WHERE CPNYID = @cpnyid AND ACTIVE = 1";
                comm.Parameters.AddWithValue("@cpnyid", (object)currentCompany ?? DBNull.Value);
                using (Syvetix.GSSqlDataReader reader = new Syvetix.GSSqlDataReader(comm.ExecuteReader()))
                {
                    while (reader.Read())
                    {
                        reports.Add(new BadReport(
                            reader.GetInt("RPTQTR"),
                            reader.GetInt("RPTYR"),
                            reader.GetString("STATENAME"),
                            reader.GetString("SUTAID"),
                            currentCompany
                        ));
                    }
                }
            }

            if (showall)
            {
                foreach (BadReport report in reports)
                {
                    removeGrid.Rows.Add(report.Quarter, report.Year, report.StateName, report.SutaID, "Remove");
                }
            }
            else
            {

                // Keeps every entry that matches at least one other entry on quarter, state, year
                // and company. Example: Q1 2020 TX with SUTAIDs A and B lists both rows, while Q2
                // 2020 TX with only A is hidden.
                List<BadReport> BadReports = new List<BadReport>();

                foreach (BadReport worstReport in reports)
                {
                    foreach (BadReport checkReport in reports)
                    {
                        // Company is always currentCompany here, so that test always passes; the
                        // reference check skips the entry itself.
                        if (worstReport != checkReport && // don't compare to self
                            worstReport.Quarter == checkReport.Quarter && //compare the qtrs
                            worstReport.StateName == checkReport.StateName && //compare the state
                            worstReport.Year == checkReport.Year && //compare the year
                            worstReport.Company == checkReport.Company     // compare the company
                            )
                        {
                            // Contains uses reference equality, so each entry is added once, in
                            // the order it is first found.
                            if (!BadReports.Contains(worstReport))
                                BadReports.Add(worstReport);

                            if (!BadReports.Contains(checkReport))
                                BadReports.Add(checkReport);
                        }
                    }
                }

                foreach (BadReport report in BadReports)
                {
                    removeGrid.Rows.Add(report.Quarter, report.Year, report.StateName, report.SutaID, "Remove");
                }
            }
        }

        /// <summary>
        /// Switching company changes both the database and the company id before reloading with the
        /// current filter.
        /// </summary>
        private void companyComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SLTheirCompany company = (SLTheirCompany)companyComboBox.SelectedItem;
            companyConnectionString = settings.CompanyConnectionString(company.Database);
            currentCompany = company.TheirCompanyID;
            LoadMappingDGV(showallCB.Checked);
        }

        /// <summary>
        /// Toggling only changes which entries are shown; the query is rerun each time.
        /// </summary>
        private void showallCB_CheckedChanged(object sender, EventArgs e)
        {
            LoadMappingDGV(showallCB.Checked);
        }
    }
}
