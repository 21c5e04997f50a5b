/*
 * Calls Spider's static helpers directly, inside the test process, on inputs small enough to write
 * the expected result out in full. The tests set HotSpiderSettings fields themselves rather than
 * reading spider.config, and those static values stay set for anything that runs later in the same
 * process. Temporary files and folders go under the system temp path and are removed at the end of
 * the tests that create them.
 */
namespace Spider.Tests {
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Xunit;

    // The rules that the jobs rest on, called in the test's own process.
    public class RuleTests {
        private static readonly XNamespace ota = "http://www.opentravel.org/OTA/2003/05";

        [Fact]
        public void QueryMessagesCarryTheConfiguredLoginHotelAndTimeStamp() {
            HotSpiderSettings.requestorID = "SPIDER";
            HotSpiderSettings.messagePassword = "secret";
            HotSpiderSettings.hotelCode = "4711";
            HotSpiderSettings.hotelName = "Hotel Test";

            // Each of the four query messages must hold exactly one RequestorID with the
            // configured ID and password and exactly one HotelCode attribute.
            foreach (string rq in new[] { SpiderRQ.RetrievingInventoriesString("2026-12-20", "2026-12-31"), SpiderRQ.Reservation(), SpiderRQ.Rooms(), SpiderRQ.RatePlans() })
            {
                XElement message = XElement.Parse(rq);
                XElement requestor = message.Descendants(ota + "RequestorID").Single();
                Assert.Equal("SPIDER", (string)requestor.Attribute("ID"));
                Assert.Equal("secret", (string)requestor.Attribute("MessagePassword"));
                Assert.Equal("4711", message.Descendants().Attributes("HotelCode").Single().Value);
                // ParseExact throws, and so fails the test, unless TimeStamp has exactly the
                // format TimeStamp() produces.
                DateTime.ParseExact((string)message.Attribute("TimeStamp"), "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        [Fact]
        public void TxtToCsvFormatDropsQuotesAndPadding() {
            Assert.Equal("DZ;16167;20.12.2026;89,50" + Environment.NewLine + "EZ;16168;21.12.2026;69,00",
                HotelInterfaceTools.txtToCsvFormat("\"DZ   \";\"16167\"; 20.12.2026;89,50\r\n\"EZ\";  \"16168 \";21.12.2026;69,00\r\n"));
        }

        [Fact]
        public void SelectWhereKeepsEachKindsRowsUnderTheSqlAliases() {
            // The trailing "/" matters because selectWhere() adds the file name by plain
            // concatenation.
            HotSpiderSettings.ifcPath = Path.Combine(Path.GetTempPath(), "spider-rules-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(HotSpiderSettings.ifcPath);
            // Each kind's WHERE column is WAHR or OFFSELL in a different row: row one is locked,
            // row two has Av_z, row three Av_p and row four Av_r. Every selection should therefore
            // return exactly one row.
            File.WriteAllLines(HotSpiderSettings.ifcPath + "avail_S.csv", new[] {
                SpiderRun.AvailHeader,
                "DZ;16167;ROOM;20.12.2026;OFFSELL;0;2;FALSCH;BAR;1;Active;2;10;89,50;2;CHF;FALSCH;SetMinLOS;2;Arrival;Open;FALSCH",
                "EZ;16168;ROOM;21.12.2026;OPEN;5;2;WAHR;BAR;1;Active;1;10;69,00;2;CHF;FALSCH;SetMinLOS;3;Arrival;Close;FALSCH",
                "EZ;16168;ROOM;22.12.2026;OPEN;4;2;FALSCH;STD;1;Active;1;10;79,00;2;CHF;WAHR;SetMinLOS;3;Arrival;Close;FALSCH",
                "DZ;16167;ROOM;23.12.2026;OPEN;6;2;FALSCH;BAR;1;Active;2;10;109,50;2;CHF;FALSCH;SetMaxLOS;7;Departure;Close;WAHR" });

            HotelInterfaceTools.selectWhere("RoomLock");
            Assert.Equal("<Room><typ>DZ</typ><typecode>16167</typecode><actype>OFFSELL</actype><datum>20.12.2026</datum></Room>", Rows(HotelInterfaceTools.ReadCsvAsXML("Room", "typecode", "actype", "actype"), "Rooms"));
            HotelInterfaceTools.selectWhere("Room");
            Assert.Equal("<Room><typ>EZ</typ><typecode>16168</typecode><anz>5</anz><countype>2</countype><actype>OPEN</actype><datum>21.12.2026</datum></Room>", Rows(HotelInterfaceTools.ReadCsvAsXML("Room", "typecode", "anz", "anz"), "Rooms"));
            HotelInterfaceTools.selectWhere("Rate");
            // The price keeps its comma at this stage; only the chosen columns appear, in the
            // order of csvSelects.
            Assert.Equal("<Rate><typ>EZ</typ><typecode>16168</typecode><invtype>ROOM</invtype><preiscode>STD</preiscode><preisschicht>1</preisschicht><statusp>Active</statusp><gaesteanzahl>1</gaesteanzahl><alterscode>10</alterscode><preis>79,00</preis><deci>2</deci><waehrung>CHF</waehrung><datum>22.12.2026</datum></Rate>", Rows(HotelInterfaceTools.ReadCsvAsXML("Rate", "typecode", "preiscode", "preisschicht"), "Rates"));
            HotelInterfaceTools.selectWhere("Restriction");
            Assert.Equal("<Restriction><typ>DZ</typ><typecode>16167</typecode><preiscode>BAR</preiscode><los>SetMaxLOS</los><dauer>7</dauer><einschraenkung>Departure</einschraenkung><statusr>Close</statusr><datum>23.12.2026</datum></Restriction>", Rows(HotelInterfaceTools.ReadCsvAsXML("Restriction", "typecode", "preiscode", "preiscode"), "Restrictions"));
            Directory.Delete(HotSpiderSettings.ifcPath, true);
        }

        /// <summary>
        /// Checks that the root is the element name plus "s" and returns the rows unformatted, so
        /// expected strings need no whitespace.
        /// </summary>
        private static string Rows(string xml, string root) {
            XElement rows = XElement.Parse(xml);
            Assert.Equal(root, rows.Name.LocalName);
            return string.Concat(rows.Elements().Select(row => row.ToString(SaveOptions.DisableFormatting)));
        }

        [Fact]
        public void SplittXmlWritesChunksOfAtMostSizeRows() {
            string path = Path.GetTempFileName();
            // GetTempFileName has already created the file at path; it is overwritten with twelve
            // rows.
            File.WriteAllText(path, new XElement("Rooms", Enumerable.Range(1, 12).Select(i => new XElement("Room", new XElement("anz", i)))).ToString());
            HotelInterfaceTools.SplittXml(path, 5, "Rooms");

            // Twelve rows at size 5 give chunks of 5, 5 and 2, in order, and no fourth file.
            Assert.Equal(new[] { "1 2 3 4 5", "6 7 8 9 10", "11 12" }, Enumerable.Range(1, 3).Select(i => string.Join(" ", XElement.Parse(File.ReadAllText(path + "_" + i + ".xml")).Elements("Room").Select(room => room.Value))));
            Assert.False(File.Exists(path + "_4.xml"));
            // Deletes the source file and its chunks, which all begin with its name.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileName(path) + "*"))
                File.Delete(file);
        }

        [Fact]
        public void RSSuccessTellsSuccessFromTheErrorItCarries() {
            Assert.Equal("Success", HotelInterfaceTools.RSSuccess("<OTA_HotelInvCountNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/></OTA_HotelInvCountNotifRS>"));
            Assert.Equal("Hotel unknown", HotelInterfaceTools.RSSuccess("<OTA_HotelInvCountNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Errors><Error Type=\"3\" ShortText=\"Hotel unknown\"/></Errors></OTA_HotelInvCountNotifRS>"));
            // Text that is not XML, such as a WebException message from SendRQandGetRS, comes back
            // unchanged.
            Assert.Equal("The remote server returned an error: (404) Not Found.", HotelInterfaceTools.RSSuccess("The remote server returned an error: (404) Not Found."));
        }
    }
}
