/*
 * A form for printing labels. The click handler checks four text boxes in turn and stops at the
 * first failure with a message. It then prints Count labels through one Printer, and each label
 * gets a barcode string built from the material number, the date, the weight text and the copy
 * number.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BarcodePrint
{
    public class frm_RALREREL : Form
    {
        private Button button1;
        private IContainer components = null;
        private Label label1;
        private TextBox txtMaterialNo;
        private Label label3;
        private TextBox txtDate;
        private Label label2;
        private TextBox txtWG;
        private Label label4;
        private TextBox txtCount;

        public frm_RALREREL()
        {
            this.InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            #region 验证

            if (string.IsNullOrWhiteSpace(this.txtMaterialNo.Text))
            {
                MessageBox.Show("物料编号不能为空");
                return;
            }
            if (string.IsNullOrWhiteSpace(this.txtDate.Text))
            {
                MessageBox.Show("入库日期不能为空");
                return;
            }
            if (string.IsNullOrWhiteSpace(this.txtWG.Text))
            {
                MessageBox.Show("条码重量不能为空");
                return;
            }
            if (string.IsNullOrWhiteSpace(this.txtCount.Text))
            {
                MessageBox.Show("打印份数不能为空");
                return;
            }

            // This check runs only after the blank check above. MaxLength 4 stops longer typing,
            // so in practice it rejects entries of one to three characters.
            if (this.txtMaterialNo.Text.Length != 4)
            {
                MessageBox.Show("物料编号必须四位");
                return;
            }

            DateTime date;
            try
            {
                // Convert.ToDateTime parses with the current culture, so which date texts are
                // accepted depends on the machine's settings.
                date = Convert.ToDateTime(this.txtDate.Text);
            }
            catch
            {
                MessageBox.Show("入库日期非日期格式");
                return;
            }
            // The two-character weight text is checked here and then parsed as a decimal, for
            // example "20" gives 20. The raw text, not the parsed value, is what goes into the
            // barcode.
            if (this.txtWG.Text.Length != 2)
            {
                MessageBox.Show("条码重量必须2位");
                return;
            }
            decimal WG = 0;
            try
            {
                WG = Convert.ToDecimal(this.txtWG.Text);
            }
            catch
            {
                MessageBox.Show("条码重量格式不正确");
                return;
            }
            int Count = 0;
            try
            {
                // A count of zero or less passes this parse, and the loop then prints nothing.
                // With MaxLength 1 a typed count is at most 9.
                Count = Convert.ToInt32(this.txtCount.Text);
            }
            catch
            {
                MessageBox.Show("打印份数格式不正确");
                return;
            }
            #endregion

            Printer barcodePrinter = new Printer("RALRERELBarcode");


            for (int i = 1; i <= Count; i++)
            {
                // For material "T001", weight "20" and copy 1, the barcode is "10" + "T001" +
                // "9999" + six yyMMdd digits + "20" + "9990" + "1". Only the last part changes
                // from copy to copy.
                string strBarcode = "10" + this.txtMaterialNo.Text + "9999" + date.ToString("yyMMdd") + this.txtWG.Text + "9990" + i.ToString();

                // The decimal weight is cast to double for this call, and each copy is printed
                // with its own call.
                barcodePrinter.PrintBarcodeRALREREL(this.txtMaterialNo.Text, (double)WG, strBarcode);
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
            this.label1 = new Label();
            this.txtMaterialNo = new TextBox();
            this.label3 = new Label();
            this.txtDate = new TextBox();
            this.label2 = new Label();
            this.txtWG = new TextBox();
            this.label4 = new Label();
            this.txtCount = new TextBox();
            base.SuspendLayout();
            this.button1.Location = new System.Drawing.Point(0xbd, 0xad);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(0x4b, 0x17);
            this.button1.TabIndex = 0;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0x20, 0x1a);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0x41, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "物料编号：";
            this.txtMaterialNo.Location = new System.Drawing.Point(0x67, 0x17);
            this.txtMaterialNo.MaxLength = 4;
            this.txtMaterialNo.Name = "txtMaterialNo";
            this.txtMaterialNo.Size = new System.Drawing.Size(0xa1, 0x15);
            this.txtMaterialNo.TabIndex = 3;
            this.txtMaterialNo.Text = "T001";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0x20, 0x3b);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x41, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "入库日期：";
            this.txtDate.Location = new System.Drawing.Point(0x67, 0x38);
            this.txtDate.Name = "txtDate";
            this.txtDate.Size = new System.Drawing.Size(0xa1, 0x15);
            this.txtDate.TabIndex = 6;
            this.txtDate.Text = "2017-12-1";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0x20, 0x5c);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x41, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "条码重量：";
            this.txtWG.Location = new System.Drawing.Point(0x67, 0x59);
            this.txtWG.MaxLength = 2;
            this.txtWG.Name = "txtWG";
            this.txtWG.Size = new System.Drawing.Size(0xa1, 0x15);
            this.txtWG.TabIndex = 8;
            this.txtWG.Text = "20";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(0x20, 0x7e);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0x41, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "打印份数：";
            this.txtCount.Location = new System.Drawing.Point(0x67, 0x7b);
            this.txtCount.MaxLength = 1;
            this.txtCount.Name = "txtCount";
            this.txtCount.Size = new System.Drawing.Size(0xa1, 0x15);
            this.txtCount.TabIndex = 10;
            this.txtCount.Text = "5";
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x11c, 0x106);
            base.Controls.Add(this.txtCount);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.txtWG);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.txtDate);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.txtMaterialNo);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.button1);
            base.Name = "frm_RALREREL";
            this.Text = "frm_RALREREL";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
