/*
 * Runs the materials and package workflows end to end against a live database. Each record gets a
 * fresh GUID-based number from New, so tests and reruns do not collide. The static helpers
 * AddPackage, AddLot and New are shared with the upload tests to build a recipe and a weighed lot.
 * The tests follow records from creation through listing, editing, print flags and the delete
 * checks. ReportLots seeds two lots whose weights are then traced through period sums and per-lot
 * pivot columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MaterialPackageBarcodePrint;
using MaterialPackageBarcodePrint.Model;
using Xunit;

namespace Tests
{
    /// <summary>The materials/package jobs through BLL -> DAL -> DB, against the SQL Server
    /// replacement that the test command starts.</summary>
    public class MaterialTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each fact, so each test gets its own BLL.
        /// </summary>
        readonly BLL bll = new BLL();

        public static string New(string prefix)
        {
            // Format "N" drops the hyphens, so the number is the prefix followed by ten hex
            // digits; "M" gives an eleven-character number.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        static DataRow Row(DataTable table, string column, object value)
        {
            // SingleOrDefault returns null when nothing matches and throws when two rows match, so
            // a lookup also asserts uniqueness. Equals compares boxed values, so the value's type
            // must match the column's type, for example decimal with decimal.
            return table.Rows.Cast<DataRow>().SingleOrDefault(r => Equals(r[column], value));
        }

        public static string AddPackage(BLL bll, out string packageNo)
        {
            // AddPackage returns no id, so the id is read back from the full listing by this
            // number.
            packageNo = New("P");
            // These recipe values come back later: LeastsoakTime in the lot listing, and
            // UseEquipment and GrindFrequency in the soak report.
            bll.AddPackage(new PackageModel { PackageNo = packageNo, LeastsoakTime = 3, UseEquipment = "三辊研磨机", GrindFrequency = 2, StandardGrindFineness = "<=45um" });
            return Row(bll.GetPackage(), "PackageNo", packageNo)["id"].ToString();
        }

        /// <summary>Records a weighed lot of the package with one entry: 2.5 set, 2.51 weighed.</summary>
        public static string AddLot(BLL bll, string packageId, string packageNo, string materialNo)
        {
            string lotNo = New("L");
            // The lot's PackageWeight of 2.51 equals its one weighed value, and the total-package
            // and upload tests reuse 2.51 as their total weight.
            bll.AddPackageLotNumAdd(
                new PackageLotNumModel { PackageID = int.Parse(packageId), PackageNo = packageNo, PackageLotNum = lotNo, PackageWeight = 2.51m, SoakTime = 4, GrindFineness = 40m, PackageUser = "张三", Notes = "n" },
                new List<PackageLotNumEntryModel> { new PackageLotNumEntryModel { PackageLotNum = lotNo, MaterialNo = materialNo, MaterialWeight = 2.5m, WeighingValue = 2.51m, MaterialLotNum = "ML1" } });
            return lotNo;
        }

        decimal TotalWeight(string packageNo)
        {
            // The cast needs MaterialTotalWeight to come back as a non-null decimal.
            return (decimal)Row(bll.GetPackage(), "PackageNo", packageNo)["MaterialTotalWeight"];
        }

        [Fact]
        public void PartsAreAddedListedByTypeAndDeleted()
        {
            string partNo = New("M");
            var part = new PartsModel { PartNo = partNo, PartName = "硫磺", PartType = 1 };

            // The existence check is read before adding, after adding and after deleting, so it
            // shows the effect of both writes.
            Assert.False(bll.isPartNoExisting(part));
            bll.AddParts(part);
            Assert.True(bll.isPartNoExisting(part));
            // The filter is the type code as a string, and the listing shows the type's display
            // word. A type-1 part appears under "1", is absent under "0" and is listed by the call
            // without arguments.
            Assert.Equal("总料包", Row(bll.GetMaterials("1"), "PartNo", partNo)["PartType"]);
            Assert.Null(Row(bll.GetMaterials("0"), "PartNo", partNo));
            Assert.NotNull(Row(bll.GetMaterials(), "PartNo", partNo));

            Assert.True(bll.CanBeDelete(partNo));
            bll.DeleteMaterials(partNo);
            Assert.False(bll.isPartNoExisting(part));

            // The word list is expected in code order, 0 then 1, each with its display word.
            Assert.Equal(new[] { "0 原料", "1 总料包" }, bll.BindPartType("PartType").Rows.Cast<DataRow>().Select(r => r["wordcode"] + " " + r["wordName"]));
        }

        [Fact]
        public void RecipeEntriesKeepTheRunningTotalWeight()
        {
            string id = AddPackage(bll, out string packageNo);
            var package = new PackageModel { PackageId = id, PackageNo = packageNo };
            var entry = new PackageEntryModel { PackageID = id, MaterialNo = New("M"), MaterialWeight = 2.5m };

            Assert.True(bll.isPackageExisting(package));
            bll.AddPackageEntry(entry);
            bll.AddPackageEntry(new PackageEntryModel { PackageID = id, MaterialNo = New("M"), MaterialWeight = 1.25m });
            // Each added entry raises the stored total: 2.5 + 1.25 = 3.75.
            Assert.Equal(3.75m, TotalWeight(packageNo));

            entry.MaterialWeight = 3m;
            package.MaterialTotalWeight = 4.25m;
            // The caller passes the new total alongside the changed entry: 3 + 1.25 = 4.25.
            bll.SavePackageEntry(new List<PackageEntryModel> { entry }, package);
            // Entries come back in insertion order, and only the saved one has changed.
            Assert.Equal(new[] { 3m, 1.25m }, bll.GetPackageEntry(package).Rows.Cast<DataRow>().Select(r => (decimal)r["MaterialWeight"]));
            Assert.Equal(4.25m, TotalWeight(packageNo));

            bll.DelPackageEntry(entry);
            // Deleting the entry of weight 3 leaves 1.25, so deleting an entry also updates the
            // stored total.
            Assert.Equal(1.25m, TotalWeight(packageNo));
            Assert.Single(bll.GetPackageEntry(package).Rows.Cast<DataRow>());

            Assert.True(bll.CanBeDeletePacKage(package));
            bll.DelPacKage(package);
            Assert.False(bll.isPackageExisting(package));
            // Deleting the package also removes its entries.
            Assert.Empty(bll.GetPackageEntry(package).Rows.Cast<DataRow>());
        }

        [Fact]
        public void PackageEntryCheckIsTrueWhileTheMaterialIsNotInThePackage()
        {
            string id = AddPackage(bll, out string packageNo);
            var entry = new PackageEntryModel { PackageID = id, MaterialNo = New("M"), MaterialWeight = 1m };

            // The check reads inverted: it is true while the material is not yet in the package
            // and false once it has been added.
            Assert.True(bll.isPackageEntryExisting(entry));
            bll.AddPackageEntry(entry);
            Assert.False(bll.isPackageEntryExisting(entry));
        }

        [Fact]
        public void PartsAndRecipesInUseCannotBeDeleted()
        {
            string id = AddPackage(bll, out string packageNo);
            string partNo = New("M");
            bll.AddParts(new PartsModel { PartNo = partNo, PartName = "白碳黑", PartType = 0 });
            bll.AddPackageEntry(new PackageEntryModel { PackageID = id, MaterialNo = partNo, MaterialWeight = 1m });
            AddLot(bll, id, packageNo, partNo);

            // With the part in both a recipe and a weighed lot, neither the part nor the package
            // may be deleted.
            Assert.False(bll.CanBeDelete(partNo));
            Assert.False(bll.CanBeDeletePacKage(new PackageModel { PackageId = id }));
        }

        [Fact]
        public void WeighedLotIsRecordedEditedInAGridPrintedAndDeleted()
        {
            string id = AddPackage(bll, out string packageNo);
            string lotNo = AddLot(bll, id, packageNo, New("M"));

            Assert.True(bll.isPackageLotNumExisting(lotNo));
            DataRow lot = Row(bll.GetPackageLotNum(), "PackageLotNum", lotNo);
            // LeastsoakTime 3 comes from the recipe through the package, while SoakTime 4 is the
            // lot's own value.
            Assert.Equal(new object[] { packageNo, 2.51m, 3, 4, "张三" }, new[] { lot["PackageNo"], lot["PackageWeight"], lot["LeastsoakTime"], lot["SoakTime"], lot["PackageUser"] });
            // This listing has exactly three columns: the package number, the lot number, and a
            // decimal that is 0 for this lot.
            Assert.Equal(new object[] { packageNo, lotNo, 0m }, bll.GetPackageLotNum1(lotNo).Rows[0].ItemArray);

            DataTable entries = bll.GetPackageLotNumEntry(new PackageLotNumEntryModel { PackageLotNum = lotNo });
            // SaveParts reads from a live DataGridView, so a real form is shown to give the grid
            // handles and a current cell.
            using (var form = new Form())
            {
                var grid = new DataGridView { DataSource = entries };
                form.Controls.Add(grid);
                form.Show();
                // The WeighingValue column exists because the grid generates its columns from the
                // bound table.
                grid.CurrentCell = grid.Rows[0].Cells["WeighingValue"];
                grid.BeginEdit(true);
                // The new value is only typed into the editing control and is not committed to the
                // table before SaveParts runs.
                grid.EditingControl.Text = "2.6";
                bll.SaveParts(entries, grid, new PackageModel { PackageNo = packageNo, PackageLotNum = lotNo, MaterialTotalWeight = 2.6m });
            }
            // These values are re-read from the database after the form is disposed, so they check
            // what was stored rather than the grid's table.
            Assert.Equal(2.6m, bll.GetPackageLotNumEntry(new PackageLotNumEntryModel { PackageLotNum = lotNo }).Rows[0]["WeighingValue"]);
            // The lot's PackageWeight becomes the MaterialTotalWeight passed to SaveParts.
            Assert.Equal(2.6m, Row(bll.GetPackageLotNum(), "PackageLotNum", lotNo)["PackageWeight"]);

            // In this test the lot becomes deletable by this check only after UpIsPrint1 flags it
            // as printed.
            Assert.False(bll.CanDelPackageLotNum2(lotNo));
            bll.UpIsPrint1(lotNo);
            Assert.True(bll.CanDelPackageLotNum2(lotNo));

            Assert.True(bll.CanBeDeletePackageLotNum(lotNo));
            bll.DelPackageLotNum(lotNo);
            Assert.False(bll.isPackageLotNumExisting(lotNo));
            // Deleting the lot also removes its entries.
            Assert.Empty(bll.GetPackageLotNumEntry(new PackageLotNumEntryModel { PackageLotNum = lotNo }).Rows.Cast<DataRow>());
        }

        [Fact]
        public void TotalPackageIsRecordedPrintedAndDeleted()
        {
            string id = AddPackage(bll, out string packageNo);
            string lotNo = AddLot(bll, id, packageNo, New("M"));
            var total = new TotalPackageModel { TotalPackageNo = New("TP"), TotalPackageLotNum = New("TL"), TotalWeight = 2.51m };

            Assert.False(bll.isTotalPackageNoExisting(total.TotalPackageNo));
            Assert.False(bll.isTotalPackageLotNumExisting(total.TotalPackageLotNum));
            // The header and its entries are saved by one call. An entry names its lot only by
            // number, and GetTPEntry later supplies PackageNo from that lot.
            bll.AddTotalPackageLotNumAdd(total, new List<TotalPackageLotNumEntryModel> { new TotalPackageLotNumEntryModel { TotalPackageLotNum = total.TotalPackageLotNum, PackageLotNum = lotNo, PackageWeight = 2.51m } });
            Assert.True(bll.isTotalPackageNoExisting(total.TotalPackageNo));
            Assert.True(bll.isTotalPackageLotNumExisting(total.TotalPackageLotNum));
            Assert.Equal(2.51m, Row(bll.GetTotalPackageLotNum(), "TotalPackageLotNum", total.TotalPackageLotNum)["TotalWeight"]);
            DataRow entry = bll.GetTPEntry(total.TotalPackageLotNum).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { packageNo, lotNo, 2.51m }, new[] { entry["PackageNo"], entry["PackageLotNum"], entry["PackageWeight"] });
            // A lot listed in a total package cannot be deleted; this is lifted once the total
            // package is deleted below.
            Assert.False(bll.CanBeDeletePackageLotNum(lotNo));

            // As with lots, the total package becomes deletable only after UpIsPrint flags it as
            // printed.
            Assert.False(bll.CanDelTotalPackage(total.TotalPackageLotNum));
            bll.UpIsPrint(total.TotalPackageLotNum);
            Assert.True(bll.CanDelTotalPackage(total.TotalPackageLotNum));

            bll.DelTotalPackage(total);
            Assert.False(bll.isTotalPackageLotNumExisting(total.TotalPackageLotNum));
            Assert.Empty(bll.GetTPEntry(total.TotalPackageLotNum).Rows.Cast<DataRow>());
            Assert.True(bll.CanBeDeletePackageLotNum(lotNo));
        }

        [Fact]
        public void SoakPreparationReportListsTheLotsOfThePeriod()
        {
            string id = AddPackage(bll, out string packageNo);
            string partNo = New("M");
            bll.AddParts(new PartsModel { PartNo = partNo, PartName = "硫磺", PartType = 0 });
            string lotNo = AddLot(bll, id, packageNo, partNo);

            // A range of today alone yields one row for this package, joining lot, recipe, part
            // name and entry fields under S_-prefixed columns.
            DataRow row = bll.GetProduceR(DateTime.Today, DateTime.Today, packageNo).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { packageNo, lotNo, 4, "三辊研磨机", 2, 40m, "硫磺", "ML1", 2.51m },
                new[] { row["S_PackageNo"], row["S_PackageLotNum"], row["S_SoakTime"], row["S_UseEquipment"], row["S_GrindFrequency"], row["S_GrindFineness"], row["S_PartName"], row["S_MaterialLotNum"], row["S_WeighingValue"] });
            Assert.Equal(DateTime.Today, ((DateTime)row["S_CreateTime"]).Date);
            // A range ending two days ago leaves out rows created today.
            Assert.Empty(bll.GetProduceR(DateTime.Today.AddDays(-3), DateTime.Today.AddDays(-2), packageNo).Rows.Cast<DataRow>());
        }

        /// <summary>Two weighed lots of a new package: the first weighs 1.25 of part A and 2.5 of part B,
        /// the second 0.5 of A. The parts' names are a new ASCII prefix followed by A and B[K].</summary>
        string[] ReportLots(out string packageNo, out string prefix)
        {
            string id = AddPackage(bll, out packageNo);
            prefix = New("R");
            string a = New("M"), b = New("M");
            bll.AddParts(new PartsModel { PartNo = a, PartName = prefix + "A", PartType = 0 });
            // The brackets stay in the stored name, and the report tests check that they survive
            // as a column name.
            bll.AddParts(new PartsModel { PartNo = b, PartName = prefix + "B[K]", PartType = 0 });
            var lots = new[] { New("L1"), New("L2") };
            // Each lot holds pairs of part number and weight, and each weight is used as both the
            // set and the weighed value.
            var weighed = new[] { new[] { (a, 1.25m), (b, 2.5m) }, new[] { (a, 0.5m) } };
            for (int i = 0; i < 2; i++)
            {
                // PackageWeight is 3.75 for i = 0 (1.25 + 2.5) and 3.75 - 3.25 = 0.5 for i = 1,
                // matching each lot's entries.
                bll.AddPackageLotNumAdd(new PackageLotNumModel { PackageID = int.Parse(id), PackageNo = packageNo, PackageLotNum = lots[i], PackageWeight = 3.75m - 3.25m * i, SoakTime = 4, GrindFineness = 40m, PackageUser = "张三" },
                    weighed[i].Select(e => new PackageLotNumEntryModel { PackageLotNum = lots[i], MaterialNo = e.Item1, MaterialWeight = e.Item2, WeighingValue = e.Item2, MaterialLotNum = "ML1" }).ToList());
            }
            return lots;
        }

        static string[] Columns(DataTable table)
        {
            return table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
        }

        [Fact]
        public void MaterialConsumptionReportSumsEachPartByPeriod()
        {
            ReportLots(out string packageNo, out string prefix);
            DateTime today = DateTime.Today;

            // Period code 2 groups by day, keyed yyyy-MM-dd. It has one column per matching part
            // and a Total: A = 1.25 + 0.5 = 1.75, B = 2.5, Total = 4.25. The unique prefix keeps
            // other tests' parts out of the columns.
            DataTable byDay = bll.GetMainMaterialRecord(today, today, 2, prefix);
            Assert.Equal(new[] { "ConsumptionTime", prefix + "A", prefix + "B[K]", "Total" }, Columns(byDay));
            Assert.Equal(new object[] { today.ToString("yyyy-MM-dd"), 1.75m, 2.5m, 4.25m }, byDay.Rows.Cast<DataRow>().Single().ItemArray);
            // Period code 0 groups by year, keyed yyyy.
            Assert.Equal(today.ToString("yyyy"), bll.GetMainMaterialRecord(today, today, 0, prefix).Rows.Cast<DataRow>().Single()["ConsumptionTime"]);

            // The last argument is matched against part names. prefix + "B" matches only the B[K]
            // part, so column A is dropped and Total becomes 2.5.
            DataTable partB = bll.GetMainMaterialRecord(today, today, 2, prefix + "B");
            Assert.Equal(new[] { "ConsumptionTime", prefix + "B[K]", "Total" }, Columns(partB));
            Assert.Equal(new object[] { today.ToString("yyyy-MM-dd"), 2.5m, 2.5m }, partB.Rows[0].ItemArray);
            // A range before today gives no rows.
            Assert.Empty(bll.GetMainMaterialRecord(today.AddDays(-3), today.AddDays(-2), 2, prefix).Rows.Cast<DataRow>());
        }

        [Fact]
        public void PackageRecordReportHasARowPerLotWithEachPartWeighed()
        {
            string[] lots = ReportLots(out string packageNo, out string prefix);
            DateTime today = DateTime.Today;

            // An empty lot filter lists every lot of the package. Each part becomes a column, and
            // a lot that weighed no amount of a part gets DBNull there, as the second lot does for
            // B[K].
            DataTable record = bll.GetPackageRecord(today, today, packageNo, "");
            Assert.Equal(new[] { "WeighTime", "R_PackageNo", "R_PackageLotNum", "R_PackageWeight", prefix + "A", prefix + "B[K]" }, Columns(record));
            // Skip(1) drops WeighTime, which is checked only by date because its time of day
            // varies.
            Assert.Equal(new[] { new object[] { packageNo, lots[0], 3.75m, 1.25m, 2.5m }, new object[] { packageNo, lots[1], 0.5m, 0.5m, DBNull.Value } },
                record.Rows.Cast<DataRow>().Select(r => r.ItemArray.Skip(1).ToArray()));
            Assert.Equal(today, ((DateTime)record.Rows[0]["WeighTime"]).Date);

            // A lot number narrows the report to that lot. The pivot then has no B[K] column,
            // since the second lot weighed only A.
            DataRow second = bll.GetPackageRecord(today, today, packageNo, lots[1]).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { packageNo, lots[1], 0.5m, 0.5m }, second.ItemArray.Skip(1).ToArray());
            // An unknown lot number gives no rows.
            Assert.Empty(bll.GetPackageRecord(today, today, packageNo, New("L")).Rows.Cast<DataRow>());
        }
    }
}
