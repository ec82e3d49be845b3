/*
 * Holds the SQL for one upload pass: a local count of printed, not-yet-uploaded total packages,
 * and a copy of those records and of pending package records into the four matching tables reached
 * through the four-part name Tanks.AWS_V5. Each method builds a fresh DB, so each insert runs on
 * its own connection and takes effect at once. Only the final flag updates share a transaction.
 * The inserts select rows by the local IsUpload = 0 flags, so the flags must be set last.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Data.Sql;
using System.Data.SqlClient;

namespace UploadMaterialInformation
{
    public class DAL
    {
        public Boolean GetIsUpload()
        {
            Boolean isUpload = false;
            try
            {
                DB db = new DB();
                StringBuilder strSql = new StringBuilder();

                strSql.AppendLine("select COUNT(id) from [dbo].[t_MFG_TotalPackageLotNum] where IsPrint = 1 and IsUpload = 0");
                // COUNT always yields one row, so the scalar is never null here. For example, 3
                // pending records give "3", which parses to 3, and the method returns true.
                int i = int.Parse(db.ExecuteScalar(strSql.ToString()).ToString());
                if (i > 0)
                {
                    isUpload = true;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return isUpload;
        }

        /// <summary>
        /// The four inserts run as separate statements and each skips rows the central database
        /// already holds; the flags are set only on records found there. A pass that fails midway,
        /// or a record saved while a pass runs, is therefore copied once, on a later pass.
        /// </summary>
        public Boolean UploadMaterialPackage()
        {
            Boolean blnResult = false;
            try
            {
                DB db = new DB();
                ArrayList arrSql = new ArrayList();
                StringBuilder strSql = new StringBuilder();

                // 上传TotalPackageLotNum
                strSql.Clear();
                strSql.AppendLine("insert into Tanks.AWS_V5.[dbo].[t_MFG_TotalPackageLotNum](TotalPackageNo, TotalPackageLotNum, TotalWeight)");
                strSql.AppendLine("select TotalPackageNo, TotalPackageLotNum, TotalWeight from  [dbo].[t_MFG_TotalPackageLotNum] t2");
                strSql.AppendLine("where t2.IsPrint =1 and t2.IsUpload =0 ");
                // Duplicates are judged by TotalPackageLotNum alone, so a lot already present
                // remotely is skipped even if its other columns differ.
                strSql.AppendLine("and not exists (select 1 from Tanks.AWS_V5.[dbo].[t_MFG_TotalPackageLotNum] c where c.TotalPackageLotNum = t2.TotalPackageLotNum)");

                db.ExecuteNonQuery(strSql.ToString());

                // 上传TotalPackageLotNumEntry
                strSql.Clear();
                strSql.AppendLine("insert into Tanks.AWS_V5.[dbo].t_MFG_TotalPackageLotNumEntry(TotalPackageLotNum, PackageLotNum, PackageWeight)");
                strSql.AppendLine("select t1.TotalPackageLotNum, PackageLotNum, PackageWeight from t_MFG_TotalPackageLotNumEntry t1");
                strSql.AppendLine("left join  [dbo].[t_MFG_TotalPackageLotNum] t2 on t1.TotalPackageLotNum = t2.TotalPackageLotNum");
                // This filter drops entry rows that have no matching local header, so the left
                // join acts as an inner join; only entries of printed, pending headers are copied.
                strSql.AppendLine("where t2.IsPrint =1 and t2.IsUpload =0");
                // The check is per lot, not per row: once any entry of a lot exists remotely, no
                // further entries of that lot are inserted.
                strSql.AppendLine("and not exists (select 1 from Tanks.AWS_V5.[dbo].t_MFG_TotalPackageLotNumEntry c where c.TotalPackageLotNum = t1.TotalPackageLotNum)");

                db.ExecuteNonQuery(strSql.ToString());

                // 上传PackageLotNum
                strSql.Clear();
                strSql.AppendLine("insert into Tanks.AWS_V5.[dbo].t_MFG_PackageLotNum (PackageID,PackageNo, PackageLotNum, PackageWeight, PackageUser, Notes)");
                strSql.AppendLine("select t1.PackageID, t1.PackageNo, t1.PackageLotNum, t1.PackageWeight, t1.PackageUser, t1.Notes from t_MFG_PackageLotNum t1 ");
                // Package records are chosen by their own IsUpload flag, with no IsPrint condition
                // and no link to a total package.
                strSql.AppendLine("where t1.IsUpload =0");
                strSql.AppendLine("and not exists (select 1 from Tanks.AWS_V5.[dbo].t_MFG_PackageLotNum c where c.PackageLotNum = t1.PackageLotNum)");
                db.ExecuteNonQuery(strSql.ToString());

                // 上传PackageLotNumEntry
                strSql.Clear();
                strSql.AppendLine("insert into Tanks.AWS_V5.[dbo].t_MFG_PackageLotNumEntry (PackageLotNum, MaterialNo, MaterialWeight, WeighingValue, MaterialLotNum)");
                strSql.AppendLine("select t1.PackageLotNum, MaterialNo, MaterialWeight, WeighingValue, MaterialLotNum from t_MFG_PackageLotNumEntry t1 ");
                strSql.AppendLine("left join t_MFG_PackageLotNum t4 on t1.PackageLotNum = t4.PackageLotNum");
                // Entries follow their package's flag, matched on PackageLotNum; as above, a lot
                // with any remote entry gets no more.
                strSql.AppendLine("where  t4.IsUpload = 0");
                strSql.AppendLine("and not exists (select 1 from Tanks.AWS_V5.[dbo].t_MFG_PackageLotNumEntry c where c.PackageLotNum = t1.PackageLotNum)");

                db.ExecuteNonQuery(strSql.ToString());

                // 设置标识
                strSql.Clear();
                // The two UPDATE lines go into one list entry and run as one batch, so both flags
                // change in the same transaction or neither does.
                strSql.AppendLine("UPDATE t_MFG_TotalPackageLotNum set IsUpload = 1 where IsPrint =1 and  IsUpload = 0 and TotalPackageLotNum in (select TotalPackageLotNum from Tanks.AWS_V5.[dbo].[t_MFG_TotalPackageLotNum])");
                strSql.AppendLine("UPDATE t_MFG_PackageLotNum set IsUpload = 1 where IsUpload =0 and PackageLotNum in (select PackageLotNum from Tanks.AWS_V5.[dbo].t_MFG_PackageLotNum) ");
                arrSql.Add(strSql.ToString());

                // Returns true after commit. On a SqlException the updates are rolled back and the
                // exception propagates.
                blnResult = db.ExecuteSqlTran_1(arrSql);
            }
            catch
            { 
                throw; 
            }

            return blnResult;
        }
    }
}
