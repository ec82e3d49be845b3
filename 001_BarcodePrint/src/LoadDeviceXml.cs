/*
 * Builds in-memory configuration from two XML files in the application base directory. Device
 * stations from DeviceSettings.xml go into listDeviceServices, and label print layouts from
 * PrintSettings.xml go into printBarcodes. The static constructor creates both lists and then runs
 * the print-settings loader, so the first access to either field triggers loading. The device
 * loader walks DeviceService elements into DeviceService, Group and Device objects three levels
 * deep and swallows any error. The print loader turns each layout element into a PrintBarcode with
 * its setup and item lists, and lets its errors escape.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace BarcodePrint
{
    public class LoadDeviceXml
    {
        /// <summary>
        /// InitDeviceSetting fills this with one DeviceService per DeviceService element, in
        /// document order; each service's groups and devices keep the order of their child
        /// elements.
        /// </summary>
        public static List<DeviceService> listDeviceServices;

        /// <summary>
        /// GetPrinterSetting reassigns this for every PrintSetting element, so after loading it
        /// holds only the layouts of the last such element.
        /// </summary>
        public static List<PrintBarcode> printBarcodes;

        /// <summary>
        /// Runs once, before the first access to any static member. The lists are created first so
        /// they exist even when a file holds no matching elements. An exception from
        /// GetPrinterSetting leaves as a TypeInitializationException, and the class then stays
        /// unusable for the rest of the process.
        /// </summary>
        static LoadDeviceXml()
        {
            listDeviceServices = new List<DeviceService>();
            printBarcodes = new List<PrintBarcode>();

            GetPrinterSetting();
        }


        /// <summary>
        /// Reads DeviceSettings.xml and appends the parsed services to listDeviceServices. Every
        /// attribute goes through the Attributes indexer, which yields null for a missing
        /// attribute, so a missing one ends in a NullReferenceException. That, and any load or
        /// parse failure, is caught and dropped without a trace.
        /// </summary>
        private static void InitDeviceSetting()
        {
            try
            {
                XmlDocument doc = new XmlDocument();

                doc.Load(AppDomain.CurrentDomain.BaseDirectory + "\\DeviceSettings.xml");
                XmlElement xel = doc.DocumentElement;
                // GetElementsByTagName matches DeviceService elements at any depth below the root,
                // not only direct children.
                XmlNodeList xnl = xel.GetElementsByTagName("DeviceService");
                // Clearing the local does not affect xnl, whose nodes still belong to the loaded
                // document.
                doc = null;
                foreach (XmlNode node in xnl)
                {
                    DeviceService ds = new DeviceService();

                    ds.listGroups = new List<Group>();

                    ds.IP = node.Attributes["IP"].Value;
                    ds.Port = node.Attributes["Port"].Value;
                    ds.StationNo = node.Attributes["StationNo"].Value;
                    ds.Name = node.Attributes["Name"].Value;

                    // Every child node is taken as a group with no element-type check; a comment
                    // node has null Attributes and ends the load through the catch.
                    foreach (XmlNode nodeGroup in node.ChildNodes)
                    {
                        Group g = new Group();
                        g.listDevices = new List<Device>();

                        g.Name = nodeGroup.Attributes["Name"].Value;
                        g.Sort = nodeGroup.Attributes["Sort"].Value;

                        foreach (XmlNode nodeDevice in nodeGroup.ChildNodes)
                        {
                            Device d = new Device();

                            d.IO_Address = nodeDevice.Attributes["IO_Address"].Value;
                            // int.Parse throws FormatException for an empty or non-numeric Length
                            // or Step, which the catch absorbs; for example, Length="12.5" stops
                            // the load at this device.
                            d.Length = int.Parse(nodeDevice.Attributes["Length"].Value);
                            d.Title = nodeDevice.Attributes["Title"].Value;
                            d.Step = int.Parse(nodeDevice.Attributes["Step"].Value);

                            g.listDevices.Add(d);


                        }
                        ds.listGroups.Add(g);
                    }
                    // A service is appended only after all its groups and devices parsed. A
                    // failure inside it discards that service while the ones appended earlier
                    // remain.
                    listDeviceServices.Add(ds);
                }
            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// Reads PrintSettings.xml into printBarcodes, one PrintBarcode per element child of a
        /// PrintSetting element. XmlElement.GetAttribute returns an empty string for a missing
        /// attribute, so absent text fields simply stay empty while an absent numeric one fails
        /// int.Parse.
        /// </summary>
        private static void GetPrinterSetting()
        {
            try
            {
                XmlDocument doc = new XmlDocument();

                doc.Load(AppDomain.CurrentDomain.BaseDirectory + "\\PrintSettings.xml");

                XmlElement xel = doc.DocumentElement;

                XmlNodeList xnl = xel.GetElementsByTagName("PrintSetting");

                foreach (XmlNode node in xnl)
                {
                    // The list is recreated for each PrintSetting element; with two such elements
                    // holding 3 and 2 layouts, the result keeps only the 2.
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
                        printBarcode.printLines = new List<PrintBarcode.PrintLine>();
                        printBarcode.print2DCodes = new List<PrintBarcode.Print2DCode>();
                        printBarcode.print2DCodeTypes = new List<PrintBarcode.Print2DCodeType>();

                        // These casts hold because non-element nodes were skipped just above.
                        printBarcode.PrintName = ((XmlElement)nodePrint).GetAttribute("PrintName");
                        printBarcode.StationName = ((XmlElement)nodePrint).GetAttribute("StationName");
                        printBarcode.PrintQty = int.Parse(((XmlElement)nodePrint).GetAttribute("PrintQty"));

                        // Items are dispatched by node name. Unknown names and non-element nodes,
                        // such as comments named #comment, match no case and are ignored, so the
                        // casts inside the cases always see elements.
                        foreach (XmlNode printItem in nodePrint.ChildNodes)
                        {
                            switch (printItem.Name)
                            {
                                // Fills the single setup object in place. If several PrintSetup
                                // elements appear, the later ones overwrite every field, and any
                                // absent attribute becomes an empty string.
                                case "PrintSetup":
                                    printBarcode.printSetup.Width = ((XmlElement)printItem).GetAttribute("Width");
                                    printBarcode.printSetup.Height = ((XmlElement)printItem).GetAttribute("Height");
                                    printBarcode.printSetup.Speed = ((XmlElement)printItem).GetAttribute("Speed");
                                    printBarcode.printSetup.Density = ((XmlElement)printItem).GetAttribute("Density");
                                    printBarcode.printSetup.Sensor = ((XmlElement)printItem).GetAttribute("Sensor");
                                    printBarcode.printSetup.Vertical = ((XmlElement)printItem).GetAttribute("Vertical");
                                    printBarcode.printSetup.Pchar = ((XmlElement)printItem).GetAttribute("Pchar");
                                    break;
                                // All six numeric attributes must be present and integral,
                                // otherwise int.Parse throws and the whole load fails.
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
                                // Unlike PrintWord, every value stays a string, so no attribute
                                // content here can make the load fail.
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
                                // All four position and size values are parsed as integers, so
                                // each must be present and numeric.
                                case "PrintLine":
                                    PrintBarcode.PrintLine printLine = new PrintBarcode.PrintLine();
                                    printLine.X = int.Parse(((XmlElement)printItem).GetAttribute("X"));
                                    printLine.Y = int.Parse(((XmlElement)printItem).GetAttribute("Y"));
                                    printLine.Width = int.Parse(((XmlElement)printItem).GetAttribute("Width"));
                                    printLine.Height = int.Parse(((XmlElement)printItem).GetAttribute("Height"));

                                    printBarcode.printLines.Add(printLine);
                                    break;
                                // Its four attributes are kept as strings; none are parsed.
                                case "Print2DCode":
                                    PrintBarcode.Print2DCode print2DCode = new PrintBarcode.Print2DCode();
                                    print2DCode.X = ((XmlElement)printItem).GetAttribute("X");
                                    print2DCode.Y = ((XmlElement)printItem).GetAttribute("Y");
                                    print2DCode.Height = ((XmlElement)printItem).GetAttribute("Height");
                                    print2DCode.Code = ((XmlElement)printItem).GetAttribute("Code");


                                    printBarcode.print2DCodes.Add(print2DCode);
                                    break;
                                // Order and Length must parse as integers. ValidFlag is true only
                                // for exactly "Y", so "y", "N" or a missing attribute all give
                                // false.
                                case "Print2DCodeType":
                                    PrintBarcode.Print2DCodeType print2DCodeType = new PrintBarcode.Print2DCodeType();
                                    print2DCodeType.Order = int.Parse(((XmlElement)printItem).GetAttribute("Order"));
                                    print2DCodeType.ValidFlag = ((XmlElement)printItem).GetAttribute("ValidFlag") == "Y";
                                    print2DCodeType.Length = int.Parse(((XmlElement)printItem).GetAttribute("Length"));
                                    print2DCodeType.Format = ((XmlElement)printItem).GetAttribute("Format");
                                    print2DCodeType.Type = ((XmlElement)printItem).GetAttribute("Type");
                                    print2DCodeType.Text = ((XmlElement)printItem).GetAttribute("Text");

                                    printBarcode.print2DCodeTypes.Add(print2DCodeType);
                                    break;
                            }
                        }
                        // A layout is appended only after all its items are read, so layouts keep
                        // document order.
                        printBarcodes.Add(printBarcode);

                    }
                }
            }
            catch
            {
                // A throw with no operand rethrows the original exception with its stack trace,
                // which then reaches the static constructor.
                throw;
            }
        }
    }
}
