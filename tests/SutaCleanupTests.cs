/*
 * Checks the SUTA cleanup page, which lists gsSutaTotals keys and deletes a key from both SUTA
 * tables when the button in its row is clicked. The constructor seeds A with duplicate, inactive
 * and other-ID rows next to two real keys, and gives B two keys under one prefix. Tests read the
 * grid back through Listed, and fire the button click by calling DataGridView's protected handler
 * through reflection.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SL_GOConnector.Tests
{
    public class SutaCleanupTests : StandInTest
    {
        public SutaCleanupTests()
        {
            // The duplicate X1 rows should list once. X3, whose last value is 0, and X4, whose
            // fifth value is 20 rather than A's 10, never appear in either list.
            Insert(A, "gsSutaTotals",
                Row(1, 2026, "OH", "X1", "10", 1), Row(1, 2026, "OH", "X1", "10", 1), Row(1, 2026, "OH", "X2", "10", 1),
                Row(2, 2026, "OH", "X1", "10", 1), Row(1, 2026, "OH", "X3", "10", 0), Row(1, 2026, "OH", "X4", "20", 1));
            Insert(A, "gsSutaInfo", Row(1, 2026, "OH", "X1", "10"), Row(1, 2026, "OH", "X2", "10"));
            Insert(B, "gsSutaTotals", Row(3, 2025, "TX", "T1", "20", 1), Row(3, 2025, "TX", "T2", "20", 1));
        }

        static string[] Listed(Control page)
        {
            // Skips the blank new-row line and joins the first four cells, giving strings such as
            // "1|2026|OH|X1".
            return Find<DataGridView>(page, "removeGrid").Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow)
                .Select(row => string.Join("|", row.Cells.Cast<DataGridViewCell>().Take(4).Select(cell => cell.Value)))
                .ToArray();
        }

        [Fact]
        public void OpeningListsKeysSharingQuarterYearAndStateAndShowAllListsEveryActiveKey()
        {
            SLgsSutaInfoCleanupControl page = Show(new SLgsSutaInfoCleanupControl(Settings(A)));

            Assert.Equal("10 (TESTA)", Find<Label>(page, "companyNameLabel").Text);
            Assert.Equal(new[] { "1|2026|OH|X1", "1|2026|OH|X2" }, Listed(page).OrderBy(s => s));

            Find<CheckBox>(page, "showallCB").Checked = true;
            Assert.Equal(new[] { "1|2026|OH|X1", "1|2026|OH|X2", "2|2026|OH|X1" }, Listed(page).OrderBy(s => s));
        }

        [Fact]
        public void RemoveDeletesTheKeyFromBothTablesAndReloads()
        {
            SLgsSutaInfoCleanupControl page = Show(new SLgsSutaInfoCleanupControl(Settings(A)));
            DataGridView grid = Find<DataGridView>(page, "removeGrid");
            int row = Listed(page).ToList().IndexOf("1|2026|OH|X2");

            // OnCellContentClick is protected, so it is called by reflection; column 4 is the cell
            // just after the four key cells. Listed keeps the grid's order, so the index it gives
            // is the grid row.
            typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(4, row) });

            Assert.Empty(Query(A, "SELECT * FROM gsSutaTotals WHERE SUTAID = 'X2'"));
            Assert.Equal(new[] { "1|2026|OH|X1|10" }, Query(A, "SELECT * FROM gsSutaInfo"));
            // One of the six total rows was X2, which leaves five.
            Assert.Equal(5, Query(A, "SELECT * FROM gsSutaTotals").Count);
            // With X2 gone, X1 is the only key left under 1|2026|OH, so the default list is empty.
            Assert.Empty(Listed(page));
        }

        [Fact]
        public void WithTwoCompaniesTheComboSwitchesTheList()
        {
            SLgsSutaInfoCleanupControl page = Show(new SLgsSutaInfoCleanupControl(Settings(A, B)));
            // With two companies, the page shows the picker panel and hides the single-name label.
            Assert.True(Find<Panel>(page, "companyPanel").Visible);
            Assert.False(Find<Label>(page, "companyNameLabel").Visible);

            Find<ComboBox>(page, "companyComboBox").SelectedIndex = 1;

            Assert.Equal("20", page.currentCompany);
            // B's two keys share the 3|2025|TX prefix, so both are listed without ticking show
            // all.
            Assert.Equal(new[] { "3|2025|TX|T1", "3|2025|TX|T2" }, Listed(page).OrderBy(s => s));
        }
    }
}
