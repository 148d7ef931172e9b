-- Format_3_3_FENBELIX_Prod: VAT payer flag of clients, trade index of articles, sale date, corrections and employee
-- of sales documents, packaging. Its documents sit in store MAG2 (June 2025), so runs on store MAG do not see them.

ALTER TABLE KONTRAHENT ADD COLUMN PLATNIK_VAT INTEGER DEFAULT 1;
INSERT INTO KONTRAHENT (ID_KONTRAHENTA, ID_FIRMY, NAZWA, NIP, ID_PLATNIKA, PLATNIK_VAT, NAZWA_PELNA, KOD_KRAJU, MIEJSCOWOSC, KOD_POCZTOWY, ULICA_LOKAL)
    VALUES (301, 1, 'Jan Prywatny', '', 301, 0, 'Jan Prywatny', 'PL', 'Bochnia', '32-700', 'Polna 1');

-- Trade index: only the Beta brush has one, so it is the competition product by that field.
ALTER TABLE ARTYKUL ADD COLUMN INDEKS_HANDLOWY TEXT COLLATE NOCASE;
UPDATE ARTYKUL SET INDEKS_HANDLOWY = 'H-100' WHERE ID_ARTYKULU = 3;

-- Returnable packaging of company 2, so no company 1 article list shows it; sold on the documents below.
INSERT INTO ARTYKUL (ID_ARTYKULU, ID_FIRMY, ID_MAGAZYNU, INDEKS_KATALOGOWY, NAZWA, PRODUCENT, KOD_KRESKOWY, ID_JEDNOSTKI, VAT_SPRZEDAZY,
        CENA_NETTO, CENA_ZAKUPU, STAN, RODZAJ)
    VALUES (301, 2, NULL, 'A-OPK', 'Skrzynka zwrotna', 'Alfa', '', 1, '23', 5.00, 4.00, 0, 'Opakowanie');

CREATE TABLE PRACOWNIK (ID_PRACOWNIKA INTEGER PRIMARY KEY, KOD TEXT COLLATE NOCASE, IMIE TEXT, NAZWISKO TEXT);
INSERT INTO PRACOWNIK VALUES (301, 'PH7', 'Anna', 'Nowak');

ALTER TABLE WIDOK_DOKUMENTHANDLOWY ADD COLUMN DataSprzedazy DATETIME;
ALTER TABLE WIDOK_DOKUMENTHANDLOWY ADD COLUMN IdDokumentuOryginalnego INTEGER;
ALTER TABLE WIDOK_DOKUMENTHANDLOWY ADD COLUMN IdDokumentuKorygowanego INTEGER;
ALTER TABLE WIDOK_DOKUMENTHANDLOWY ADD COLUMN IdPracownika INTEGER;
ALTER TABLE POZYCJA_DOKUMENTU_MAGAZYNOWEGO ADD COLUMN Wartosc_Vat DECIMAL(18,2);
ALTER TABLE POZYCJA_DOKUMENTU_MAGAZYNOWEGO ADD COLUMN Id_Pozycji_Oryginalnej INTEGER;
ALTER TABLE POZYCJA_DOKUMENTU_MAGAZYNOWEGO ADD COLUMN Ilosc_Bylo DECIMAL(18,4);
ALTER TABLE POZYCJA_DOKUMENTU_MAGAZYNOWEGO ADD COLUMN Wartosc_Netto_Bylo DECIMAL(18,2);
ALTER TABLE POZYCJA_DOKUMENTU_MAGAZYNOWEGO ADD COLUMN Wartosc_Vat_Bylo DECIMAL(18,2);

-- 301 invoice with a packaging line and a Beta line, 302 receipt, 303 correction of 301 (4 -> 3), 304 invoice to a
-- client who pays no VAT.
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego, IdPracownika)
    VALUES (301, 1, 2, 2, 'FV', 'FV 301/06/2025', '2025-06-03', 'PLN', '2025-06-02', NULL, NULL, 301);
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego, IdPracownika)
    VALUES (302, 1, 2, NULL, 'PR', 'PA 301/06/2025', '2025-06-10', 'PLN', '2025-06-10', NULL, NULL, NULL);
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego, IdPracownika)
    VALUES (303, 1, 2, 2, 'FVk', 'FVK 301/06/2025', '2025-06-16', 'PLN', '2025-06-16', 301, 301, 301);
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego, IdPracownika)
    VALUES (304, 1, 2, 301, 'FV', 'FV 302/06/2025', '2025-06-20', 'PLN', '2025-06-20', NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (301, 301, 1, 4, 20.00, 80.00, 18.40, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (302, 301, 301, 2, 5.00, 10.00, 2.30, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (303, 301, 3, 1, 9.00, 9.00, 2.07, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (304, 302, 2, 1, 89.99, 89.99, 20.70, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (305, 303, 1, 3, 20.00, 60.00, 13.80, 301, 4, 80.00, 18.40);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (306, 304, 2, 1, 89.99, 89.99, 20.70, NULL, NULL, NULL, NULL);
