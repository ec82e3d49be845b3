namespace BarcodePrint
{
    /// <summary>
    /// All members are static, so one set of values is shared by the whole process. Until assigned,
    /// strings are null, flags false and MachineID 0.
    /// </summary>
    public class SysteSetting
    {
        /// <summary>
        /// 条码枪
        /// </summary>
        public static string ScanBarcodeCOM { get; set; }
        /// <summary>
        /// 日志路径
        /// </summary>
        public static string LogPath { get; set; }
        /// <summary>
        /// 工单完成
        /// </summary>
        public static string WorkOrderCompletionPath { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public static string MachineType { get; set; }
        /// <summary>
        /// 防呆开关
        /// </summary>
        public static bool FoolProofing { get; set; }
        /// <summary>
        /// 是否打印
        /// </summary>
        public static bool PrintBarcode { get; set; }
        /// <summary>
        /// 连续投料
        /// </summary>
        public static bool ContinuousProduction { get; set; }
        /// <summary>
        /// 工位ID
        /// </summary>
        public static int MachineID { get; set; }

        public static bool MESExist{ get; set;}

        public static string BU_Code { get; set; }

        public static bool CreateBarcode { get; set; }

    }
}
