/*
 * Drives the limiting-factor settings page on its own form against two company databases, and
 * checks what the page writes to the settings object and to each company's PayGroup and GO_Extras
 * tables. The constructor seeds pay groups for both companies, two lookback rows in A and a stored
 * OFFICE exclusion for B, then shows the page. Most tests call SetupConfigControl2 before touching
 * controls, which they reach by name through Find. Handlers fire from property setters and
 * PerformClick, so assertions can follow directly; the SQL and truncate screens are picked up from
 * Application.OpenForms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Syvetix.GSUtils;
using Xunit;

namespace SL_GOConnector.Tests
{
    public class SettingsPageTests : StandInTest
    {
        /// <summary>
        /// Lists A and B as the syncing companies; tests read this object back to see what the page
        /// stored. Field initializers run before the base constructor empties the tables, which
        /// does no harm because Settings only reads environment variables.
        /// </summary>
        SLConnectorSettings settings = Settings(A, B);
        SLConfigurationControl2 page;

        public SettingsPageTests()
        {
            // The second value is the company ID. For A, the test expects OTHER to be left out
            // because it belongs to CB, TEMP to appear without its trailing spaces, and the
            // blank-company ALL to be listed.
            Insert(A, "PayGroup", Row("HOURLY", "CA"), Row("TEMP  ", "CA"), Row("ALL", ""), Row("OTHER", "CB"));
            Insert(B, "PayGroup", Row("UNION", "CB"), Row("OFFICE", "CB"), Row("ALL", ""));
            // Each lookback row name carries a TheirCompanyID, 10 for A and 20 for B, so a change
            // made while A is picked should remove only the first row.
            Insert(A, "GO_Extras", Row("CheckLookbackDate 10 2026-11", "x"), Row("CheckLookbackDate 20 2026-11", "x"));
            // The outer key and the dictionary key are both B, matching the
            // LimitingFactors[company][0].LimitingValues[company] shape that later asserts read.
            settings.LimitingFactors[B] = new List<LimitingFactor>
            {
                new LimitingFactor("Employee Pay Group", "UserDefinedTwo", new Dictionary<SLTheirCompany, List<string>> { { B, new List<string> { "OFFICE" } } })
            };
            page = Show(new SLConfigurationControl2(settings));
        }

        ComboBox Companies
        {
            get { return Find<ComboBox>(page, "cbTheirCompanies"); }
        }

        CheckedListBox PayGroups
        {
            get { return Find<CheckedListBox>(page, "clbLimitingValues"); }
        }

        /// <summary>
        /// Selects the pay group, then sets its box as the space bar does, and lets the page run.
        /// </summary>
        void Tick(string payGroup, bool ticked)
        {
            // The pay group must be listed: IndexOf gives -1 for a missing name, and
            // SetItemChecked then throws ArgumentOutOfRangeException.
            int index = PayGroups.Items.IndexOf(payGroup);
            PayGroups.SelectedIndex = index;
            PayGroups.SetItemChecked(index, ticked);
            // Pumps pending window messages, so anything the page queued from the check change has
            // run before the caller asserts.
            Application.DoEvents();
        }

        [Fact]
        public void LoadingListsTheCompanysAndBlankCompanyPayGroupsTrimmedAndRestoresTheLastEditedCompany()
        {
            // This is a separate instance carrying B's field values, so matching it to B in the
            // list relies on value equality, not reference identity.
            settings.LastLimitingFactorCompanyEdited = new SLTheirCompany { TheirCompanyID = "20", CompanyId = "CB", Database = "TESTB" };
            settings.IncludeTimesheetData = true;

            page.SetupConfigControl2();

            Assert.Equal("Employee Pay Group", Find<ComboBox>(page, "cbLimitingFactor").Text);
            Assert.Equal(new[] { A, B }, Companies.Items.Cast<SLTheirCompany>());
            Assert.Equal(B, Companies.SelectedItem);
            // OrderBy makes the check independent of the order the page lists the items in.
            Assert.Equal(new[] { "ALL", "OFFICE", "UNION" }, PayGroups.Items.Cast<string>().OrderBy(s => s));
            Assert.Equal(new[] { "OFFICE" }, PayGroups.CheckedItems.Cast<string>());
            Assert.True(Find<CheckBox>(page, "cbIncludeTimeSheet").Checked);

            // Switching to A gives A's own trimmed and blank-company groups, and selecting alone
            // leaves both lookback rows in place.
            Companies.SelectedItem = A;
            Assert.Equal(new[] { "ALL", "HOURLY", "TEMP" }, PayGroups.Items.Cast<string>().OrderBy(s => s));
            Assert.Equal(2, Query(A, "SELECT Name FROM GO_Extras").Count);
        }

        [Fact]
        public void PickingACompanyListsItsPayGroupsWithItsStoredExclusionsTicked()
        {
            page.SetupConfigControl2();
            Assert.Equal(A, Companies.SelectedItem);

            // Index 1 is B, so the list changes to B's groups and B becomes the last edited
            // company.
            Companies.SelectedIndex = 1;

            Assert.Equal(new[] { "ALL", "OFFICE", "UNION" }, PayGroups.Items.Cast<string>().OrderBy(s => s));
            Assert.Equal(new[] { "OFFICE" }, PayGroups.CheckedItems.Cast<string>());
            Assert.Equal(B, settings.LastLimitingFactorCompanyEdited);
        }

        [Fact]
        public void TickingAPayGroupStoresTheExclusionAndDeletesThatCompanysLookbackRows()
        {
            page.SetupConfigControl2();

            Tick("HOURLY", true);

            Assert.Equal(new[] { "HOURLY" }, settings.LimitingFactors[A][0].LimitingValues[A]);
            // Only the row carrying A's ID 10 is deleted; the row with 20 stays.
            Assert.Equal(new[] { "CheckLookbackDate 20 2026-11" }, Query(A, "SELECT Name FROM GO_Extras"));
        }

        [Fact]
        public void AfterAReloadThatFailsATickStillDeletesTheLookbackRows()
        {
            page.SetupConfigControl2();
            // Adds A a second time to the syncing list before the reload; the tick that follows
            // must still delete A's row 10.
            settings.CurrentlySyncingSLIDs.Add(A);
            page.SetupConfigControl2();

            Tick("HOURLY", true);

            Assert.Equal(new[] { "CheckLookbackDate 20 2026-11" }, Query(A, "SELECT Name FROM GO_Extras"));
        }

        [Fact]
        public void LookbackRowsGoOnlyWhenTheTickedSetChanges()
        {
            page.SetupConfigControl2();
            Companies.SelectedIndex = 1;
            Insert(B, "GO_Extras", Row("CheckLookbackDate 20 2026-11", "x"));

            // ALL is already unticked, so the ticked set is still {OFFICE} and B's lookback row
            // must remain.
            Tick("ALL", false);
            Assert.Single(Query(B, "SELECT Name FROM GO_Extras"));

            // OFFICE is unticked directly, with no selection or message pump, so the set moves
            // from {OFFICE} to {UNION} only once UNION is ticked, and B's row goes.
            PayGroups.SetItemChecked(PayGroups.Items.IndexOf("OFFICE"), false);
            Tick("UNION", true);
            Assert.Equal(new[] { "UNION" }, settings.LimitingFactors[B][0].LimitingValues[B]);
            Assert.Empty(Query(B, "SELECT Name FROM GO_Extras"));
        }

        [Fact]
        public void TimesheetBoxLeavesOneIncludeTimesheetsRowInTheSelectedCompany()
        {
            page.SetupConfigControl2();
            CheckBox timesheets = Find<CheckBox>(page, "cbIncludeTimeSheet");

            timesheets.Checked = true;
            Assert.True(settings.IncludeTimesheetData);
            // Checking writes a row with value 1 to the selected company, A.
            Assert.Equal(new[] { "1" }, Query(A, "SELECT Value FROM GO_Extras WHERE Name = 'IncludeTimesheets'"));

            timesheets.Checked = false;
            Assert.False(settings.IncludeTimesheetData);
            // Unchecking leaves a single IncludeTimesheets row, now 0, and B's database gets
            // nothing.
            Assert.Equal(new[] { "0" }, Query(A, "SELECT Value FROM GO_Extras WHERE Name = 'IncludeTimesheets'"));
            Assert.Empty(Query(B, "SELECT Value FROM GO_Extras"));
        }

        [Fact]
        public void SpecialMappingBoxSetsTheSetting()
        {
            // The page is never set up here, so this handler works on a page fresh from its
            // constructor.
            Find<CheckBox>(page, "cbShowSpecialMapping").Checked = true;

            Assert.True(settings._showSpecialMapping);
        }

        /// <summary>
        /// Single throws unless exactly one SqlRunner is open; Dispose closes the forms after each
        /// test, so runners from earlier tests don't count.
        /// </summary>
        SqlRunner OpenSqlSupport(string sql)
        {
            Find<Button>(page, "btnSqlSupport").PerformClick();
            SqlRunner runner = Application.OpenForms.OfType<SqlRunner>().Single();
            Find<TextBox>(runner, "txtSql").Text = sql;
            Find<Button>(runner, "btnRun").PerformClick();
            return runner;
        }

        [Fact]
        public void SqlSupportRunsTypedSqlOnTheFirstCompanysDatabase()
        {
            // A holds two CA rows, HOURLY and TEMP, and the runner's title names the first
            // company's database, TESTA.
            SqlRunner runner = OpenSqlSupport("SELECT PayGrpId FROM PayGroup WHERE CpnyId = 'CA'");

            Assert.Contains("TESTA", runner.Text);
            Assert.Equal(2, Find<DataGridView>(runner, "dgvResults").Rows.Count);
            Assert.Equal("2 row(s) returned", Find<Label>(runner, "lblResult").Text);
        }

        [Fact]
        public void SqlSupportShowsRowsAffectedAndErrorsWithoutThrowing()
        {
            // Removes A's blank-company ALL row, so one row is affected.
            SqlRunner runner = OpenSqlSupport("DELETE FROM PayGroup WHERE CpnyId = ''");
            Assert.Equal("1 row(s) affected", Find<Label>(runner, "lblResult").Text);

            Find<TextBox>(runner, "txtSql").Text = "SELEC 1";
            Find<Button>(runner, "btnRun").PerformClick();
            // The bad SQL's error text goes to the label; the click itself doesn't throw.
            Assert.Contains("syntax error", Find<Label>(runner, "lblResult").Text);
        }

        [Fact]
        public void TruncateSupportDeletesThePickedCompanysLookbackRows()
        {
            // B gets rows for both IDs; truncating B should delete only its own ID 20 row and
            // leave A's two rows alone.
            Insert(B, "GO_Extras", Row("CheckLookbackDate 20 2026-11", "x"), Row("CheckLookbackDate 10 2026-11", "x"));
            Find<Button>(page, "btnTruncateScreen").PerformClick();
            TruncateScreen screen = Application.OpenForms.OfType<TruncateScreen>().Single();

            Find<ComboBox>(screen, "cbCompanies").SelectedItem = B;
            Find<Button>(screen, "btnTruncate").PerformClick();

            Assert.Equal(new[] { "CheckLookbackDate 10 2026-11" }, Query(B, "SELECT Name FROM GO_Extras"));
            Assert.Equal(2, Query(A, "SELECT Name FROM GO_Extras").Count);
            Assert.StartsWith("1 lookback row(s) deleted", Find<Label>(screen, "lblResult").Text);
        }

        [Fact]
        public void ErrorsTheLoadCatchesAreLogged()
        {
            // A bad password makes the page's connection fail; the load catches the failure and
            // writes it to Logger.LogFile.
            settings.Password = "wrong";

            page.SetupConfigControl2();

            string log = File.ReadAllText(Logger.LogFile);
            Assert.Contains("Error Loading SLConfigControl2", log);
            Assert.Contains("Login failed for user 'sa'", log);
        }
    }
}
