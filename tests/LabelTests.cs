/*
 * Drives label printing through the app's forms and Printer methods, then reads back the command
 * lines written to TSC_<printer>.txt in the base directory. Label clears that file, runs the print
 * action and returns its lines. Values picks out the text or code content of one command. Click
 * fills named form controls and presses a button. The last tests check how layouts are parsed from
 * settings, and use a temporary XML/Barcode.xml language table to check translated captions and
 * that printing errors are thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BarcodePrint;
using Xunit;

namespace Tests
{
    /// <summary>Labels printed through the shipped PrintSettings.xml, read back from the
    /// printer stand-in's file.</summary>
    public class LabelTests
    {
        /// <summary>
        /// Returns an empty list when the print action writes no file, so a test fails on its
        /// content checks rather than on a missing-file exception.
        /// </summary>
        static List<string> Label(string printer, Action print)
        {
            // For printer "FensaDex1" this gives TSC_FensaDex1.txt, matching the PrintName
            // asserted in LayoutsAreParsedFromPrintSettings.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TSC_" + printer + ".txt");
            // Clearing the file first keeps an earlier test's output from being read back;
            // File.Delete does nothing if the file is absent.
            File.Delete(file);
            print();
            return File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
        }

        /// <summary>The last quoted field of each line of a command: a text's content or a code's value.</summary>
        static List<string> Values(List<string> label, string command)
        {
            // The trailing space after the command keeps one command from matching another that
            // merely starts with the same letters. LastIndexOf finds the last `,"`, +2 skips past
            // it, and TrimEnd drops the closing quote, so a value that itself contains `,"` would
            // be cut short.
            return label.Where(l => l.StartsWith(command + " ")).Select(l => l.Substring(l.LastIndexOf(",\"") + 2).TrimEnd('"')).ToList();
        }

        /// <summary>
        /// nameTextPairs alternates control name and text, so an odd count throws at i + 1.
        /// Controls are looked up by Name among the form's direct children only.
        /// </summary>
        static void Click(Form form, string button, params string[] nameTextPairs)
        {
            // The form is shown before the clicks because PerformClick raises Click only on a
            // button that can be selected, which needs it to be visible. Showing also runs Load
            // before the test's texts overwrite the controls.
            form.Show();
            try
            {
                for (int i = 0; i < nameTextPairs.Length; i += 2) form.Controls[nameTextPairs[i]].Text = nameTextPairs[i + 1];
                ((Button)form.Controls[button]).PerformClick();
            }
            finally
            {
                // Closing in finally keeps a failing click from leaving the window open for later
                // tests.
                form.Close();
            }
        }

        [Fact]
        public void MainWindowPrintsWorkOrderLabel()
        {
            // The three controls take the work order, batch and formula. The 200 g weight asserted
            // below is not entered here and comes from the form itself.
            var label = Label("2DMMicroScale01", () => Click(new BarcodePrintTest(), "barcodePrint", "textBox1", "WO1", "txt2", "B7", "txt1", "F001"));

            Assert.Equal(new[] { "工单：WO1", "批次：B7", "配方：F001", "重量：200 g" }, Values(label, "WINDOWSFONT").Take(4));
            Assert.Equal(new[] { "B7" }, Values(label, "BARCODE"));
            // The first five lines are the layout's setup commands, in this order, before any
            // field is drawn.
            Assert.Equal(new[] { "SIZE 76 mm, 38 mm", "SPEED 4", "DENSITY 8", "GAP 3 mm, 0 mm", "CLS" }, label.Take(5));
            Assert.Equal("PRINT 1,1", label.Last());
        }

        [Fact]
        public void CompletionLabelFillsGridInChannelOrderAndTotal()
        {
            // Records are out of channel order, channel 4 is missing and channel 3 has no values,
            // which exercises sorting, gaps and empty cells.
            var model = new WorkOrderCompletionBarcodeModel
            {
                WorkOrderNo = "A1117111800001",
                ProductNo = "Formula001",
                Batch = 3,
                listWeighingRecordModels = new List<WeighingRecordModel>
                {
                    new WeighingRecordModel { ChannelNo_Sort = 2, SetValue = 0.25m, WeighingValue = 0.3m, PrintError = 1 },
                    new WeighingRecordModel { ChannelNo_Sort = 1, SetValue = 0.35m, WeighingValue = 0.351m },
                    new WeighingRecordModel { ChannelNo_Sort = 3 },
                    new WeighingRecordModel { ChannelNo_Sort = 5, SetValue = 0.15m, WeighingValue = 0.15m },
                },
            };

            // The output is expected under the station name with "Error" appended, not under the
            // station name alone.
            var texts = Values(Label("MMicroScale01_NorroTor1Error", () => new Printer("MMicroScale01_NorroTor1").PrintBarcode_NorroTor(model)), "WINDOWSFONT");

            // 751 g is 351 + 250 + 150. Channel 2 counts its 0.25 set value rather than its 0.3
            // reading because its PrintError is set, and channel 3 adds nothing.
            Assert.Equal(new[] { "工单：A1117111800001", "批次：3", "配方：Formula001", "总重：751g" }, texts.Take(4));
            // Skip(5) passes the four header texts and one more field. The grid then follows
            // channel order 1, 2, 3, 5, and its fifth cell stays empty.
            Assert.Equal(new[] { "[01]:351 g", "[02]:250 g*", "[03]:", "[05]:150 g", "" }, texts.Skip(5).Take(5));
        }

        [Fact]
        public void RalrerelFormPrintsOneComposedBarcodePerCopy()
        {
            var label = Label("RALRERELBarcode", () => Click(new frm_RALREREL(), "button1", "txtMaterialNo", "T001", "txtDate", "2017-12-1", "txtWG", "05", "txtCount", "2"));

            // Each code is "10", the material no, fixed digits, the date as yyMMdd (171201), the
            // weight "05", more fixed digits, and then the copy number 01 or 02. Count 2 gives two
            // copies.
            Assert.Equal(new[] { "10T00199991712010599901", "10T00199991712010599902" }, Values(label, "BARCODE"));
            Assert.Equal(new[] { "物料编号:T001", "重量：5 g", "物料编号:T001", "重量：5 g" }, Values(label, "WINDOWSFONT"));
        }

        [Fact]
        public void RenlatiaFormPrintsCustomerAndCompound()
        {
            // Saved and restored in finally so that any UI culture change made while the form runs
            // does not carry over to later tests on this thread.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                var label = Label("RENLATIA", () => Click(new frm_RENLATIA(), "button1"));

                Assert.Equal(new[] { "客户：配方", "胶料：示例公司 (SAMPLE)" }, Values(label, "WINDOWSFONT"));
                Assert.Equal(new[] { "PK51606030335" }, Values(label, "BARCODE"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void ErrorLabelPrintsOnStationErrorLayout()
        {
            // As with the completion label, this label is expected in the file for the station
            // name plus "Error".
            var label = Label("2DMMicroScale01Error", () => new Printer("2DMMicroScale01").PrintErrorBarcode("WO1", "B1"));

            // Only the work order and batch come from the arguments. The weight lines come from
            // elsewhere.
            Assert.Equal(new[] { "工单：WO1", "批次：B1", "[1]810 g", "[3]500 g", "[4]500 g" }, Values(label, "WINDOWSFONT"));
        }

        [Fact]
        public void LorbeNiaLabel()
        {
            var label = Label("LorbeNia", () => new Printer("LorbeNia").PrintBarcode_LorbeNia("WO1", "B1", "F1", "BC1"));

            Assert.Equal(new[] { "工单：WO1", "批次：B1", "配方：F1" }, Values(label, "WINDOWSFONT").Take(3));
            Assert.Equal(new[] { "BC1" }, Values(label, "BARCODE"));
        }

        [Fact]
        public void FensaDex1PrintsTheTwoDimensionalCodeInsteadOfTheBarcode()
        {
            var label = Label("FensaDex1", () => new Printer("FensaDex1").PrintBarcode_FensaDex1("L1", "T2", "LN3", "F4",
                new List<string> { "W1", "W2" }, new List<string> { "B1" }, "12.5", "BC"));

            var texts = Values(label, "WINDOWSFONT");
            // Captions and values are printed as separate text fields, so they alternate in this
            // list.
            Assert.Equal(new[] { "配料单", "批号：", "L1", "罐号：", "T2" }, texts.Take(5));
            Assert.Equal(new[] { "W1", "W2", "", "条码：", "B1", "" }, texts.Skip(10).Take(6));
            // The QR content joins the arguments with commas in the Order of the layout's 2D code
            // types asserted in LayoutsAreParsedFromPrintSettings.
            Assert.Contains("QRCODE 420,40,L,4,A,0,M2,S3,\"L1,T2,LN3,F4,12.5\"", label);
            // The layout defines a barcode, yet none is printed for this station.
            Assert.Empty(Values(label, "BARCODE"));
        }

        [Fact]
        public void FensaDex2Label()
        {
            var label = Label("FensaDex2", () => new Printer("FensaDex2").PrintBarcode_FensaDex2());

            Assert.Equal(new[] { "料包编号：Ca/Zn-", "料包批号：200401", "重量：5120.35" }, Values(label, "WINDOWSFONT").Take(3));
            Assert.Equal(new[] { "200401" }, Values(label, "BARCODE"));
        }

        [Fact]
        public void FensaDex3Label()
        {
            var label = Label("FensaDex3", () => new Printer("FensaDex3").PrintBarcode_FensaDex3());

            Assert.Equal(new[] { "总料包编号：Ca/Zn-1-A", "总料包批号：T200401", "总重量：5120.35" }, Values(label, "WINDOWSFONT"));
            Assert.Contains("QRCODE 420,40,L,4,A,0,M2,S3,\"Ca/Zn-1-ACa/Zn-1-A,T200401T200401,2520.55\"", label);
        }

        [Fact]
        public void TotalPackageLabel()
        {
            var label = Label("FensaDexTotalPackage", () => new Printer("FensaDexTotalPackage").PringTotalPackage_FensaDex("TP1", "TL1", 12.50m));

            // The decimal 12.50m prints as 12.5, without the trailing zero.
            Assert.Equal(new[] { "总料包编号：TP1", "总料包批号：TL1", "总重量：12.5" }, Values(label, "WINDOWSFONT"));
            Assert.Contains("QRCODE 420,40,L,4,A,0,M2,S3,\"TP1,TL1,12.5\"", label);
        }

        [Fact]
        public void PackageLabel()
        {
            var package = new PackageModelPrintModel { PackageNo = "P1", PackageLotNum = "L1", PackageWeight = 3.750m, LeastsoakTime = 3, SoakTime = 4, PackageUser = "U1" };

            var label = Label("FensaDexPackage", () => new Printer("FensaDexPackage").PringPackage_FensaDex(package));

            // 3.750m prints as 3.75, and PackageUser does not appear among the first five texts.
            Assert.Equal(new[] { "料包编号：P1", "料包批号：L1", "重量：3.75", "标准浸泡时间：3", "浸泡时间：4" }, Values(label, "WINDOWSFONT").Take(5));
            Assert.Equal(new[] { "L1" }, Values(label, "BARCODE"));
        }

        [Fact]
        public void LayoutsAreParsedFromPrintSettings()
        {
            // printBarcodes is static and holds every station layout read from PrintSettings.xml.
            PrintBarcode layout = LoadDeviceXml.printBarcodes.Single(p => p.StationName == "FensaDex1");

            Assert.Equal(11, LoadDeviceXml.printBarcodes.Count);
            Assert.Equal("TSC_FensaDex1", layout.PrintName);
            Assert.Equal(1, layout.PrintQty);
            // All setup values are kept as strings, exactly as written in the settings.
            Assert.Equal(new[] { "76", "38", "4", "8", "0", "3", "0" }, new[] { layout.printSetup.Width, layout.printSetup.Height, layout.printSetup.Speed,
                layout.printSetup.Density, layout.printSetup.Sensor, layout.printSetup.Vertical, layout.printSetup.Pchar });
            var word = layout.printWords[1];
            Assert.Equal(new object[] { 20, 36, 24, 0, 0, 0, "黑体", "批号：", "LotNoLabel" },
                new object[] { word.X, word.Y, word.FontHeight, word.Rotation, word.FontStype, word.FontUnderLine, word.FaceName, word.Text, word.Key });
            var code = layout.printCodes.Single();
            Assert.Equal(new[] { "40", "400", "128M", "60", "1", "0", "2", "2" }, new[] { code.X, code.Y, code.CodeType, code.Height, code.Readable, code.Rotation, code.Narrow, code.Wide });
            Assert.Equal(new[] { "420", "40", "4" }, new[] { layout.print2DCodes.Single().X, layout.print2DCodes.Single().Y, layout.print2DCodes.Single().Height });
            // Types are compared in Order sequence, which is the order their values are joined for
            // the QR content.
            Assert.Equal(new[] { "LotNo", "TankNo", "LineNo", "Formula", "TotalWeight" }, layout.print2DCodeTypes.OrderBy(t => t.Order).Select(t => t.Type));
            Assert.All(layout.print2DCodeTypes, t => Assert.True(t.ValidFlag));
        }

        /// <summary>Runs test with XML/Barcode.xml holding xml, and deletes the file again.</summary>
        static void WithBarcodeXml(string xml, Action test)
        {
            // CreateDirectory does nothing if the folder already exists.
            string file = Path.Combine(Application.StartupPath, "XML", "Barcode.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, xml);
            try
            {
                test();
            }
            finally
            {
                // Deleting in finally means other tests print with no language table even if this
                // one fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void CaptionsAreTranslatedWhenBarcodeXmlHasLanguageTable()
        {
            // Only the work order caption has a row in the table, so the batch caption below stays
            // untranslated.
            WithBarcodeXml("<NewDataSet><BarcodeLanguage><WordCode>工单：</WordCode><zh-CN>工单号：</zh-CN></BarcodeLanguage></NewDataSet>", () =>
            {
                var label = Label("2DMMicroScale01", () => new Printer("2DMMicroScale01").PrintBarcode("WO1", "B1", "F1", 200, "BC1"));

                Assert.Equal(new[] { "工单号：WO1", "批次：B1" }, Values(label, "WINDOWSFONT").Take(2));
            });
        }

        [Fact]
        public void PrintingErrorsReachTheCaller()
        {
            // A language table without the zh-CN column that captions are read from.
            WithBarcodeXml("<NewDataSet><BarcodeLanguage><WordCode>工单：</WordCode><en-US>Work order:</en-US></BarcodeLanguage></NewDataSet>", () =>
            {
                // Both the plain and the completion print paths must let the exception out rather
                // than print. The record list is empty, so the completion failure can only come
                // from the captions.
                Assert.Throws<ArgumentException>(() => new Printer("2DMMicroScale01").PrintBarcode("WO1", "B1", "F1", 200, "BC1"));
                Assert.Throws<ArgumentException>(() => new Printer("MMicroScale01_NorroTor1").PrintBarcode_NorroTor(
                    new WorkOrderCompletionBarcodeModel { WorkOrderNo = "WO1", listWeighingRecordModels = new List<WeighingRecordModel>() }));
            });
        }
    }
}
