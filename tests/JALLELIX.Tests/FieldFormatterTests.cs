/*
 * Checks how FieldFormatter writes a value into an export column according to its FieldAttribute
 * and reads column text back by a field's type. It also checks that the serializer's header and
 * values lines skip the same fields, and that the error logger writes the message of an exception
 * that was never thrown.
 */
using System;
using System.Linq;
using JALLELIX.Common.Helpers;
using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types;
using NLog;
using NLog.Targets;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// How a value is written into a column of an export file line.
    /// </summary>
    public class FieldFormatterTests
    {
        [Fact]
        public void DecimalsUseDotScaleAndNoGrouping()
        {
            // 1234567.5 with Scale 2 gives "1234567.50": a dot separator, no thousands grouping,
            // and zeros filled up to the scale.
            Assert.Equal("1234567.50", FieldFormatter.FormatToString(1234567.5m, new FieldAttribute { Scale = 2 }));
            Assert.Equal(string.Empty, FieldFormatter.FormatToString(0m, new FieldAttribute { Scale = 2, ReplaceZeroToEmptyString = true }));
            Assert.Equal("0", FieldFormatter.FormatToString(-99999m, new FieldAttribute { Scale = 2, ReplaceMinus99999To0 = true }));
        }

        [Fact]
        public void StringsAreCutToLengthTrimmedAndKeepOneLine()
        {
            // The text is cut to Length and then trimmed, so the cut "Abc " loses its space; each
            // CR LF pair or lone CR becomes a single space.
            Assert.Equal("Abc", FieldFormatter.FormatToString("Abc def", new FieldAttribute { Length = 4 }));
            Assert.Equal("Ala ma kota", FieldFormatter.FormatToString(" Ala\r\nma\rkota ", new FieldAttribute { Length = 50 }));
        }

        [Fact]
        public void DatesWithoutValueGiveEmptyColumn()
        {
            Assert.Equal("2026-03-05", FieldFormatter.FormatToString(new DateTime(2026, 3, 5), new FieldAttribute()));
            // DateTime.MinValue counts as no date and gives an empty column; other dates are
            // written as year-month-day.
            Assert.Equal(string.Empty, FieldFormatter.FormatToString(DateTime.MinValue, new FieldAttribute()));
        }

        [Fact]
        public void DatesWithTimeUseTheTwentyFourHourClock()
        {
            Assert.Equal("2026-03-05 15:30", FieldFormatter.FormatToString(new DateTime(2026, 3, 5, 15, 30, 0), new FieldAttribute { DateWithTime = true }));
        }

        [Fact]
        public void ValuesLineSkipsNonExportedFieldsAsTheHeaderDoes()
        {
            var rekord = new Rekord { Kod = "A-100", Uwagi = "tylko w programie", Ilosc = 2 };
            // Uwagi is marked IsNonExported, so neither line has its column; every column, the
            // last one too, ends with a pipe.
            Assert.Equal("Kod|Ilosc|", JallelixSerializer.GetHeaderLine<Rekord>());
            Assert.Equal("A-100|2|", JallelixSerializer.GetValuesLine<Rekord>(rekord));
            // Passing the record as an object-typed argument gives the same line as the typed
            // call.
            Assert.Equal("A-100|2|", JallelixSerializer.GetValuesLine<Rekord>((object)rekord));
        }

        [Fact]
        public void ErrorLoggerWritesAnExceptionThatWasNeverThrown()
        {
            var log = new MemoryTarget { Layout = "${message}" };
            // The logging configuration is replaced by one rule that sends every logger to the
            // memory target, whose layout keeps only the message text.
            LogManager.Setup().LoadConfiguration(c => c.ForLogger().WriteTo(log));
            JallelixLogger.Error("Nie zapisano pliku", new InvalidOperationException("brak miejsca"));
            Assert.Contains("Message: brak miejsca", log.Logs.Single());
        }

        [Fact]
        public void ReadingAColumnParsesDecimalsWithDot()
        {
            Assert.Equal(12.5m, FieldFormatter.FormatToObject("12.5", typeof(Probe).GetField("Kwota")));
            // "12.5" is parsed with a dot as the decimal separator, and empty text gives null
            // rather than zero.
            Assert.Null(FieldFormatter.FormatToObject(string.Empty, typeof(Probe).GetField("Kwota")));
        }

        private class Rekord
        {
            [Field(Length = 20)] public string Kod;
            [Field(Length = 50, IsNonExported = true)] public string Uwagi;
            [Field] public int Ilosc;
        }

        private class Probe
        {
            public decimal Kwota;
        }
    }
}
