/*
 * Sends the program's log output through one shared NLog logger. Error flattens an exception into
 * a single multi-line text with its type, message, source, stack trace and target site. For a
 * SqlException it adds the error count, codes, procedure and server. Trace and Info pass the text
 * through unchanged.
 */
namespace JALLELIX.Common.Helpers
{
    using JALLELIX.Common;
    using System;
    using System.Data.SqlClient;

    public static class JallelixLogger
    {
        /// <summary>
        /// Created when the class is first used and named after this class, so entries from every
        /// caller carry the same logger name.
        /// </summary>
        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// ex must not be null, because the format call reads its members straight away.
        /// </summary>
        public static void Error(string userMsg, Exception ex)
        {
            string strMessage;
            // TargetSite can be null (an exception never thrown); it is then written empty.
            strMessage = string.Format("{0}\r\nException: {1}\r\nMessage: {2}\r\nSource: {3}\r\nStackTrace: {4}\r\nTargetSite: {5}\r\n",
                userMsg, ex.GetType().ToString(), ex.Message, ex.Source, ex.StackTrace, ex.TargetSite);
            // SQL errors get extra server and procedure details in the same log entry.
            if (ex is SqlException)
            {
                SqlException sqlEx = ex as SqlException;
                strMessage += string.Format("-=== SqlException ===-\r\nErrors count: {0}\r\nError code: {1}\r\nLine number: {2}\r\nNumber: {3}\r\nProcedure: {4}\r\nServer: {5}\r\n",
                    sqlEx.Errors.Count, sqlEx.ErrorCode, sqlEx.LineNumber, sqlEx.Number, sqlEx.Procedure, sqlEx.Server);

            }
            // The whole text, including any SQL section, goes out as one Error-level entry.
            _logger.Error(strMessage);
        }

        public static void Trace(string userMsg)
        {
            _logger.Trace(userMsg);
        }

        public static void Info(string userMsg)
        {
            _logger.Info(userMsg);
        }
    }
}
