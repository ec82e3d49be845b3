/*
 * Each click builds a fresh Printer and a sample work order. The order's weighing-record list gets
 * one record per channel 1 to 16, but only four of those records carry a material and weights. The
 * whole model then goes to the printer in a single call, and the outside-weighing list is left
 * empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace BarcodePrint
{
    /// <summary>
    /// Test form that fills a sample work order with 16 weighing channels and prints it through
    /// Printer.PrintBarcode_NorroTor.
    /// </summary>
    public class frm_EvviRix : Form
    {
        private Printer barcodePrinter;
        private Button button1;
        private IContainer components = null;

        public frm_EvviRix()
        {
            this.InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The key is handed unchanged to the Printer constructor, and barcodePrinter is
            // replaced on every click, so no printer state carries over between clicks.
            string configSettingPath = "MMicroScale01_NorroTor1";


            this.barcodePrinter = new Printer(configSettingPath);
            WorkOrderCompletionBarcodeModel m = new WorkOrderCompletionBarcodeModel();
            // Both lists are created before anything is added, so the printer always receives
            // non-null lists even when one of them has no records.
            m.listWeighingRecordModels = new List<WeighingRecordModel>();
            m.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
            m.ProductNo = "Formula001";//配方编号
            m.WorkOrderNo = "A1117111800001";//工单编号
            // The order's Batch of 3 matches the Batch given to every record in the loop below.
            m.Batch = 3;
            // The loop runs exactly 16 times, so the records are added in ChannelNo_Sort order 1,
            // 2, …, 16.
            for (int i = 1; i <= 16; i++)
            {
                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                weighingRecordModel.Batch = 3;
                weighingRecordModel.ChannelNo_Sort = i;//设备通道排序号（从1开始）
                // Only channels 1, 4, 7 and 15 get a material number, set value, weighed value and
                // error flags. The other twelve records keep whatever defaults WeighingRecordModel
                // gives those members.
                if (i == 1)
                {
                    weighingRecordModel.MaterialNo = "M001";
                    weighingRecordModel.SetValue = Convert.ToDecimal(0.35);//设定值（kg）
                    // Channel 1 weighs 0.351 kg against a set value of 0.35 kg, a 0.001 kg
                    // difference. Channels 7 and 15 below weigh exactly their set values.
                    weighingRecordModel.WeighingValue = Convert.ToDecimal(0.351);//称量实际值（kg）
                    weighingRecordModel.IsError = 0;
                    weighingRecordModel.PrintError = 0;
                }
                else if (i == 4)
                {
                    weighingRecordModel.MaterialNo = "M001";
                    weighingRecordModel.SetValue = Convert.ToDecimal(0.75);//设定值（kg）
                    weighingRecordModel.WeighingValue = Convert.ToDecimal(0.751);//称量实际值（kg）
                    weighingRecordModel.IsError = 0;
                    weighingRecordModel.PrintError = 0;
                }
                else if (i == 7)
                {
                    weighingRecordModel.MaterialNo = "M001";
                    weighingRecordModel.SetValue = Convert.ToDecimal(0.15);//设定值（kg）
                    weighingRecordModel.WeighingValue = Convert.ToDecimal(0.15);//称量实际值（kg）
                    weighingRecordModel.IsError = 0;
                    weighingRecordModel.PrintError = 0;
                }
                else if (i == 15)
                {
                    weighingRecordModel.MaterialNo = "M001";
                    weighingRecordModel.SetValue = Convert.ToDecimal(0.3);//设定值（kg）
                    weighingRecordModel.WeighingValue = Convert.ToDecimal(0.3);//称量实际值（kg）
                    weighingRecordModel.IsError = 0;
                    weighingRecordModel.PrintError = 0;
                }

                // Every record is added, including the twelve that carry only Batch and channel
                // number.
                m.listWeighingRecordModels.Add(weighingRecordModel);

            }

            this.barcodePrinter.PrintBarcode_NorroTor(m);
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
            this.button1.Location = new System.Drawing.Point(0x2d, 0x21);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(0x4b, 0x17);
            this.button1.TabIndex = 0;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x179, 0xf3);
            base.Controls.Add(this.button1);
            base.Name = "frm_EvviRix";
            this.Text = "frm_EvviRix";
            base.ResumeLayout(false);
        }
    }
}
