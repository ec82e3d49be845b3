/*
 * Package header record with lot number, total material weight, least soak time, equipment and
 * grinding settings; StandardGrindFineness is text, while PackageLotNumModel stores GrindFineness
 * as a decimal.
 */
namespace MaterialPackageBarcodePrint.Model
{
    public class PackageModel
    {
        public string PackageId { get; set; }

        public string PackageNo { get; set; }

        public string PackageLotNum { get; set; }

        public decimal MaterialTotalWeight { get; set; }

        public int LeastsoakTime { get; set; }

        public string UseEquipment { get; set; }

        public int GrindFrequency { get; set; }

        public string StandardGrindFineness { get; set; }
    }
}
