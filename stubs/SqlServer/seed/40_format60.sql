-- Format_6_0: the region of clients (CUS) and the category a client belongs to (alias ka of its statement).
-- Its sales documents are the shared ones of stores MAG (10_format40.sql) and MAG2 (30_format33prod.sql).

ALTER TABLE KONTRAHENT ADD COLUMN WOJEWODZTWO TEXT COLLATE NOCASE;
ALTER TABLE KONTRAHENT ADD COLUMN ID_KATEGORII INTEGER;
UPDATE KONTRAHENT SET WOJEWODZTWO = 'małopolskie' WHERE ID_KONTRAHENTA IN (1, 2);
