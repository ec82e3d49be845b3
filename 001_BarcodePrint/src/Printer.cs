/*
 * Fills label templates with work-order, batch, formula, weight and package data and sends each
 * filled template to the printer. The constructor reads an optional language table from
 * XML/Barcode.xml into a DataSet and picks two templates from LoadDeviceXml.printBarcodes by
 * station name. Each print method walks its template's printWords and sets Content by Key,
 * sometimes swapping the caption for the zh-CN column of a matching BarcodeLanguage row. It then
 * sets the Code of the linear barcodes and, on some layouts, builds the 2D code from its valid
 * code types before calling TSCBarcodePrint. The template objects are changed in place, so a
 * Content not overwritten by a call keeps whatever an earlier call left there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BarcodePrint
{
    /// <summary>
    /// Holds one station's two templates and the language table. Each print method recognises only
    /// its own set of keys, so callers must pick the method that matches the layout of the template
    /// configured for the station. The object keeps no per-call state apart from what it writes
    /// into the templates.
    /// </summary>
    public class Printer
    {
        /// <summary>
        /// Template for the main label: the first entry in LoadDeviceXml.printBarcodes whose
        /// StationName equals the station name exactly, with case counting. It stays null when
        /// nothing matches, and then every method that uses it returns without printing or raising
        /// an error.
        /// </summary>
        private PrintBarcode printService;
        /// <summary>
        /// Template for the second label layout, looked up as the station name with "Error"
        /// appended, for example "Mixer1" becomes "Mixer1Error". It is used by PrintErrorBarcode
        /// and PrintBarcode_NorroTor.
        /// </summary>
        private PrintBarcode printErrorService;

        /// <summary>
        /// Set from the constructor argument. Templates are looked up from it only in the
        /// constructor, so later changes to it do not pick a different template.
        /// </summary>
        private string StationName = "";

        private bool CreateBarcode = false;

        /// <summary>
        /// Source of the BarcodeLanguage table. It stays empty when Barcode.xml is missing, and
        /// every lookup first checks for a non-empty BarcodeLanguage table, so with no file the
        /// captions print exactly as the template's Text.
        /// </summary>
        private DataSet ds = new DataSet();

        /// <summary>
        /// Leaves both templates null, so every print method on an instance built this way returns
        /// without printing anything.
        /// </summary>
        public Printer()
        {
        }

        /// <summary>
        /// Any exception here, such as a broken Barcode.xml or a layout list that failed to load,
        /// reaches the caller.
        /// </summary>
        public Printer(string StationName)
        {
            try
            {
                // The file is optional. ReadXml runs only when it exists, so a missing file is not
                // an error, while a malformed one throws and reaches the caller.
                if (System.IO.File.Exists(Application.StartupPath + "/XML/Barcode.xml"))
                {
                    ds.ReadXml(Application.StartupPath + "/XML/Barcode.xml");
                }
                this.StationName = StationName;
                // FirstOrDefault returns null when no entry matches and the first entry when
                // several share the name. The two lookups are independent, so either template can
                // be null while the other is set.
                printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName).FirstOrDefault();
                printErrorService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName + "Error").FirstOrDefault();
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace, so the try/catch adds no handling
                // of its own. The same pattern appears in every method below.
                throw;
            }
        }

        /// <summary>
        /// Doubles single quotes so that a caption such as Operator's becomes Operator''s inside
        /// the DataTable.Select filter WordCode='...'. Without this, the quote would end the string
        /// literal and Select would throw a syntax error. A null value passes through, and the
        /// concatenation then yields the filter WordCode=''.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        //工单墨水打印条码
        public void PrintBarcode(string strWorkOrderNO, string Batch, string FormulaName, double WeighingWeight, string barcode)
        {
            // Every failure, including the printer call, is rethrown to the caller, as in every
            // print method here.
            try
            {
                // With no template for the station the call does nothing, and the barcode and
                // weight are silently not printed.
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var pr in printService.printWords)
                        {
                            // The caption Text serves both as the lookup key into BarcodeLanguage
                            // and as the fallback text to print.
                            string ww = pr.Text;
                            string showText = ww;
                            //判断是否是多语言转换Script
                            if (ds.Tables.Count > 0 && ds.Tables.Contains("BarcodeLanguage") && ds.Tables["BarcodeLanguage"].Rows.Count > 0)
                            {
                                // The filter needs a WordCode column in the BarcodeLanguage table.
                                // If that column is missing, Select throws and the whole label is
                                // aborted.
                                DataRow[] r = ds.Tables["BarcodeLanguage"].Select("WordCode='" + EscapeFilterValue(ww) + "'");

                                // Example: Text "Batch:" with a row whose WordCode is "Batch:"
                                // prints that row's zh-CN value; with no such row, "Batch:" prints
                                // as is. Only the first matching row is used, and a table without
                                // a zh-CN column throws here.
                                showText = r.Length > 0 ? r[0]["zh-CN"].ToString() : ww;
                            }

                            // Each Content is the caption followed by its value. Keys not listed
                            // keep the Content the template already held, which may come from an
                            // earlier print.
                            switch (pr.Key)
                            {
                                case "WorkCommand":
                                    pr.Content = showText + strWorkOrderNO;
                                    break;
                                case "Batch":
                                    pr.Content = showText + Batch;
                                    break;
                                case "FormulaName":
                                    pr.Content = showText + FormulaName;
                                    break;
                                case "MaterialPackageWeight":
                                    // Example: WeighingWeight 12.5 gives the caption followed by
                                    // "12.5 g". ToString uses the current culture, so the decimal
                                    // separator follows the machine's regional settings.
                                    pr.Content = showText + WeighingWeight.ToString() + " g";
                                    break;
                                case "MachineName":
                                    // Always prints the caption followed by 1; no argument feeds
                                    // this field.
                                    pr.Content = showText + "1";
                                    break;
                                case "WeighingTime":
                                    // Current local time in the current culture's default date and
                                    // time format.
                                    pr.Content = showText + DateTime.Now.ToString();
                                    break;
                                case "EffectiveTime":
                                    // The print time plus seven days, in the same default format.
                                    pr.Content = showText + DateTime.Now.AddDays(7).ToString();
                                    break;
                                case "MaterialNo":
                                    // Appends the literal words MaterialNo and MaterialName
                                    // (below), not values from the arguments.
                                    pr.Content = showText + "MaterialNo";
                                    break;
                                case "MaterialName":
                                    pr.Content = showText + "MaterialName";
                                    break;
                                case "Barcode":
                                    pr.Content = showText + barcode;
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)
                    {
                        // Every linear barcode on the label encodes the same barcode string.
                        printService.printCodes.ForEach(b => b.Code = barcode);
                    }

                    // Both lists must be non-null and non-empty. Otherwise the whole 2D step is
                    // skipped and any 2D code keeps its earlier content.
                    if (printService.print2DCodeTypes != null && printService.print2DCodes != null && printService.print2DCodeTypes.Count > 0 && printService.print2DCodes.Count > 0)
                    {
                        // Only types with ValidFlag set are visited, in ascending Order. Types
                        // whose name is not listed below keep their current Text.
                        foreach (var order in printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order))
                        {
                            switch (order.Type)
                            {
                                case "CompletionBarcode":
                                    order.Text = barcode;
                                    break;
                                case "ProductNo":
                                    order.Text = FormulaName;
                                    break;
                                case "CusWorkOrderNo":
                                    order.Text = "CusWO001";
                                    break;
                                case "WorkOrderNo":
                                    order.Text = strWorkOrderNO;
                                    break;
                                case "Batch":
                                    order.Text = Batch;
                                    break;
                                case "FormulaCode":
                                    order.Text = FormulaName;
                                    break;
                                case "FormulaName":
                                    order.Text = FormulaName;
                                    break;
                                case "PartClass":
                                    order.Text = "2";
                                    break;
                                case "WeighingWeight":
                                    order.Text = WeighingWeight.ToString();
                                    break;
                                case "Unit":
                                    order.Text = "g";
                                    break;
                                case "WeighingTime":
                                    // order.Format is a DateTime format string from the template.
                                    // A null or empty value gives the general default format, and
                                    // an invalid one throws FormatException.
                                    order.Text = DateTime.Now.ToString(order.Format);
                                    break;
                                case "ExDate":
                                    // Three days after the print time, while the EffectiveTime
                                    // text field above adds seven.
                                    order.Text = DateTime.Now.AddDays(3).ToString(order.Format);
                                    break;
                                case "MachineNo":
                                    order.Text = "1";
                                    break;
                                case "Retain1":
                                    order.Text = "";
                                    break;
                                case "Retain2":
                                    order.Text = "";
                                    break;
                                case "Retain3":
                                    order.Text = "";
                                    break;
                            }
                        }

                        // Unlike the FensaDex methods, which join the Text of each type, the 2D
                        // payload here is only FormulaName. The Text values set above are
                        // therefore not encoded.
                        printService.print2DCodes.ForEach(b => b.Code = FormulaName);
                    }

                    // Sends the filled template to the printer. It is reached only when a template
                    // exists, even if no field was changed.
                    printService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        //出错墨水打印条码
        public void PrintErrorBarcode(string strWorkOrderNO, string Batch)
        {
            try
            {
                // Evaluates to the text "[1]".
                string RowMatrix = string.Format("[{0}]", 1);
                if (printErrorService != null)
                {
                    if (printErrorService.printWords != null)
                    {
                        // Every field is blanked first, so keys not set below print empty instead
                        // of showing an earlier label's values.
                        printErrorService.printWords.ForEach(c => c.Content = "");

                        //工单
                        PrintBarcode.PrintWord pp = printErrorService.printWords.Where(name => name.Key == "WorkCommand").FirstOrDefault();
                        // Each key is taken by first match, and a template without that key is
                        // skipped without error.
                        if (pp != null)
                        {
                            pp.Content = pp.Text + strWorkOrderNO;
                        }

                        pp = printErrorService.printWords.Where(name => name.Key == "Batch").FirstOrDefault();
                        if (pp != null)
                        {
                            pp.Content = pp.Text + Batch;
                        }

                        pp = printErrorService.printWords.Where(name => name.Key == "RowError").FirstOrDefault();
                        if (pp != null)
                        {
                            // Prints "[1]810 g": RowMatrix, then the number 810, then the unit. No
                            // argument feeds this field.
                            pp.Content = RowMatrix + 810 + " g";
                        }

                        // The key is built as the text "Row1_2". It is filled with the fixed text
                        // "[3]500 g", and "Row1_3" below gets "[4]500 g".
                        pp = printErrorService.printWords.Where(name => name.Key == "Row" + 1 + "_" + 2).FirstOrDefault();
                        if (pp != null)
                        {
                            pp.Content = "[3]" + 500 + " g";
                        }

                        pp = printErrorService.printWords.Where(name => name.Key == "Row" + 1 + "_" + 3).FirstOrDefault();
                        if (pp != null)
                        {
                            pp.Content = "[4]" + 500 + " g";
                        }

                        int row = 1;
                        int column = 1;
                        ArrayList al = new ArrayList();
                        al.Add(5);
                        al.Add(8);
                        foreach (var pBarcode in al)
                        {
                            bool itemExistsInMatrix = true;

                            switch (row)
                            {
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                    break;
                            }
                            switch (column)
                            {
                                case 1:
                                case 2:

                                    column = 1;
                                    row++;
                                    break;
                            }
                        }
                    }
                    // Runs even when printWords is null, and in that case the template prints with
                    // whatever Content it already had.
                    printErrorService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// (墨水) 任务单下转码完成-->执行出料(液)下达的执行任务打印墨水条码
        /// </summary>
        public void PrintBarcodeRALREREL(string FormulaName, double WeighingWeight, string barcode)
        {
            // Uses the main template, not the error one, and fills only two of its keys.
            try
            {
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var pr in printService.printWords)
                        {
                            string ww = pr.Text;
                            string showText = ww;
                            //判断是否是多语言转换Script
                            if (ds.Tables.Count > 0 && ds.Tables.Contains("BarcodeLanguage") && ds.Tables["BarcodeLanguage"].Rows.Count > 0)
                            {
                                DataRow[] r = ds.Tables["BarcodeLanguage"].Select("WordCode='" + EscapeFilterValue(ww) + "'");

                                // Uses the same lookup as PrintBarcode: the first matching zh-CN
                                // value, or the caption itself when no row matches.
                                showText = r.Length == 0 ? ww : StationName = r[0]["zh-CN"].ToString();
                            }

                            // The UTF-8 and GB2312 conversions produce decodedString and Chars2,
                            // and neither is used afterwards. What prints comes from showText.
                            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
                            Byte[] encodedBytes = utf8.GetBytes(showText);
                            String decodedString = utf8.GetString(encodedBytes);
                            Encoding gb2312 = Encoding.GetEncoding("gb2312");
                            // Encoding.GetEncoding("gb2312") throws when that code page is not
                            // available, and the label then fails with that error.
                            byte[] gChars = Encoding.Convert(utf8, gb2312, encodedBytes);
                            string Chars2 = gb2312.GetString(gChars);

                            // Only FormulaName and MaterialPackageWeight are filled. Every other
                            // word keeps its previous Content, because nothing here clears the
                            // template first.
                            switch (pr.Key)
                            {
                                case "FormulaName":
                                    // Ignores both the template caption and the translation, and
                                    // uses the fixed caption written in the code followed by
                                    // FormulaName.
                                    pr.Content = "物料编号:" + FormulaName;
                                    break;
                                case "MaterialPackageWeight":
                                    // Same pattern as PrintBarcode, for example 8 gives the
                                    // caption followed by "8 g".
                                    pr.Content = showText + WeighingWeight.ToString() + " g";
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)
                    {
                        // Every linear barcode encodes the given barcode.
                        printService.printCodes.ForEach(b => b.Code = barcode);
                    }

                    printService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 任务单下转码完成后的条码打印
        /// </summary>
        /// <param name="workOrderCompletionBarcodeModel"></param>
        public void PrintBarcode_NorroTor(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            try
            {
                // Uses the second ("Error") template. When it is null, nothing prints at all.
                if (printErrorService != null)
                {
                    if (printErrorService.printWords != null)
                    {
                        // Clearing comes before the record check, so a call with a null record
                        // list still prints a label whose fields are all blank.
                        printErrorService.printWords.ForEach(c => c.Content = "");
                        if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null)
                        {
                            PrintBarcode.PrintWord pp = printErrorService.printWords.Where(name => name.Key == "WorkCommand").FirstOrDefault();
                            if (pp != null)
                            {
                                string showText = pp.Text;
                                string showText2 = showText;

                                // The same first-match zh-CN translation as PrintBarcode, repeated
                                // for each key: the translated or original caption, followed by
                                // the model value.
                                if (ds.Tables.Count > 0 && ds.Tables.Contains("BarcodeLanguage") && ds.Tables["BarcodeLanguage"].Rows.Count > 0)
                                {
                                    DataRow[] r = ds.Tables["BarcodeLanguage"].Select("WordCode='" + EscapeFilterValue(showText) + "'");
                                    showText2 = r.Length > 0 ? r[0]["zh-CN"].ToString() : showText;
                                }

                                pp.Content = showText2 + workOrderCompletionBarcodeModel.WorkOrderNo;
                            }

                            pp = printErrorService.printWords.Where(name => name.Key == "Batch").FirstOrDefault();
                            if (pp != null)
                            {
                                string showText = pp.Text;
                                string showText2 = showText;

                                if (ds.Tables.Count > 0 && ds.Tables.Contains("BarcodeLanguage") && ds.Tables["BarcodeLanguage"].Rows.Count > 0)
                                {
                                    DataRow[] r = ds.Tables["BarcodeLanguage"].Select("WordCode='" + EscapeFilterValue(showText) + "'");
                                    showText2 = r.Length > 0 ? r[0]["zh-CN"].ToString() : showText;
                                }

                                pp.Content = showText2 + workOrderCompletionBarcodeModel.Batch;
                            }

                            pp = printErrorService.printWords.Where(name => name.Key == "FormulaName").FirstOrDefault();
                            if (pp != null)
                            {
                                string showText = pp.Text;
                                string showText2 = showText;
                                if (ds.Tables.Count > 0 && ds.Tables.Contains("BarcodeLanguage") && ds.Tables["BarcodeLanguage"].Rows.Count > 0)
                                {
                                    DataRow[] r = ds.Tables["BarcodeLanguage"].Select("WordCode='" + EscapeFilterValue(showText) + "'");
                                    showText2 = r.Length > 0 ? r[0]["zh-CN"].ToString() : showText;
                                }

                                // The FormulaName field shows the model's ProductNo.
                                pp.Content = showText2 + workOrderCompletionBarcodeModel.ProductNo;
                            }

                            pp = printErrorService.printWords.Where(name => name.Key == "MaterialPackageWeight").FirstOrDefault();
                            if (pp != null)
                            {
                                string showText = pp.Text;
                                string showText2 = showText;
                                if (ds.Tables.Count > 0 && ds.Tables.Contains("BarcodeLanguage") && ds.Tables["BarcodeLanguage"].Rows.Count > 0)
                                {
                                    DataRow[] r = ds.Tables["BarcodeLanguage"].Select("WordCode='" + EscapeFilterValue(showText) + "'");
                                    showText2 = r.Length > 0 ? r[0]["zh-CN"].ToString() : showText;
                                }

                                // Total weight: records with PrintError 0 add their WeighingValue,
                                // records with PrintError above 0 add their SetValue, and records
                                // with a negative PrintError add nothing. Both sums are multiplied
                                // by 1000. Example: WeighingValue 0.0125 (error 0) and SetValue
                                // 0.03 (error 2) give 12.5 + 30 = "42.5g", with no space before g.
                                pp.Content = showText2 + ((double)(workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : 
                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(w => w.PrintError == 0).Sum(s => s.WeighingValue) * 1000 + 
                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(w => w.PrintError > 0).Sum(s => s.SetValue) * 1000)).ToString() + "g";
                            }

                            pp = printErrorService.printWords.Where(name => name.Key == "WeighingTime").FirstOrDefault();
                            if (pp != null)
                            {
                                string showText = pp.Text;
                                string showText2 = showText;

                                if (ds.Tables.Count > 0 && ds.Tables.Contains("BarcodeLanguage") && ds.Tables["BarcodeLanguage"].Rows.Count > 0)
                                {
                                    DataRow[] r = ds.Tables["BarcodeLanguage"].Select("WordCode='" + EscapeFilterValue(showText) + "'");
                                    showText2 = r.Length > 0 ? r[0]["zh-CN"].ToString() : showText;
                                }

                                // Content is the current time alone, in yyyy/MM/dd HH:mm:ss, with
                                // no caption in front of it.
                                pp.Content = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                            }

                            // Records fill a grid of slots named Row{row}_{column}, four per row
                            // over four rows, in ascending ChannelNo_Sort. The 1st record goes to
                            // Row1_1, the 4th to Row1_4 and the 5th to Row2_1. After the 16th
                            // record row becomes 5, no case matches, and any further records are
                            // not printed.
                            int row = 1;
                            int column = 1;
                            // OrderBy is a stable sort, so records with equal ChannelNo_Sort keep
                            // their list order.
                            foreach (var WeighingRecordModel in workOrderCompletionBarcodeModel.listWeighingRecordModels.OrderBy(cns => cns.ChannelNo_Sort))
                            {
                                switch (row)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                        switch (column)
                                        {
                                            case 1:
                                            case 2:
                                            case 3:

                                                pp = printErrorService.printWords.Where(name => name.Key == "Row" + row + "_" + column).FirstOrDefault();
                                                if (pp != null)
                                                {
                                                    // The slot shows only the channel label, padded to
                                                    // two digits such as "[03]:", when SetValue is zero
                                                    // or negative.
                                                    pp.Content = "[" + WeighingRecordModel.ChannelNo_Sort.ToString().PadLeft(2, '0') + "]:";

                                                    if (WeighingRecordModel.SetValue > 0)
                                                    {
                                                        if (WeighingRecordModel.PrintError == 0)
                                                        {
                                                            // PrintError 0 prints the weighed value:
                                                            // WeighingValue 0.0125 on channel 3 gives "[03]:12.5
                                                            // g". A non-zero PrintError prints SetValue instead,
                                                            // marked with an asterisk: SetValue 0.03 gives
                                                            // "[03]:30 g*".
                                                            pp.Content = "[" + WeighingRecordModel.ChannelNo_Sort.ToString().PadLeft(2, '0') + "]:" + (double)(WeighingRecordModel.WeighingValue * 1000) + " g";
                                                        }
                                                        else
                                                        {
                                                            pp.Content = "[" + WeighingRecordModel.ChannelNo_Sort.ToString().PadLeft(2, '0') + "]:" + (double)(WeighingRecordModel.SetValue * 1000) + " g*";
                                                        }
                                                    }
                                                }
                                                // Columns 1 to 3 move to the next column on the same
                                                // row.
                                                column++;
                                                break;
                                            // Column 4 fills the last slot of the row, then wraps
                                            // to column 1 of the next row. Its formatting matches
                                            // the case above.
                                            case 4:
                                                pp = printErrorService.printWords.Where(name => name.Key == "Row" + row + "_" + column).FirstOrDefault();
                                                if (pp != null)
                                                {
                                                    pp.Content = "[" + WeighingRecordModel.ChannelNo_Sort.ToString().PadLeft(2, '0') + "]:";

                                                    if (WeighingRecordModel.SetValue > 0)
                                                    {
                                                        if (WeighingRecordModel.PrintError == 0)
                                                        {
                                                            pp.Content = "[" + WeighingRecordModel.ChannelNo_Sort.ToString().PadLeft(2, '0') + "]:" + (double)(WeighingRecordModel.WeighingValue * 1000) + " g";
                                                        }
                                                        else
                                                        {
                                                            pp.Content = "[" + WeighingRecordModel.ChannelNo_Sort.ToString().PadLeft(2, '0') + "]:" + (double)(WeighingRecordModel.SetValue * 1000) + " g*";
                                                        }
                                                    }
                                                }
                                                column = 1;
                                                row++;
                                                break;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    // Prints even when the template has no printWords or the model has no records.
                    printErrorService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// (墨水) codesytem-->执行出料(液)下达的执行任务打印墨水条码
        /// </summary>
        public void PrintBarcode_LorbeNia(string WorkOrderNo, string Batch, string FormulaName, string Barcode)
        {
            try
            {
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var pr in printService.printWords)
                        {
                            // No language lookup is done here, so captions print exactly as the
                            // template's Text.
                            string showText = pr.Text;

                            switch (pr.Key)
                            {
                                case "WorkOrderNo":
                                    pr.Content = showText + WorkOrderNo;
                                    break;
                                case "Batch":
                                    pr.Content = showText + Batch;
                                    break;
                                case "FormulaName":
                                    pr.Content = showText + FormulaName;
                                    break;
                                case "Date":
                                    // Example format: 2024/01/05 08:30, using minutes without
                                    // seconds.
                                    pr.Content = showText + DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)
                    {
                        // Every linear barcode encodes the Barcode argument.
                        printService.printCodes.ForEach(b => b.Code = Barcode);
                    }

                    printService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// codesytem-->执行出料(液)下达的执行任务打印墨水条码
        /// </summary>
        public void PrintBarcode_FensaDex1(string LotNo, string TankNo, string LineNo, string Formula,  List<string> WorkOrders, List<string> Barcodes, string TotalWg, string Barcode)
        {
            try
            {
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var pr in printService.printWords)
                        {
                            // Keys ending in Label or Lable, plus Title, print the caption alone.
                            // The matching value keys print the value alone, with no caption in
                            // front.
                            string showText = pr.Text;

                            switch (pr.Key)
                            {
                                case "Title":
                                    pr.Content = showText;
                                    break;
                                case "LotNoLabel":
                                    pr.Content = showText;
                                    break;
                                case "LotNo":
                                    pr.Content = LotNo;
                                    break;
                                case "TankNoLabel":
                                    pr.Content = showText;
                                    break;
                                case "TankNo":
                                    pr.Content = TankNo;
                                    break;
                                case "LineNoLabel":
                                    pr.Content = showText;
                                    break;
                                case "LineNo":
                                    pr.Content = LineNo;
                                    break;
                                case "FormulaLabel":
                                    pr.Content = showText;
                                    break;
                                case "Formula":
                                    pr.Content = Formula;
                                    break;
                                case "WorkOrderLable":
                                    pr.Content = showText;
                                    break;
                                case "WorkOrder1":
                                    // Only the first three work orders are printed. Any beyond
                                    // that are dropped. WorkOrders and Barcodes must not be null,
                                    // or the whole label fails.
                                    pr.Content = WorkOrders.Count > 0 ? WorkOrders[0] : "";
                                    break;
                                case "WorkOrder2":
                                    pr.Content = WorkOrders.Count > 1 ? WorkOrders[1] : "";
                                    break;
                                case "WorkOrder3":
                                    pr.Content = WorkOrders.Count > 2 ? WorkOrders[2] : "";
                                    break;
                                case "BarcodeLabel":
                                    pr.Content = showText;
                                    break;
                                case "Barcode1":
                                    // Six barcode slots are filled in list order, and slots beyond
                                    // the list's length are blanked. Example: a list of two leaves
                                    // Barcode3 to Barcode6 empty.
                                    pr.Content = Barcodes.Count > 0 ? Barcodes[0] : "";
                                    break;
                                case "Barcode2":
                                    pr.Content = Barcodes.Count > 1 ? Barcodes[1] : "";
                                    break;
                                case "Barcode3":
                                    pr.Content = Barcodes.Count > 2 ? Barcodes[2] : "";
                                    break;
                                case "Barcode4":
                                    pr.Content = Barcodes.Count > 3 ? Barcodes[3] : "";
                                    break;
                                case "Barcode5":
                                    pr.Content = Barcodes.Count > 4 ? Barcodes[4] : "";
                                    break;
                                case "Barcode6":
                                    pr.Content = Barcodes.Count > 5 ? Barcodes[5] : "";
                                    break;
                                case "TotalWeightLabel":
                                    pr.Content = showText;
                                    break;
                                case "TotalWeight":
                                    pr.Content = TotalWg;
                                    break;
                                case "CurDate":
                                    // Current local time in the culture's default format.
                                    pr.Content = DateTime.Now.ToString();
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)
                    {
                        printService.printCodes.ForEach(b => b.Code = Barcode);
                    }

                    if (printService.print2DCodeTypes != null && printService.print2DCodes != null && printService.print2DCodeTypes.Count > 0 && printService.print2DCodes.Count > 0)
                    {
                        // Valid code types get their text in ascending Order, and the same ordered
                        // list is joined below.
                        foreach (var order in printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order))
                        {
                            switch (order.Type)
                            {
                                case "LotNo":
                                    order.Text = LotNo;
                                    break;
                                case "TankNo":
                                    order.Text = TankNo;
                                    break;
                                case "TotalWeight":
                                    order.Text = TotalWg;
                                    break;
                                case "LineNo":
                                    order.Text = LineNo;
                                    break;
                                case "Formula":
                                    order.Text = Formula;
                                    break;
                                case "Retain1":
                                    order.Text = "";
                                    break;
                                case "Retain2":
                                    order.Text = "";
                                    break;
                                case "Retain3":
                                    order.Text = "";
                                    break;
                            }
                        }

                        // The 2D payload is the valid types' Text joined with commas in ascending
                        // Order. Example: types LotNo, TankNo and Retain1 with texts "L1", "T2"
                        // and "" give "L1,T2,". Types with unlisted names add their existing Text,
                        // and every 2D code on the label gets the same string.
                        printService.print2DCodes.ForEach(b => b.Code = string.Join(",", printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order).Select(barcode1 => barcode1.Text)));
                    }

                    printService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 包装物料打印条码
        /// </summary>
        public void PrintBarcode_FensaDex2()
        {
            // Takes no arguments: every field and the barcode below are fixed literals written in
            // the code.
            try
            {
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var pr in printService.printWords)
                        {
                            string showText = pr.Text;

                            // Each Content is the caption followed by a literal value. Keys not
                            // listed keep their previous Content.
                            switch (pr.Key)
                            {
                                case "FormulaCode":
                                    pr.Content = showText + "Ca/Zn-";
                                    break;
                                case "FormulaLotNo":
                                    pr.Content = showText + "200401";
                                    break;
                                case "FormulaWg":
                                    pr.Content = showText + "5120.35";
                                    break;
                                case "StandardSoakTime":
                                    pr.Content = showText + "3h";
                                    break;
                                case "SoakTime":
                                    pr.Content = showText + "4h";
                                    break;
                                case "StandardGrindFineness":
                                    pr.Content = showText + "<=45um";
                                    break;
                                case "GrindFineness":
                                    pr.Content = showText + "40um";
                                    break;
                                case "StandardGrindNum":
                                    pr.Content = showText + "2";
                                    break;
                                case "Creator":
                                    pr.Content = showText + "张三";
                                    break;
                                case "UseEquip":
                                    pr.Content = showText + "三辊研磨机";
                                    break;
                                case "Time":
                                    pr.Content = showText + "2020-05-18 15:20:26";
                                    break;
                                case "Rmarks":
                                    pr.Content = showText + "备注备注备注备注备注备注11备注备注备注备注备注备注22备注备注备注备注备注备注33";
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)
                    {
                        // The linear barcode always encodes the same literal text.
                        printService.printCodes.ForEach(b => b.Code = "200401");
                    }
                    printService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 墨水托盘打印
        /// </summary>
        public void PrintBarcode_FensaDex3()
        {
            // Takes no arguments: the text fields, the linear barcode and the 2D code types are
            // all filled from fixed literals.
            try
            {
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var pr in printService.printWords)
                        {
                            string showText = pr.Text;

                            switch (pr.Key)
                            {
                                case "TFormulaCode":
                                    pr.Content = showText + "Ca/Zn-1-A";
                                    break;
                                case "TFormulaLotNo":
                                    pr.Content = showText + "T200401";
                                    break;
                                case "TFormulaWg":
                                    pr.Content = showText + "5120.35";
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)
                    {
                        printService.printCodes.ForEach(b => b.Code = "200401");
                    }

                    if (printService.print2DCodeTypes != null && printService.print2DCodes != null && printService.print2DCodeTypes.Count > 0 && printService.print2DCodes.Count > 0)
                    {
                        foreach (var order in printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order))
                        {
                            switch (order.Type)
                            {
                                case "TFormulaCode":
                                    // These literal 2D texts differ from the text fields above.
                                    // For example, the weight here is 2520.55 while the text field
                                    // shows 5120.35.
                                    order.Text = "Ca/Zn-1-ACa/Zn-1-A";
                                    break;
                                case "TFormulaLotNo":
                                    order.Text = "T200401T200401";
                                    break;
                                case "TFormulaWg":
                                    order.Text = "2520.55";
                                    break;
                                case "Retain1":
                                    order.Text = "";
                                    break;
                                case "Retain2":
                                    order.Text = "";
                                    break;
                                case "Retain3":
                                    order.Text = "";
                                    break;
                            }
                        }

                        // The payload is joined with commas in Order, as in
                        // PrintBarcode_FensaDex1. Example: the three types in that order give
                        // "Ca/Zn-1-ACa/Zn-1-A,T200401T200401,2520.55".
                        printService.print2DCodes.ForEach(b => b.Code = string.Join(",", printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order).Select(barcode1 => barcode1.Text)));
                    }

                    printService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 大托条码打印
        /// </summary>
        public void PringTotalPackage_FensaDex(string TotalPackageNo, string TotalPackageLotNum, decimal TotalWeight)
        {
            try
            {
                // Fills the pallet layout, which uses the T-prefixed keys, from the arguments.
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var pr in printService.printWords)
                        {
                            string showText = pr.Text;

                            switch (pr.Key)
                            {
                                case "TFormulaCode":
                                    pr.Content = showText + TotalPackageNo;
                                    break;
                                case "TFormulaLotNo":
                                    pr.Content = showText + TotalPackageLotNum;
                                    break;
                                case "TFormulaWg":
                                    // The format "0.##" keeps at most two decimals and drops
                                    // trailing zeros. Example: 1234.5 prints "1234.5", 1234.567
                                    // prints "1234.57" and 1200 prints "1200".
                                    pr.Content = showText + TotalWeight.ToString("0.##");
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)
                    {
                        // The linear barcode gets a fixed literal, while the package number, lot
                        // and weight travel only in the 2D code below.
                        printService.printCodes.ForEach(b => b.Code = "200401");
                    }

                    if (printService.print2DCodeTypes != null && printService.print2DCodes != null && printService.print2DCodeTypes.Count > 0 && printService.print2DCodes.Count > 0)
                    {
                        foreach (var order in printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order))
                        {
                            switch (order.Type)
                            {
                                case "TFormulaCode":
                                    order.Text = TotalPackageNo;
                                    break;
                                case "TFormulaLotNo":
                                    order.Text = TotalPackageLotNum;
                                    break;
                                case "TFormulaWg":
                                    order.Text = TotalWeight.ToString("0.##");
                                    break;
                                case "Retain1":
                                    order.Text = "";
                                    break;
                                case "Retain2":
                                    order.Text = "";
                                    break;
                                case "Retain3":
                                    order.Text = "";
                                    break;
                            }
                        }

                        // The payload is the comma-joined texts in Order. Example: package "P01",
                        // lot "L7" and weight 12.5 give "P01,L7,12.5" when those three are the
                        // valid types in that order.
                        printService.print2DCodes.ForEach(b => b.Code = string.Join(",", printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order).Select(barcode1 => barcode1.Text)));
                    }

                    printService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 小托条码打印
        /// </summary>
        public void PringPackage_FensaDex(PackageModelPrintModel pbm)
        {
            try
            {
                // Fills the package layout, which uses the same keys as PrintBarcode_FensaDex2,
                // from the model. The template must exist, or pbm is never read.
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var pr in printService.printWords)
                        {
                            string showText = pr.Text;

                            switch (pr.Key)
                            {
                                case "FormulaCode":
                                    pr.Content = showText + pbm.PackageNo;
                                    break;
                                case "FormulaLotNo":
                                    pr.Content = showText + pbm.PackageLotNum;
                                    break;
                                case "FormulaWg":
                                    // Weight and GrindFineness (below) use the "0.##" format, for
                                    // example 40.00 prints "40". The other model values are
                                    // appended through plain string concatenation.
                                    pr.Content = showText + pbm.PackageWeight.ToString("0.##");
                                    break;
                                case "StandardSoakTime":
                                    pr.Content = showText + pbm.LeastsoakTime;
                                    break;
                                case "SoakTime":
                                    pr.Content = showText + pbm.SoakTime;
                                    break;
                                case "StandardGrindFineness":
                                    pr.Content = showText + pbm.StandardGrindFineness;
                                    break;
                                case "GrindFineness":
                                    pr.Content = showText + pbm.GrindFineness.ToString("0.##");
                                    break;
                                case "StandardGrindNum":
                                    pr.Content = showText + pbm.GrindFrequency;
                                    break;
                                case "Creator":
                                    pr.Content = showText + pbm.PackageUser;
                                    break;
                                case "UseEquip":
                                    pr.Content = showText + pbm.UseEquipment;
                                    break;
                                case "Time":
                                    pr.Content = showText + pbm.Time;
                                    break;
                                case "Rmarks":
                                    pr.Content = showText + pbm.Notes;
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)
                    {
                        // The linear barcode encodes the package lot number. There is no 2D step,
                        // so any 2D code on this template keeps its earlier content.
                        printService.printCodes.ForEach(b => b.Code = pbm.PackageLotNum);
                    }
                    printService.TSCBarcodePrint();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
