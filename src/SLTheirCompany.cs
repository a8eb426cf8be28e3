namespace SL_GOConnector
{
    /// <summary>
    /// A company being synced: its ID on their side, its SL company ID and its SL database.
    /// Two instances with the same values are equal, so settings restored elsewhere still match.
    /// </summary>
    public class SLTheirCompany
    {
        public string TheirCompanyID { get; set; }
        public string CompanyId { get; set; }
        public string Database { get; set; }

        public override bool Equals(object obj)
        {
            SLTheirCompany other = obj as SLTheirCompany;
            return other != null && this.TheirCompanyID == other.TheirCompanyID &&
                this.CompanyId == other.CompanyId && this.Database == other.Database;
        }

        public override int GetHashCode()
        {
            return (this.TheirCompanyID ?? string.Empty).GetHashCode() ^ (this.Database ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return this.TheirCompanyID + " (" + this.Database + ")";
        }
    }
}
