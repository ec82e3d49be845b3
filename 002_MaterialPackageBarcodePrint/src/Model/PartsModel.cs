/*
 * Part record: number, name and an integer part type.
 */
namespace MaterialPackageBarcodePrint.Model
{
    public class PartsModel
    {
        public string PartNo { get; set; }
        public string PartName { get; set; }
        public int PartType { get; set; }
    }
}
