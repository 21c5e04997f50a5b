namespace Spider {
    using System.IO;
    using System.Windows.Forms;
    using System.Xml.Linq;

    internal static class HotSpiderSettings {
        public static string localPath = Application.StartupPath + @"\";
        public static string dnsTestName = setting("dnsTestName");
        public static string spiderUrl, ifcPath, oledb, updates, avail_s, requestorID, messagePassword, id_context, companyName, hotelCode, hotelName, bookingChannel;

        public static void setConfiguration() {
            spiderUrl = setting("spiderUrl");
            ifcPath = setting("ifcPath");
            oledb = setting("oledb");
            updates = setting("updates");
            avail_s = setting("avail_s");
            requestorID = setting("requestorID");
            messagePassword = setting("messagePassword");
            id_context = setting("id_context");
            companyName = setting("companyName");
            hotelCode = setting("hotelCode");
            hotelName = setting("hotelName");
            bookingChannel = setting("bookingChannel");
        }

        // spider.config beside the exe: root <spider>, one element per setting, named as the field.
        private static string setting(string name) {
            string configPath = localPath + "spider.config";
            return File.Exists(configPath) ? (string)XElement.Parse(File.ReadAllText(configPath)).Element(name) : null;
        }
    }
}
