// Stand-in for the channel manager's OTA extranet, which cannot be had here. Started as
// "mono OtaServer.exe PORT REQUESTOR_ID MESSAGE_PASSWORD", it listens on localhost:PORT, takes the three
// OTA notification messages that Spider posts, checks each one itself and answers with the matching RS.
namespace OtaServer {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    internal static class Program {
        private static readonly XNamespace ota = "http://www.opentravel.org/OTA/2003/05";

        // Per message: the notification element, then each element that it needs, with the attributes that element needs.
        private static readonly Dictionary<string, string[]> messages = new Dictionary<string, string[]> {
            { "OTA_HotelInvCountNotif", new[] { "Inventory", "StatusApplicationControl Start End InvTypeCode", "InvCount Count" } },
            { "OTA_HotelRatePlanNotif", new[] { "RatePlan", "RatePlan RatePlanCode", "Rate InvTypeCode", "BaseByGuestAmt AmountAfterTax" } },
            { "OTA_HotelBookingRuleNotif", new[] { "RuleMessage", "StatusApplicationControl", "BookingRule" } }
        };

        private static void Main(string[] args) {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Listening on http://localhost:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string name = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath);
                List<string> accepted = new List<string>();
                string error = Check(name, new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd(), args[1], args[2], accepted);
                Console.WriteLine(name + "RQ: " + (error ?? "Success"));
                if (error == null)
                    accepted.ForEach(Console.WriteLine);

                byte[] response = Encoding.UTF8.GetBytes("<" + name + "RS xmlns=\"" + ota + "\" Version=\"1.000\" TimeStamp=\"" + DateTime.Now.ToString("s") + "\">"
                    + (error == null ? "<Success/>" : "<Errors><Error Type=\"3\" ShortText=\"" + SecurityElement.Escape(error) + "\"/></Errors>") + "</" + name + "RS>");
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(response, 0, response.Length);
                context.Response.Close();
            }
        }

        // Returns what is wrong with the request, or null; each notification it accepts goes into accepted.
        private static string Check(string name, string request, string requestorId, string password, List<string> accepted) {
            if (!messages.ContainsKey(name))
                return "Unknown service " + name;

            XElement root;
            try
            {
                root = XElement.Parse(request);
            }
            catch (XmlException e)
            {
                return "Request is not well-formed XML: " + e.Message;
            }

            if (root.Name != ota + (name + "RQ"))
                return "Expected " + name + "RQ, got " + root.Name.LocalName;

            XElement requestor = root.Descendants(ota + "RequestorID").FirstOrDefault();
            if (requestor == null || (string)requestor.Attribute("ID") != requestorId || (string)requestor.Attribute("MessagePassword") != password)
                return "Authentication failed: wrong RequestorID or MessagePassword";

            string[] needs = messages[name];
            int number = 0;
            foreach (XElement notification in root.Descendants(ota + needs[0]))
            {
                number++;
                foreach (string[] need in needs.Skip(1).Select(need => need.Split(' ')))
                {
                    XElement element = notification.DescendantsAndSelf(ota + need[0]).FirstOrDefault();
                    if (element == null)
                        return needs[0] + " " + number + ": " + need[0] + " missing";
                    foreach (string attribute in need.Skip(1).Where(attribute => element.Attribute(attribute) == null))
                        return needs[0] + " " + number + ": " + need[0] + " without " + attribute;
                }

                decimal amount;
                foreach (XAttribute price in notification.Descendants().Attributes("AmountAfterTax").Where(price => !decimal.TryParse(price.Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out amount)))
                    return needs[0] + " " + number + ": amount " + price.Value + " is not a decimal number";

                accepted.Add("  " + needs[0] + " " + string.Join(" ", notification.DescendantsAndSelf().Attributes().Select(attribute => attribute.Name.LocalName + "=" + attribute.Value)));
            }
            return null;
        }
    }
}
