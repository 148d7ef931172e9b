/*
 * Holds the shared flow for ASK import. DodajAsk stores the query, clears old messages, validates
 * it, fills in the company id from the database and hands the query to the version-specific
 * DodajAskSerwer. Validate and the writer both report through ValidationMessages, and the result
 * is simply whether that list is still empty. The query is kept in _ask between the steps, and
 * Validate and PoprawBledyAsk read it from there.
 */
using static JALLELIX.Common.JallelixConf;
using JALLELIX.Common.Types.Ask;
using System.Collections.Generic;
using JALLELIX.Orders.DAL;

namespace JALLELIX.Orders
{
    public abstract class AskServiceBase
    {
        public string ConnectionString { get; set; }
        /// <summary>
        /// Rebuilt on every DodajAsk call; after a failed write the subclass adds its rollback
        /// message here, and DodajAsk returns false.
        /// </summary>
        public List<ValidationError> ValidationMessages = new List<ValidationError>();

        /// <summary>
        /// Set at the start of each DodajAsk call and read by Validate and PoprawBledyAsk.
        /// </summary>
        private AskType _ask;
        /// <summary>
        /// Returns false when validation fails, or when the writer adds messages after a failed
        /// write that it logged and rolled back.
        /// </summary>
        public bool DodajAsk(AskType ask)
        {
            _ask = ask;
            ValidationMessages.Clear();
            Validate();
            if (ValidationMessages.Count > 0)
            {
                return false;
            }
            // Validate has already run, so the IdFirmy it checked is the one the caller supplied.
            // Here it is replaced with the id that PodajIdFirmy returns for
            // Configuration.CompanyName.
            PoprawBledyAsk();
            DodajAskSerwer(_ask);
            return ValidationMessages.Count == 0;
        }

        /// <summary>
        /// Looks up the company id by the configured company name and writes it into the header,
        /// which DodajAskSerwer then passes to JALLELIX_DodajAsk.
        /// </summary>
        private void PoprawBledyAsk()
        {
            var context = new DataContext(ConnectionString);
            var firmaStr = Configuration.CompanyName;
            _ask.Naglowek.IdFirmy = context.PodajIdFirmy(firmaStr);
        }

        protected abstract void DodajAskSerwer(AskType ask);

        /// <summary>
        /// Virtual, so a version can add its own checks. It collects every problem instead of
        /// stopping at the first one, so a single file can produce several messages.
        /// </summary>
        protected virtual void Validate()
        {
            var context = new DataContext(ConnectionString);
            var firmaStr = Configuration.CompanyName;
            // The company check compares ToString() of the id, so it rejects only an id whose text
            // form is empty.
            if (string.IsNullOrEmpty(_ask.Naglowek.IdFirmy.ToString())) ValidationMessages.Add(new ValidationError("Id_Firmy", "Nieprawidłowa firma w konfiguracji lub brak informacji o Id firmy"));
            if (string.IsNullOrEmpty(_ask.Naglowek.IdAsk)) ValidationMessages.Add(new ValidationError("ID_ASK", "Brak ID_ASK w pliku ASK"));
            // A date on or before 2000-01-01 is rejected: 2000-01-01 itself fails and 2000-01-02
            // passes. Data_Do below uses the same bound.
            if (string.IsNullOrEmpty(_ask.Naglowek.Data_Od.ToString()) || _ask.Naglowek.Data_Od <= System.DateTime.Parse("2000-01-01")) ValidationMessages.Add(new ValidationError("DATA_OD", "Brak lub nieprawidłowa data OD w pliku ASK"));
            if (string.IsNullOrEmpty(_ask.Naglowek.Data_Do.ToString()) || _ask.Naglowek.Data_Do <= System.DateTime.Parse("2000-01-01")) ValidationMessages.Add(new ValidationError("DATA_DO", "Brak lub nieprawidłowa data DO w pliku ASK"));
            foreach (var pozycjaAsk in _ask.Pozycje)
            {
                // Each item's Id_Ask is overwritten with the header's IdAsk, so the item check
                // below fails only when the header IdAsk is empty. A file with an empty IdAsk and
                // three items therefore gets four ID_ASK messages.
                pozycjaAsk.Id_Ask = _ask.Naglowek.IdAsk;
                if (string.IsNullOrEmpty(pozycjaAsk.Id_Ask)) ValidationMessages.Add(new ValidationError("ID_ASK", "Brak pola ID_ASK w pozycji dla zapytania ASK"));
                if (string.IsNullOrEmpty(pozycjaAsk.SymbolMagazynu)) ValidationMessages.Add(new ValidationError("ID_MAG", "Brak id magazynu w pozycji dla zapytania: " + pozycjaAsk.Id_Ask));
                if (string.IsNullOrEmpty(pozycjaAsk.Id_Aso)) ValidationMessages.Add(new ValidationError("ID_ASO", "Brak pola ID_ASO w pozycji o id magazynu: " + pozycjaAsk.SymbolMagazynu + " dla zapytania: " + pozycjaAsk.Id_Ask));
                if (string.IsNullOrEmpty(pozycjaAsk.Zrodlo_Cel)) ValidationMessages.Add(new ValidationError("ZRODLO_CEL", "Brak pola ZRODLO_CEL w pozycji o id artykułu: " + pozycjaAsk.Id_Aso + " dla zapytania: " + pozycjaAsk.Id_Ask));
                if (string.IsNullOrEmpty(pozycjaAsk.Nazwa)) ValidationMessages.Add(new ValidationError("NAZWA", "Brak pola NAZWA w pozycji o id artykułu: " + pozycjaAsk.Id_Aso + " dla zapytania: " + pozycjaAsk.Id_Ask));
            }
        }
    }
}
