/*
 * Holds the SQL Server login, the synced companies and the employee filters keyed by company.
 * CompanyConnectionString joins that login to whichever database a caller names.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SL_GOConnector
{
    /// <summary>
    /// The connector's settings that the settings screens read and edit. The host loads and
    /// saves them.
    /// </summary>
    public class SLConnectorSettings
    {
        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public List<SLTheirCompany> CurrentlySyncingSLIDs { get; set; } = new List<SLTheirCompany>();

        public LimitingFactor LimitingFactor { get; set; } =
            new LimitingFactor("Employee Pay Group", "UserDefinedTwo", new Dictionary<SLTheirCompany, List<string>>());

        /// <summary>
        /// The keys are SLTheirCompany values, which compare by value. A company rebuilt with the
        /// same ID, company ID and database therefore finds the same filter list.
        /// </summary>
        public Dictionary<SLTheirCompany, List<LimitingFactor>> LimitingFactors { get; set; } =
            new Dictionary<SLTheirCompany, List<LimitingFactor>>();

        public SLTheirCompany LastLimitingFactorCompanyEdited { get; set; }

        public bool IncludeTimesheetData { get; set; }
        public bool IncludeDirectDepositOnly { get; set; }
        public bool IncludePaystubsOnly { get; set; }
        public bool IncludeDDandPaystubs { get; set; }

        public bool _showSpecialMapping;

        /// <summary>
        /// A SQL login connection string to the database on Server.
        /// </summary>
        public string CompanyConnectionString(string database)
        {
            // The builder quotes values where needed, so a password holding a semicolon stays one
            // value. No integrated security is set, so SQL authentication is used. Example: Server
            // srv, database App, user u and password p give Data Source=srv;Initial
            // Catalog=App;User ID=u;Password=p.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = this.Server;
            builder.InitialCatalog = database;
            builder.UserID = this.Username;
            builder.Password = this.Password;
            return builder.ConnectionString;
        }
    }
}
