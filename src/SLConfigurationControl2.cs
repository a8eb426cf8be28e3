/*
 * Lets the user choose, for each syncing company, which employee pay groups to exclude, and sets
 * the timesheet and special-mapping options, writing every choice straight into the shared
 * SLConnectorSettings. SetupConfigControl2 first brings the settings' per-company dictionaries in
 * line with the companies now syncing, then reads the distinct pay group ids from each company's
 * database. After that it fills the factor combo and then the company combo, and each selection
 * fires a handler that rebuilds the checked list. The settingsUpTheScreen flag holds back those
 * handlers' side effects while setup runs. A check change is deferred through BeginInvoke; when
 * the checked set really differs, that company's lookback rows in GO_Extras are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using Syvetix;
using Syvetix.GSUtils;

namespace SL_GOConnector
{
    public partial class SLConfigurationControl2 : UserControl
    {
        /// <summary>
        /// Pay group ids read from each syncing company's database during setup, keyed by company.
        /// It backs the single factor put in cbLimitingFactor, so the values listed for a company
        /// come from here.
        /// </summary>
        Dictionary<SLTheirCompany, List<string>> payGroupLimitingValues = new Dictionary<SLTheirCompany, List<string>>();
        /// <summary>
        /// The values offered in the checked list, per company. The factor handler points it at the
        /// selected factor's own dictionary, so it stays empty until a factor is selected.
        /// </summary>
        Dictionary<SLTheirCompany, List<string>> currentLimitingValues = new Dictionary<SLTheirCompany, List<string>>();

        SLConnectorSettings settings;
        int currentLFIndex;
        public SLConfigurationControl2(SLConnectorSettings settings)
        {
            // Only stores the settings; nothing is shown until SetupConfigControl2 is called.
            InitializeComponent();
            this.settings = settings;
        }

        private void chkIncludeInactive_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// True only while SetupConfigControl2 runs. The factor handler then skips the company
        /// refresh, and check changes delete no lookback rows. It is reset in finally, so an
        /// exception can't leave it set.
        /// </summary>
        bool settingsUpTheScreen = false;
        /// <summary>
        /// Needs settings.CurrentlySyncingSLIDs to hold the companies to show. Any exception is
        /// logged and ends setup, so the screen may be left partly filled.
        /// </summary>
        public void SetupConfigControl2()
        {
            try
            {
                settingsUpTheScreen = true;

                #region Setup Limiting Values For Paygroups
                // Rebuilt on each call; without clearing, the Add for a company below would throw
                // on the duplicate key.
                this.payGroupLimitingValues.Clear();
                // clearing the dictionary and setting it equal to the correct companies

                Logger.WriteToLog("Initializing Limiting Values for newly found companies");

                // This is done first, because if we have some companies with multiple databases, we might remove a key
                // and perform operations on the company before it could be changed.

                foreach (SLTheirCompany company in settings.CurrentlySyncingSLIDs)
                {
                    // Gives each syncing company an empty entry in the saved factor, so later
                    // lookups by company find a key.
                    if (!settings.LimitingFactor.LimitingValues.ContainsKey(company))
                    {
                        settings.LimitingFactor.LimitingValues.Add(company, new List<string>());
                    }
                }

                // removing the key from the limiting factors for companies if they no longer exist
                Logger.WriteToLog("Finding companies to remove from the limiting values dict.");

                // Keys are gathered first and removed afterwards, since removing from a Dictionary
                // while enumerating its Keys throws InvalidOperationException.
                List<SLTheirCompany> companiesToBeRemoved = new List<SLTheirCompany>();
                foreach (var key in settings.LimitingFactor.LimitingValues.Keys)
                {
                    if (!settings.CurrentlySyncingSLIDs.Contains(key))
                    {
                        companiesToBeRemoved.Add(key);
                    }
                }

                Logger.WriteToLog("Removing companies from limiting values dict.");

                foreach (SLTheirCompany comp in companiesToBeRemoved)
                {
                    if (settings.LimitingFactor.LimitingValues.ContainsKey(comp))
                    {
                        settings.LimitingFactor.LimitingValues.Remove(comp);
                    }
                }

                cbIncludeTimeSheet.Checked = settings.IncludeTimesheetData;
                // With neither the direct-deposit-only nor the paystubs-only flag set, the
                // combined option is turned on.
                if (!settings.IncludeDirectDepositOnly && !settings.IncludePaystubsOnly)
                {
                    settings.IncludeDDandPaystubs = true;
                }

                Logger.WriteToLog("Cycling through syncing databases and gathering paygrpids");
                foreach (SLTheirCompany comp in settings.CurrentlySyncingSLIDs)
                {
                    // Each company gets its own connection, and ChangeDatabase moves it to
                    // comp.Database before querying.
                    using (SqlConnection con = new SqlConnection(settings.CompanyConnectionString(comp.Database)))
                    {
                        con.Open();
                        con.ChangeDatabase(comp.Database);
                        // A company listed twice in CurrentlySyncingSLIDs makes this Add throw,
                        // and the outer catch ends setup.
                        payGroupLimitingValues.Add(comp, new List<string>());
                        // getting the option values
                        SqlCommand getPaygrpIds = new SqlCommand(
                            "select distinct PayGrpId from PayGroup where CpnyId = @CpnyId or CpnyId = ''",
                            con
                        );
                        // Matches the company's own pay groups plus those with a blank CpnyId. A
                        // null CompanyId becomes empty, so only blank-CpnyId groups match.
                        getPaygrpIds.Parameters.AddWithValue("@CpnyId", comp.CompanyId ?? string.Empty);
                        using (GSSqlDataReader reader =
                            (GSSqlDataReader)getPaygrpIds.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (this.payGroupLimitingValues.ContainsKey(comp))
                                {
                                    Logger.WriteToLog(
                                        String.Format(
                                            "Adding Paygroup {0} for company {1}",
                                            reader.GetString(0), comp.Database
                                        )
                                    );

                                    // Trimmed, so the strings shown in the list and later saved as
                                    // checked are the same strings, without padding.
                                    payGroupLimitingValues[comp].Add(reader.GetString(0).Trim());
                                }
                            }
                        }
                    }
                }
                #endregion

                Logger.WriteToLog("Adding Limiting factors to the combo box");
                // The combo holds one factor, built on payGroupLimitingValues, so
                // LimitingFactorIndex() resolves to 0 whenever it is selected.
                cbLimitingFactor.Items.Clear();
                // the order in which we populate these controls is a delicate balance, if we populate the limiting values
                // checked the clb the wrong way it will index out of range with values that are not even in it.
                cbLimitingFactor.Items.Add(
                    new LimitingFactor("Employee Pay Group", "UserDefinedTwo", this.payGroupLimitingValues)
                );

                // Setting SelectedIndex fires the factor handler. During setup it only points
                // currentLimitingValues at the pay group values and copies name and column. If no
                // item equals the saved factor, nothing is selected and the checked list stays
                // empty.
                for (int i = 0; i < cbLimitingFactor.Items.Count; i++)
                {
                    if (((LimitingFactor)cbLimitingFactor.Items[i]).Equals(settings.LimitingFactor))
                    {
                        cbLimitingFactor.SelectedIndex = i;
                        break;
                    }
                }

                Logger.WriteToLog(
                    "Adding Limiting Values for the Limiting Factors for each syncing company.\r\n" +
                    "LimitingFactorsCount: " + settings.LimitingFactors.Count
                );
                foreach (SLTheirCompany comp in settings.CurrentlySyncingSLIDs)
                {
                    // A company with no saved factor list gets one pay group factor, so the index
                    // 0 used by the handlers finds an entry.
                    if (!settings.LimitingFactors.ContainsKey(comp))
                    {
                        settings.LimitingFactors.Add(comp, new List<LimitingFactor>());
                        this.settings.LimitingFactors[comp].Add(
                            new LimitingFactor(
                                "Employee Pay Group", "UserDefinedTwo", new Dictionary<SLTheirCompany, List<string>>()
                            )
                        );
                    }

                    for (int i = 0; i < this.settings.LimitingFactors[comp].Count; i++)
                    {
                        // Every factor in the company's list gets a values entry for that company.
                        // The handlers index LimitingValues[company] without checking for the key.
                        if (!this.settings.LimitingFactors[comp][i].LimitingValues.ContainsKey(comp))
                        {
                            this.settings.LimitingFactors[comp][i].LimitingValues.Add(comp, new List<string>());
                        }
                    }
                }

                Logger.WriteToLog("Adding their companies to the company combo list");
                cbTheirCompanies.Items.Clear();

                string s = "About to add Companies...\r\n";
                foreach (SLTheirCompany company in settings.CurrentlySyncingSLIDs)
                {
                    s += company.TheirCompanyID + "\r\n";
                }
                Logger.WriteToLog(s);
                // Adding the items selects none of them; the loop below chooses the selection.
                cbTheirCompanies.Items.AddRange(settings.CurrentlySyncingSLIDs.ToArray());

                // Restores the company last edited. Setting SelectedIndex fires the company
                // handler, which fills the checked list from the saved values.
                for (int i = 0; i < cbTheirCompanies.Items.Count; i++)
                {
                    if (((SLTheirCompany)cbTheirCompanies.Items[i]).Equals(
                        settings.LastLimitingFactorCompanyEdited)
                    )
                    {
                        cbTheirCompanies.SelectedIndex = i;
                        break;
                    }
                }
                Logger.WriteToLog("Company items added");
                // Falls back to the first company. With no syncing companies the combo stays empty
                // and so does the checked list.
                if (cbTheirCompanies.Items.Count > 0 && cbTheirCompanies.SelectedIndex == -1)
                {
                    cbTheirCompanies.SelectedIndex = 0;
                }
            }

            catch (Exception ex)
            {
                Logger.WriteToLog("Error Loading SLConfigControl2", ex);
            }

            finally
            {
                settingsUpTheScreen = false;
            }
        }

        /// <summary>
        /// Position of the selected factor, or 0 when none is selected. It indexes each company's
        /// factor list, so the factor at the same position there is the one read and written.
        /// </summary>
        int LimitingFactorIndex()
        {
            if (cbLimitingFactor.SelectedIndex < 0)
            {
                return 0;
            }
            return cbLimitingFactor.SelectedIndex;
        }

        private void btnSqlSupport_Click(object sender, EventArgs e)
        {
            try
            {
                // Throws ArgumentOutOfRangeException when no company is syncing; the catch logs
                // it.
                string database = this.settings.CurrentlySyncingSLIDs[0].Database;
                SqlRunner sr = new SqlRunner(settings.Server, database, settings.Username, settings.Password, settings.CompanyConnectionString(database));
                sr.Show();
            }

            catch (Exception exc)
            {
                Logger.WriteToLog("Error showing Sql Support Screen", exc);
            }
        }

        /// <summary>
        /// I've found it necessary to be able to call this when the user changes the Upload Direct Deposit stubs, upload
        /// paystubs is only, et cetera. It won't keep the checksums the same if we just have a different set of them
        /// showing up in one file and not the other, and so this is more a less a complete restart...but needed to keep
        /// the amounts going up.
        /// </summary>
        public void RefreshChecksumsWhenChangingUploadStubType(SLTheirCompany company)
        {
            try
            {
                // Deletes every GO_Extras row whose Name begins with "CheckLookbackDate " followed
                // by the company's TheirCompanyID. Errors are logged, not rethrown, so callers'
                // own catches never see them.
                using (SqlConnection con = new SqlConnection(settings.CompanyConnectionString(company.Database)))
                {
                    con.Open();
                    Logger.WriteToLog("Deleting LookBack date because the client wants to upload a new stub type or has changed filter settings...");

                    SqlCommand sqlpaycheck = new SqlCommand(
                        // purging the lookback dates so when the user switches we go back to the date where it matters
                        "DELETE FROM GO_Extras where Name like @NamePattern",
                        con
                    );
                    sqlpaycheck.Parameters.AddWithValue("@NamePattern", "CheckLookbackDate " + company.TheirCompanyID + "%");
                    // CommandTimeout is in seconds, so this allows 3,600,000 seconds.
                    sqlpaycheck.CommandTimeout = 3600000;
                    sqlpaycheck.CommandType = CommandType.Text;
                    sqlpaycheck.ExecuteNonQuery();
                    con.Close();
                    Logger.WriteToLog("Successfully truncated pay run checksums");
                }
            }

            catch (Exception exc)
            {
                Logger.WriteToLog("Error Truncating Payrun Checksum tables", exc);
            }
        }

        private void cbTheirCompanies_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is null when nothing is selected, and then the saved values are
                // left untouched.
                if (cbTheirCompanies.SelectedItem != null)
                {
                    SLTheirCompany company = (SLTheirCompany)cbTheirCompanies.SelectedItem;

                    Logger.WriteToLog(
                        String.Format("We have a company: {0}", company.TheirCompanyID)
                    );
                    if (company != null)
                    {
                        // Rebuilt from scratch. Each offered value is added checked only when it
                        // is in the selected factor's saved values for this company.
                        clbLimitingValues.Items.Clear();
                        // populating the screen is important because it must be done in a specific order.
                        if (this.currentLimitingValues.ContainsKey(company))
                        {
                            Logger.WriteToLog(
                                String.Format(
                                    "currentLimitingValuesCount: {0}, ContainsCompany?: {1}",
                                    this.currentLimitingValues[company].Count,
                                    this.currentLimitingValues.ContainsKey(company)
                                )
                            );

                            foreach (string limitingVal in
                                this.currentLimitingValues[company])
                            {
                                Logger.WriteToLog(
                                    String.Format(
                                        "Adding value {0} to company {1}\r\n LimitingFactorIndex(): {2}\r\n LimitingValuesCount: {3}",
                                        limitingVal, company.TheirCompanyID,
                                        LimitingFactorIndex(), settings.LimitingFactors[company][LimitingFactorIndex()].LimitingValues.Count
                                    )
                                );

                                clbLimitingValues.Items.Add(
                                    limitingVal,
                                    settings.LimitingFactors[
                                        company
                                    ][LimitingFactorIndex()].LimitingValues[
                                        company
                                    ].Contains(limitingVal)
                                );
                            }
                        }
                        // The checked items become the saved values, which drops saved values no
                        // longer offered. Example: saved {A, Z} and offered A, B; only A is
                        // checked, so the saved list becomes {A}. If the company has no offered
                        // values, the saved list becomes empty.
                        settings.LimitingFactors[
                            company
                        ][LimitingFactorIndex()].LimitingValues[
                            company
                        ] = clbLimitingValues.CheckedItems.OfType<string>().ToList();

                        // SetupConfigControl2 reselects this company the next time it runs.
                        settings.LastLimitingFactorCompanyEdited = company;
                    }
                }
            }

            catch (Exception exc)
            {
                Logger.WriteToLog("Error changing new company on advanced settings screen", exc);
            }
        }

        // this is the only thing that changes before we have to make a selection
        private void cbLimitingFactor_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (cbLimitingFactor.SelectedItem != null)
            {
                LimitingFactor limitingFactor = (LimitingFactor)cbLimitingFactor.SelectedItem;

                Logger.WriteToLog(
                    String.Format("LimitingFactor: {0}", limitingFactor.Name)
                );

                // Holds the same dictionary object as the factor, not a copy.
                this.currentLimitingValues = limitingFactor.LimitingValues;
                // Only the name and column are copied into the saved factor; its saved values stay
                // as they are.
                settings.LimitingFactor.Name = limitingFactor.Name;
                settings.LimitingFactor.ColumnName = limitingFactor.ColumnName;

                // During setup no company is selected yet, and indexing LimitingFactors with a
                // null company would throw. Setup fires the company handler itself once it selects
                // a company.
                if (!settingsUpTheScreen)
                {
                    for (int i = 0; i < settings.LimitingFactors.Count; i++)
                    {
                        if (
                            settings.LimitingFactors[(
                                SLTheirCompany)cbTheirCompanies.SelectedItem
                            ][i].ColumnName ==
                            limitingFactor.ColumnName
                        )
                        {
                            this.currentLFIndex = i;
                            break;
                        }
                    }

                    // this will also change the lastCompanyEdited
                    cbTheirCompanies_SelectedIndexChanged_1(sender, e);
                }
            }
        }

        // This method wipes out all previous checksums when we change any of the options below from a previously
        // ticked CheckListBox 
        private void clbLimitingValues_CheckedItemsChanged(object sender, EventArgs e)
        {
            // Runs from clbLimitingValues_ItemCheck once an item's check has changed.
            SLTheirCompany company = (SLTheirCompany)cbTheirCompanies.SelectedItem;
            // If the before and after are not equal, then the index has changed and we need to blow away the
            // previous paychecks they imported so that the cread will import full amounts.
            // We need this because we have 2 user defined groups, and the user might flip these, causing us
            // to again need to delete the lookback date.
            List<string> before =
                settings.LimitingFactors[company][LimitingFactorIndex()].LimitingValues[company];

            // Runs after ItemCheck has been handled through BeginInvoke, so CheckedItems already
            // shows the new state.
            List<string> after = clbLimitingValues.CheckedItems.OfType<string>().ToList();

            // Saved before comparing. This replaces the list object in settings, while before
            // still refers to the old one.
            settings.LimitingFactors[
                company
            ][LimitingFactorIndex()].LimitingValues[
                company
            ] = after;

            if (!settingsUpTheScreen)
            {
                bool anyDifferences = false;
                // Different counts mean a change. With equal counts, any earlier value missing
                // from after is a change. Example: before {A, B} and after {A, C}; both have 2
                // items, but B is missing, so the rows are deleted.
                if (before.Count != after.Count)
                {
                    anyDifferences = true;
                }

                if (!anyDifferences)
                {
                    foreach (string str in before)
                    {
                        if (!after.Contains(str))
                        {
                            anyDifferences = true;
                            break;
                        }
                    }
                }

                if (anyDifferences)
                {
                    try
                    {
                        // Deletes the lookback rows of the selected company only.
                        RefreshChecksumsWhenChangingUploadStubType(company);
                    }

                    catch (Exception exc)
                    {
                        Logger.WriteToLog("Error refreshing checksums", exc);
                    }
                }
            }
        }

        /// <summary>
        /// A click or the space bar can change a check without changing the selected index.
        /// ItemCheck comes before CheckedItems changes, so the handler above runs once it has.
        /// Before the page has its window only code sets checks, and BeginInvoke would throw.
        /// </summary>
        private void clbLimitingValues_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // e.NewValue is not read; the deferred handler reads CheckedItems instead.
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new EventHandler(clbLimitingValues_CheckedItemsChanged), sender, e);
            }
        }

        private void btnTruncateScreen_Click_1(object sender, EventArgs e)
        {
            try
            {
                // Gets every syncing company but only the first company's connection string. With
                // none syncing, the exception is logged.
                TruncateScreen screen = new TruncateScreen(
                    this.settings.CurrentlySyncingSLIDs,
                    this.settings.CompanyConnectionString(this.settings.CurrentlySyncingSLIDs[0].Database),
                    this.settings.Server
                );
                screen.Show();
            }

            catch (Exception exc)
            {
                Logger.WriteToLog("Error showing Truncate Support Screen", exc);
            }
        }

        /// <summary>
        /// Uses the first syncing company's database. With none syncing, the error is logged.
        /// </summary>
        private void btnSqlSupport_Click_1(object sender, EventArgs e)
        {
            try
            {
                string database = this.settings.CurrentlySyncingSLIDs[0].Database;
                SqlRunner sr = new SqlRunner(settings.Server, database, settings.Username, settings.Password, settings.CompanyConnectionString(database));
                sr.Show();
            }

            catch (Exception exc)
            {
                Logger.WriteToLog("Error showing Sql Support Screen", exc);
            }
        }

        private void cbIncludeTimeSheet_CheckedChanged_1(object sender, EventArgs e)
        {
            // Stored in settings at once, and also written to the selected company's database.
            // With no company selected, only the settings change.
            settings.IncludeTimesheetData = cbIncludeTimeSheet.Checked;
            SLTheirCompany curr = null;
            if (cbTheirCompanies.SelectedIndex > -1)
            {
                curr = (SLTheirCompany)cbTheirCompanies.SelectedItem;
            }

            if (curr != null)
            {
                using (SqlConnection cn = new SqlConnection(settings.CompanyConnectionString(curr.Database)))
                {
                    cn.Open();
                    // Delete, then insert, leaves one IncludeTimesheets row holding 1 or 0.
                    // Setting Checked during setup fires this only when the value changes.
                    string sql = "DELETE FROM GO_Extras where Name = 'IncludeTimesheets'";
                    SqlUtils.ExecuteNonQuery(sql, cn);
                    int isInclude = settings.IncludeTimesheetData ? 1 : 0;
                    sql = "INSERT into GO_Extras ([Name], [Value]) VALUES ('IncludeTimesheets', " + isInclude + ")";
                    SqlUtils.ExecuteNonQuery(sql, cn);
                }
            }
        }

        private void cbShowSpecialMapping_CheckedChanged(object sender, EventArgs e)
        {
            // Kept in settings only; nothing is written to a database.
            settings._showSpecialMapping = cbShowSpecialMapping.Checked;
        }
    }
}
