/*
 * Holds the static helpers that carry hotel data from the PMS export to the OTA extranet and log
 * the outcome. Rows come either from avail_S.csv through selectWhere() into a shared table or from
 * the DBF through OLE DB. They become sorted XML, are cut into numbered chunks, turned into OTA
 * fragments by XSLT and posted, and each reply is reduced to "Success" or its error text. Log
 * lines have the form "dd.MM.yyyy HH:mm:ss, text", and the status checks read that layout back by
 * splitting on ", ".
 */
namespace Spider {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Xsl;

    internal static class HotelInterfaceTools {
        // The CSV twins of Start()'s SQL: the WHERE column and value, then each column with its alias.
        private static readonly Dictionary<string, string[]> csvSelects = new Dictionary<string, string[]> {
            { "RoomLock", new[] { "Av_actype", "OFFSELL", "Av_roomtyp", "typ", "Av_invcode", "typecode", "Av_actype", "actype", "Av_date", "datum" } },
            { "Room", new[] { "Av_z", "WAHR", "Av_roomtyp", "typ", "Av_invcode", "typecode", "Av_waiting", "anz", "Av_countyp", "countype", "Av_actype", "actype", "Av_date", "datum" } },
            { "Rate", new[] { "Av_p", "WAHR", "Av_roomtyp", "typ", "Av_invcode", "typecode", "Av_invtype", "invtype", "Av_ratcode", "preiscode", "Av_ratier", "preisschicht", "Av_statusp", "statusp", "Av_anzgast", "gaesteanzahl", "Av_agecode", "alterscode", "Av_price", "preis", "Av_decimal", "deci", "Av_curency", "waehrung", "Av_date", "datum" } },
            { "Restriction", new[] { "Av_r", "WAHR", "Av_roomtyp", "typ", "Av_invcode", "typecode", "Av_ratcode", "preiscode", "Av_los", "los", "Av_lostime", "dauer", "Av_reststa", "einschraenkung", "Av_statusr", "statusr", "Av_date", "datum" } }
        };

        /// <summary>
        /// Shared between calls: selectWhere() replaces it and ReadCsvAsXML() reads it, so each
        /// read shows the kind selected last. A read before any selection passes null on.
        /// </summary>
        private static DataTable csvSelection;

        public static void CloseApplication() {
            Environment.Exit(0);
        }

        /// <summary>
        /// Only a failed lookup counts as false. A null name, as a missing dnsTestName gives,
        /// throws instead.
        /// </summary>
        public static bool DnsTestSuc(string name) {
            try
            {
                Dns.GetHostEntry(name);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends a backslash, so the result is a folder prefix, for example localPath plus "LOG"
        /// gives "...\LOG\".
        /// </summary>
        public static string getPath(string path, string name) {
            return path + name + @"\";
        }

        public static void WriteLog(string message) {
            appendEntry(getPath(HotSpiderSettings.localPath, "LOG") + "spider.Log", message);
        }

        /// <summary>
        /// Only the first line of the entry carries the stamp; the response follows on its own
        /// lines. After this call the file's last line is therefore the response's last line.
        /// </summary>
        public static void WriteLog(string response, string message) {
            WriteLog(message + Environment.NewLine + response);
        }

        /// <summary>
        /// Writes one stamped line per non-empty row into LOG\&lt;name&gt;.Log, so seven CSV rows
        /// give seven lines.
        /// </summary>
        public static void WriteDataLog(string csv, string name) {
            foreach (string row in csv.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                appendEntry(getPath(HotSpiderSettings.localPath, "LOG") + name + ".Log", row);
        }

        private static void appendEntry(string logPath, string text) {
            // The ", " after the stamp is the separator isEntry() splits on. A message written as
            // "Error, text" gives field 0 the stamp, field 1 "Error" and field 2 "text".
            File.AppendAllText(logPath, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + ", " + text + Environment.NewLine);
        }

        public static bool isLogStatus(string status, int statusField, string message, int messageField, string logPath) {
            // Checks only the very last line. An empty file makes Last() throw, and a missing file
            // makes the read throw.
            return isEntry(File.ReadAllLines(logPath).Last(), status, statusField, message, messageField);
        }

        public static void RSuccessNoResDelLastLog(string status, string message, string logPath, int messageField) {
            List<string> entries = File.ReadAllLines(logPath).ToList();
            // The status is always checked in field 1 here. With fewer than two lines nothing
            // changes. When the line before the last matches, the last line is dropped and the
            // file rewritten.
            if (entries.Count > 1 && isEntry(entries[entries.Count - 2], status, 1, message, messageField))
            {
                entries.RemoveAt(entries.Count - 1);
                File.WriteAllLines(logPath, entries);
            }
        }

        private static bool isEntry(string entry, string status, int statusField, string message, int messageField) {
            // A message that itself contains ", " is split further, so messageField must name the
            // exact piece, and a line with too few pieces never matches.
            string[] fields = entry.Split(new[] { ", " }, StringSplitOptions.None);
            return fields.Length > Math.Max(statusField, messageField) && fields[statusField] == status && fields[messageField] == message;
        }

        public static string TimeStamp() {
            // Local time without offset, in the invariant culture, so the digits do not depend on
            // the machine's regional settings.
            return DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
        }

        // The PMS quotes its text fields and pads them with blanks.
        public static string txtToCsvFormat(string text) {
            // CR and LF both split lines and blank lines vanish. Each field is trimmed, unquoted
            // and trimmed again, so a field of two blanks, then "16168" with a trailing blank
            // inside quotes, becomes 16168. Decimal commas stay.
            return string.Join(Environment.NewLine, text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => string.Join(";", line.Split(';').Select(field => field.Trim().Trim('"').Trim()))));
        }

        public static void selectWhere(string kind) {
            string[] select = csvSelects[kind];
            // The first line must be the header with the Av_ names, since column positions are
            // looked up there.
            string[] lines = File.ReadAllLines(HotSpiderSettings.ifcPath + @"avail_S.csv");
            List<string> header = lines[0].Split(';').ToList();
            csvSelection = new DataTable();
            for (int i = 2; i < select.Length; i += 2)
                csvSelection.Columns.Add(select[i + 1]);

            // Matching is exact and untrimmed. A header without a wanted column makes IndexOf give
            // -1, and indexing with it throws.
            foreach (string[] fields in lines.Skip(1).Select(line => line.Split(';')).Where(fields => fields[header.IndexOf(select[0])] == select[1]))
            {
                DataRow row = csvSelection.Rows.Add();
                for (int i = 2; i < select.Length; i += 2)
                    row[select[i + 1]] = fields[header.IndexOf(select[i])];
            }
        }

        public static string ReadCsvAsXML(string element, string key1, string key2, string key3) {
            return tableAsXml(csvSelection, element, key1, key2, key3);
        }

        // avail_S.dbf in the LOG folder, read through the Visual FoxPro OLE DB provider.
        public static string ReadOleDbAsXML(string sql, string element, string key1, string key2, string key3) {
            DataTable table = new DataTable();
            using (OleDbConnection connection = new OleDbConnection("Provider=VFPOLEDB.1;Data Source=" + getPath(HotSpiderSettings.localPath, "LOG")))
            {
                // Fill opens and closes the connection itself. The SQL names tables relative to
                // the LOG folder given as the data source.
                new OleDbDataAdapter(sql, connection).Fill(table);
            }
            return tableAsXml(table, element, key1, key2, key3);
        }

        private static string tableAsXml(DataTable table, string element, string key1, string key2, string key3) {
            // Builds <element+"s"> with one <element> per row and one child per column. Dates
            // become dd.MM.yyyy, other values are trimmed text, and DBNull gives empty text.
            return new XElement(element + "s", table.Rows.Cast<DataRow>()
                .Select(row => new XElement(element, table.Columns.Cast<DataColumn>()
                    .Select(column => new XElement(column.ColumnName, row[column] is DateTime ? ((DateTime)row[column]).ToString("dd.MM.yyyy") : Convert.ToString(row[column]).Trim()))))
                .OrderBy(row => (string)row.Element(key1)).ThenBy(row => (string)row.Element(key2)).ThenBy(row => (string)row.Element(key3))).ToString();
        }

        public static string XmlToCSV(string xml) {
            // Joins each row's child values with ";" in document order, so
            // <Room><typ>DZ</typ><anz>6</anz></Room> gives DZ;6. Column names are lost.
            return string.Join(Environment.NewLine, XElement.Parse(xml).Elements().Select(row => string.Join(";", row.Elements().Select(value => value.Value))));
        }

        public static void SplittXml(string path, int size, string root) {
            XElement[] rows = XElement.Parse(File.ReadAllText(path)).Elements().ToArray();
            // Twelve rows with size 5 give path_1.xml, path_2.xml and path_3.xml holding 5, 5 and
            // 2 rows. Zero rows write nothing, and chunks with higher numbers from earlier calls
            // are left in place.
            for (int i = 0; i * size < rows.Length; i++)
                File.WriteAllText(path + "_" + (i + 1) + ".xml", new XElement(root, rows.Skip(i * size).Take(size)).ToString());
        }

        // Turns each chunk HoRes_Data_<kind>.xml_<i>.xml into the OTA fragment Spider_<kind>.xml_<i>.xml with Spider_<kind>.xslt.
        public static void TranformInv(string ifcPath, string kind) {
            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(XmlReader.Create(new StringReader(File.ReadAllText(HotSpiderSettings.localPath + "Spider_" + kind + ".xslt"))));
            // Stops at the first missing number, so chunks must be numbered from 1 without gaps.
            // Any leftover higher-numbered chunk that follows on is transformed too.
            for (int i = 1; File.Exists(ifcPath + @"xml\HoRes_Data_" + kind + ".xml_" + i + ".xml"); i++)
            {
                StringWriter fragment = new StringWriter();
                xslt.Transform(XmlReader.Create(new StringReader(File.ReadAllText(ifcPath + @"xml\HoRes_Data_" + kind + ".xml_" + i + ".xml"))), null, fragment);
                File.WriteAllText(ifcPath + @"xml\Spider_" + kind + ".xml_" + i + ".xml", fragment.ToString());
            }
        }

        // Posts to spiderUrl plus the path of the given URL.
        public static string SendRQandGetRS(string request, string url) {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "text/xml";
                    return client.UploadString(HotSpiderSettings.spiderUrl + new Uri(url).AbsolutePath, request);
                }
            }
            catch (WebException e)
            {
                // The error text comes back in place of a response. RSSuccess() returns such
                // non-XML text unchanged, so it reaches the log as the error.
                return e.Message;
            }
        }

        public static string RSSuccess(string response) {
            try
            {
                XElement rs = XElement.Parse(response);
                // Success must be a direct child of the root, in the root's namespace.
                if (rs.Element(rs.Name.Namespace + "Success") != null)
                    return "Success";
                // Each Error gives its ShortText, or its own text when the attribute is absent. A
                // reply with neither Success nor Error gives an empty string.
                return string.Join(" ", rs.Descendants(rs.Name.Namespace + "Error").Select(error => (string)error.Attribute("ShortText") ?? error.Value));
            }
            catch (XmlException)
            {
                return response;
            }
        }
    }
}
