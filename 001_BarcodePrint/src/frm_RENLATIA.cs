/*
 * A test form whose button looks up a PrintBarcode layout by station name and fills it with fixed
 * sample values. Only the printWords entries keyed "Customer" and "CompoundName" get a value
 * appended to their template label, and every 1D code gets the barcode value. TSCBarcodePrint then
 * sends the layout to the printer. Helper methods convert strings between encodings, one of them
 * through the Win32 MultiByteToWideChar call.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace BarcodePrint
{
    /// <summary>
    /// Test form that prints one label with fixed sample data using the "RENLATIA" station layout
    /// from LoadDeviceXml.printBarcodes.
    /// </summary>
    public class frm_RENLATIA : Form
    {

        /// <summary>
        /// Set by the lookup in button1_Click and read by PrintBarcode2. It is null when no layout
        /// has the requested station name, and printing is then skipped without any message.
        /// </summary>
        private PrintBarcode printService;
        private Button button1;
        private IContainer components = null;



        /// <summary>
        /// This Win32 import is used by MByteToWChar.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int MultiByteToWideChar(int CodePage, int dwFlags, string lpMultiByteStr, int cchMultiByte, [MarshalAs(UnmanagedType.LPWStr)]StringBuilder lpWideCharStr, int cchWideChar);
        public frm_RENLATIA()
        {

            this.InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            string StationName = "RENLATIA";

            this.printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName).FirstOrDefault();

            // This changes the UI culture of the thread handling the click, and the change stays
            // in effect after the handler returns.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("vi-VN");

            // Converting from UTF-8 to UTF-8 encodes and decodes with the same encoding, so the
            // company name reaches the label as the same text.
            PrintBarcode2("配方", convEncode("示例公司 (SAMPLE)","utf-8", "utf-8"), "黑色", "300", "444444", "55555", "666666", "7777", "PK51606030335");
        }
        /// <summary>
        /// Encodes the string as UTF-8 and decodes it again, which gives back the same text for
        /// well-formed input.
        /// </summary>
        public string get_uft8(string unicodeString)
        {

            UTF8Encoding utf8 = new UTF8Encoding();

            Byte[] encodedBytes = utf8.GetBytes(unicodeString);

            String decodedString = utf8.GetString(encodedBytes);

            return decodedString;

        }

        public string MByteToWChar(string content, int toEncode)
        {

            // Passing -1 as the length makes the call count the terminating null. The first call
            // has no buffer and only returns the needed size, and the second call fills a
            // StringBuilder of that capacity.
            int len = MultiByteToWideChar(toEncode, 0, content, -1, null, 0);

            StringBuilder rtstr = new StringBuilder(len);

            MultiByteToWideChar(toEncode, 0, content, -1, rtstr, len);
            return rtstr.ToString();
        }

        public string convEncode(string write, string fromEncode, string toEncode) { 
            // Encoding.GetEncoding throws for a name it does not know, so both names must be valid
            // encoding names.
            Encoding formEncoding = Encoding.GetEncoding(fromEncode);//括号内输入原编码格式
            Encoding toEncoding = Encoding.GetEncoding(toEncode);//输入要转成的编码格式
            byte[] bytes = formEncoding.GetBytes(write);//这里可以直接使用字节数组，转成byte[]类型再输出
            byte[] newBytes = Encoding.Convert(formEncoding, toEncoding, bytes);//编码转换
            return toEncoding.GetString(newBytes); //返回编码后的string类型内容
        }
        private void PrintBarcode2(string Customer, string CompoundName, string Color, 
            string WG, string LotNo, 
            string ProdDate, string ExpDate, string QC, string barcode)
        {

            // Any exception from the encoding steps or from the printer calls ends in a message
            // box showing ex.Message.
            try
            {
                //打印字符
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var item in printService.printWords)
                        {
                            // val is the word's template label, and the printed Content is rebuilt
                            // from it every time. With Text "A:" and Customer "配方", Content
                            // becomes "A:配方".
                            String val = item.Text;
                            UTF8Encoding vbUTF8Enc = new UTF8Encoding();
                            Byte[] encodedBytes = vbUTF8Enc.GetBytes(val);
                            String decodedString = vbUTF8Enc.GetString(encodedBytes);

                            Encoding fromEnc = Encoding.GetEncoding("gb2312");//括号内输入原编码格式

                            Encoding toEnc = vbUTF8Enc;
                            byte[] bytes = vbUTF8Enc.GetBytes(val);
                            byte[] newBytes = Encoding.Convert(toEnc, fromEnc, bytes);//编码转换
                            string newstr = fromEnc.GetString(newBytes);

                            // Words with any other key print their template text alone, replacing
                            // whatever Content the layout was loaded with.
                            switch (item.Key)
                            {
                                case "Customer":
                                    item.Content = val + Customer;
                                    break;
                                case "CompoundName":
                                    item.Content = val + CompoundName;
                                    break;
                                default:
                                    item.Content = val;
                                    break;
                            }
                        }
                    }
                    if (printService.printCodes != null)
                    {
                        // Every 1D code gets the same barcode value. TSCBarcodePrint prints these
                        // only when the layout has no 2D codes.
                        printService.printCodes.ForEach(b => b.Code = barcode);
                    }

                    // The layout object taken from LoadDeviceXml.printBarcodes is changed in
                    // place, so the new Content and Code values remain on it for any later lookup.
                    printService.TSCBarcodePrint();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void buttonX1_Click(object sender, EventArgs e)
        {
            string StationName = "6";

            this.printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName).FirstOrDefault();
        }

        private void Form2_Load(object sender, EventArgs e)
        {
            try
            {
                string Batchs = "104-4,105-2";
                Batchs = Batchs.Trim();
                //正则表达式判断格式
                bool flag = Regex.IsMatch(Batchs, @"(^(\d{1,3}-)[1,2,3,4,5]$)|(^(\d{1,3}-)[1,2,3,4,5],(\d{1,3}-)[1]$)");
            }
            catch (Exception)
            {
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button1 = new Button();
            base.SuspendLayout();
            this.button1.Location = new System.Drawing.Point(126, 86);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "BarcodePrint";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(339, 207);
            base.Controls.Add(this.button1);
            base.Name = "Form2";
            this.Text = "Form2";
            base.Load += new EventHandler(this.Form2_Load);
            base.ResumeLayout(false);
        }
    }
}
