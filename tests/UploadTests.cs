/*
 * Seeds one weighed lot inside two total packages, flags only one of them as printed, then runs
 * the upload service's pass twice. The first pass must copy the printed total and its lot, each
 * with their entries, to the central tables. It must also set IsUpload on the local rows and leave
 * the unprinted total untouched. The second pass must find nothing to send, add no duplicate rows
 * and log that result.
 */
extern alias upload;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using MaterialPackageBarcodePrint;
using MaterialPackageBarcodePrint.Model;
using Xunit;
using UploadBLL = upload::UploadMaterialInformation.BLL;
using UploadDB = upload::UploadMaterialInformation.DB;

namespace Tests
{
    /// <summary>The upload service's pass, as its timer runs it, against the SQL Server replacement.</summary>
    public class UploadTests
    {
        static object Scalar(string sql, string value)
        {
            // Queries go through the upload service's own DB class and bind only @value; table and
            // column names are concatenated into the text.
            return new UploadDB().ExecuteScalar(sql, CommandType.Text, new[] { new SqlParameter("@value", value) });
        }

        static int Central(string table, string column, string value)
        {
            // COUNT(*) comes back as int, hence the cast. The four-part name reaches the central
            // tables on another server.
            return (int)Scalar("select COUNT(*) from Tanks.AWS_V5.[dbo]." + table + " where " + column + " = @value", value);
        }

        static string LastHandshakeLine()
        {
            // Where Log writes: the base directory as the host gives it, with or without a separator.
            string log = AppDomain.CurrentDomain.BaseDirectory + Path.Combine("Readme", "Handshake", DateTime.Now.ToString("yyyyMM"),
                "UploadTotalPackage_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            // Last throws when no line starts with "[", so a missing handshake entry fails the
            // test.
            return File.ReadAllLines(log).Last(l => l.StartsWith("["));
        }

        [Fact]
        public void PassCopiesPrintedTotalsWithTheirLotsAndFlagsThem()
        {
            var bll = new BLL();
            string id = MaterialTests.AddPackage(bll, out string packageNo);
            string lotNo = MaterialTests.AddLot(bll, id, packageNo, MaterialTests.New("M"));
            string printed = MaterialTests.New("TL"), unprinted = MaterialTests.New("TL");
            foreach (string total in new[] { printed, unprinted })
            {
                bll.AddTotalPackageLotNumAdd(new TotalPackageModel { TotalPackageNo = MaterialTests.New("TP"), TotalPackageLotNum = total, TotalWeight = 2.51m },
                    new List<TotalPackageLotNumEntryModel> { new TotalPackageLotNumEntryModel { TotalPackageLotNum = total, PackageLotNum = lotNo, PackageWeight = 2.51m } });
            }
            bll.UpIsPrint(printed);

            new UploadBLL().UploadTotalPackageInformation();

            Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] {
                Central("t_MFG_TotalPackageLotNum", "TotalPackageLotNum", printed),
                Central("t_MFG_TotalPackageLotNumEntry", "TotalPackageLotNum", printed),
                Central("t_MFG_PackageLotNum", "PackageLotNum", lotNo),
                Central("t_MFG_PackageLotNumEntry", "PackageLotNum", lotNo),
                Central("t_MFG_TotalPackageLotNum", "TotalPackageLotNum", unprinted) });
            // IsUpload comes back boxed, so it is compared as an object with a boxed bool.
            Assert.Equal(true, Scalar("select IsUpload from t_MFG_TotalPackageLotNum where TotalPackageLotNum = @value", printed));
            Assert.Equal(false, Scalar("select IsUpload from t_MFG_TotalPackageLotNum where TotalPackageLotNum = @value", unprinted));
            Assert.Equal(true, Scalar("select IsUpload from t_MFG_PackageLotNum where PackageLotNum = @value", lotNo));
            Assert.EndsWith("有打印的总料包条码未上传，上传成功", LastHandshakeLine());

            // The second pass runs after everything has been flagged as uploaded, so it should
            // send nothing.
            new UploadBLL().UploadTotalPackageInformation();

            Assert.EndsWith("无打印未上传的总料包条码！", LastHandshakeLine());
            // The printed total still has one central row, so the rerun adds no duplicate.
            Assert.Equal(1, Central("t_MFG_TotalPackageLotNum", "TotalPackageLotNum", printed));
        }
    }
}
