-- The tables the settings screens read and write in each company database, with only the
-- columns they use. Plain DDL that both SQL Server and SQLite accept.
CREATE TABLE PayGroup (PayGrpId char(6) NOT NULL, CpnyId char(10) NOT NULL);
CREATE TABLE GO_Extras (Name varchar(100) NOT NULL, Value varchar(255));
CREATE TABLE gsSutaTotals (RPTQTR int, RPTYR int, STATENAME varchar(30), SUTAID varchar(30), CPNYID varchar(10), ACTIVE int);
CREATE TABLE gsSutaInfo (RPTQTR int, RPTYR int, STATENAME varchar(30), SUTAID varchar(30), CPNYID varchar(10));
