namespace Spider.Tests {
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    // The jobs of Spider.exe, each run as a process the way the PMS and the user start it.
    public class JobTests {
        // The PMS's avail_S.csv: one locked date, six inventory rows, two prices with a decimal comma, one restriction.
        private const string Export =
            "\"DZ   \";\"16167\";\"ROOM\";20.12.2026;\"OFFSELL\";0;2;\"FALSCH\";\"BAR\";1;\"Active\";2;10;89,50;2;\"CHF\";\"FALSCH\";\"SetMinLOS\";2;\"Arrival\";\"Open\";\"FALSCH\"\r\n"
            + "\"EZ   \";\"16168\";\"ROOM\";21.12.2026;\"OPEN   \";5;2;\"WAHR  \";\"BAR\";1;\"Active\";1;10;69,00;2;\"CHF\";\"WAHR  \";\"SetMinLOS\";3;\"Arrival\";\"Close\";\"WAHR  \"\r\n"
            + "\"EZ   \";\"16168\";\"ROOM\";22.12.2026;\"OPEN   \";4;2;\"WAHR  \";\"BAR\";1;\"Active\";1;10;69,00;2;\"CHF\";\"FALSCH\";\"SetMinLOS\";3;\"Arrival\";\"Close\";\"FALSCH\"\r\n"
            + "\"EZ   \";\"16168\";\"ROOM\";23.12.2026;\"OPEN   \";3;2;\"WAHR  \";\"BAR\";1;\"Active\";1;10;69,00;2;\"CHF\";\"FALSCH\";\"SetMinLOS\";3;\"Arrival\";\"Close\";\"FALSCH\"\r\n"
            + "\"DZ   \";\"16167\";\"ROOM\";21.12.2026;\"OPEN   \";7;2;\"WAHR  \";\"BAR\";1;\"Active\";2;10;109,50;2;\"CHF\";\"WAHR  \";\"SetMinLOS\";2;\"Arrival\";\"Open\";\"FALSCH\"\r\n"
            + "\"DZ   \";\"16167\";\"ROOM\";22.12.2026;\"OPEN   \";6;2;\"WAHR  \";\"BAR\";1;\"Active\";2;10;109,50;2;\"CHF\";\"FALSCH\";\"SetMinLOS\";2;\"Arrival\";\"Open\";\"FALSCH\"\r\n"
            + "\"DZ   \";\"16167\";\"ROOM\";23.12.2026;\"OPEN   \";6;2;\"WAHR  \";\"BAR\";1;\"Active\";2;10;109,50;2;\"CHF\";\"FALSCH\";\"SetMinLOS\";2;\"Arrival\";\"Open\";\"FALSCH\"\r\n";

        [Fact]
        public void WithoutConfigShowsErrorAndWritesNothing() {
            using (SpiderRun run = new SpiderRun())
            {
                // No spider.config here, so every setting is null.
                run.Run();
                Assert.Equal(new[] { "Hotel-Spider - Fehlermeldung!" }, run.Boxes);
                // SpiderRun has already created LOG, so this checks that it stays empty, not that
                // it is absent.
                Assert.Empty(Directory.GetFileSystemEntries(run.Folder + "LOG"));
                Assert.False(Directory.Exists(run.Folder + "ifc"));
            }
        }

        [Fact]
        public void WithoutInternetLogsTheErrorOnceOverTwoRuns() {
            using (SpiderRun run = new SpiderRun())
            {
                run.WriteConfig("spider-test.invalid", "secret");
                // Two runs against an unresolvable name, yet the anchored pattern below allows
                // exactly one stamped line with status Error in the whole log.
                run.Run();
                run.Run();
                Assert.Equal(new[] { "Hotel-Spider", "Hotel-Spider" }, run.Boxes);
                Assert.Matches(new Regex(@"^\d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d, Error, Keine Internetverbindung\.\r?\n$"), run.Log("spider.Log"));
            }
        }

        [Fact]
        public void WithoutExportLogsAndWarns() {
            using (SpiderRun run = new SpiderRun())
            {
                run.WriteConfig("localhost", "secret");
                // localhost resolves, so the run gets past the network check and stops at the
                // missing avail_S.csv.
                run.Run();
                Assert.Equal(new[] { "Hotel-Spider - Warnung!" }, run.Boxes);
                Assert.Contains("Daten konnten nicht bearbeitet werden, da die Datei: ", run.Log("spider.Log"));
            }
        }

        [Fact]
        public void ExportWithoutSwitchFileLogsIt() {
            using (SpiderRun run = new SpiderRun())
            {
                run.WriteConfig("localhost", "secret");
                File.WriteAllText(run.Folder + "LOG/avail_S.csv", Export);
                run.Run();
                Assert.Equal(new[] { "Hotel-Spider" }, run.Boxes);
                // Carriage returns are removed so the check holds whichever line ending the log
                // uses.
                Assert.EndsWith(", HoRes hat keine Schalterdatei für die Schnittstelle zur Verfügung gestellt.\n", run.Log("spider.Log").Replace("\r", ""));
            }
        }

        private static void WriteExportAndAllSwitchFiles(SpiderRun run) {
            // The switch files are empty; only their presence is checked for.
            File.WriteAllText(run.Folder + "LOG/avail_S.csv", Export);
            foreach (string switchFile in new[] { "roomlock_U.dat", "room_U.dat", "price_U.dat", "restrict_U.dat" })
                File.WriteAllText(run.Folder + "LOG/" + switchFile, "");
        }

        [Fact]
        public void SendsLocksInventoryRatesAndRestrictions() {
            using (SpiderRun run = new SpiderRun())
            {
                // The server is started before WriteConfig so that the config carries its port.
                // Both sides use the same password, so every request authenticates.
                run.StartServer("secret");
                run.WriteConfig("localhost", "secret");
                WriteExportAndAllSwitchFiles(run);
                run.Run();
                string server = run.StopServer();

                Assert.Equal(new[] { "Hotel-Spider" }, run.Boxes);
                // Locked and inventory rows both travel as InvCount requests, and all three
                // succeed.
                Assert.Equal(3, Regex.Matches(server, "OTA_HotelInvCountNotifRQ: Success").Count);
                Assert.Contains("Inventory Start=2026-12-20 End=2026-12-20 InvTypeCode=16167 InvCode=DZ CountType=2 Count=0", server);
                Assert.Contains("Inventory Start=2026-12-21 End=2026-12-21 InvTypeCode=16168 InvCode=EZ CountType=2 Count=5", server);
                Assert.Contains("OTA_HotelRatePlanNotifRQ: Success", server);
                Assert.Contains("RatePlan RatePlanCode=BAR Start=2026-12-21 End=2026-12-21 InvTypeCode=16167 InvCode=DZ InvType=ROOM RateTier=1 Status=Active AmountAfterTax=109.50", server);
                Assert.Contains("OTA_HotelBookingRuleNotifRQ: Success", server);
                Assert.Contains("RuleMessage Start=2026-12-21 End=2026-12-21 InvTypeCode=16168 InvCode=EZ RatePlanCode=BAR MinMaxMessageType=SetMinLOS Time=3 TimeUnit=Day Restriction=Arrival Status=Close", server);

                // After full success the switch files are removed and no numbered chunk files
                // remain.
                Assert.Empty(Directory.GetFiles(run.Folder + "LOG", "*_U.dat"));
                Assert.Empty(Directory.GetFiles(run.Folder + "ifc/xml", "*.xml_*"));
                Assert.Equal(7, File.ReadAllLines(run.Folder + "LOG/Rooms.Log").Length);
                Assert.Contains(", DZ;16167;ROOM;BAR;1;Active;2;10;109.50;2;CHF;21.12.2026", run.Log("Rates.Log"));
                Assert.Contains(", EZ;16168;BAR;SetMinLOS;3;Arrival;Close;21.12.2026", run.Log("Restrictions.Log"));
                string log = run.Log("spider.Log");
                foreach (string done in new[] { "Zimmer wurden erfolgreich gesperrt.", "Kontingente wurden erfolgreich aktualisiert.", "Preise wurden erfolgreich aktualisiert.", "Einschränkungen wurden erfolgreich aktualisiert." })
                    Assert.Contains(done, log);
            }
        }

        [Fact]
        public void RefusedUpdateIsLoggedAndTheRestOfItsKindStaysUnsent() {
            using (SpiderRun run = new SpiderRun())
            {
                run.StartServer("secret");
                run.WriteConfig("localhost", "wrong");
                WriteExportAndAllSwitchFiles(run);
                run.Run();
                string server = run.StopServer();

                // Four error boxes followed by five plain ones.
                Assert.Equal(Enumerable.Repeat("Hotel-Spider - Fehlermeldung!", 4).Concat(Enumerable.Repeat("Hotel-Spider", 5)), run.Boxes);
                // Only two InvCount requests reach the server, against three when all succeed, so
                // after a refusal the later chunks of that kind are not posted.
                Assert.Equal(2, Regex.Matches(server, "OTA_HotelInvCountNotifRQ: Authentication failed").Count);
                Assert.DoesNotContain("Success", server);
                string log = run.Log("spider.Log");
                // The log names the rows of the refused request in CSV form, and the server's own
                // reply follows it.
                Assert.Contains("Ein Problem beim: 1. XML-Request ist aufgetreten. Nicht gesendet: DZ;16167;6;2;OPEN;22.12.2026", log);
                Assert.Contains("ShortText=\"Authentication failed: wrong RequestorID or MessagePassword\"", log);
                Assert.DoesNotContain("Kontingente wurden erfolgreich aktualisiert.", log);
                // The unsent second inventory chunk is still on disk.
                Assert.True(File.Exists(run.Folder + "ifc/xml/Spider_Inv.xml_2.xml"));
                // Rooms.Log is written only after success, so a refusal leaves none.
                Assert.False(File.Exists(run.Folder + "LOG/Rooms.Log"));
                Assert.Equal(4, Directory.GetFiles(run.Folder + "LOG", "*_U.dat").Length);

                // The switch files stay, so the next start, with the right password, sends what was refused.
                run.StartServer("secret");
                // The new server has a new port, so the config must be written again after
                // StartServer.
                run.WriteConfig("localhost", "secret");
                run.Run();
                Assert.Contains("OTA_HotelBookingRuleNotifRQ: Success", run.StopServer());
                Assert.Empty(Directory.GetFiles(run.Folder + "LOG", "*_U.dat"));
            }
        }
    }
}
