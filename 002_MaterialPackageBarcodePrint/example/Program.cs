/*
 * Runs one pass through BLL in a fixed order, because each later record names something an earlier
 * step made. The recipe's id is read back before its entry is built, and one lot number keys the
 * lot, its entry and the total package's entry. The reads at the end come after every write. Parts
 * and recipes are added only after an existence check, while the lot and total-package numbers are
 * built from the clock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MaterialPackageBarcodePrint.Model;

namespace MaterialPackageBarcodePrint.Example
{
    /// <summary>
    /// With the SQL Server replacement running (see README): adds a part and a package recipe with
    /// an entry, records a weighed lot and a total package, marks them printed and prints what BLL
    /// reads back.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            var bll = new BLL();
            var part = new PartsModel { PartNo = "M001", PartName = "硫磺", PartType = 0 };
            if (!bll.isPartNoExisting(part)) bll.AddParts(part);

            var package = new PackageModel { PackageNo = "P001", LeastsoakTime = 3, UseEquipment = "三辊研磨机", GrindFrequency = 2, StandardGrindFineness = "<=45um" };
            if (!bll.isPackageExisting(package)) bll.AddPackage(package);
            package.PackageId = bll.GetPackage().Select("PackageNo = 'P001'")[0]["id"].ToString();
            var entry = new PackageEntryModel { PackageID = package.PackageId, MaterialNo = part.PartNo, MaterialWeight = 2.5m };
            // True while the material is not yet in the package.
            if (bll.isPackageEntryExisting(entry)) bll.AddPackageEntry(entry);

            // yyMMddHHmmss gives twelve digits, so a run at 09:05:07 ends in ...090507. Two runs
            // in the same second build the same lot number.
            string lotNo = "P001-" + DateTime.Now.ToString("yyMMddHHmmss");
            // PackageID is the id read back above, parsed as an int, so int.Parse throws if that
            // id is not numeric. The lot's entry carries the same lotNo.
            bll.AddPackageLotNumAdd(
                new PackageLotNumModel { PackageID = int.Parse(package.PackageId), PackageNo = package.PackageNo, PackageLotNum = lotNo, PackageWeight = 2.51m, SoakTime = 4, GrindFineness = 40m, PackageUser = "张三" },
                new List<PackageLotNumEntryModel> { new PackageLotNumEntryModel { PackageLotNum = lotNo, MaterialNo = part.PartNo, MaterialWeight = 2.5m, WeighingValue = 2.51m, MaterialLotNum = "ML001" } });
            bll.UpIsPrint1(lotNo);

            // The total package's lot number is "T" followed by the lot number, and its one entry
            // points back at lotNo.
            var total = new TotalPackageModel { TotalPackageNo = "TP001", TotalPackageLotNum = "T" + lotNo, TotalWeight = 2.51m };
            bll.AddTotalPackageLotNumAdd(total, new List<TotalPackageLotNumEntryModel> { new TotalPackageLotNumEntryModel { TotalPackageLotNum = total.TotalPackageLotNum, PackageLotNum = lotNo, PackageWeight = 2.51m } });
            bll.UpIsPrint(total.TotalPackageLotNum);

            Print("Parts", bll.GetMaterials());
            Print("Package recipes", bll.GetPackage());
            Print("Recipe entries of P001", bll.GetPackageEntry(package));
            Print("Weighed lots", bll.GetPackageLotNum());
            Print("Entries of lot " + lotNo, bll.GetPackageLotNumEntry(new PackageLotNumEntryModel { PackageLotNum = lotNo }));
            Print("Total packages", bll.GetTotalPackageLotNum());
            Print("Entries of total package " + total.TotalPackageLotNum, bll.GetTPEntry(total.TotalPackageLotNum));
            Console.WriteLine("Lot printed: " + bll.CanDelPackageLotNum2(lotNo) + "; total package printed: " + bll.CanDelTotalPackage(total.TotalPackageLotNum));
        }

        static void Print(string title, DataTable table)
        {
            Console.WriteLine(title + ":");
            // Header line of column names joined by " | ", indented two spaces like the rows
            // below.
            Console.WriteLine("  " + string.Join(" | ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
            // string.Join calls ToString on each cell, so a DBNull value prints as an empty field.
            foreach (DataRow row in table.Rows) Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
        }
    }
}
