-- Demo data for the example: companies 1001 (SL company CO10, database DEMO10) and 1002 (CO20,
-- DEMO20). Run inside a data folder whose DEMO10.db and DEMO20.db hold sql/schema.sql.
ATTACH 'DEMO10.db' AS c10;
ATTACH 'DEMO20.db' AS c20;
INSERT INTO c10.PayGroup VALUES ('HOURLY', 'CO10'), ('SALARY', 'CO10'), ('TEMP  ', 'CO10'), ('ALL', '');
INSERT INTO c20.PayGroup VALUES ('UNION', 'CO20'), ('OFFICE', 'CO20'), ('ALL', ''), ('OTHER', 'CO99');
INSERT INTO c10.GO_Extras VALUES ('CheckLookbackDate 1001 2026-11', '2026-11-30');
INSERT INTO c20.GO_Extras VALUES ('CheckLookbackDate 1002 2026-11', '2026-11-30');
INSERT INTO c10.gsSutaTotals VALUES (1, 2026, 'OH', 'OH-111', '1001', 1), (1, 2026, 'OH', 'OH-222', '1001', 1), (2, 2026, 'OH', 'OH-111', '1001', 1);
INSERT INTO c10.gsSutaInfo VALUES (1, 2026, 'OH', 'OH-111', '1001'), (1, 2026, 'OH', 'OH-222', '1001'), (2, 2026, 'OH', 'OH-111', '1001');
INSERT INTO c20.gsSutaTotals VALUES (3, 2026, 'TX', 'TX-100', '1002', 1), (3, 2026, 'TX', 'TX-200', '1002', 1), (4, 2026, 'TX', 'TX-100', '1002', 1);
INSERT INTO c20.gsSutaInfo VALUES (3, 2026, 'TX', 'TX-100', '1002'), (3, 2026, 'TX', 'TX-200', '1002'), (4, 2026, 'TX', 'TX-100', '1002');
