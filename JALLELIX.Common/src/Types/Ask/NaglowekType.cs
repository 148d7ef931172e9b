namespace JALLELIX.Common.Types.Ask
{
    using System;

    /// <summary>
    /// ASK header; Producent holds the value matched against JALLELIX_ASK_Header.
    /// </summary>
    public class NaglowekType
    {
        #region Public Fields

        public long IdFirmy { get; set; }

        public string IdAsk { get; set; }

        public DateTime Data_Od { get; set; }

        public DateTime Data_Do { get; set; }

        public string Producent { get; set; }

        #endregion
    }
}
