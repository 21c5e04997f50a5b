/*
 * Runs a one-shot upload. Main checks that spider.config exists and that a DNS test succeeds, then
 * loads the settings and calls Start. Start looks for per-category trigger files in the LOG
 * folder: room lock, inventory, rates and restrictions. For each one present, it reads the
 * matching rows through OleDb SQL or from CSV, saves them as XML, splits and transforms them into
 * numbered request files under ifcPath\xml, and posts each file to an OTA-style notification
 * endpoint. Flags collected along the way decide which summary dialogs appear, and a trigger file
 * is deleted only when none of its chunks was rejected.
 */
namespace Spider {
    using System;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml.Linq;

    internal static class Program {
        [STAThread]
        private static void Main() {
            // The config file is looked up next to the executable; without it nothing is sent and
            // CloseApplication is called.
            if (!File.Exists(Application.StartupPath + @"\spider.config"))
            {
                MessageBox.Show("Die Datei 'spider.config' wurde nicht gefunden. Updates konnten nicht gesendet werden. Bitte wenden sie sich an den Support.", "Hotel-Spider - Fehlermeldung!");
                HotelInterfaceTools.CloseApplication();
            }
            else
            {
                // Connectivity is probed with HotSpiderSettings.dnsTestName before
                // setConfiguration runs, so that name must be usable without the configuration
                // having been loaded.
                if (HotelInterfaceTools.DnsTestSuc(HotSpiderSettings.dnsTestName))
                {
                    // Settings are loaded before Start because Start reads localPath, ifcPath,
                    // oledb, updates and avail_s from HotSpiderSettings.
                    HotSpiderSettings.setConfiguration();
                    Program.Start();
                }
                else
                {
                    // spider.Log sits in the folder returned by getPath for "LOG"; the same path
                    // and message text go to both isLogStatus and RSuccessNoResDelLastLog, so both
                    // work on the same log file.
                    string LOGSpiderPath = HotelInterfaceTools.getPath(HotSpiderSettings.localPath, "LOG") + @"spider.Log";
                    HotelInterfaceTools.WriteLog("Error, Keine Internetverbindung.");

                    if (HotelInterfaceTools.isLogStatus("Error", 1, "Keine Internetverbindung.", 2, LOGSpiderPath))
                        HotelInterfaceTools.RSuccessNoResDelLastLog("Error", "Keine Internetverbindung.", LOGSpiderPath, 2);

                    MessageBox.Show("Sie haben zur Zeit keine Internetverbindung. Überprüfen sie bitte ihren Internetanschluss.", "Hotel-Spider");
                    HotelInterfaceTools.CloseApplication();
                }
            }

            // Visual styles and text rendering must be configured before any form is created; Run
            // then blocks on Form1 until it is closed.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }

        /// <summary>
        /// Performs one upload pass in four fixed sections, in this order: room lock, inventory,
        /// rates, restrictions. A rejection in one section does not stop the later ones, because
        /// each section restarts its own loop guard.
        /// </summary>
        public static void Start() {
            // updateDataSucc starts true and is cleared by any rejected chunk or missing
            // availability file. Each *Succ flag records that at least one chunk of its category
            // was accepted, and each *NSucc flag that one was rejected. updateMsg records that at
            // least one trigger file existed, and sendSucc is the per-section loop guard.
            bool updateDataSucc = true, invSucc = false, rateSucc = false, restSucc = false, lockInvSucc = false, lockInvNSucc = false, invNSucc = false, rateNSucc = false, restNSucc = false, sendSucc = false, updateMsg = false;
            // All four queries read Avail_S. Inventory, rates and restrictions select rows whose
            // own flag column (Av_z, Av_p, Av_r) equals 'WAHR', while the lock query selects rows
            // whose Av_actype is 'OFFSELL'. The aliases match the field names later passed to
            // ReadOleDbAsXML, such as typecode and anz.
            string LOGPath = HotelInterfaceTools.getPath(HotSpiderSettings.localPath, "LOG"),
                avail_sDBF = LOGPath + @"avail_S.dbf",
                avail_sCSV = LOGPath + @"avail_S.csv",
                data = "", invLockSql = "SELECT Av_roomtyp AS typ, Av_invcode AS typecode, Av_actype AS actype, Av_date AS datum FROM Avail_S WHERE Av_actype = 'OFFSELL'", invSql = "SELECT Av_roomtyp AS typ, Av_invcode AS typecode, Av_waiting AS anz, Av_countyp AS countype, Av_actype AS actype, Av_date AS datum FROM Avail_S WHERE Av_z = 'WAHR'", rateSql = "SELECT Av_roomtyp AS typ, Av_invcode AS typecode, Av_invtype AS invtype, Av_ratcode AS preiscode, Av_ratier AS preisschicht, Av_statusp AS statusp, Av_anzgast AS gaesteanzahl, Av_agecode AS alterscode, Av_price AS preis, Av_decimal AS deci, Av_curency AS waehrung, Av_date AS datum FROM Avail_S WHERE Av_p = 'WAHR'", restSql = "SELECT Av_roomtyp AS typ, Av_invcode AS typecode, Av_ratcode AS preiscode, Av_los AS los, Av_lostime AS dauer, Av_reststa AS einschraenkung, Av_statusr AS statusr, Av_date AS datum FROM Avail_S WHERE Av_r = 'WAHR'";
            // Each *_U.dat file is the trigger for its section: its presence starts the section,
            // and it is deleted only when no chunk of that section was rejected.
            string invLockPath = LOGPath + @"roomlock_U.dat", invPath = LOGPath + @"room_U.dat", ratePath = LOGPath + @"price_U.dat", restPath = LOGPath + @"restrict_U.dat";
            string inUsePath = LOGPath + @"inUse.dat";
            // inUse.dat marks a run in progress and is deleted again just before the summary
            // dialogs.
            File.WriteAllText(inUsePath, "Die Hotel-Spider Schnittstelle wurde gestartet - bitte warten sie bis sie beeendet wird.");

            // Chunk and request files live in ifcPath\xml. The folder is created if missing,
            // otherwise emptied, so numbered files left from an earlier run cannot be picked up by
            // the send loops below.
            string sendDataPath = HotSpiderSettings.ifcPath + @"xml\";
            if (!Directory.Exists(sendDataPath))
            {
                Directory.CreateDirectory(sendDataPath);
            }
            else
            {
                if (Directory.GetFiles(sendDataPath).Length != 0)
                {
                    Array.ForEach(Directory.GetFiles(sendDataPath), File.Delete);
                }
            }

            // If neither availability file exists, no section runs and the else branch reports the
            // failure.
            if (File.Exists(avail_sDBF) || File.Exists(avail_sCSV)) // check for HoRes info
            {
                if (File.Exists(avail_sCSV)) // check for HoRes availability
                {
                    string readCsv = File.ReadAllText(avail_sCSV);
                    // The text in HotSpiderSettings.avail_s is put in front as a first line before
                    // conversion, and the result is written to ifcPath rather than back to the LOG
                    // folder.
                    readCsv = HotSpiderSettings.avail_s + Environment.NewLine + readCsv;
                    File.WriteAllText(HotSpiderSettings.ifcPath + @"avail_S.csv", HotelInterfaceTools.txtToCsvFormat(readCsv));
                }

                if (File.Exists(invLockPath)) // Inventory lock
                {
                    updateMsg = true;

                    HotelInterfaceTools.WriteLog("Zimmer werden gesperrt...");

                    XElement horesData;
                    // OleDb is used only when both oledb and updates are exactly "T";
                    // string.Equals is case-sensitive, so any other value, including "t", takes
                    // the CSV route.
                    if (HotSpiderSettings.oledb.Equals("T") && HotSpiderSettings.updates.Equals("T"))
                    {
                        horesData = XElement.Parse(HotelInterfaceTools.ReadOleDbAsXML(invLockSql, "Room", "typecode", "actype", "actype"));
                    }
                    else
                    {
                        // In the CSV route the lock and inventory sections pass identical
                        // arguments to ReadCsvAsXML; only the name given to selectWhere just
                        // before ("RoomLock" vs "Room") differs, so the two calls must stay
                        // together and in this order.
                        HotelInterfaceTools.selectWhere("RoomLock");
                        horesData = XElement.Parse(HotelInterfaceTools.ReadCsvAsXML("Room", "typecode", "actype", "actype"));
                    }

                    // The XML is saved and read back as text so it can be logged in CSV form; the
                    // saved file is also the input that SplittXml reads.
                    horesData.Save(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Lock.xml");
                    data = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Lock.xml");
                    HotelInterfaceTools.WriteLog("Zu sperrende Zimmer: " + Environment.NewLine + HotelInterfaceTools.XmlToCSV(data));
                    // The loop below reads HoRes_Data_Lock.xml_N.xml and Spider_Lock.xml_N.xml
                    // with the same N, starting at 1, so these two calls must leave matching
                    // numbered pairs.
                    HotelInterfaceTools.SplittXml(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Lock.xml", 5, "Rooms");
                    HotelInterfaceTools.TranformInv(HotSpiderSettings.ifcPath, "Lock");

                    {
                        int i = 1;
                        sendSucc = true;
                        // The loop ends at the first missing index or the first rejected chunk.
                        // With chunks 1 to 3 and chunk 2 rejected, chunk 1 is sent and its files
                        // deleted, chunk 2 is reported, and chunk 3 is never sent. The trigger
                        // file stays, so the next run empties the folder and rebuilds the chunks
                        // from the source data.
                        while (File.Exists(HotSpiderSettings.ifcPath + @"xml\Spider_Lock.xml_" + i + ".xml") & sendSucc)
                        {
                            // SpiderRQ builds the request body from the chunk file, and it is
                            // posted to the inventory-count notification endpoint that the
                            // inventory section also uses.
                            data = SpiderRQ.HotelInvCountNotifRQString(HotSpiderSettings.ifcPath + @"\xml\Spider_Lock.xml_" + i + ".xml");
                            string response = HotelInterfaceTools.SendRQandGetRS(data, @"https://extranet.hotel-spider.com/shared/ota/2009A/OTA_HotelInvCountNotif.php");

                            // RSSuccess returns a string; only the exact text "Success" counts as
                            // accepted, and any other result is treated as a rejection.
                            if (HotelInterfaceTools.RSSuccess(response).Equals("Success"))
                            {
                                // An accepted chunk is logged as CSV under "Rooms", and both files
                                // of its pair are deleted so they are not sent again.
                                lockInvSucc = true;
                                string tmp = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Lock.xml_" + i + ".xml");
                                HotelInterfaceTools.WriteDataLog(HotelInterfaceTools.XmlToCSV(tmp), "Rooms");
                                File.Delete(HotSpiderSettings.ifcPath + @"xml\Spider_Lock.xml_" + i + ".xml");
                                File.Delete(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Lock.xml_" + i + ".xml");
                            }
                            else
                            {
                                // A rejected chunk sets the failure flags and stops the loop
                                // through sendSucc. It logs the server response with the unsent
                                // data and shows that data to the user, and its files are kept.
                                lockInvNSucc = true;
                                sendSucc = false;
                                updateDataSucc = false;
                                string tmp = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Lock.xml_" + i + ".xml");
                                HotelInterfaceTools.WriteLog(response, "Ein Problem beim: " + i + ". XML-Request ist aufgetreten. Nicht gesendet: " + HotelInterfaceTools.XmlToCSV(tmp));

                                MessageBox.Show("Ein Problem beim Senden einer Nachricht ist aufgetreten. Versuchen sie es bitte zu einem späteren Zeitpunkt erneut. Wenn der Fehler weiterhin auftritt, dann wenden sie sich bitte an den Support. Folgende Aktualisierung war nicht erfolgreich: " + HotelInterfaceTools.XmlToCSV(tmp), "Hotel-Spider - Fehlermeldung!");
                            }
                            i++;
                        }

                        // sendSucc is still true only if no chunk was rejected, which includes the
                        // case where no chunk file existed at all; the trigger is then removed
                        // without any request having been sent.
                        if (sendSucc)
                        {
                            HotelInterfaceTools.WriteLog("Zimmer wurden erfolgreich gesperrt.");
                            File.Delete(invLockPath);
                        }
                    }
                }

                // Each section sets sendSucc to true again right before its own loop.
                sendSucc = false;

                // Inventory repeats the lock steps, with anz as the count field and "Inv" as the
                // transform and file-name key.
                if (File.Exists(invPath)) // Inventory
                {
                    updateMsg = true;
                    HotelInterfaceTools.WriteLog("Kontingente werden aktualisiert...");

                    XElement horesData;
                    if (HotSpiderSettings.oledb.Equals("T") && HotSpiderSettings.updates.Equals("T"))
                    {
                        horesData = XElement.Parse(HotelInterfaceTools.ReadOleDbAsXML(invSql, "Room", "typecode", "anz", "anz"));
                    }
                    else {
                        HotelInterfaceTools.selectWhere("Room");
                        horesData = XElement.Parse(HotelInterfaceTools.ReadCsvAsXML("Room", "typecode", "anz", "anz"));
                    }

                    horesData.Save(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Inv.xml");
                    data = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Inv.xml");
                    HotelInterfaceTools.WriteLog("Zu aktuallisierende Kontingente: " + Environment.NewLine + HotelInterfaceTools.XmlToCSV(data));
                    HotelInterfaceTools.SplittXml(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Inv.xml", 5, "Rooms");
                    HotelInterfaceTools.TranformInv(HotSpiderSettings.ifcPath, "Inv");
                    {
                        int i = 1;
                        sendSucc = true;
                        // Stops at the first missing Spider_Inv chunk or the first rejection, just
                        // as the lock loop does.
                        while (File.Exists(HotSpiderSettings.ifcPath + @"xml\Spider_Inv.xml_" + i + ".xml") & sendSucc)
                        {
                            data = SpiderRQ.HotelInvCountNotifRQString(HotSpiderSettings.ifcPath + @"\xml\Spider_Inv.xml_" + i + ".xml");
                            string response = HotelInterfaceTools.SendRQandGetRS(data, @"https://extranet.hotel-spider.com/shared/ota/2009A/OTA_HotelInvCountNotif.php");

                            if (HotelInterfaceTools.RSSuccess(response).Equals("Success"))
                            {
                                invSucc = true;
                                string tmp = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Inv.xml_" + i + ".xml");
                                HotelInterfaceTools.WriteDataLog(HotelInterfaceTools.XmlToCSV(tmp), "Rooms");
                                File.Delete(HotSpiderSettings.ifcPath + @"xml\Spider_Inv.xml_" + i + ".xml");
                                File.Delete(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Inv.xml_" + i + ".xml");
                            }
                            else
                            {
                                invNSucc = true;
                                sendSucc = false;
                                updateDataSucc = false;
                                string tmp = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Inv.xml_" + i + ".xml");
                                HotelInterfaceTools.WriteLog(response, "Ein Problem beim: " + i + ". XML-Request ist aufgetreten. Nicht gesendet: " + HotelInterfaceTools.XmlToCSV(tmp));

                                MessageBox.Show("Ein Problem beim Senden einer Nachricht ist aufgetreten. Versuchen sie es bitte zu einem späteren Zeitpunkt erneut. Wenn der Fehler weiterhin auftritt, dann wenden sie sich bitte an den Support. Folgende Aktualisierung war nicht erfolgreich: " + HotelInterfaceTools.XmlToCSV(tmp), "Hotel-Spider - Fehlermeldung!");
                            }
                            i++;
                        }

                        // room_U.dat is kept after any rejection, so the next run retries the
                        // whole inventory section.
                        if (sendSucc)
                        {
                            HotelInterfaceTools.WriteLog("Kontingente wurden erfolgreich aktualisiert.");
                            File.Delete(invPath);
                        }
                    }
                }

                sendSucc = false;

                // Rates use the preiscode and preisschicht fields, the "Rates" element name and
                // the rate-plan notification endpoint instead of the inventory ones.
                if (File.Exists(ratePath)) // Rates
                {
                    updateMsg = true;
                    HotelInterfaceTools.WriteLog("Preise werden aktualisiert...");

                    XElement horesData;
                    if (HotSpiderSettings.oledb.Equals("T") && HotSpiderSettings.updates.Equals("T"))
                    {
                        horesData = XElement.Parse(HotelInterfaceTools.ReadOleDbAsXML(rateSql, "Rate", "typecode", "preiscode", "preisschicht"));
                    }
                    else {
                        HotelInterfaceTools.selectWhere("Rate");
                        horesData = XElement.Parse(HotelInterfaceTools.ReadCsvAsXML("Rate", "typecode", "preiscode", "preisschicht"));
                    }

                    horesData.Save(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rate.xml");
                    data = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rate.xml");
                    // Every comma in the saved XML text becomes a dot before splitting, so a price
                    // written as 89,50 reaches the chunks as 89.50; the replacement covers the
                    // whole document, not only price values.
                    data = data.Replace(',', '.');
                    // Writing the text back is needed because SplittXml reads the file on disk,
                    // not the data string.
                    File.WriteAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rate.xml", data);

                    HotelInterfaceTools.WriteLog("Zu aktuallisierende Preise: " + Environment.NewLine + HotelInterfaceTools.XmlToCSV(data));
                    HotelInterfaceTools.SplittXml(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rate.xml", 5, "Rates");
                    HotelInterfaceTools.TranformInv(HotSpiderSettings.ifcPath, "Rate");
                    {
                        int i = 1;
                        sendSucc = true;
                        while (File.Exists(HotSpiderSettings.ifcPath + @"xml\Spider_Rate.xml_" + i + ".xml") & sendSucc)
                        {
                            // Rate chunks are built by the rate-plan request builder and posted to
                            // the rate-plan notification endpoint.
                            data = SpiderRQ.HotelRatePlanNotifRQString(HotSpiderSettings.ifcPath + @"\xml\Spider_Rate.xml_" + i + ".xml");
                            string response = HotelInterfaceTools.SendRQandGetRS(data, @"https://extranet.hotel-spider.com/shared/ota/2009A/OTA_HotelRatePlanNotif.php");

                            if (HotelInterfaceTools.RSSuccess(response).Equals("Success"))
                            {
                                rateSucc = true;
                                string tmp = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rate.xml_" + i + ".xml");
                                HotelInterfaceTools.WriteDataLog(HotelInterfaceTools.XmlToCSV(tmp), "Rates");
                                File.Delete(HotSpiderSettings.ifcPath + @"xml\Spider_Rate.xml_" + i + ".xml");
                                File.Delete(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rate.xml_" + i + ".xml");
                            }
                            else
                            {
                                rateNSucc = true;
                                sendSucc = false;
                                updateDataSucc = false;
                                string tmp = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rate.xml_" + i + ".xml");
                                HotelInterfaceTools.WriteLog(response, "Ein Problem beim: " + i + ". XML-Request ist aufgetreten. Nicht gesendet: " + HotelInterfaceTools.XmlToCSV(tmp));

                                MessageBox.Show("Ein Problem beim Senden einer Nachricht ist aufgetreten. Versuchen sie es bitte zu einem späteren Zeitpunkt erneut. Wenn der Fehler weiterhin auftritt, dann wenden sie sich bitte an den Support. Folgende Aktualisierung war nicht erfolgreich: " + HotelInterfaceTools.XmlToCSV(tmp), "Hotel-Spider - Fehlermeldung!");
                            }
                            i++;
                        }

                        if (sendSucc)
                        {
                            HotelInterfaceTools.WriteLog("Preise wurden erfolgreich aktualisiert.");
                            File.Delete(ratePath);
                        }
                    }
                }

                // sendSucc is not reset before this section, but its loop sets it to true first,
                // so the rate section's outcome does not carry over.
                if (File.Exists(restPath)) // Restrictions
                {
                    updateMsg = true;
                    HotelInterfaceTools.WriteLog("Einschränkungen werden aktualisiert...");

                    XElement horesData;
                    if (HotSpiderSettings.oledb.Equals("T") && HotSpiderSettings.updates.Equals("T"))
                    {
                        // Restrictions pass preiscode for both of the last two field arguments,
                        // where the rate section passes preiscode and preisschicht.
                        horesData = XElement.Parse(HotelInterfaceTools.ReadOleDbAsXML(restSql, "Restriction", "typecode", "preiscode", "preiscode"));
                    }
                    else {
                        HotelInterfaceTools.selectWhere("Restriction");
                        horesData = XElement.Parse(HotelInterfaceTools.ReadCsvAsXML("Restriction", "typecode", "preiscode", "preiscode"));
                    }

                    horesData.Save(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rest.xml");
                    data = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rest.xml");
                    HotelInterfaceTools.WriteLog("Zu aktuallisierende Einschränkungen: " + Environment.NewLine + HotelInterfaceTools.XmlToCSV(data));
                    HotelInterfaceTools.SplittXml(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rest.xml", 5, "Restrictions");
                    HotelInterfaceTools.TranformInv(HotSpiderSettings.ifcPath, "Rest");
                    {
                        int i = 1;
                        sendSucc = true;
                        while (File.Exists(HotSpiderSettings.ifcPath + @"xml\Spider_Rest.xml_" + i + ".xml") & sendSucc)
                        {
                            data = SpiderRQ.HotelBookingRuleNotifRQString(HotSpiderSettings.ifcPath + @"\xml\Spider_Rest.xml_" + i + ".xml");
                            // Restriction chunks are built as booking-rule requests and posted to
                            // the booking-rule notification endpoint.
                            string response = HotelInterfaceTools.SendRQandGetRS(data, @"https://extranet.hotel-spider.com/shared/ota/2009A/OTA_HotelBookingRuleNotif.php");

                            if (HotelInterfaceTools.RSSuccess(response).Equals("Success"))
                            {
                                restSucc = true;
                                string tmp = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rest.xml_" + i + ".xml");
                                HotelInterfaceTools.WriteDataLog(HotelInterfaceTools.XmlToCSV(tmp), "Restrictions");
                                File.Delete(HotSpiderSettings.ifcPath + @"xml\Spider_Rest.xml_" + i + ".xml");
                                File.Delete(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rest.xml_" + i + ".xml");
                            }
                            else
                            {
                                restNSucc = true;
                                sendSucc = false;
                                updateDataSucc = false;
                                string tmp = File.ReadAllText(HotSpiderSettings.ifcPath + @"xml\HoRes_Data_Rest.xml_" + i + ".xml");
                                HotelInterfaceTools.WriteLog(response, "Ein Problem beim: " + i + ". XML-Request ist aufgetreten. Nicht gesendet: " + HotelInterfaceTools.XmlToCSV(tmp));

                                MessageBox.Show("Ein Problem beim Senden einer Nachricht ist aufgetreten. Versuchen sie es bitte zu einem späteren Zeitpunkt erneut. Wenn der Fehler weiterhin auftritt, dann wenden sie sich bitte an den Support. Folgende Aktualisierung war nicht erfolgreich: " + HotelInterfaceTools.XmlToCSV(tmp), "Hotel-Spider - Fehlermeldung!");
                            }
                            i++;
                        }

                        if (sendSucc)
                        {
                            HotelInterfaceTools.WriteLog("Einschränkungen wurden erfolgreich aktualisiert.");
                            File.Delete(restPath);
                        }
                    }
                }
            }
            else
            {
                // Without either availability file the run counts as failed; it is logged and
                // reported, and CloseApplication is called without any section having run.
                updateDataSucc = false;
                HotelInterfaceTools.WriteLog("Daten konnten nicht bearbeitet werden, da die Datei: " + avail_sCSV + " oder " + avail_sDBF + " fehlt.");
                MessageBox.Show("Ein Hotel-Spider Update hat nicht stattgefunden! Bitte kontaktieren sie den Support.", "Hotel-Spider - Warnung!");
                HotelInterfaceTools.CloseApplication();
            }

            // inUse.dat is removed after all four sections have finished and before any summary
            // dialog.
            if (File.Exists(inUsePath)) File.Delete(inUsePath);

            // Full success needs no rejection anywhere and at least one accepted chunk in any
            // section. For example, lock accepted and rates rejected leaves updateDataSucc false,
            // so the else branch shows the general warning, then the lock success dialog and then
            // the rate failure dialog.
            if (updateDataSucc && (invSucc || rateSucc || restSucc || lockInvSucc))
            {
                MessageBox.Show("Die Übertragung der Daten war erfolgreich!", "Hotel-Spider");
            }
            else
            {
                // If trigger files existed but none produced a chunk, no success or failure flag
                // is set and only the general warning appears.
                if (updateMsg)
                {
                    MessageBox.Show("Achtung! Ein Problem ist aufgetreten. Teilweise wurden Daten jedoch erfolgreich aktualisiert! Drücken sie bitte OK, um weitere Informationen zu erhalten.", "Hotel-Spider");

                    // Success dialogs come first, then failure dialogs, each only for sections
                    // whose flag is set. One section can show both, for instance when chunk 1 was
                    // accepted before chunk 2 was rejected.
                    if (invSucc)
                        MessageBox.Show("Zimmer wurden erfolgreich aktualisiert! Drücken sie bitte OK, um weitere Informationen zu erhalten.", "Hotel-Spider");

                    if (rateSucc)
                        MessageBox.Show("Preise wurden erfolgreich aktualisiert! Drücken sie bitte OK, um weitere Informationen zu erhalten.", "Hotel-Spider");

                    if (restSucc)
                        MessageBox.Show("Einschränkungen wurden erfolgreich aktualisiert! Drücken sie bitte OK, um weitere Informationen zu erhalten.", "Hotel-Spider");

                    if (lockInvSucc)
                        MessageBox.Show("Zimmer wurden erfolgreich gesperrt! Drücken sie bitte OK, um weitere Informationen zu erhalten.", "Hotel-Spider");

                    if (lockInvNSucc)
                        MessageBox.Show("Bei der Sperrung der Zimmer ist ein Problem aufgetreten! Bitte versuchen sie es zu einem späteren Zeitpunkt erneut. Wenn es weiterhin Probleme bei der Übertragung gibt, dann wenden sie sich bitte an den Support.", "Hotel-Spider");

                    if (invNSucc)
                        MessageBox.Show("Bei der Übertragung der Zimmer ist ein Problem aufgetreten! Bitte versuchen sie es zu einem späteren Zeitpunkt erneut. Wenn es weiterhin Probleme bei der Übertragung gibt, dann wenden sie sich bitte an den Support.", "Hotel-Spider");

                    if (rateNSucc)
                        MessageBox.Show("Bei der Übertragung der Preise ist ein Problem aufgetreten! Bitte versuchen sie es zu einem späteren Zeitpunkt erneut. Wenn es weiterhin Probleme bei der Übertragung gibt, dann wenden sie sich bitte an den Support.", "Hotel-Spider");

                    if (restNSucc)
                        MessageBox.Show("Bei der Übertragung der Einschränkungen ist ein Problem aufgetreten! Bitte versuchen sie es zu einem späteren Zeitpunkt erneut. Wenn es weiterhin Probleme bei der Übertragung gibt, dann wenden sie sich bitte an den Support.", "Hotel-Spider");
                }
                else
                {
                    // Reached whenever no section started, either because no trigger file was
                    // present or because the availability files were missing.
                    HotelInterfaceTools.WriteLog("HoRes hat keine Schalterdatei für die Schnittstelle zur Verfügung gestellt.");
                    MessageBox.Show("Bei der Übertragung der Daten ist ein Problem aufgetreten! Bitte wenden sie sich an den Support.", "Hotel-Spider");
                }
            }
            // Start ends by calling CloseApplication whatever outcome the dialogs above reported.
            HotelInterfaceTools.CloseApplication();
        }
    }
}
