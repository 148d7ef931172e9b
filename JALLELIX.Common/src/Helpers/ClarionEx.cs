namespace JALLELIX.Common.Helpers
{
    using System;

    static class ClarionEx
    {
        /// <summary>
        /// Konwersja obiektu DateTime do format daty Clarion.
        /// </summary>
        /// <param name="date">Data do konwersji.</param>
        /// <returns>Liczba reprezentująca datę w formacie Clarion.</returns>
        public static long ConvertDateToClarion(DateTime date)
        {
            // Offset 36161 maps OLE dates to Clarion days; e.g. 1900-01-01 (OA 2) becomes 36163.
            return Convert.ToInt64(date.Date.ToOADate()) + 36161L;
        }

        /// <summary>
        /// Konwersja z daty Clarion do DateTime.
        /// </summary>
        /// <param name="clarionDate">Liczba w formacie Clarion.</param>
        /// <returns>Zaleicznie reprezentująca datę.</returns>
        public static DateTime ConvertClarionDate(long clarionDate)
        {
            // Inverse of ConvertDateToClarion; 0 gives a date before 1900.
            return DateTime.FromOADate(clarionDate - 36161L);
        }
    }
}
