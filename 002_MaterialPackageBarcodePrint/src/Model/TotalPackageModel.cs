namespace MaterialPackageBarcodePrint.Model
{
    /// <summary>
    /// Total package header: number, lot number and combined weight.
    /// </summary>
    public class TotalPackageModel
    {
        public string TotalPackageNo { get; set; }

        public string TotalPackageLotNum { get; set; }

        public decimal TotalWeight { get; set; }
    }
}
