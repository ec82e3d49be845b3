/*
 * Builds SQL text for parts, recipes (t_MFG_MaterialPackage and its entry rows), weighed
 * sub-packages (t_MFG_PackageLotNum) and total packages (t_MFG_TotalPackageLotNum), and hands each
 * string to a new DB object created inside the method. Reads return a bool from a count, a
 * DataTable for lists, or nothing for writes. Text values pass through SqlText before being placed
 * between single quotes; other values are written unquoted. Writes that touch several tables
 * collect their statements in order and pass them together in one ExecuteSqlTran call. The tables
 * form a chain: parts feed recipe entries, recipes feed sub-packages, and sub-packages feed total
 * packages, and each CanBeDelete* check looks for rows at the next level that still reference the
 * record. A pair of XML readers feeds GetMultiLanguageWords, which turns word-bank and
 * form-mapping files into control captions for one form.
 */
using Common;
using MaterialPackageBarcodePrint.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using UploadMaterialInformation;


namespace MaterialPackageBarcodePrint
{
    /// <summary>
    /// 原料材料数据访问类
    /// </summary>
    public class DAL
    {

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles each single quote so the text stays inside the surrounding '...' literal,
            // e.g. a'b becomes a''b. A null value returns null, which string concatenation and
            // String.Format both render as nothing, so the SQL then compares against or inserts
            // ''. Only quotes are changed; LIKE wildcards such as % and _ pass through as they
            // are.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 判断原料材料号是否已存在
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public bool isPartNoExisting(PartsModel pm)
        {
            try
            {
                DB db = new DB();
                // COUNT always returns one row holding 0 or more, so the result is true when at
                // least one part already has this number; the count's text is parsed back to int
                // for the comparison.
                string sql = "select COUNT(PartNo) from t_BAS_Parts where PartNo='" + SqlText(pm.PartNo) + "'";

                return int.Parse(db.ExecuteScalar(sql).ToString()) > 0;

            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// 新增料
        /// </summary>
        /// <param name="pm"></param>
        public void AddParts(PartsModel pm)
        {
            try
            {
                string istStr;
                StringBuilder strSql = new StringBuilder();
                strSql.Append("INSERT INTO t_BAS_Parts(PartNo,PartName,PartType) VALUES(");
                // PartNo and PartName go in as quoted text; PartType is placed unquoted through
                // its own ToString, so it must format as a valid SQL literal. GetMaterials later
                // shows '0' as the raw-material label and every other value as the total-package
                // label.
                strSql.AppendFormat("'{0}','{1}',{2})", SqlText(pm.PartNo), SqlText(pm.PartName), pm.PartType);
                istStr = strSql.ToString();
                DB db = new DB();

                db.ExecuteNonQuery(istStr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取物料数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetMaterials(string PartType)
        {
            try
            {
                DB db = new DB();
                StringBuilder getSql = new StringBuilder();
                getSql.AppendLine(@"SELECT [id]");
                getSql.AppendLine(@",[PartNo]");
                getSql.AppendLine(@",PartName");
                // The CASE has no branch for NULL, so a NULL PartType, like any value other than
                // '0', shows the total-package label; the text comes back under the same column
                // name PartType.
                getSql.AppendLine(@",case PartType  when '0' then '原料' else '总料包' end as PartType");
                getSql.AppendLine("from t_BAS_Parts ");
                // A null, empty or whitespace PartType adds no WHERE clause, so every part is
                // returned; otherwise only rows whose PartType equals the given text are returned.
                if (!String.IsNullOrWhiteSpace(PartType))
                {
                    getSql.AppendLine(string.Format("where  PartType='{0}'", SqlText(PartType)));
                }
                return db.ExecuteDataTable(getSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true when no recipe entry in t_MFG_MaterialPackageEntry names this part as its
        /// MaterialNo; other tables that store MaterialNo, such as t_MFG_PackageLotNumEntry, are
        /// not checked here. DeleteMaterials does not call this itself.
        /// </summary>
        public bool CanBeDelete(string PartNo)
        {
            try
            {
                bool res;
                DB db = new DB();
                //在料包组料表查找物料
                StringBuilder getSql = new StringBuilder();
                getSql.AppendFormat("select COUNT(MaterialNo) from t_MFG_MaterialPackageEntry where MaterialNo='{0}'", SqlText(PartNo));
                res = int.Parse(db.ExecuteScalar(getSql.ToString()).ToString()) <= 0;

                return res;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Removes every t_BAS_Parts row with this PartNo without a reference check, so the caller
        /// runs CanBeDelete first. Entry rows naming the part stay as they are; joins on
        /// t_BAS_Parts then get NULL for its name, which GetPackageLotNumEntry replaces with the
        /// raw MaterialNo.
        /// </summary>
        public void DeleteMaterials(string PartNo)
        {
            try
            {
                DB db = new DB();
                StringBuilder strSql = new StringBuilder();
                strSql.AppendFormat("Delete t_BAS_Parts where PartNo='{0}'", SqlText(PartNo));
                db.ExecuteNonQuery(strSql.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// 新增料包
        /// </summary>
        /// <param name="pm"></param>
        public void AddPackage(PackageModel pm)
        {
            try
            {
                DB db = new DB();

                #region 字符流 
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(@"INSERT INTO [dbo].[t_MFG_MaterialPackage]([PackageNo],[LeastsoakTime] ,[UseEquipment] ,[GrindFrequency] ,[StandardGrindFineness])");
                // MaterialTotalWeight is left out of the insert, so a new recipe starts with the
                // column's default; AddPackageEntry and DelPackageEntry wrap it in ISNULL(...,0)
                // so a NULL start still adds up. LeastsoakTime and GrindFrequency go in unquoted,
                // the other three values as quoted text.
                strSql.AppendFormat(@"VALUES('{0}',{1},'{2}',{3},'{4}')", SqlText(pm.PackageNo), pm.LeastsoakTime, SqlText(pm.UseEquipment), pm.GrindFrequency, SqlText(pm.StandardGrindFineness));
                #endregion

                #region 执行SQL 
                db.ExecuteNonQuery(strSql.ToString());

                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判断原料桶号是否已存在
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public bool isPackageExisting(PackageModel pm)
        {
            try
            {
                DB db = new DB();
                // Looks the recipe up by PackageNo, the number users type; the entry and
                // sub-package tables link to a recipe through its id column instead (PackageID).
                string sql = "select COUNT([PackageNo]) from t_MFG_MaterialPackage where [PackageNo]='" + SqlText(pm.PackageNo) + "'";

                return int.Parse(db.ExecuteScalar(sql).ToString()) > 0;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取t_MFG_MaterialPackage单数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetPackage()
        {
            try
            {
                DB db = new DB();
                StringBuilder selectSql = new StringBuilder();
                // The id column read here is the value the other methods receive as PackageId or
                // PackageID to match recipe entries and sub-packages.
                selectSql.AppendLine("select id, PackageNo, MaterialTotalWeight, LeastsoakTime, UseEquipment, GrindFrequency, StandardGrindFineness from t_MFG_MaterialPackage");
                return db.ExecuteDataTable(selectSql.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes a recipe and its entry rows. The header is matched by PackageNo and the entries
        /// by PackageId, so both fields of pk must describe the same recipe; if they differ, one
        /// recipe's header and another's entries are removed. Sub-packages made from the recipe are
        /// not touched, which is what CanBeDeletePacKage checks.
        /// </summary>
        public void DelPacKage(PackageModel pk)
        {
            try
            {
                List<string> SQLStringList = new List<string>();

                #region 删除料包子表
                DB db = new DB();
                StringBuilder deleteSql = new StringBuilder();
                deleteSql.AppendLine(@"DELETE FROM t_MFG_MaterialPackage  WHERE  PackageNo ='" + SqlText(pk.PackageNo) + "'");
                SQLStringList.Add(deleteSql.ToString());
                deleteSql.Clear();
                deleteSql.AppendFormat("DELETE FROM t_MFG_MaterialPackageEntry WHERE PackageID='{0}'", SqlText(pk.PackageId));
                SQLStringList.Add(deleteSql.ToString());
                deleteSql.Clear();

                #endregion 删除料包子表
                // Both deletes go in one ExecuteSqlTran call, header first, then entries.
                db.ExecuteSqlTran(SQLStringList);


            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// Returns true only when no sub-package in t_MFG_PackageLotNum carries this recipe's id as
        /// PackageID. GetPackageLotNum joins sub-packages to their recipe for LeastsoakTime,
        /// UseEquipment and the grind settings, so a used recipe is reported as not deletable.
        /// </summary>
        public bool CanBeDeletePacKage(PackageModel pk)
        {
            try
            {
                //判断料包是否已被使用
                DB db = new DB();
                string sql = "select COUNT(id) from t_MFG_PackageLotNum where PackageID='" + SqlText(pk.PackageId) + "'";
                return int.Parse(db.ExecuteScalar(sql).ToString()) <= 0;

            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// 判断料包中是否尚无该材料
        /// </summary>
        /// <param name="pe"></param>
        public bool isPackageEntryExisting(PackageEntryModel pe)
        {
            try
            {
                DB db = new DB();
                StringBuilder selSql = new StringBuilder();
                // Despite its name, returns true when the package does not yet contain this
                // material (count is 0), the condition under which AddPackageEntry should run;
                // false means the pair already has a row.
                selSql.AppendFormat("select COUNT(MaterialNo) from t_MFG_MaterialPackageEntry where PackageID ='{0}' and MaterialNo='{1}'", SqlText(pe.PackageID), SqlText(pe.MaterialNo));

                return int.Parse(db.ExecuteScalar(selSql.ToString()).ToString()) <= 0;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 在组料数据中新增信息，同时更新总料包的总重量
        /// </summary>
        /// <param name="pe"></param>
        public void AddPackageEntry(PackageEntryModel pe)
        {

            try
            {
                // Two statements in order: insert the entry, then add its weight to the recipe
                // total. Example: a recipe with a NULL total gets entries of 2.5 and 1.0; after
                // the first call ISNULL turns NULL into 0 and the total is 2.5, after the second
                // it is 3.5.
                List<string> SQLStringList = new List<string>();
                #region 在组料数据中新增信息
                DB db = new DB();
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("INSERT INTO t_MFG_MaterialPackageEntry ( PackageID, MaterialNo, MaterialWeight) ");
                strSql.AppendFormat("VALUES ('{0}','{1}',{2})", SqlText(pe.PackageID), SqlText(pe.MaterialNo), pe.MaterialWeight);
                SQLStringList.Add(strSql.ToString());
                strSql.Clear();
                #endregion
                #region 更新总料包的总重量
                // The recipe is matched here by id using the entry's PackageID, while
                // SavePackageEntry sets the same column by PackageNo. MaterialWeight is written
                // unquoted in both the insert and the addition.
                strSql.AppendFormat("update t_MFG_MaterialPackage set MaterialTotalWeight=ISNULL(MaterialTotalWeight,0)+{0} where id='{1}'", pe.MaterialWeight, SqlText(pe.PackageID));
                SQLStringList.Add(strSql.ToString());
                strSql.Clear();
                #endregion
                db.ExecuteSqlTran(SQLStringList);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取组料数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public DataTable GetPackageEntry(PackageModel pk)
        {
            try
            {
                DB db = new DB();
                StringBuilder strSql = new StringBuilder();
                // The left join keeps entries whose MaterialNo has no part row, returning NULL for
                // PartName in that case. Columns come back as PackageID, PartName, MaterialNo,
                // MaterialWeight.
                strSql.AppendLine("select PackageID, PartName,MaterialNo, MaterialWeight  from  t_MFG_MaterialPackageEntry t1  ");
                strSql.AppendLine("left join t_BAS_Parts t2 on t1.MaterialNo = t2.PartNo ");
                strSql.AppendFormat("where PackageID ='{0}'", SqlText(pk.PackageId));
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes the entry rows for this package and material and subtracts pe.MaterialWeight
        /// from the recipe total. The subtraction uses the weight passed in, not the stored one, so
        /// pe must carry the entry's current weight: with a total of 3.5 from entries 2.5 and 1.0,
        /// deleting the 1.0 entry with MaterialWeight 1.0 leaves 2.5.
        /// </summary>
        public void DelPackageEntry(PackageEntryModel pe)
        {

            try
            {
                List<string> SQLStringList = new List<string>();
                StringBuilder strSql = new StringBuilder();
                strSql.AppendFormat("DELETE FROM t_MFG_MaterialPackageEntry WHERE PackageID='{0}'  and MaterialNo ='{1}'", SqlText(pe.PackageID), SqlText(pe.MaterialNo));
                SQLStringList.Add(strSql.ToString());
                strSql.Clear();
                strSql.AppendFormat("update t_MFG_MaterialPackage set MaterialTotalWeight=ISNULL(MaterialTotalWeight,0)-{0} where id='{1}'", pe.MaterialWeight, SqlText(pe.PackageID));
                SQLStringList.Add(strSql.ToString());
                strSql.Clear();
                DB db = new DB();
                db.ExecuteSqlTran(SQLStringList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 修改保存组料数据
        /// </summary>
        /// <param name="ltUpd"></param>
        /// <param name="pk"></param>
        public void SavePackageEntry(List<PackageEntryModel> ltUpd, PackageModel pk)
        {

            try
            {
                // Builds one UPDATE per changed entry, each stamping UpdateTime with the server's
                // getdate(), followed by one UPDATE of the recipe total. The total is not
                // recomputed from the entries: pk.MaterialTotalWeight is written as given, so the
                // caller must supply the sum that matches the saved weights. An empty ltUpd still
                // updates the total.
                StringBuilder strSql = new StringBuilder();
                List<string> SQLStringList = new List<string>();
                foreach (PackageEntryModel pe in ltUpd)
                {
                    strSql.AppendFormat("UPDATE t_MFG_MaterialPackageEntry SET MaterialWeight={0},UpdateTime=getdate() WHERE PackageID ='{1}' and MaterialNo='{2}'", pe.MaterialWeight, SqlText(pe.PackageID), SqlText(pe.MaterialNo));
                    SQLStringList.Add(strSql.ToString());
                    strSql.Clear();
                }
                // The recipe row is found by PackageNo here, whereas AddPackageEntry and
                // DelPackageEntry find it by id.
                strSql.AppendFormat("UPDATE t_MFG_MaterialPackage SET MaterialTotalWeight={0}  WHERE PackageNo='{1}'", pk.MaterialTotalWeight, SqlText(pk.PackageNo));
                SQLStringList.Add(strSql.ToString());
                strSql.Clear();

                DB db = new DB();
                db.ExecuteSqlTran(SQLStringList);





            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加子材料包数据
        /// </summary>
        /// <param name="PLotNo"></param>
        /// <param name="ltAdd"></param>
        public void AddPackageLotNumAdd(PackageLotNumModel PLotNo, List<PackageLotNumEntryModel> ltAdd)
        {

            try
            {
                // Inserts one sub-package header and then its weighed material rows; with an empty
                // ltAdd only the header is written. Each entry row carries its own PackageLotNum,
                // so every pe.PackageLotNum must equal PLotNo.PackageLotNum for the rows to join
                // back to the header.
                StringBuilder strSql = new StringBuilder();
                List<string> SQLStringList = new List<string>();

                #region 插入原料桶数据

                strSql.AppendFormat(@"INSERT INTO t_MFG_PackageLotNum (PackageID, PackageLotNum,PackageWeight,SoakTime, GrindFineness, PackageUser, Notes,PackageNo)");
                // PackageID, PackageWeight, SoakTime and GrindFineness go in unquoted; the text
                // fields are quoted after SqlText. The sub-package stores PackageNo as well as
                // PackageID: GetProduceR joins the recipe on that PackageNo, while
                // GetPackageLotNum joins on PackageID.
                strSql.AppendFormat(@"VALUES({0},'{1}',{2},{3},{4},'{5}','{6}','{7}')", PLotNo.PackageID, SqlText(PLotNo.PackageLotNum), PLotNo.PackageWeight, PLotNo.SoakTime, PLotNo.GrindFineness, SqlText(PLotNo.PackageUser), SqlText(PLotNo.Notes), SqlText(PLotNo.PackageNo));
                SQLStringList.Add(strSql.ToString());
                strSql.Clear();

                #endregion

                #region 插入原料桶材料数据
                foreach (PackageLotNumEntryModel pe in ltAdd)
                {
                    // The builder is cleared after each row, so every statement in the list holds
                    // exactly one insert.
                    strSql.AppendLine(@"INSERT INTO t_MFG_PackageLotNumEntry ( PackageLotNum, MaterialNo, MaterialWeight, WeighingValue, MaterialLotNum)");
                    strSql.AppendFormat(@"VALUES('{0}','{1}',{2},{3},'{4}')", SqlText(pe.PackageLotNum), SqlText(pe.MaterialNo), pe.MaterialWeight, pe.WeighingValue, SqlText(pe.MaterialLotNum));
                    SQLStringList.Add(strSql.ToString());
                    strSql.Clear();
                }
                #endregion

                DB db = new DB();
                db.ExecuteSqlTran(SQLStringList);

            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 获取子材料包的数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetPackageLotNum()
        {
            try
            {
                DB db = new DB();
                StringBuilder selectSql = new StringBuilder();
                // Returns every sub-package with no filter, placing the recipe's LeastsoakTime,
                // UseEquipment, GrindFrequency and StandardGrindFineness next to the measured
                // SoakTime and GrindFineness. A sub-package whose PackageID has no recipe row
                // still appears, with NULL in the recipe columns including PackageNo.
                selectSql.AppendLine("select PackageID,t2.PackageNo, PackageLotNum, PackageWeight,LeastsoakTime ,SoakTime, UseEquipment,GrindFrequency,StandardGrindFineness,");
                selectSql.AppendLine("GrindFineness, PackageUser, Notes, t1.CreateTime from t_MFG_PackageLotNum t1");
                selectSql.AppendLine("left join t_MFG_MaterialPackage t2 on t1.PackageID = t2.id");
                return db.ExecuteDataTable(selectSql.ToString());
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// 获取子材料包材料数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetPackageLotNumEntry(PackageLotNumEntryModel p)
        {
            try
            {
                DB db = new DB();
                StringBuilder selectSql = new StringBuilder();
                // MaterialName falls back to the raw MaterialNo when no t_BAS_Parts row matches,
                // for example after the part was deleted. t1.id is also the first column of the
                // layout SaveParts passes to SaveDgvChg.
                selectSql.AppendLine("select t1.id, t1.PackageLotNum,ISNULL(PartName,MaterialNo) as MaterialName, MaterialWeight, WeighingValue, MaterialLotNum,t1.MaterialNo from t_MFG_PackageLotNumEntry t1");
                selectSql.AppendLine("left join t_MFG_PackageLotNum t2 on t1.PackageLotNum = t2.PackageLotNum");
                selectSql.AppendLine("left join t_BAS_Parts t3 on t1.MaterialNo = t3.PartNo");
                selectSql.AppendLine(string.Format("where t1.PackageLotNum ='{0}'", SqlText(p.PackageLotNum)));
                return db.ExecuteDataTable(selectSql.ToString());
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// 判断子料包号是否已存在
        /// </summary>
        /// <param name="PackageLotNum"></param>
        /// <returns></returns>
        public bool isPackageLotNumExisting(string PackageLotNum)
        {
            try
            {
                DB db = new DB();
                // True when any sub-package already uses this number.
                return int.Parse(db.ExecuteScalar("select COUNT(PackageLotNum) from t_MFG_PackageLotNum where PackageLotNum ='" + SqlText(PackageLotNum) + "'").ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除子材料包
        /// </summary>
        /// <param name="PackageLotNum"></param>
        public void DelPackageLotNum(string PackageLotNum)
        {
            try
            {
                // Deletes the sub-package header and then its material rows in one ExecuteSqlTran
                // call. Nothing here checks references or the print flag; those checks are in
                // CanBeDeletePackageLotNum and CanDelPackageLotNum2.
                DB db = new DB();
                StringBuilder deleteSql = new StringBuilder();
                List<string> SQLStringList = new List<string>();
                #region 删除子材料包主表
                deleteSql.AppendFormat("Delete t_MFG_PackageLotNum where PackageLotNum='{0}'", SqlText(PackageLotNum));
                SQLStringList.Add(deleteSql.ToString());
                deleteSql.Clear();
                #endregion

                #region 删除子材料包材料数据
                deleteSql.AppendFormat("delete t_MFG_PackageLotNumEntry where PackageLotNum='{0}'", SqlText(PackageLotNum));
                SQLStringList.Add(deleteSql.ToString());
                deleteSql.Clear();
                #endregion
                db.ExecuteSqlTran(SQLStringList);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 判断子料包号是否已被使用，已被使用不能删除
        /// </summary>
        /// <param name="PackageLotNum"></param>
        /// <returns></returns>
        public bool CanBeDeletePackageLotNum(string PackageLotNum)
        {
            try
            {
                DB db = new DB();
                // Returns true only when no total package lists this sub-package in
                // t_MFG_TotalPackageLotNumEntry. AddTotalPackageLotNumAdd creates such rows and
                // DelTotalPackage removes them, so a sub-package becomes deletable again once
                // every total package holding it is deleted.
                return int.Parse(db.ExecuteScalar("select COUNT(id) from t_MFG_TotalPackageLotNumEntry where PackageLotNum='" + SqlText(PackageLotNum) + "'").ToString()) <= 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 更新IsPrint状态
        /// 更新子料包状态为已经打印过，禁止删除
        /// </summary>
        /// <param name="PackageLotNum"></param>
        public void UpIsPrint1(string PackageLotNum)
        {
            try
            {
                DB db = new DB();
                // Sets IsPrint to 1 on every row with this number; CanDelPackageLotNum2 reads the
                // flag back.
                string updSql = string.Format("Update t_MFG_PackageLotNum set IsPrint =1  where  PackageLotNum = '{0}' ", SqlText(PackageLotNum));
                db.ExecuteNonQuery(updSql);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 判读子料包状态是否已经打印过
        /// 禁止已经打印过的子料包删除
        /// </summary>
        /// <param name="PackageLotNum"></param>
        /// <returns></returns>
        public bool CanDelPackageLotNum2(string PackageLotNum)
        {
            try
            {
                DB db = new DB();
                string selSql = string.Format("select IsPrint from  t_MFG_PackageLotNum where  PackageLotNum ='{0}'", SqlText(PackageLotNum));
                // Returns the IsPrint flag itself, so true means the sub-package has been printed,
                // the reverse of what the name suggests. bool.Parse accepts only the text True or
                // False, ignoring case and surrounding spaces, so any other text from the scalar,
                // such as an empty string, throws FormatException.
                return bool.Parse(db.ExecuteScalar(selSql).ToString());
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 获取子料包数据
        /// </summary>
        /// <param name="PackageLotNum"></param>
        /// <returns></returns>
        public DataTable GetPackageLotNum1(string PackageLotNum)
        {
            try
            {
                DB db = new DB();
                StringBuilder selectSql = new StringBuilder();
                // PackageWeight is the constant 0.0, not the stored weight, so each returned row
                // starts at zero; only PackageNo and PackageLotNum come from the sub-package row,
                // which is matched exactly by number.
                selectSql.AppendLine("select t1.PackageNo,PackageLotNum,0.0 PackageWeight from t_MFG_PackageLotNum t1");
                selectSql.AppendLine("left join t_MFG_MaterialPackage t2 on t1.PackageID = t2.id");
                selectSql.AppendLine(string.Format("where PackageLotNum ='{0}'", SqlText(PackageLotNum)));
                return db.ExecuteDataTable(selectSql.ToString());
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 判断总料包号是否已经存在
        /// </summary>
        /// <param name="TotalPackageNo"></param>
        /// <returns></returns>
        public bool isTotalPackageNoExisting(string TotalPackageNo)
        {
            try
            {
                DB db = new DB();
                // Matches on TotalPackageNo, while the next method matches on TotalPackageLotNum;
                // both return true when the count is above zero.
                return int.Parse(db.ExecuteScalar("select COUNT(TotalPackageNo) from t_MFG_TotalPackageLotNum where TotalPackageNo='" + SqlText(TotalPackageNo) + "'").ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查总料包码是否已经存在
        /// </summary>
        /// <param name="TotalPackageLotNum"></param>
        /// <returns></returns>
        public bool isTotalPackageLotNumExisting(string TotalPackageLotNum)
        {
            try
            {
                DB db = new DB();
                // TotalPackageLotNum is the key that the entry rows, GetTPEntry, DelTotalPackage
                // and the print flag methods all use.
                return int.Parse(db.ExecuteScalar("select COUNT(TotalPackageLotNum) from t_MFG_TotalPackageLotNum where TotalPackageLotNum='" + SqlText(TotalPackageLotNum) + "'").ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加总料包数据
        /// </summary>
        /// <param name="Tp"></param>
        /// <param name="ltAdd"></param>
        public void AddTotalPackageLotNumAdd(TotalPackageModel Tp, List<TotalPackageLotNumEntryModel> ltAdd)
        {
            try
            {
                // Writes one total-package header and one entry per listed sub-package in a single
                // ExecuteSqlTran call. Each entry's own TotalPackageLotNum is written, so it must
                // equal Tp.TotalPackageLotNum for GetTPEntry and DelTotalPackage to find it. Once
                // inserted, the listed sub-packages fail CanBeDeletePackageLotNum.
                StringBuilder strSql = new StringBuilder();
                List<string> SQLStringList = new List<string>();

                #region 插入总料包数据

                strSql.AppendFormat(@"INSERT INTO t_MFG_TotalPackageLotNum (TotalPackageNo, TotalPackageLotNum, TotalWeight )");
                // TotalWeight is written as given rather than summed from ltAdd, so the caller
                // keeps it in line with the entries' PackageWeight values.
                strSql.AppendFormat(@"VALUES('{0}','{1}',{2})", SqlText(Tp.TotalPackageNo), SqlText(Tp.TotalPackageLotNum), Tp.TotalWeight);
                SQLStringList.Add(strSql.ToString());
                strSql.Clear();
                #endregion

                #region 插入总料包材料数据
                foreach (TotalPackageLotNumEntryModel t in ltAdd)
                {
                    strSql.AppendLine(@"INSERT INTO t_MFG_TotalPackageLotNumEntry (TotalPackageLotNum, PackageLotNum, PackageWeight)");
                    strSql.AppendFormat(@"VALUES('{0}','{1}',{2})", SqlText(t.TotalPackageLotNum), SqlText(t.PackageLotNum), t.PackageWeight);
                    SQLStringList.Add(strSql.ToString());
                    strSql.Clear();
                }
                #endregion

                DB db = new DB();
                db.ExecuteSqlTran(SQLStringList);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 获取总料包数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetTotalPackageLotNum()
        {
            try
            {
                DB db = new DB();

                // Returns all total packages without a filter; IsPrint is not among the columns,
                // and the print state is read through CanDelTotalPackage instead.
                return db.ExecuteDataTable("select id, TotalPackageNo, TotalPackageLotNum, TotalWeight, CreateTime from t_MFG_TotalPackageLotNum");
            }
            catch (Exception)
            {

                throw;
            }
        }


        /// <summary>
        /// 获取总料包记录
        /// </summary>
        /// <param name="TotalPackageLotNum"></param>
        /// <returns></returns>
        public DataTable GetTPEntry(string TotalPackageLotNum)
        {
            try
            {
                DB db = new DB();
                StringBuilder selectSql = new StringBuilder();
                // The two left joins go from each entry to its sub-package and from there to the
                // recipe by PackageID to show the recipe's PackageNo; an entry whose sub-package
                // or recipe is gone still appears, with a NULL PackageNo.
                selectSql.AppendLine("select t1.id, TotalPackageLotNum,t3.PackageNo, t1.PackageLotNum, t1.PackageWeight, t1.CreateTime from  t_MFG_TotalPackageLotNumEntry t1");
                selectSql.AppendLine("left join  t_MFG_PackageLotNum t2 on t1.PackageLotNum = t2.PackageLotNum");
                selectSql.AppendLine("left join t_MFG_MaterialPackage t3 on t3.id = t2.PackageID ");
                selectSql.AppendLine(string.Format("where t1.TotalPackageLotNum ='{0}'", SqlText(TotalPackageLotNum)));
                return db.ExecuteDataTable(selectSql.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 删除总料包
        /// </summary>
        /// <param name="tp"></param>
        public void DelTotalPackage(TotalPackageModel tp)
        {
            try
            {
                // Deletes the total-package header and then its entries, both keyed by
                // TotalPackageLotNum. Removing the entries lets the listed sub-packages pass
                // CanBeDeletePackageLotNum; the sub-packages themselves are kept. The print flag
                // is not checked here; CanDelTotalPackage reads it.
                StringBuilder deleteSql = new StringBuilder();
                List<string> SQLStringList = new List<string>();
                DB db = new DB();
                #region 删除总料包数据
                deleteSql.AppendFormat("delete t_MFG_TotalPackageLotNum where  TotalPackageLotNum ='{0}'", SqlText(tp.TotalPackageLotNum));
                SQLStringList.Add(deleteSql.ToString());
                deleteSql.Clear();
                #endregion

                #region 删除总料包子表数据
                deleteSql.AppendFormat("delete t_MFG_TotalPackageLotNumEntry where  TotalPackageLotNum ='{0}'", SqlText(tp.TotalPackageLotNum));
                SQLStringList.Add(deleteSql.ToString());
                deleteSql.Clear();
                #endregion

                db.ExecuteSqlTran(SQLStringList);
            }
            catch (Exception)
            {

                throw;
            }
        }


        /// <summary>
        /// 更新IsPrint状态
        /// 更新总料包打印状态为已经打印
        /// </summary>
        /// <param name="TotalPackageLotNum"></param>
        public void UpIsPrint(string TotalPackageLotNum)
        {
            try
            {
                DB db = new DB();
                // Sets IsPrint to 1 on this total package; CanDelTotalPackage reads it back.
                string updSql = string.Format("Update t_MFG_TotalPackageLotNum set IsPrint =1  where  TotalPackageLotNum = '{0}' ", SqlText(TotalPackageLotNum));
                db.ExecuteNonQuery(updSql);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 判断总料包是否已经打印
        /// </summary>
        /// <param name="TotalPackageLotNum"></param>
        /// <returns></returns>
        public bool CanDelTotalPackage(string TotalPackageLotNum)
        {
            try
            {
                DB db = new DB();
                string selSql = string.Format("select IsPrint from  t_MFG_TotalPackageLotNum where  TotalPackageLotNum ='{0}'", SqlText(TotalPackageLotNum));
                // Returns IsPrint as a bool, so true means already printed, although the name
                // reads the other way. The scalar's text must be True or False for bool.Parse; any
                // other text throws FormatException.
                return bool.Parse(db.ExecuteScalar(selSql).ToString());
            }
            catch (Exception)
            {

                throw;
            }
        }

        #region 数据字典增删改查


        /// <summary>
        /// 绑定类型下拉框
        /// </summary>
        /// <returns></returns>
        public DataTable BindPartType(string wordGroup)
        {
            try
            {
                DB db = new DB();
                StringBuilder strSql = new StringBuilder();
                // Returns the wordcode and wordName pairs of one group from t_SYS_WordBank; an
                // unknown group gives an empty table with both columns.
                strSql.AppendLine(string.Format("select wordcode,wordName from [dbo].[t_SYS_WordBank] where wordGroup ='{0}'", SqlText(wordGroup)));
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }


        #endregion

        #region 报表

        /// <summary>
        /// 实领主料耗用报表
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <param name="iType"></param>
        /// <param name="MaterialNo"></param>
        /// <returns></returns>
        public DataTable GetMainMaterialRecord(DateTime From, DateTime To, int iType, string MaterialNo)
        {
            try
            {
                DB db = new DB();
                // The range runs from midnight at the start of From to midnight at the start of
                // the day after To, used with >= and <, so all of To's day is included and the
                // time of day in From and To is ignored.
                var dtFrom = From.ToString("yyyy-MM-dd 00:00:00");
                var dtTo = To.AddDays(1).ToString("yyyy-MM-dd 00:00:00");
                string Scolmname = "";
                // 0 groups by year, 1 by year-month, anything else by year-month-day; style 120
                // pads month and day (2024-03), so the periods sort as text in date order.
                if (iType == 0)
                {
                    Scolmname = " convert(nvarchar(4),year(t1.CreateTime)) ";
                }
                else if (iType == 1)
                {
                    Scolmname = " convert(nvarchar(7),t1.CreateTime,120) ";
                }
                else
                {
                    Scolmname = " convert(nvarchar(10),t1.CreateTime,120) ";
                }
                StringBuilder selectSql = new StringBuilder();
                // The whole report is one T-SQL batch: it collects the distinct part names in
                // range into #T1, builds three comma lists from them, then assembles and runs a
                // PIVOT query through sp_executesql, because PIVOT needs its column names written
                // into the query text.
                selectSql.AppendLine(" DECLARE @ColName varchar(max) ");
                selectSql.AppendLine(" DECLARE @ColNames varchar(max) ");
                selectSql.AppendLine(" DECLARE @ColNameAdd varchar(max) ");
                selectSql.AppendLine(" DECLARE @selectSQL nvarchar(max) ");
                selectSql.AppendLine(" DECLARE @dtFrom varchar(20) ");
                selectSql.AppendLine(" DECLARE @dtTo varchar(20) ");
                selectSql.AppendLine(" DECLARE @MaterialNo nvarchar(50) ");
                selectSql.AppendLine(" BEGIN ");
                selectSql.AppendLine("     SET NOCOUNT ON; ");
                selectSql.AppendLine("     SET XACT_ABORT ON; ");
                selectSql.AppendLine("     SET @ColName='' ");
                selectSql.AppendLine("     SET @ColNames='' ");
                selectSql.AppendLine("     SET @ColNameAdd='' ");
                selectSql.AppendLine("     SET @selectSQL='' ");
                selectSql.AppendLine(string.Format(" set @dtFrom='{0}' ", dtFrom));
                selectSql.AppendLine(string.Format(" set @dtTo='{0}' ", dtTo));
                // SqlText escapes MaterialNo for this outer literal, so @MaterialNo holds the
                // original text; an empty MaterialNo gives LIKE '%%', which matches every part
                // with a non-NULL name.
                selectSql.AppendLine(string.Format(" set @MaterialNo='{0}' ", SqlText(MaterialNo)));
                selectSql.AppendLine("     BEGIN TRAN ");
                selectSql.AppendLine("         BEGIN ");
                selectSql.AppendLine("             select distinct ISNULL(t2.PartName,'NULL') AS MaterialNo into #T1 from t_MFG_PackageLotNumEntry t1 left join [t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo    ");
                selectSql.AppendLine("             where  t2.PartName like '%'+ @MaterialNo +'%'  and t1.CreateTime>=@dtFrom and t1.CreateTime<@dtTo  ");
                // With names A and B in #T1, the three lists become [A],[B], then ISNULL([A],0)
                // [A],ISNULL([B],0) [B], then ISNULL([A],0)+ISNULL([B],0)+; each ends in one extra
                // separator that the LEFT calls below cut off. QUOTENAME brackets each name so
                // part names with spaces or symbols still work as column names.
                selectSql.AppendLine("             select @ColName=@ColName+QUOTENAME(MaterialNo)+',' from #T1 order by [MaterialNo] ");
                selectSql.AppendLine("             select @ColNames=@ColNames+'ISNULL('+QUOTENAME(MaterialNo)+','+'0) '+QUOTENAME(MaterialNo)+',' from #T1 order by [MaterialNo] ");
                selectSql.AppendLine("             select @ColNameAdd=@ColNameAdd+'ISNULL('+QUOTENAME(MaterialNo)+','+'0)'+'+' from #T1 order by [MaterialNo] ");
                selectSql.AppendLine("             truncate table #T1 ");
                selectSql.AppendLine("             drop table #T1 ");
                selectSql.AppendLine("         END ");
                // The last character is ',' or '+', so LEN-1 removes exactly that separator; the
                // <> '' guard avoids calling LEFT with a length of -1, which raises an error, when
                // #T1 was empty.
                selectSql.AppendLine("         if(@ColName<>'') set @ColName=LEFT(@ColName,LEN(@ColName)-1) ");
                selectSql.AppendLine("         if(@ColNames<>'') set @ColNames=LEFT(@ColNames,LEN(@ColNames)-1) ");
                selectSql.AppendLine("         if(@ColNameAdd<>'') set @ColNameAdd=left(@ColNameAdd,LEN(@ColNameAdd)-1) ");
                selectSql.AppendLine("         BEGIN ");
                // Inside this literal each doubled quote becomes one quote in @selectSQL, so
                // ''NULL'' turns into the string 'NULL' of the dynamic query. The result has
                // ConsumptionTime, one column per material with missing sums shown as 0, and a
                // Total column that adds them all.
                selectSql.AppendLine("             set @selectSQL='select ConsumptionTime,'+@ColNames+', '+@ColNameAdd+' Total from   ");
                selectSql.AppendLine("             ( ");
                // Scolmname appears both here and in the GROUP BY below, so each ConsumptionTime
                // value is one year, month or day bucket holding the WeighingValue sum for each
                // material name.
                selectSql.AppendLine(string.Format(" SELECT {0} as ConsumptionTime,ISNULL(PartName,''NULL'') as MaterialNo,sum([WeighingValue]) as ConsumptionWeight FROM t_MFG_PackageLotNumEntry t1 ", Scolmname));
                selectSql.AppendLine("             left join [dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo   ");
                // @MaterialNo now holds bare text, so REPLACE doubles its quotes again before it
                // is spliced into the dynamic string: a name a'b is written 'a''b' in the batch,
                // held as a'b, and reappears as 'a''b' in the dynamic query. The tripled quotes
                // around the dates yield single quotes around them.
                selectSql.AppendLine(string.Format(" where t2.PartName like ''%'+REPLACE(@MaterialNo,'''','''''')+'%''  and t1.CreateTime>='''+@dtFrom+''' and t1.CreateTime<'''+@dtTo+'''  group by {0},ISNULL(PartName,''NULL'')  ", Scolmname));
                selectSql.AppendLine("             ) p ");
                // PIVOT turns each material name in @ColName into a column holding the summed
                // ConsumptionWeight; rows stay grouped by ConsumptionTime, the only other column
                // of p.
                selectSql.AppendLine("             Pivot(SUM([ConsumptionWeight]) For [MaterialNo] in ('+@ColName+')) AS pvt ");
                selectSql.AppendLine("             order by [ConsumptionTime]' ");
                selectSql.AppendLine("         END ");
                // When no material matched, @ColName is empty and the PIVOT text would be invalid,
                // so the query is replaced by one filtered on [id]<0 that gives a MaterialNo
                // column.
                selectSql.AppendLine("         if @ColName='' or @ColNameAdd='' ");
                selectSql.AppendLine("             BEGIN ");
                selectSql.AppendLine("                 set @selectSQL='select MaterialNo from t_MFG_PackageLotNumEntry where [id]<0'  ");
                selectSql.AppendLine("             END ");
                selectSql.AppendLine("         EXEC sp_executesql @selectSQL ");
                selectSql.AppendLine("     COMMIT TRAN ");
                selectSql.AppendLine(" END ");


                return db.ExecuteDataTable(selectSql.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 实领记账单
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <param name="PackageNo"></param>
        /// <param name="PackageLotNum"></param>
        /// <returns></returns>
        public DataTable GetPackageRecord(DateTime From, DateTime To, string PackageNo, string PackageLotNum)
        {
            try
            {
                DB db = new DB();
                var dtFrom = From.ToString("yyyy-MM-dd 00:00:00");
                // Exclusive bound, used with "<" by both the #T1 column list and the dynamic query.
                var dtTo = To.AddDays(1).ToString("yyyy-MM-dd 00:00:00");
                StringBuilder selectSql = new StringBuilder();
                selectSql.AppendLine(" DECLARE @PackageNo varchar(4000) ");
                selectSql.AppendLine(" DECLARE @PackageLotNum varchar(4000) ");
                selectSql.AppendLine(" DECLARE @selectSQL nvarchar(max)");
                selectSql.AppendLine(" DECLARE @dtFrom varchar(20) ");
                selectSql.AppendLine(" DECLARE @dtTo varchar(20) ");
                selectSql.AppendLine(" DECLARE @ColName varchar(max)");
                selectSql.AppendLine(" BEGIN ");
                selectSql.AppendLine("     SET NOCOUNT ON; ");
                selectSql.AppendLine("     SET XACT_ABORT ON; ");
                // PackageNo and PackageLotNum are both LIKE filters, so an empty value matches
                // every non-NULL number. As in GetMainMaterialRecord, SqlText escapes them for
                // these SET literals and REPLACE re-escapes them for the dynamic query.
                selectSql.AppendLine(string.Format("     SET @PackageNo='{0}' ", SqlText(PackageNo)));
                selectSql.AppendLine(string.Format("     SET @PackageLotNum='{0}' ", SqlText(PackageLotNum)));
                selectSql.AppendLine("     SET @selectSQL='' ");
                selectSql.AppendLine("     SET @ColName=''");
                selectSql.AppendLine(string.Format(" set @dtFrom='{0}' ", dtFrom));
                selectSql.AppendLine(string.Format(" set @dtTo='{0}' ", dtTo));
                selectSql.AppendLine(" BEGIN TRAN ");
                selectSql.AppendLine(" BEGIN ");
                // The column list and the dynamic query both filter on sub-package CreateTime, so
                // they pick the same materials for PIVOT to show them.
                selectSql.AppendLine(" select distinct ISNULL(t3.PartName,'NULL') AS MaterialNo into #T1 from t_MFG_PackageLotNumEntry t1  left join t_MFG_PackageLotNum t2 on t1.PackageLotNum=t2.PackageLotNum  left join [t_BAS_Parts] t3 on t1.MaterialNo=t3.PartNo  ");
                selectSql.AppendLine(" where t2.PackageNo like '%'+ @PackageNo +'%' and  t1.PackageLotNum like '%'+ @PackageLotNum +'%'  and t2.CreateTime>=@dtFrom and t2.CreateTime<@dtTo group by t3.PartName");
                selectSql.AppendLine(" select @ColName=@ColName+QUOTENAME(MaterialNo)+',' from #T1 order by [MaterialNo] ");
                selectSql.AppendLine(" truncate table #T1 ");
                selectSql.AppendLine(" drop table #T1");
                selectSql.AppendLine(" END");
                selectSql.AppendLine(" if(@ColName<>'') set @ColName=LEFT(@ColName,LEN(@ColName)-1)");
                selectSql.AppendLine(" BEGIN ");
                // The report columns are WeighTime, R_PackageNo, R_PackageLotNum, R_PackageWeight
                // and then one column per material name. PIVOT groups on every non-pivoted column
                // of p, so each sub-package (same time, number and weight) becomes one row with
                // its WeighingValue per material, NULL where it has none.
                selectSql.AppendLine(" set @selectSQL='select WeighTime, PackageNo R_PackageNo, PackageLotNum R_PackageLotNum,PackageWeight R_PackageWeight,'+@ColName+' from  ");
                selectSql.AppendLine("( ");
                selectSql.AppendLine(" select t2.CreateTime WeighTime,t2.PackageNo,t2.PackageLotNum,t2.PackageWeight,t1.WeighingValue WeighingValue,ISNULL(PartName,''NULL'') AS MaterialNo from t_MFG_PackageLotNumEntry t1  left join t_MFG_PackageLotNum t2 on t1.PackageLotNum=t2.PackageLotNum ");
                selectSql.AppendLine(" left join [t_BAS_Parts] t3 on t1.MaterialNo=t3.PartNo ");
                selectSql.AppendLine(" where t2.PackageNo like ''%'+REPLACE(@PackageNo,'''','''''')+'%''and t1.PackageLotNum like ''%'+REPLACE(@PackageLotNum,'''','''''')+'%''");
                // The dates are cast to datetime inside the dynamic text, giving the same >= and <
                // bounds used for #T1 above.
                selectSql.AppendLine(" and t2.CreateTime>=CAST('''+CAST(@dtFrom as varchar)+''' as datetime) and t2.CreateTime<CAST('''+CAST(@dtTo as varchar)+''' as datetime)");
                selectSql.AppendLine(" ) p");
                selectSql.AppendLine(" Pivot(SUM(WeighingValue) For MaterialNo in ('+@ColName+')) AS pvt");
                selectSql.AppendLine(" order by WeighTime, PackageNo,PackageLotNum' ");
                selectSql.AppendLine(" END ");
                selectSql.AppendLine(" if @ColName=''");
                selectSql.AppendLine(" BEGIN");
                // With no materials, a fallback with the same four leading column names runs
                // instead; each '''' pair becomes an empty-string constant in the dynamic query,
                // and the query is filtered on [id]<0.
                selectSql.AppendLine("  set @selectSQL='select '''' WeighTime, '''' R_PackageNo,PackageLotNum R_PackageLotNum , '''' R_PackageWeight from t_MFG_PackageLotNumEntry where [id]<0'   ");
                selectSql.AppendLine(" END ");
                selectSql.AppendLine("--print @selectSQL");
                selectSql.AppendLine(" EXEC sp_executesql @selectSQL ");
                selectSql.AppendLine(" COMMIT TRAN ");
                selectSql.AppendLine(" END ");

                return db.ExecuteDataTable(selectSql.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 浸泡液配制表
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <param name="PackageNo"></param>
        /// <returns></returns>
        public DataTable GetProduceR(DateTime From, DateTime To, String PackageNo)
        {
            try
            {
                DB db = new DB();
                StringBuilder selectSql = new StringBuilder();
                var dtFrom = From.ToString("yyyy-MM-dd 00:00:00");
                var dtTo = To.AddDays(1).ToString("yyyy-MM-dd 00:00:00");
                // Returns one flat row per sub-package and weighed material, with no pivot: the
                // sub-package fields (S_PackageNo through S_CreateTime) repeat on each of its
                // material rows. Because every join is a left join, a sub-package with no entries
                // still appears once, with NULL material columns.
                selectSql.AppendLine("select t1.PackageNo S_PackageNo,t1.PackageLotNum S_PackageLotNum,t1.SoakTime S_SoakTime,t2.UseEquipment S_UseEquipment,");
                selectSql.AppendLine("t2.GrindFrequency S_GrindFrequency,t1.GrindFineness S_GrindFineness,t1.CreateTime S_CreateTime,t4.PartName S_PartName,t3.MaterialLotNum S_MaterialLotNum,t3.WeighingValue S_WeighingValue from t_MFG_PackageLotNum  t1");
                // The recipe is joined here by PackageNo, not by PackageID as in GetPackageLotNum,
                // so UseEquipment and GrindFrequency follow the number stored on the sub-package.
                selectSql.AppendLine("left join t_MFG_MaterialPackage t2 on t2.PackageNo = t1.PackageNo");
                selectSql.AppendLine("left join t_MFG_PackageLotNumEntry t3 on t1.PackageLotNum=t3.PackageLotNum ");
                selectSql.AppendLine("left join [t_BAS_Parts] t4 on t3.MaterialNo=t4.PartNo");
                // SqlText escapes only quotes, so %, _ and [ typed into PackageNo still act as
                // LIKE wildcards; an empty PackageNo gives '%%' and matches every non-NULL number.
                selectSql.AppendLine(string.Format("where t1.PackageNo like '%{0}%' ", SqlText(PackageNo)));
                // The same day range as the reports above: from the start of From inclusive to the
                // start of the day after To exclusive, with rows ordered by sub-package creation
                // time.
                selectSql.AppendLine(string.Format("and t1.CreateTime>=CAST('{0}' as datetime) and t1.CreateTime<CAST('{1}' as datetime)", dtFrom, dtTo));
                selectSql.AppendLine("order by t1.CreateTime");
                return db.ExecuteDataTable(selectSql.ToString());
            }
            catch (Exception)
            {
                throw;
            }

        }

        #endregion

        /// <summary>
        /// 保存材料数据 dt为修改后的数据
        /// </summary>
        /// <param name="dt"></param>
        public void SaveParts(DataTable dt, DataGridView dgv, PackageModel pk)
        {

            try
            {
                // Saves the grid's entry rows first, then writes pk.MaterialTotalWeight as the
                // sub-package's PackageWeight; these are two separate calls, so if the first
                // throws, the weight is not updated.
                DB db = new DB();
                StringBuilder updateSql = new StringBuilder();
                // WHERE 1=0 matches no rows, so the query gives only the column layout of
                // t_MFG_PackageLotNumEntry (id, PackageLotNum, MaterialNo, MaterialWeight,
                // WeighingValue, MaterialLotNum) that is passed along with dt and dgv.
                db.SaveDgvChg(@"select id, PackageLotNum,MaterialNo ,MaterialWeight,WeighingValue,MaterialLotNum from t_MFG_PackageLotNumEntry where 1=0", dt, dgv);
                // The sub-package row must match both PackageLotNum and PackageNo from pk, a
                // PackageModel whose MaterialTotalWeight here carries the sub-package's new total.
                updateSql.AppendFormat("update t_MFG_PackageLotNum set PackageWeight ={0} where PackageLotNum='{1}' and PackageNo='{2}'", pk.MaterialTotalWeight, SqlText(pk.PackageLotNum), SqlText(pk.PackageNo));
                db.ExecuteNonQuery(updateSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a ControlName, ControlText, WordCode table for one form by joining the
        /// form-to-control mapping with the word bank on WordCode and keeping only texts in the
        /// current language. Returns null when FormName is null, empty or whitespace.
        /// </summary>
        public DataTable GetMultiLanguageWords(string FormName)
        {
            try
            {
                // Language is assigned zh-CN on every call right before it is checked and used for
                // matching, replacing any earlier setting.
                Common.Mtd.Language = "zh-CN";
                if (String.IsNullOrWhiteSpace(Common.Mtd.Language) || String.IsNullOrWhiteSpace(FormName)) return null;
                DataTable dtAllWords = Common.Mtd.dtMultiLanguageWordBank;
                if (dtAllWords == null)
                {
                    // When Common.Mtd holds no word bank, it is read from the XML file into this
                    // local variable only; nothing here stores it back into Common.Mtd. The
                    // mapping table below is handled the same way.
                    this._ReadXmlToDtMultiWordBank(Common.Mtd.filePathWordBank, ref dtAllWords);
                }

                DataTable dtAllMapping = Common.Mtd.dtMultiLanguageMapping;
                if (dtAllMapping == null)
                {
                    this._ReadXmlToDtMultiMapping(Common.Mtd.filePathMapping, ref dtAllMapping);
                }

                // Each mapping row pairs with every word-bank row of the same WordCode, so one
                // control gives one output row per matching text; controls whose code has no text
                // in the language are dropped. Both language codes are trimmed, but FormName is
                // compared against the trimmed mapping name without trimming the argument.
                var MultiLanguageWords = from m in dtAllMapping.AsEnumerable()
                                         join w in dtAllWords.AsEnumerable() on m.Field<string>("WordCode") equals w.Field<string>("WordCode")
                                         where
                                             w.Field<string>("LanguageCode").Trim() == Common.Mtd.Language.Trim() &&
                                             m.Field<string>("FormName").Trim() == FormName
                                         select new
                                         {
                                             ControlName = m.Field<string>("ControlName"),
                                             ControlText = w.Field<string>("LanguageText"),
                                             WordCode = m.Field<string>("WordCode"),
                                         };

                // Copies the anonymous query results into a plain DataTable with three text
                // columns, in the order ControlName, ControlText, WordCode.
                DataTable dt = new DataTable();
                dt.Columns.Add("ControlName");
                dt.Columns.Add("ControlText");
                dt.Columns.Add("WordCode");
                MultiLanguageWords.ToList().ForEach(q =>
                {
                    dt.Rows.Add(q.ControlName, q.ControlText, q.WordCode);
                });
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds pDt from scratch, discarding whatever the caller passed, with columns WordCode,
        /// LanguageCode and LanguageText. Each WordCode element anywhere under the root adds one
        /// row per child element, taking Code from the parent and LanguageCode and LanguageText
        /// from the child; missing attributes come back as empty strings, never null. A missing
        /// file leaves the table empty but with its columns.
        /// </summary>
        public void _ReadXmlToDtMultiWordBank(string pFilePath, ref DataTable pDt)
        {
            try
            {
                pDt = new DataTable();
                pDt.Columns.Add("WordCode");
                pDt.Columns.Add("LanguageCode");
                pDt.Columns.Add("LanguageText");

                if (File.Exists(pFilePath))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // Clearing XmlResolver stops Load from fetching external DTDs or entities that
                    // the file refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(pFilePath);
                    if (xmlDoc != null)
                    {
                        // GetElementsByTagName searches all descendants, not only direct children;
                        // comments, text and other non-element children are skipped by the as
                        // XmlElement checks.
                        XmlNodeList elemList = xmlDoc.DocumentElement.GetElementsByTagName("WordCode");
                        foreach (XmlNode node in elemList)
                        {
                            XmlElement wordCode = node as XmlElement;
                            if (wordCode != null)
                            {
                                var code = wordCode.GetAttribute("Code");
                                foreach (XmlNode n in wordCode.ChildNodes)
                                {
                                    XmlElement lng = n as XmlElement;
                                    if (lng != null)
                                    {
                                        pDt.Rows.Add(code, lng.GetAttribute("LanguageCode"), lng.GetAttribute("LanguageText"));
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Follows the same pattern as the word-bank reader for the mapping file: each Form
        /// element's Name becomes FormName on one row per child element, together with that child's
        /// ControlName and WordCode attributes. These three columns are what GetMultiLanguageWords
        /// joins and filters on.
        /// </summary>
        public void _ReadXmlToDtMultiMapping(string pFilePath, ref DataTable pDt)
        {
            try
            {
                pDt = new DataTable();
                pDt.Columns.Add("FormName");
                pDt.Columns.Add("ControlName");
                pDt.Columns.Add("WordCode");

                if (File.Exists(pFilePath))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(pFilePath);
                    if (xmlDoc != null)
                    {
                        XmlNodeList elemList = xmlDoc.DocumentElement.GetElementsByTagName("Form");
                        foreach (XmlNode node in elemList)
                        {
                            XmlElement form = node as XmlElement;
                            if (form != null)
                            {
                                var formName = form.GetAttribute("Name");
                                foreach (XmlNode n in form.ChildNodes)
                                {
                                    XmlElement cName = n as XmlElement;
                                    if (cName != null)
                                    {
                                        pDt.Rows.Add(formName, cName.GetAttribute("ControlName"), cName.GetAttribute("WordCode"));
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
                throw;
            }
        }
    }
}
