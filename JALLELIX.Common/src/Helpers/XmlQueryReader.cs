/*
 * Reads named SQL statements from a file sql_{version}.xml that sits beside the assembly,
 * returning the text of the first element whose local name matches.
 */
using System.IO;
using System.Xml;

namespace JALLELIX.Common.Helpers
{
    public class XmlQueryReader
    {
        private string _xmlPathFile;

        public XmlQueryReader(string connectorVersion)
        {
            string assemblyPath = typeof(XmlQueryReader).Assembly.Location;
            _xmlPathFile = string.Format(Path.GetDirectoryName(assemblyPath) + @"\sql_{0}.xml", connectorVersion);
        }

        public string GetSqlStmt(string stmtName)
        {
            string resultString = string.Empty;

            using (XmlTextReader reader = new XmlTextReader(_xmlPathFile))
            {
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.LocalName == stmtName)
                    {
                        // ReadString returns the matched element's text content; if no element
                        // matches, the initial empty string is returned.
                        resultString = reader.ReadString();
                        break;
                    }
                }
            }

            return resultString;
        }

    }
}
