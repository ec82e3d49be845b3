/*
 * A small form with three text boxes and one button. Each click builds a new Printer from a fixed
 * configuration key and passes the box contents to Printer.PrintBarcode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BarcodePrint
{
    public class BarcodePrintTest : Form
    {
        private Printer barcodePrinter;
        private Button barcodePrint;
        private IContainer components = null;
        private TextBox txt1;
        private TextBox txt2;
        private TextBox textBox1;

        public BarcodePrintTest()
        {
            this.InitializeComponent();
        }

        private void barcodePrint_Click(object sender, EventArgs e)
        {
            string configSettingPath = "2DMMicroScale01";
            this.barcodePrinter = new Printer(configSettingPath);
            // txt2's text goes in both the second and the fifth argument, textBox1 goes first and
            // txt1 third, so changing which box feeds which argument means editing this call.
            this.barcodePrinter.PrintBarcode(textBox1.Text,txt2.Text,txt1.Text, 200, txt2.Text);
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
            this.barcodePrint = new Button();
            this.txt1 = new TextBox();
            this.txt2 = new TextBox();
            this.textBox1 = new TextBox();
            base.SuspendLayout();
            this.barcodePrint.Location = new System.Drawing.Point(40, 0x8b);
            this.barcodePrint.Name = "barcodePrint";
            this.barcodePrint.Size = new System.Drawing.Size(0x6a, 0x17);
            this.barcodePrint.TabIndex = 0;
            this.barcodePrint.Text = "BarcodePrint";
            this.barcodePrint.UseVisualStyleBackColor = true;
            this.barcodePrint.Click += new EventHandler(this.barcodePrint_Click);
            this.txt1.Location = new System.Drawing.Point(46, 92);
            this.txt1.Name = "txt1";
            this.txt1.Size = new System.Drawing.Size(100, 0x15);
            this.txt1.TabIndex = 1;
            this.txt2.Location = new System.Drawing.Point(40, 65);
            this.txt2.Name = "txt2";
            this.txt2.Size = new System.Drawing.Size(100, 0x15);
            this.txt2.TabIndex = 2;
            this.textBox1.Location = new System.Drawing.Point(40, 0x1d);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(100, 0x15);
            this.textBox1.TabIndex = 3;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x11c, 0x106);
            base.Controls.Add(this.textBox1);
            base.Controls.Add(this.txt2);
            base.Controls.Add(this.txt1);
            base.Controls.Add(this.barcodePrint);
            base.Name = "BarcodePrintTest";
            this.Text = "BarcodePrintTest";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
