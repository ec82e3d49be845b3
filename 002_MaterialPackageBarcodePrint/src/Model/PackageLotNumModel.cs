/*
 * Package lot record as settable properties; PackageID here is an int, while PackageModel keeps
 * PackageId as a string.
 */
namespace MaterialPackageBarcodePrint.Model
{
    public class PackageLotNumModel
    {
        public int PackageID { get; set; }
        public string PackageNo { get; set; }
        public string PackageLotNum { get; set; }
        public decimal PackageWeight { get; set; }
        public int SoakTime { get; set; }
        public decimal GrindFineness { get; set; }
        public string PackageUser { get; set; }
        public string Notes { get; set; }
    }
}
