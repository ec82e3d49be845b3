/*
 * Holds one material line of a package lot: lot number, material, expected weight, weighed value
 * and material lot number.
 */
namespace MaterialPackageBarcodePrint.Model
{
    public class PackageLotNumEntryModel
    {
        public string PackageLotNum { get; set; }

        public string MaterialNo { get; set; }

        public decimal MaterialWeight { get; set; }

        public decimal WeighingValue { get; set; }

        public string MaterialLotNum { get; set; }
    }
}
