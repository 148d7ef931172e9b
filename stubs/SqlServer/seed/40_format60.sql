-- Format_6_0: the region of clients (CUS), the category a client belongs to (alias ka of its statement) and the
-- trade index of articles, which CompetitionProductsFieldIdent Indeks_handlowy names (also KP_1_7_5_NonStop's RPS).
-- Its sales documents are the shared ones of stores MAG (10_format40.sql) and MAG2 (30_format33prod.sql).

ALTER TABLE KONTRAHENT ADD COLUMN WOJEWODZTWO TEXT COLLATE NOCASE;
ALTER TABLE KONTRAHENT ADD COLUMN ID_KATEGORII INTEGER;
UPDATE KONTRAHENT SET WOJEWODZTWO = 'małopolskie' WHERE ID_KONTRAHENTA IN (1, 2);
ALTER TABLE ARTYKUL ADD COLUMN INDEKS_HANDLOWY TEXT COLLATE NOCASE;
UPDATE ARTYKUL SET INDEKS_HANDLOWY = 'H-3' WHERE ID_ARTYKULU = 3;
