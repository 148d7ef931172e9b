/*
 * Adds an order in three phases: validate, normalize the header, then hand off to the
 * version-specific DodajZamowienieSerwer. Success means ValidationMessages is still empty
 * afterwards. The factory reads the database version once and maps it to a service class, falling
 * back to "default". The mobile factory does the same with a fixed version. ConnectionString must
 * be set before DodajZamowienie runs, because both Validate and the server step use it, and the
 * factory sets it.
 */
using System;
using System.Collections.Generic;

namespace JALLELIX.Orders
{
    public class ValidationError
    {
        public string ErrorMessage { get; private set; }

        public string PropertyName { get; private set; }

        /// <summary>
        /// Leaves PropertyName null, for errors that are not tied to a single field.
        /// </summary>
        public ValidationError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public ValidationError(string propertyName, string errorMessage)
        {
            this.ErrorMessage = errorMessage;
            this.PropertyName = propertyName;
        }
    }
    public abstract partial class ZamowienieServiceBase
    {
        /// <summary>
        /// Shared by Validate and the subclass's server step. It is cleared at the start of each
        /// DodajZamowienie, so messages never carry over from a previous order.
        /// </summary>
        public List<ValidationError> ValidationMessages = new List<ValidationError>();

        public string ConnectionString { get; set; }

        /// <summary>
        /// Holds the order from the latest DodajZamowienie call. Validate and PoprawBledyZamowienia
        /// read it, so they must run only after it is set.
        /// </summary>
        JALLELIX.Common.Types.Orders.ZamowienieType _zamowienie;

        protected abstract void DodajZamowienieSerwer(JALLELIX.Common.Types.Orders.ZamowienieType zamowienie);

        /// <summary>
        /// Returns false either when validation added messages, in which case nothing is written,
        /// or when the server step added them.
        /// </summary>
        public bool DodajZamowienie(JALLELIX.Common.Types.Orders.ZamowienieType zamowienie)
        {
            _zamowienie = zamowienie;
            ValidationMessages.Clear();

            // Validate is virtual, so any message a subclass adds also stops the write.
            Validate();

            if (ValidationMessages.Count > 0)
                return false;

            // Runs only for orders that passed validation.
            PoprawBledyZamowienia();


            // The server step returns no status and signals failure only through
            // ValidationMessages, which is why the count is checked a second time.
            DodajZamowienieSerwer(_zamowienie);

            //refresh validation error list in case of any serverside validation issues
            if (ValidationMessages.Count > 0)
                return false;

            return true;
        }

        private void PoprawBledyZamowienia()
        {
            // A null Uwagi becomes "" so that the confirm call never receives null for it.
            _zamowienie.Naglowek.Uwagi = _zamowienie.Naglowek.Uwagi ?? "";

        }

        protected virtual void Validate()
        {
            // A single DataContext serves every per-item lookup below.
            var context = new JALLELIX.Orders.DAL.DataContext(ConnectionString);
            // Runs first, so its messages come before the header checks in the list.
            ValidateNumerIArtykuly();

            //1 - firma obecna
            if (_zamowienie.Naglowek.IdFirmy == 0)
                ValidationMessages.Add(new ValidationError("", "Brak informacji o Id firmy"));

            //2- kontrahent obecny
            if (_zamowienie.Naglowek.IdKontrahenta == 0)
                ValidationMessages.Add(new ValidationError("ID_KLT", "Brak Id kontrahenta"));

            //2 - kontrahent wybrany
            if (_zamowienie.Naglowek.IdKontrahenta == 0)
                ValidationMessages.Add(new ValidationError("ID_KLT", "Brak Id kontrahenta"));

            // wszystkie artykuły muszą istnieć i mieć jednostki oraz ilość
            foreach (var pozycja in _zamowienie.Pozycje)
            {
                if (!context.SprawdzCzyIstniejeArtykul(pozycja.IdArtykulu))
                    ValidationMessages.Add(new ValidationError("ID_ASO", "Brak w bazie danych artykułu " + pozycja.NazwaArtykulu + " id:" + pozycja.IdArtykulu.ToString()));

                // An item absent from the database can get two identical messages, one from the
                // check above and one from this one.
                if (!context.SprawdzCzyArtykulDlaMagazynu(pozycja.IdArtykulu, _zamowienie.Naglowek.IdMagazynu))
                    ValidationMessages.Add(new ValidationError("ID_ASO", "Brak w bazie danych artykułu " + pozycja.NazwaArtykulu + " id:" + pozycja.IdArtykulu.ToString()));

                // The unit passes if it is defined for the article or exists on its own. An error
                // is added only when both lookups fail.
                if (!context.SprawdzCzyIstniejeJednostkaDlaArt(pozycja.IdArtykulu, pozycja.Jednostka) &&
                    !context.SprawdzCzyIstniejeJednostka(pozycja.Jednostka))
                {
                    var validation = string.Format("Brak jednostki {0} dla artykulu od id {1}", pozycja.Jednostka, pozycja.IdArtykulu);
                    ValidationMessages.Add(new ValidationError("ID_JED", validation));
                }

                // Only exactly zero is rejected here, so a negative quantity passes this check.
                if (pozycja.Ilosc == 0)
                    ValidationMessages.Add(new ValidationError("ILOSC", "Brak ilości artykułu dla zamówienia - artykuł o id " + pozycja.IdArtykulu.ToString()));
            }
        }
    }

    public class ZamowienieServiceFabryka
    {
        string _connectionString;
        string _wersjaBazy;
        /// <summary>
        /// Looks up the version by exact string match, and several versions share one class. For
        /// example, "7.60.4" gives ZamowieniaService76xx, while an unlisted "7.60.5" falls to
        /// "default" and gives ZamowieniaService85xx.
        /// </summary>
        Dictionary<string, Type> services = new Dictionary<string, Type>
            {
                { "7.40.6", typeof(ZamowieniaService74xx) },
                { "7.40.8", typeof(ZamowieniaService74xx) },
                { "7.50.0", typeof(ZamowieniaService75xx) },
                { "7.50.2", typeof(ZamowieniaService75xx) },
                { "7.50.4", typeof(ZamowieniaService75xx) },
                { "7.60.0", typeof(ZamowieniaService76xx) },
                { "7.60.2", typeof(ZamowieniaService76xx) },
                { "7.60.4", typeof(ZamowieniaService76xx) },
                { "7.60.6", typeof(ZamowieniaService76xx) },
                { "7.60.8", typeof(ZamowieniaService76xx) },
                { "7.70.0", typeof(ZamowieniaService77xx) },
                { "7.71.0", typeof(ZamowieniaService77xx) },
                { "7.71.2", typeof(ZamowieniaService77xx) },
                { "7.71.4", typeof(ZamowieniaService77xx) },
                { "7.71.6", typeof(ZamowieniaService77xx) },
                { "7.71.8", typeof(ZamowieniaService77xx) },
                { "7.72.0", typeof(ZamowieniaService77xx) },
                { "7.80.0", typeof(ZamowieniaService78xx) },
                { "7.90.0", typeof(ZamowieniaService79xx) },
                { "7.90.2", typeof(ZamowieniaService79xx) },
                { "8.50.0", typeof(ZamowieniaService85xx) },
                { "default", typeof(ZamowieniaService85xx) }
            };

        public ZamowienieServiceFabryka(string connectionString)
        {
            _connectionString = connectionString;
            var db = new DAL.DataContext(connectionString);
            // The version is read once here, and the factory keeps it for its whole lifetime.
            _wersjaBazy = db.WersjaBazy();
        }

        public ZamowienieServiceBase Create()
        {
            Type type;
            if (services.ContainsKey(_wersjaBazy))
            {
                type = services[_wersjaBazy];
            }
            else
            {
                type = services["default"];
            }

            // Each mapped type needs a public parameterless constructor and must derive from
            // ZamowienieServiceBase for this cast to succeed.
            var instance = (ZamowienieServiceBase)Activator.CreateInstance(type);
            // Set before the instance is returned, so a later DodajZamowienie call has it.
            instance.ConnectionString = _connectionString;

            return instance;
        }
    }

    public class ZamowienieServiceFabrykaMobile
    {
        string _connectionStringMobile;
        string _wersjaBazyMobile;
        Dictionary<string, Type> services = new Dictionary<string, Type>
            {

                { "7.80.4", typeof(ZamowieniaServiceMobile78xx) },

                { "default", typeof(ZamowieniaServiceMobile78xx) }
            };

        public ZamowienieServiceFabrykaMobile(string connectionStringMobile)
        {
            _connectionStringMobile = connectionStringMobile;
            var db = new DAL.DataContext(connectionStringMobile);
            // The version is fixed rather than read, so Create always finds "7.80.4" and returns
            // ZamowieniaServiceMobile78xx.
            _wersjaBazyMobile = "7.80.4";
        }

        public ZamowienieServiceBaseMobile Create()
        {
            Type type;
            if (services.ContainsKey(_wersjaBazyMobile))
            {
                type = services[_wersjaBazyMobile];
            }
            else
            {
                type = services["default"];
            }

            var instance = (ZamowienieServiceBaseMobile)Activator.CreateInstance(type);
            // The mobile base class uses ConnectionStringMobile instead of ConnectionString.
            instance.ConnectionStringMobile = _connectionStringMobile;

            return instance;
        }

    }
}
