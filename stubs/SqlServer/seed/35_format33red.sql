-- Format_3_3_RED: remarks of sales documents, and its documents in store MAG in May 2025: invoices, a correction,
-- a collective-invoice correction, and clients who pay VAT through another payer or pay no VAT.
-- Runs after 30_format33prod.sql, which adds the sale date, correction and VAT payer columns these rows fill.

ALTER TABLE WIDOK_DOKUMENTHANDLOWY ADD COLUMN Uwagi TEXT;

-- 352 pays through client 2; 351 pays no VAT.
INSERT INTO KONTRAHENT (ID_KONTRAHENTA, ID_FIRMY, NAZWA, NIP, ID_PLATNIKA, PLATNIK_VAT, NAZWA_PELNA, KOD_KRAJU, MIEJSCOWOSC, KOD_POCZTOWY, ULICA_LOKAL)
    VALUES (351, 1, 'Bar Zielińska', '', 351, 0, 'Bar Mleczny Ewa Zielińska', 'PL', 'Wieliczka', '32-020', 'Solna 4');
INSERT INTO KONTRAHENT (ID_KONTRAHENTA, ID_FIRMY, NAZWA, NIP, ID_PLATNIKA, PLATNIK_VAT, NAZWA_PELNA, KOD_KRAJU, MIEJSCOWOSC, KOD_POCZTOWY, ULICA_LOKAL)
    VALUES (352, 1, 'Nowak filia', '9490002222', 2, 1, 'Dom i Ogród Nowak filia Myślenice', 'PL', 'Myślenice', '32-400', 'Rynek 8');

-- 351 invoice (an Alfa, a Beta and another Alfa line), 352 invoice to 352, 353 correction of 351 (6 -> 5),
-- 354 collective-invoice correction of lines of 351 and of FV 1/03/2025, 355 invoice to a client who pays no VAT.
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        KorektaFakturaZbiorcza, DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego, IdPracownika, Uwagi)
    VALUES (351, 1, 1, 1, 'FV', 'FV 351/05/2025', '2025-05-06', 'PLN', 0, '2025-05-05', NULL, NULL, 301, 'Dostawa rano');
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        KorektaFakturaZbiorcza, DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego, IdPracownika, Uwagi)
    VALUES (352, 1, 1, 352, 'FV', 'FV 352/05/2025', '2025-05-12', 'PLN', 0, '2025-05-12', NULL, NULL, NULL, NULL);
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        KorektaFakturaZbiorcza, DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego, IdPracownika, Uwagi)
    VALUES (353, 1, 1, 1, 'FVk', 'FVK 351/05/2025', '2025-05-19', 'PLN', 0, '2025-05-19', 351, 351, 301, 'Zwrot 1 szt.');
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        KorektaFakturaZbiorcza, DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego, IdPracownika, Uwagi)
    VALUES (354, 1, 1, 1, 'FVk', 'FVK 352/05/2025', '2025-05-26', 'PLN', 1, '2025-05-26', NULL, NULL, NULL, 'Rabat posprzedażowy');
INSERT INTO WIDOK_DOKUMENTHANDLOWY (IdDokumentu, IdFirmy, IdMagazynu, IdKontrahenta, Sygnatura, NumerDokumentu, DataWystawienia, Waluta,
        KorektaFakturaZbiorcza, DataSprzedazy, IdDokumentuOryginalnego, IdDokumentuKorygowanego, IdPracownika, Uwagi)
    VALUES (355, 1, 1, 351, 'FV', 'FV 353/05/2025', '2025-05-28', 'PLN', 0, '2025-05-28', NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (351, 351, 1, 6, 20.00, 120.00, 27.60, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (352, 351, 3, 2, 9.00, 18.00, 4.14, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (353, 351, 2, 1, 85.00, 85.00, 19.55, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (354, 352, 2, 1, 89.99, 89.99, 20.70, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (355, 352, 1, 2, 20.00, 40.00, 9.20, NULL, NULL, NULL, NULL);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (356, 353, 1, 5, 20.00, 100.00, 23.00, 351, 6, 120.00, 27.60);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (357, 354, 2, 1, 80.00, 80.00, 18.40, 353, 1, 85.00, 19.55);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (358, 354, 1, 10, 19.50, 195.00, 44.85, 1, 10, 205.00, 47.15);
INSERT INTO POZYCJA_DOKUMENTU_MAGAZYNOWEGO (Id_Pozycji, Id_Dok_Handlowego, Id_Artykulu, Ilosc, Cena_Netto, Wartosc_Netto, Wartosc_Vat,
        Id_Pozycji_Oryginalnej, Ilosc_Bylo, Wartosc_Netto_Bylo, Wartosc_Vat_Bylo)
    VALUES (359, 355, 1, 1, 20.50, 20.50, 4.72, NULL, NULL, NULL, NULL);
