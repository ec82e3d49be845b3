namespace MaterialPackageBarcodePrint.Model
{
    /// <summary>
    /// Links a package lot to a total package lot, with that package's weight.
    /// </summary>
    public class TotalPackageLotNumEntryModel
    {
        public string TotalPackageLotNum { get; set; }

        public string PackageLotNum { get; set; }

        public decimal PackageWeight { get; set; }
    }
}
