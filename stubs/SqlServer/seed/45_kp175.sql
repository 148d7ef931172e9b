-- KP_1_7_5_NonStop: the stores' own fields (stores as clients, KLT2), payment forms (SLO), warehouse documents
-- (RPS2) and its sales documents in store MAG in October 2025. Runs after 30_format33prod.sql, which adds the
-- sale date, correction and VAT payer columns these rows fill, and the trade index its RPS reads.

ALTER TABLE MAGAZYN ADD COLUMN POLE2 TEXT;
ALTER TABLE MAGAZYN ADD COLUMN POLE3 TEXT;
ALTER TABLE MAGAZYN ADD COLUMN POLE5 TEXT;
ALTER TABLE MAGAZYN ADD COLUMN POLE6 TEXT;
UPDATE MAGAZYN SET POLE2 = 'Hurtownia MAG', POLE3 = 'Składowa 1', POLE5 = '30-002', POLE6 = 'Kraków' WHERE ID_MAGAZYNU = 1;
UPDATE MAGAZYN SET POLE2 = 'Hurtownia MAG2', POLE3 = 'Magazynowa 2', POLE5 = '33-101', POLE6 = 'Tarnów' WHERE ID_MAGAZYNU = 2;

-- The article and category fields that CompetitionProductsFieldIdent may name (RPS, RPS2).
ALTER TABLE ARTYKUL ADD COLUMN POLE1 TEXT;
ALTER TABLE ARTYKUL ADD COLUMN POLE2 TEXT;
ALTER TABLE ARTYKUL ADD COLUMN POLE3 TEXT;
ALTER TABLE ARTYKUL ADD COLUMN POLE4 TEXT;
ALTER TABLE ARTYKUL ADD COLUMN POLE5 TEXT;
ALTER TABLE ARTYKUL ADD COLUMN POLE6 TEXT;
ALTER TABLE ARTYKUL ADD COLUMN POLE7 TEXT;
ALTER TABLE ARTYKUL ADD COLUMN POLE8 TEXT;
ALTER TABLE ARTYKUL ADD COLUMN POLE9 TEXT;
ALTER TABLE ARTYKUL ADD COLUMN POLE10 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE1 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE2 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE3 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE4 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE5 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE6 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE7 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE8 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE9 TEXT;
ALTER TABLE KATEGORIA ADD COLUMN POLE10 TEXT;

CREATE TABLE IF NOT EXISTS FORMA_PLATNOSCI (ID_FORMY_PLATNOSCI INTEGER PRIMARY KEY, NAZWA TEXT COLLATE NOCASE);
INSERT INTO FORMA_PLATNOSCI (ID_FORMY_PLATNOSCI, NAZWA) VALUES (451, 'gotówka');
INSERT INTO FORMA_PLATNOSCI (ID_FORMY_PLATNOSCI, NAZWA) VALUES (452, 'przelew');

-- Warehouse documents: MM moves goods to the target store; their lines are lines of POZYCJA_DOKUMENTU_MAGAZYNOWEGO.
CREATE TABLE IF NOT EXISTS WIDOK_DOKUMENTMAGAZYNOWY (IdDokumentu INTEGER PRIMARY KEY, IdFirmy INTEGER, IdMagazynu INTEGER,
    IdMagazynuDocelowego INTEGER, Sygnatura TEXT, NumerDokumentu TEXT, DataWystawienia DATETIME, DataSprzedazy DATETIME,
    NumerDokumentuKorygowanego TEXT);
ALTER TABLE POZYCJA_DOKUMENTU_MAGAZYNOWEGO ADD COLUMN Id_Dok_Magazynowego INTEGER;
INSERT INTO WIDOK_DOKUMENTMAGAZYNOWY (IdDokumentu, IdFirmy, IdMagazynu, IdMagazynuDocelowego, Sygnatura, NumerDokumentu, DataWystawienia,
        DataSprzedazy, NumerDokumentuKorygowanego)
    VALUES (451, 1, 1, 2, 'MM', 'MM 451/10/2025', '2025-10-20', '2025-10-20', NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Dok_Magazynowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto,
        Wartosc_Vat)
    VALUES (455, NULL, 451, 1, 4, 15.00, 60.00, 0);

-- 451 invoice (an Alfa and a Beta line), 452 receipt, 453 correction of 451 (10 -> 8).
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego)
    VALUES (451, 1, 1, 2, 'FV', 'FV 451/10/2025', '2025-10-06', 'PLN', '2025-10-05', NULL, NULL);
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego)
    VALUES (452, 1, 1, NULL, 'PR', 'PA 451/10/2025', '2025-10-08', 'PLN', '2025-10-08', NULL, NULL);
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego)
    VALUES (453, 1, 1, 2, 'FVk', 'FVK 451/10/2025', '2025-10-15', 'PLN', '2025-10-15', 451, 451);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (451, 451, 1, 10, 20.50, 205.00, 47.15, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (452, 451, 3, 2, 9.00, 18.00, 4.14, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (453, 452, 2, 1, 89.99, 89.99, 20.70, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (454, 453, 1, 8, 20.50, 164.00, 37.72, 451, 10, 205.00, 47.15);
