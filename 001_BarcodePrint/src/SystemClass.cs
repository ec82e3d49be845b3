/*
 * Loads label layouts from PrintSettngs.xml in the application base directory into the static
 * printBarcodes list the first time SystemClass is used. It follows the same walk as
 * LoadDeviceXml.GetPrinterSetting, but keeps only PrintSetup, PrintWord and PrintCode items.
 * lockClass sits alongside it and holds one shared object instance.
 */
using System;
using System.Collections.Generic;
using System.Xml;


namespace BarcodePrint
{
    public class SystemClass
    {
        /// <summary>
        /// After loading, this holds only the layouts of the last PrintSetting element, since
        /// GetPrinterSetting replaces the list for each one.
        /// </summary>
        public static List<PrintBarcode> printBarcodes;
        /// <summary>
        /// Runs once, before the first static access; because loading happens during type
        /// initialization, callers get either a fully built list or an exception.
        /// </summary>
        static SystemClass()
        {
            // The list is created before loading; a missing or unreadable file is rethrown, as in
            // LoadDeviceXml, and fails the type initializer.
            printBarcodes = new List<PrintBarcode>();
            GetPrinterSetting();
        }

        /// <summary>
        /// Parses each element child of every PrintSetting element into a PrintBarcode with a setup
        /// object and word and code lists. The line, 2D-code and 2D-code-type lists of PrintBarcode
        /// are not assigned here. Missing attributes read as empty strings, and an empty numeric
        /// one fails int.Parse.
        /// </summary>
        private static void GetPrinterSetting()
        {
            try
            {
                XmlDocument doc = new XmlDocument();

                // A missing or malformed file makes Load throw, and that exception reaches the
                // rethrow below.
                doc.Load(AppDomain.CurrentDomain.BaseDirectory + "\\PrintSettngs.xml");

                XmlElement xel = doc.DocumentElement;

                XmlNodeList xnl = xel.GetElementsByTagName("PrintSetting");

                foreach (XmlNode node in xnl)
                {
                    // Recreated per PrintSetting element; with elements holding 4 and 1 layouts,
                    // only the 1 remains.
                    printBarcodes = new List<PrintBarcode>();
                    PrintBarcode printBarcode;
                    foreach (XmlNode nodePrint in node.ChildNodes)
                    {
                        // A comment among the layouts is not one.
                        if (nodePrint.NodeType != XmlNodeType.Element) continue;
                        printBarcode = new PrintBarcode();
                        printBarcode.printSetup = new PrintBarcode.PrintSetup();
                        printBarcode.printWords = new List<PrintBarcode.PrintWord>();
                        printBarcode.printCodes = new List<PrintBarcode.PrintCode>();

                        printBarcode.PrintName = ((XmlElement)nodePrint).GetAttribute("PrintName");
                        printBarcode.StationName = ((XmlElement)nodePrint).GetAttribute("StationName");
                        printBarcode.PrintQty = int.Parse(((XmlElement)nodePrint).GetAttribute("PrintQty"));

                        // Items are read in document order, and each one is handled by the switch
                        // below according to its name alone.
                        foreach (XmlNode printItem in nodePrint.ChildNodes)
                        {
                            // Only PrintSetup, PrintWord and PrintCode are handled. PrintLine,
                            // Print2DCode or Print2DCodeType items in the same file are skipped
                            // without notice, as are comments.
                            switch (printItem.Name)
                            {
                                // Overwrites the one setup object, so with several PrintSetup
                                // elements the last one wins.
                                case "PrintSetup":
                                    printBarcode.printSetup.Width = ((XmlElement)printItem).GetAttribute("Width");
                                    printBarcode.printSetup.Height = ((XmlElement)printItem).GetAttribute("Height");
                                    printBarcode.printSetup.Speed = ((XmlElement)printItem).GetAttribute("Speed");
                                    printBarcode.printSetup.Density = ((XmlElement)printItem).GetAttribute("Density");
                                    printBarcode.printSetup.Sensor = ((XmlElement)printItem).GetAttribute("Sensor");
                                    printBarcode.printSetup.Vertical = ((XmlElement)printItem).GetAttribute("Vertical");
                                    printBarcode.printSetup.Pchar = ((XmlElement)printItem).GetAttribute("Pchar");
                                    break;
                                // Six numeric attributes go through int.Parse and must be present;
                                // one bad value aborts the whole load.
                                case "PrintWord":
                                    PrintBarcode.PrintWord printWord = new PrintBarcode.PrintWord();
                                    printWord.X = int.Parse(((XmlElement)printItem).GetAttribute("X"));
                                    printWord.Y = int.Parse(((XmlElement)printItem).GetAttribute("Y"));
                                    printWord.FontHeight = int.Parse(((XmlElement)printItem).GetAttribute("FontHeight"));
                                    printWord.Rotation = int.Parse(((XmlElement)printItem).GetAttribute("Rotation"));
                                    printWord.FontStype = int.Parse(((XmlElement)printItem).GetAttribute("FontStype"));
                                    printWord.FontUnderLine = int.Parse(((XmlElement)printItem).GetAttribute("FontUnderLine"));
                                    printWord.FaceName = ((XmlElement)printItem).GetAttribute("FaceName");
                                    printWord.Content = ((XmlElement)printItem).GetAttribute("Content");
                                    printWord.Text = ((XmlElement)printItem).GetAttribute("Text");
                                    printWord.Key = ((XmlElement)printItem).GetAttribute("Key");

                                    printBarcode.printWords.Add(printWord);
                                    break;
                                // Every value is kept as a string, so this case cannot fail on
                                // attribute content.
                                case "PrintCode":
                                    PrintBarcode.PrintCode printCode = new PrintBarcode.PrintCode();
                                    printCode.X = ((XmlElement)printItem).GetAttribute("X");
                                    printCode.Y = ((XmlElement)printItem).GetAttribute("Y");
                                    printCode.CodeType = ((XmlElement)printItem).GetAttribute("CodeType");
                                    printCode.Height = ((XmlElement)printItem).GetAttribute("Height");
                                    printCode.Readable = ((XmlElement)printItem).GetAttribute("Readable");
                                    printCode.Rotation = ((XmlElement)printItem).GetAttribute("Rotation");
                                    printCode.Narrow = ((XmlElement)printItem).GetAttribute("Narrow");
                                    printCode.Wide = ((XmlElement)printItem).GetAttribute("Wide");
                                    printCode.Text = ((XmlElement)printItem).GetAttribute("Text");
                                    printCode.Code = ((XmlElement)printItem).GetAttribute("Code");

                                    printBarcode.printCodes.Add(printCode);
                                    break;
                            }
                        }
                        // A layout is appended after its items are read, which keeps document
                        // order.
                        printBarcodes.Add(printBarcode);

                    }
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, so a load failure surfaces from the type
                // initializer.
                throw;
            }
        }
    }

    /// <summary>
    /// Its single member is an object instance created once, when the class is first used, and
    /// shared by all code that reads lockres.
    /// </summary>
    public static class lockClass
    {
        public static object lockres = new object();
    }
}
