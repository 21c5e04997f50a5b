/*
 * Loads the program's settings from spider.config in the startup folder into public static strings
 * that the rest of the program reads. dnsTestName is filled when the class is first touched. The
 * others stay null until setConfiguration() runs, so that call must come first. Each read goes
 * through config(), which parses the file again.
 */
namespace Spider {
    using System.IO;
    using System.Windows.Forms;
    using System.Xml.Linq;

    internal static class HotSpiderSettings {
        public static string localPath = Application.StartupPath + @"\";
        /// <summary>
        /// Field initializers run in textual order, so localPath must stay above this line or
        /// config() would look for the file under a null folder.
        /// </summary>
        public static string dnsTestName = (string)config().Element("dnsTestName");
        public static string spiderUrl, ifcPath, oledb, updates, avail_s, requestorID, messagePassword, id_context, companyName, hotelCode, hotelName, bookingChannel;

        public static void setConfiguration() {
            XElement spider = config();
            spiderUrl = (string)spider.Element("spiderUrl");
            ifcPath = (string)spider.Element("ifcPath");
            oledb = (string)spider.Element("oledb");
            updates = (string)spider.Element("updates");
            avail_s = (string)spider.Element("avail_s");
            requestorID = (string)spider.Element("requestorID");
            messagePassword = (string)spider.Element("messagePassword");
            id_context = (string)spider.Element("id_context");
            companyName = (string)spider.Element("companyName");
            hotelCode = (string)spider.Element("hotelCode");
            hotelName = (string)spider.Element("hotelName");
            bookingChannel = (string)spider.Element("bookingChannel");
        }

        // spider.config beside the exe: root <spider>, one element per setting, named as the field.
        private static XElement config() {
            string configPath = localPath + "spider.config";
            // Without the file an empty root comes back, so every setting casts to null. A
            // malformed file makes Parse throw.
            return File.Exists(configPath) ? XElement.Parse(File.ReadAllText(configPath)) : new XElement("spider");
        }
    }
}
