using System;
using System.Drawing;
using System.Windows.Forms;

namespace SL_GOConnector.Example
{
    /// <summary>
    /// Does the settings wizard's part for its two pages: builds the settings from the command
    /// line and shows both pages on one window.
    /// Usage: SettingsExample server user password (theirCompanyID companyId database)...
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            SLConnectorSettings settings = new SLConnectorSettings();
            settings.Server = args[0];
            settings.Username = args[1];
            settings.Password = args[2];
            for (int i = 3; i + 2 < args.Length; i += 3)
            {
                settings.CurrentlySyncingSLIDs.Add(
                    new SLTheirCompany { TheirCompanyID = args[i], CompanyId = args[i + 1], Database = args[i + 2] }
                );
            }

            Application.EnableVisualStyles();
            SLConfigurationControl2 filterPage = new SLConfigurationControl2(settings);
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            tabs.TabPages.Add(new TabPage("Advanced filter settings"));
            tabs.TabPages[0].Controls.Add(filterPage);
            tabs.TabPages.Add(new TabPage("SUTA cleanup"));
            tabs.TabPages[1].Controls.Add(new SLgsSutaInfoCleanupControl(settings));
            filterPage.SetupConfigControl2();

            Form window = new Form();
            window.Text = "SL_GOConnector settings";
            window.ClientSize = new Size(700, 390);
            window.Controls.Add(tabs);
            Application.Run(window);
        }
    }
}
