/*
 * Decides which store symbols exports use and turns that choice into SQL predicate text.
 * StoreSymbolResolver maps a row's store symbol to the symbol written out, and in both of its
 * methods a set StoreSymbolAlternative takes precedence. WarehouseSelectionResolver reads the
 * selected symbols, lists the symbols to export, and builds or rewrites a WHERE-clause prefix
 * ending in " and ". When UseUnifiedWarehouseSelection is off, it falls back to StoreSymbol and
 * AllStoreExport. Every value is read from JallelixConf.Configuration at each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using JALLELIX.Common.Types;

namespace JALLELIX.Common.Helpers
{
    public static class StoreSymbolResolver
    {
        /// <summary>
        /// Returns the alternative symbol when one is set, otherwise StoreSymbol, which may be
        /// blank.
        /// </summary>
        public static string ResolveConfiguredStoreSymbol()
        {
            if (!String.IsNullOrWhiteSpace(JallelixConf.Configuration.StoreSymbolAlternative))
            {
                return JallelixConf.Configuration.StoreSymbolAlternative;
            }

            return JallelixConf.Configuration.StoreSymbol;
        }

        /// <summary>
        /// Precedence: a set alternative wins, trimmed. In unified mode the trimmed row symbol
        /// wins, with StoreSymbol for a blank row. Without AllStoreExport a set StoreSymbol wins
        /// over the row, and with AllStoreExport the row symbol wins. Example with unified mode
        /// off, AllStoreExport off and StoreSymbol M1: row M2 gives M1.
        /// </summary>
        public static string ResolveExportStoreSymbol(string storeSymbolFromRow)
        {
            if (!String.IsNullOrWhiteSpace(JallelixConf.Configuration.StoreSymbolAlternative))
            {
                return JallelixConf.Configuration.StoreSymbolAlternative.Trim();
            }

            if (JallelixConf.Configuration.UseUnifiedWarehouseSelection)
            {
                return String.IsNullOrWhiteSpace(storeSymbolFromRow)
                    ? JallelixConf.Configuration.StoreSymbol
                    : storeSymbolFromRow.Trim();
            }

            if (!JallelixConf.Configuration.AllStoreExport)
            {
                return !String.IsNullOrWhiteSpace(JallelixConf.Configuration.StoreSymbol)
                    ? JallelixConf.Configuration.StoreSymbol
                    : storeSymbolFromRow;
            }

            return String.IsNullOrWhiteSpace(storeSymbolFromRow)
                ? JallelixConf.Configuration.StoreSymbol
                : storeSymbolFromRow.Trim();
        }
    }

    public static class WarehouseSelectionResolver
    {
        public static IList<string> GetSelectedStoreSymbols()
        {
            // Blank entries are dropped, and duplicates that differ only in case keep their first
            // trimmed spelling, so " m1" and "M1" give just m1.
            var selected = (JallelixConf.Configuration.SelectedStoreSymbols ?? new List<string>())
                .Where(symbol => !String.IsNullOrWhiteSpace(symbol))
                .Select(symbol => symbol.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            // With nothing selected, StoreSymbol alone is used; if it is blank too, the list is
            // empty.
            if (selected.Count == 0 && !String.IsNullOrWhiteSpace(JallelixConf.Configuration.StoreSymbol))
            {
                selected.Add(JallelixConf.Configuration.StoreSymbol.Trim());
            }

            return selected;
        }

        /// <summary>
        /// Outside unified mode the result is the single configured symbol. In scope All the
        /// observed symbols are used when there are any, otherwise the selection. Each candidate
        /// goes through ResolveExportStoreSymbol, so a set alternative collapses the list to one
        /// symbol. Example: observed M1, m1 and M2 with no alternative give M1 and M2.
        /// </summary>
        public static IList<string> GetExportStoreSymbols(IEnumerable<string> observedStoreSymbols)
        {
            if (!JallelixConf.Configuration.UseUnifiedWarehouseSelection)
            {
                return new List<string> { StoreSymbolResolver.ResolveConfiguredStoreSymbol() };
            }

            var observed = observedStoreSymbols ?? Enumerable.Empty<string>();
            var candidates = JallelixConf.Configuration.WarehouseScope == WarehouseSelectionScope.All
                ? (observed.Any() ? observed : GetSelectedStoreSymbols())
                : GetSelectedStoreSymbols();

            var resolved = candidates
                .Where(symbol => !String.IsNullOrWhiteSpace(symbol))
                .Select(StoreSymbolResolver.ResolveExportStoreSymbol)
                .Where(symbol => !String.IsNullOrWhiteSpace(symbol))
                .Select(symbol => symbol.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            // When every candidate resolves to blank, the code falls back to resolving
            // StoreSymbol, which may itself be blank.
            if (resolved.Count == 0)
            {
                resolved.Add(StoreSymbolResolver.ResolveExportStoreSymbol(JallelixConf.Configuration.StoreSymbol));
            }

            return resolved;
        }

        /// <summary>
        /// Returns a predicate ending in " and " to put in front of a WHERE clause, or empty text
        /// when all stores are exported. The column name is inserted as given, and only the symbol
        /// values are quote-escaped. Example: column mag with selection A and O'B gives mag in
        /// ('A','O''B') and .
        /// </summary>
        public static string BuildStoreSqlPrefix(string storeSymbolColumn)
        {
            if (String.IsNullOrWhiteSpace(storeSymbolColumn))
            {
                throw new ArgumentException("Nazwa kolumny symbolu magazynu jest wymagana.", "storeSymbolColumn");
            }

            if (!JallelixConf.Configuration.UseUnifiedWarehouseSelection)
            {
                return JallelixConf.Configuration.AllStoreExport
                    ? String.Empty
                    : BuildSingleStorePrefix(storeSymbolColumn, JallelixConf.Configuration.StoreSymbol);
            }

            if (JallelixConf.Configuration.WarehouseScope == WarehouseSelectionScope.All)
            {
                return String.Empty;
            }

            var symbols = GetSelectedStoreSymbols();
            // Zero or one symbol gives an equality test; with zero symbols the column is compared
            // with empty text.
            if (symbols.Count <= 1)
            {
                return BuildSingleStorePrefix(storeSymbolColumn, symbols.FirstOrDefault());
            }

            string values = String.Join(",", symbols.Select(symbol => "'" + EscapeSqlLiteral(symbol) + "'"));
            return String.Format("{0} in ({1}) and ", storeSymbolColumn, values);
        }

        /// <summary>
        /// In unified mode, removes one leading store equality on the same column, including values
        /// with doubled quotes, and then prepends the current prefix. Example: mag='M1' and d&gt;1
        /// with selection M1 and M2 becomes mag in ('M1','M2') and d&gt;1. Outside unified mode the
        /// clause comes back unchanged.
        /// </summary>
        public static string ApplyStoreSelectionToWhereClause(string whereClause, string storeSymbolColumn)
        {
            if (!JallelixConf.Configuration.UseUnifiedWarehouseSelection)
            {
                return whereClause;
            }

            string strippedWhereClause = whereClause ?? String.Empty;
            string storeSymbolPredicatePattern = String.Format(
                @"^\s*{0}\s*=\s*'(?:''|[^'])*'\s+and\s+",
                Regex.Escape(storeSymbolColumn));
            strippedWhereClause = Regex.Replace(
                strippedWhereClause,
                storeSymbolPredicatePattern,
                String.Empty,
                RegexOptions.IgnoreCase);

            return BuildStoreSqlPrefix(storeSymbolColumn) + strippedWhereClause;
        }

        /// <summary>
        /// Applies the same precedence as ResolveExportStoreSymbol, whatever the unified setting.
        /// </summary>
        public static string ResolveUnifiedExportStoreSymbol(string storeSymbolFromRow)
        {
            return StoreSymbolResolver.ResolveExportStoreSymbol(storeSymbolFromRow);
        }

        private static string BuildSingleStorePrefix(string storeSymbolColumn, string symbol)
        {
            return String.Format("{0}='{1}' and ", storeSymbolColumn, EscapeSqlLiteral(symbol ?? String.Empty));
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so the symbol stays inside its SQL literal; null becomes empty
            // text.
            return (value ?? String.Empty).Replace("'", "''");
        }
    }
}
