using System.Collections.Generic;

namespace BarcodePrint
{
    /// <summary>
    /// 工单完成条码实体类
    /// </summary>
    public class WorkOrderCompletionBarcodeModel
    {
        public string WorkOrderNo { get; set; }

        public string ProductNo { get; set; }

        public int Batch { get; set; }

        public string FormulaType { get; set; }

        public string Barcode { get; set; }

        /// <summary>
        /// decimal keeps weights exact in base ten, so 0.1 + 0.2 is exactly 0.3 with no binary
        /// rounding.
        /// </summary>
        public decimal BatchWeight { get; set; }

        public int AlarmType { get; set; }

        public string AlarmStation { get; set; }

        /// <summary>
        /// A new model starts with false here until a caller sets it.
        /// </summary>
        public bool isComplete { get; set; }

        public int FinishBatch { get; set; }

        public string OperatorID { get; set; }

       /// <summary>
       /// Both record lists start as null; nothing here creates them, so callers must assign one
       /// before adding to it.
       /// </summary>
       public List<WeighingRecordModel> listWeighingRecordModels { get; set; }

       public List<WeighingRecordModel> listOutsideWeighingRecordModels { get; set; }


    }

    /// <summary>
    /// 称重记录实体类
    /// </summary>
    public class WeighingRecordModel
    {
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 批次号
        /// </summary>
        public int Batch { get; set; }
        /// <summary>
        /// 配方类型
        /// </summary>
        public string FormulaType { get; set; }
        /// <summary>
        /// 通道号
        /// </summary>
        public string ChannelNo { get; set; }

        /// <summary>
        /// 通道排序
        /// </summary>
        public int ChannelNo_Sort { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialNo { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 设定值
        /// </summary>
        public decimal SetValue { get; set; }
        /// <summary>
        /// 实重
        /// </summary>
        public decimal WeighingValue { get; set; }
        /// <summary>
        /// 是否超差
        /// </summary>
        public int IsError { get; set; }
        /// <summary>
        /// 是否打印
        /// </summary>
        public int PrintError { get; set; }
        /// <summary>
        /// 称量站
        /// </summary>
        public int ScaleStation { get; set; }

    }
}
