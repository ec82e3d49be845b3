using System;
using System.Collections.Generic;

namespace BarcodePrint
{
    #region 生产模块
    public class PackageModelPrintModel
    {
        /// <summary>
        /// 胶料包号
        /// </summary>
        public String PackageNo { get; set; }

        /// <summary>
        /// 胶料批号
        /// </summary>
        public String PackageLotNum { get; set; }

        /// <summary>
        /// 胶料重量
        /// </summary>
        public decimal PackageWeight { get; set; }

        /// <summary>
        /// 浸泡时间：设定按钮倒计时
        /// </summary>
        public int SoakTime { get; set; }

        /// <summary>
        /// 研磨'细度
        /// </summary>
        public decimal GrindFineness { get; set; }

        /// <summary>
        /// 包装人
        /// </summary>
        public string PackageUser { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// 最小浸泡时间
        /// </summary>
        public int LeastsoakTime { get; set; }

        /// <summary>
        /// 使用设备
        /// </summary>
        public string UseEquipment { get; set; }

        /// <summary>
        /// 研磨次数
        /// </summary>
        public int GrindFrequency { get; set; }

        /// <summary>
        /// 标准研磨细度
        /// </summary>
        public string StandardGrindFineness { get; set; }

        /// <summary>
        /// 最近开始的时间
        /// </summary>
        public string Time { get; set; }
    }

    #endregion

    /// <summary>
    /// One station's label layout: printer name, copy count, page setup and the text, 1D and 2D
    /// code items that TSCBarcodePrint sends.
    /// </summary>
    public class PrintBarcode
    {
        #region 通用模块
        /// <summary>
        /// 工位值
        /// </summary>
        public string StationName { get; set; }
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrintName { get; set; }
        /// <summary>
        /// 打印数量
        /// </summary>
        public int PrintQty { get; set; }
        /// <summary>
        /// 打印版位设置
        /// </summary>
        public PrintSetup printSetup { get; set; }

        /// <summary>
        /// All values are strings passed unchanged to BaseTSCPrint.setup in the order Width,
        /// Height, Speed, Density, Sensor, Vertical, Pchar.
        /// </summary>
        public class PrintSetup
        {
            /// <summary>
            /// 标码宽
            /// </summary>
            public string Width { get; set; }
            /// <summary>
            /// 标码高
            /// </summary>
            public string Height { get; set; }
            /// <summary>
            /// 打印速度
            /// </summary>
            public string Speed { get; set; }
            /// <summary>
            /// 打印浓度
            /// </summary>
            public string Density { get; set; }
            /// <summary>
            /// 传感器
            /// 0为间隙
            /// 1 为连续
            /// </summary>
            public string Sensor { get; set; }
            /// <summary>
            ///水平
            ///0：常规
            ///1:水平
            /// </summary>
            public string Vertical { get; set; }
            /// <summary>
            /// 日期补齐符
            /// 一般为"0"
            /// </summary>
            public string Pchar { get; set; }
        }

        //打印线条
        public List<PrintLine> printLines { get; set; }

        public class PrintLine
        {
            //<PrintLine X="100" Y="10" Width="800" Height="3" Key="Line1"/>

            /// <summary>
            /// X坐标
            /// </summary>
            public int X { get; set; }
            /// <summary>
            /// Y坐标
            /// </summary>
            public int Y { get; set; }
            /// <summary>
            ///线条长度(宽度)
            /// </summary>
            public int Width { get; set; }
            /// <summary>
            /// 线条宽度(高度)
            /// </summary>
            public int Height { get; set; }
            /// <summary>
            /// 线条对应的标识
            /// </summary>
            public string Key { get; set; }
            /// <summary>
            /// 打印生产模块专用
            /// </summary>
            public int Direction { get; set; }
        }

        //打印文字
        public List<PrintWord> printWords { get; set; }

        /// <summary>
        /// Content is what prints; Text is the template label that callers put in front of the data
        /// value, as frm_RENLATIA does.
        /// </summary>
        public class PrintWord
        {
            //<PrintWord X="10" Y="10" FontHeight="20" Rotation="0" 
            //FontStype="0" FontUnderLine="0" FaceName="黑体"
            //Content="配方编号：Formula001" Text="配方编号：" Key="Formula0" />
            /// <summary>
            /// X坐标
            /// </summary>
            public int X { get; set; }
            /// <summary>
            /// Y坐标
            /// </summary>
            public int Y { get; set; }
            /// <summary>
            /// 字体高度
            /// </summary>
            public int FontHeight { get; set; }
            /// <summary>
            /// 旋转角度
            /// </summary>
            public int Rotation { get; set; }
            /// <summary>
            /// 字体类型
            /// 0：常规
            /// 1：倾斜
            /// 2：粗体
            /// 3：粗体+倾斜
            /// </summary>
            public int FontStype { get; set; }
            /// <summary>
            /// 是否下划线
            /// 0：无
            /// 1：有
            /// </summary>
            public int FontUnderLine { get; set; }
            /// <summary>
            /// 字体名称
            /// </summary>
            public string FaceName { get; set; }
            /// <summary>
            /// 显示的内容
            /// </summary>
            public string Content { get; set; }
            /// <summary>
            /// 模板中的样式
            /// </summary>
            public string Text { get; set; }
            /// <summary>
            /// 对应数据中的字段
            /// </summary>
            public string Key { get; set; }
        }

        //一维码
        public List<PrintCode> printCodes { get; set; }

        /// <summary>
        /// All fields are strings forwarded unchanged to BaseTSCPrint.barcode; these codes print
        /// only when the layout has no 2D codes.
        /// </summary>
        public class PrintCode
        {
            //<PrintCode X="400" Y="170" CodeType="128M" Height="90" Readable="0" Rotation="0" Narrow="0" Wide="20" Text="工单编号：" Code="A1117111800001" />
            /// <summary>
            /// X坐标
            /// </summary>
            public string X { get; set; }
            /// <summary>
            /// Y坐标
            /// </summary>
            public string Y { get; set; }
            /// <summary>
            /// 打印类型
            /// 128M
            /// </summary>
            public string CodeType { get; set; }
            /// <summary>
            /// 条码高度
            /// </summary>
            public string Height { get; set; }
            /// <summary>
            /// 可读否
            /// 0：无
            /// 1：有
            /// </summary>
            public string Readable { get; set; }
            /// <summary>
            /// 旋转角度
            /// </summary>
            public string Rotation { get; set; }
            /// <summary>
            /// 窄条比
            /// </summary>
            public string Narrow { get; set; }
            /// <summary>
            /// 宽条比
            /// </summary>
            public string Wide { get; set; }
            /// <summary>
            /// 模板中的样式
            /// </summary>
            public string Text { get; set; }
            /// <summary>
            /// 打印条码值
            /// </summary>
            public string Code { get; set; }
        }

        //二维码
        public List<Print2DCode> print2DCodes { get; set; }

        /// <summary>
        /// Height is used as the QR cell width in the QRCODE command; Code is placed between double
        /// quotes as it stands.
        /// </summary>
        public class Print2DCode
        {
            //<Print2DCode X="600" Y="230" Height="3"  Code="生产批序号：1~4;生产批次编号:1~4;辅料零件料号:硫磺570807100P1-0001;快速促进剂(TBBS):570810010P1-0001;白碳黑:570814020P1-0001;生产批次总数:4;投料总量:0.358kg;生产批序总数:2" />
            /// <summary>
            /// X坐标
            /// </summary>
            public string X { get; set; }
            /// <summary>
            /// Y坐标
            /// </summary>
            public string Y { get; set; }
            /// <summary>
            /// 条码宽度
            /// </summary>
            public string Height { get; set; }
            /// <summary>
            /// 打印条码值
            /// </summary>
            public string Code { get; set; }
        }

        //N维码扩展用
        public List<Print2DCodeType> print2DCodeTypes { get; set; }

        public class Print2DCodeType
        {
            /// <summary>
            /// 条码解析顺序
            /// </summary>
            public int Order { get; set; }
            /// <summary>
            /// 是否验证长度
            /// </summary>
            public bool ValidFlag { get; set; }
            /// <summary>
            /// 条码长度
            /// </summary>
            public int Length { get; set; }
            /// <summary>
            /// 条码格式
            /// </summary>
            public string Format { get; set; }
            /// <summary>
            /// 条码类型
            /// </summary>
            public string Type { get; set; }
            /// <summary>
            /// 模板中的样式
            /// </summary>
            public string Text { get; set; }
        }
        #endregion
        /// <summary>
        /// Sends one label job: open port, page setup, clear buffer, text, codes, print, close. The
        /// buffer is cleared after setup and before any drawing, so nothing from a previous job
        /// prints with this label.
        /// </summary>
        public void TSCBarcodePrint()
        {
            BaseTSCPrint.openport(PrintName);
            if(printSetup!=null)
            {
                BaseTSCPrint.setup(printSetup.Width, printSetup.Height,
                    printSetup.Speed, printSetup.Density, printSetup.Sensor, printSetup.Vertical, printSetup.Pchar);
            }
            else
            {
                // Defaults when the layout has no setup, in the same order: a 76 by 38 label,
                // speed 4, density 8, sensor 0 (gap per the Sensor comment), then "3" and "0".
                BaseTSCPrint.setup("76", "38",
                    "4", "8", "0", "3", "0");
            }
            BaseTSCPrint.clearbuffer();

            if(printWords!=null)
            {
                foreach (var wordsetup in printWords)
                {
                    // Content is drawn in the Windows font FaceName; FontStype and FontUnderLine
                    // take the codes listed on PrintWord.
                    BaseTSCPrint.windowsfont(wordsetup.X, wordsetup.Y, wordsetup.FontHeight, wordsetup.Rotation,
                        wordsetup.FontStype, wordsetup.FontUnderLine,
                        wordsetup.FaceName, wordsetup.Content);
                }
            }
            
            //优先打印N维码
            if(print2DCodes!=null && print2DCodes.Count>0)
            {
                foreach (var codesetup in print2DCodes)
                {
                    // TSPL QRCODE fields: X, Y, error correction L, cell width, auto mode A,
                    // rotation 0, model 2, mask 3, then the data. X 600, Y 230, Height 3 gives
                    // QRCODE 600,230,L,3,A,0,M2,S3,"..."; a " in the data is sent as \["].
                    string command = string.Format(@"QRCODE {0},{1},L,{2},A,0,M2,S3,""{3}""",
                        codesetup.X, codesetup.Y, codesetup.Height, ("" + codesetup.Code).Replace("\"", "\\[\"]"));
                    BaseTSCPrint.sendcommand(command);
                }
            }
            else if (printCodes != null && printCodes.Count>0)
            {
                foreach (var codesetup in printCodes)
                {
                    BaseTSCPrint.barcode(codesetup.X, codesetup.Y, codesetup.CodeType, codesetup.Height, codesetup.Readable,
                        codesetup.Rotation, codesetup.Narrow, codesetup.Wide, codesetup.Code);
                }
            }
            
            // One label set with PrintQty copies; an unset PrintQty is sent as 0.
            BaseTSCPrint.printlabel("1", PrintQty.ToString());
            BaseTSCPrint.closeport();
        }
    }
}
