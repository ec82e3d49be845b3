/*
 * Carries a package identifier, material number and material weight as plain settable properties.
 */
namespace MaterialPackageBarcodePrint.Model
{
    public class PackageEntryModel
    {
        public string PackageID { get; set; }

        public string MaterialNo { get; set; }

        public decimal MaterialWeight { get; set; }
    }
}
