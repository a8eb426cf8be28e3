using System.Collections.Generic;

namespace SL_GOConnector
{
    /// <summary>
    /// A field employees can be excluded by, with the excluded values per company. Factors are
    /// equal when they name the same field, whatever values they hold.
    /// </summary>
    public class LimitingFactor
    {
        public LimitingFactor(string name, string columnName, Dictionary<SLTheirCompany, List<string>> limitingValues)
        {
            this.Name = name;
            this.ColumnName = columnName;
            this.LimitingValues = limitingValues;
        }

        public string Name { get; set; }
        public string ColumnName { get; set; }
        public Dictionary<SLTheirCompany, List<string>> LimitingValues { get; private set; }

        public override bool Equals(object obj)
        {
            LimitingFactor other = obj as LimitingFactor;
            return other != null && this.Name == other.Name && this.ColumnName == other.ColumnName;
        }

        public override int GetHashCode()
        {
            return (this.Name ?? string.Empty).GetHashCode() ^ (this.ColumnName ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
