// STAND-IN for the TSC label printer's driver library and the printer itself (a device that
// can't be had here). Each call appends its TSPL command line to a text file named after the
// printer (the layout's PrintName) in the program's folder, so a label's content can be read back.
using System;
using System.IO;
using System.Text;

namespace BarcodePrint
{
    public static class BaseTSCPrint
    {
        private static string portFile;

        private static void Write(string line)
        {
            File.AppendAllText(portFile, line + Environment.NewLine, new UTF8Encoding(false));
        }

        public static void openport(string printer)
        {
            portFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, printer + ".txt");
        }

        public static void setup(string width, string height, string speed, string density, string sensor, string vertical, string offset)
        {
            Write(string.Format("SIZE {0} mm, {1} mm", width, height));
            Write("SPEED " + speed);
            Write("DENSITY " + density);
            Write(string.Format("{0} {1} mm, {2} mm", sensor == "1" ? "BLINE" : "GAP", vertical, offset));
        }

        public static void clearbuffer()
        {
            Write("CLS");
        }

        public static void windowsfont(int x, int y, int fontheight, int rotation, int fontstyle, int fontunderline, string facename, string content)
        {
            Write(string.Format("WINDOWSFONT {0},{1},{2},{3},{4},{5},\"{6}\",\"{7}\"", x, y, fontheight, rotation, fontstyle, fontunderline, facename, content));
        }

        public static void sendcommand(string command)
        {
            Write(command);
        }

        public static void barcode(string x, string y, string type, string height, string readable, string rotation, string narrow, string wide, string code)
        {
            Write(string.Format("BARCODE {0},{1},\"{2}\",{3},{4},{5},{6},{7},\"{8}\"", x, y, type, height, readable, rotation, narrow, wide, code));
        }

        public static void printlabel(string set, string copy)
        {
            Write(string.Format("PRINT {0},{1}", set, copy));
        }

        public static void closeport()
        {
            portFile = null;
        }
    }
}
