/*
 * Passes every data request from the forms straight to a new DAL object and returns whatever DAL
 * returns, so this layer adds no checks or conversions of its own. BLL has no fields, and each
 * method builds its own DAL, so nothing is carried from one call to the next. Methods come in
 * groups for parts, packages, package entries, package lot numbers, total packages, reports and
 * screen text. A check such as CanBeDelete and the matching delete are separate calls, and nothing
 * here makes callers run them in order. Each catch rethrows the exception unchanged, so a DAL
 * failure reaches the calling form.
 */
using System;
using System.Collections.Generic;
using MaterialPackageBarcodePrint.Model;
using System.Data;
using System.Windows.Forms;

namespace MaterialPackageBarcodePrint
{
    /// <summary>
    /// Has no constructor and no state, so callers can create one BLL per operation or keep one for
    /// a whole form and get the same behaviour.
    /// </summary>
    public class BLL
    {
        public bool isPartNoExisting(PartsModel pm)
        {
            // The bool comes straight from DAL; this method neither caches nor changes it, so
            // every call runs a fresh lookup.
            try
            { 
              // A new DAL is built for this single call and dropped afterwards, so no connection
              // or transaction made inside DAL lives on into the next BLL call.
              return   new DAL().isPartNoExisting(pm);
            }
            catch
            {
                // A bare throw rethrows the same exception object with its first stack trace, so
                // the fault still points into DAL and not into this wrapper.
                throw;
            }
            
        }
        public void AddParts(PartsModel pm)
        {
            try 
            {
                // Nothing here checks for duplicates first, so if a form wants to block a part
                // number that already exists, it has to call isPartNoExisting itself before this.
                new DAL().AddParts(pm);
            }
            catch 
            {
                
                throw;
            }
        }
        public DataTable GetMaterials(string PartType=null)
        {
            try 
            {
                // PartType defaults to null, and GetMaterials() with no argument passes that null
                // on to DAL unchanged; how DAL treats null is decided there.
                return new DAL().GetMaterials(PartType);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //验证物料编码是否被使用了
        public bool  CanBeDelete(string PartNo)
        {
            try
            {
                // Only reports whether deletion is allowed and removes nothing; DeleteMaterials
                // does not call this check itself.
                return new DAL().CanBeDelete(PartNo);
            }
            catch
            {
                throw;
            }
        }
        //删除料号
        public void DeleteMaterials(string PartNo)
        {
            try
            {
                // No result comes back; success means only that DAL returned without throwing, and
                // any failure reaches the caller as an exception.
                new DAL().DeleteMaterials(PartNo);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //添加箱号
        public void AddPackage(PackageModel pm)
        {
            try 
            {
                // Works like AddParts: the PackageModel goes to DAL as it is, with no call to
                // isPackageExisting beforehand.
                new DAL().AddPackage(pm);
            }
            catch 
            {
                
                throw;
            }
        }
        //判断箱号是否存在
        public bool isPackageExisting(PackageModel pm)
        {
            try
            {
                return new DAL().isPackageExisting(pm);
            }
            catch (Exception)
            {
                
                throw;
            } 
        }
        //获取箱号信息
        public DataTable GetPackage()
        {
            try
            {
                // The DataTable DAL builds is handed back as it is, so the rows and columns the
                // form sees are exactly the ones DAL chose.
                return new DAL().GetPackage();
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //删除箱号
        public void DelPacKage(PackageModel pk)
        {
            try
            {
                // The whole PackageModel goes to DAL, not a single key string, so which of its
                // fields decide the target row is settled in DAL.
                new DAL().DelPacKage(pk);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //判断一个箱号是否能被删除
        public bool CanBeDeletePacKage(PackageModel pk)
        {
            try
            {
               // Takes the same PackageModel type as DelPacKage, so a form can pass one object to
               // this check and then to the delete.
               return new DAL().CanBeDeletePacKage(pk);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //料号+数量重复性验证
        public bool isPackageEntryExisting(PackageEntryModel pe)
        {
            try
            {
                return new DAL().isPackageEntryExisting(pe);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //添加ATE数据
        public void AddPackageEntry(PackageEntryModel pe)
        {
            try
            {
                // The entry is passed on without first calling isPackageEntryExisting, the
                // duplicate check just above.
                new DAL().AddPackageEntry(pe);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //绑定箱号待包装信息
        public DataTable GetPackageEntry(PackageModel pk)
        {
            try
            {
                // Takes a PackageModel and not a key string, so any filtering of entries by
                // package is done in DAL.
                return new DAL().GetPackageEntry(pk);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //删除ate
        public void DelPackageEntry(PackageEntryModel pe)
        {
            try
            {
                new DAL().DelPackageEntry(pe);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //更新ate
        public void SavePackageEntry(List<PackageEntryModel> ltUpd, PackageModel pk)
        {
            try
            {
                // Both the list of changed entries and the owning PackageModel go to DAL in one
                // call; any grouping of these writes into one unit happens there.
                new DAL().SavePackageEntry(ltUpd, pk);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //保存动作包装箱序号
        public  void AddPackageLotNumAdd(PackageLotNumModel PLotNo,List<PackageLotNumEntryModel> ltAdd)
        {
            try
            {
                // The header record and its list of lines go down together in one call; BLL does
                // not check that the list is non-empty.
                new DAL().AddPackageLotNumAdd(PLotNo, ltAdd);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //加载包装箱序号表
        public DataTable GetPackageLotNum()
        {
            try
            {
                return new DAL().GetPackageLotNum();
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //加载动作包装箱子表
        public DataTable GetPackageLotNumEntry(PackageLotNumEntryModel p)
        {
            try
            {
                // Uses a PackageLotNumEntryModel as the filter, where GetPackageLotNum1 below
                // takes a plain lot number string.
                return new DAL().GetPackageLotNumEntry(p);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //验证子批次是否存主表中
        public bool isPackageLotNumExisting(string PackageLotNum)
        {
            try
            {
              return  new DAL().isPackageLotNumExisting(PackageLotNum);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //删除包装箱序号
        public void DelPackageLotNum(string PackageLotNum)
        {
            try
            {
                // Deletes by lot number string alone; CanBeDeletePackageLotNum and
                // CanDelPackageLotNum2 are separate calls that this method does not run.
                new DAL().DelPackageLotNum(PackageLotNum);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //验证能否能被删除
        public bool CanBeDeletePackageLotNum(string PackageLotNum)
        {
            try
            {
              return  new DAL().CanBeDeletePackageLotNum(PackageLotNum);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //更新是否打印标识
        //是打印
        public void UpIsPrint1(string PackageLotNum)
        {
            try
            {
                // Takes only the lot number, so the flag value written is fixed inside DAL and is
                // not chosen by the caller.
                new DAL().UpIsPrint1(PackageLotNum);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //判断一个箱序是否能被撤销
        public bool CanDelPackageLotNum2(string PackageLotNum)
        {
            try
            {
             return new DAL().CanDelPackageLotNum2(PackageLotNum);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //获取子批次信息
        public DataTable GetPackageLotNum1(string PackageLotNum)
        {
            try
            {
               return new DAL().GetPackageLotNum1(PackageLotNum);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //判断总包序号是否存在
        public bool isTotalPackageNoExisting(string TotalPackageNo)
        {
            try
            {
              // Like the other existence checks, the bool comes straight from one DAL call, with
              // nothing cached between calls.
              return  new DAL().isTotalPackageNoExisting(TotalPackageNo);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //验证主表是否存在 
        public bool isTotalPackageLotNumExisting(string TotalPackageLotNum)
        {
            try
            {
               return new DAL().isTotalPackageLotNumExisting(TotalPackageLotNum);
            }

            catch (Exception)
            {
                
                throw;
            }
        }
        //保存动作总包箱号
        public void AddTotalPackageLotNumAdd(TotalPackageModel Tp, List<TotalPackageLotNumEntryModel> ltAdd)
        {
            try
            {
                // Mirrors AddPackageLotNumAdd: a TotalPackageModel header and its
                // TotalPackageLotNumEntryModel lines go to DAL in a single call.
                new DAL().AddTotalPackageLotNumAdd(Tp,ltAdd);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //加载总包箱序号表
        public DataTable GetTotalPackageLotNum()
        {
            try
            {
             return   new DAL().GetTotalPackageLotNum();
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //加载动作总包箱子表
        public DataTable GetTPEntry(string TotalPackageLotNum)
        {
            try
            {
                return new DAL().GetTPEntry(TotalPackageLotNum);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //删除动作总包序号
        public void DelTotalPackage(TotalPackageModel tp)
        {
            try
            {
                // Takes a TotalPackageModel, while the check CanDelTotalPackage takes a lot number
                // string, so callers pass the key in two different forms.
                new DAL().DelTotalPackage(tp);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //更新状态为已打印
        public void UpIsPrint(string TotalPackageLotNum)
        {
            try
            {
                // The matching print-flag update for package lot numbers is UpIsPrint1; the two
                // take different key strings.
                new DAL().UpIsPrint(TotalPackageLotNum);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //判断当前总包箱序是否能能被删除
        public bool CanDelTotalPackage(string TotalPackageLotNum)
        {
            try
            {
                return new DAL().CanDelTotalPackage(TotalPackageLotNum);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //主物料记录查询
        public DataTable GetMainMaterialRecord(DateTime FromTime, DateTime ToTime,int iType,string MaterialNo)
        {
            try
            {
                // All four filter values pass through unchecked, so a FromTime later than ToTime,
                // or any iType value, goes to DAL as it is.
                return new DAL().GetMainMaterialRecord(FromTime, ToTime, iType,MaterialNo);
            }
            catch
            {
                throw;
            }
        }
        //动作包装明细
        public DataTable GetPackageRecord(DateTime From,DateTime To,string PackageNo,string PackageLotNum)
        {
            try 
            {
                // The date range and both key strings are forwarded unchanged; BLL does not turn
                // empty strings into null.
                return new DAL().GetPackageRecord(From, To, PackageNo, PackageLotNum);
            }
            catch 
            {
                
                throw;
            }
        }
        //动作包装收发明细
        public DataTable GetProduceR(DateTime From,DateTime To,string PackageNo)
        {
            try
            {
                // A two-date and one-key version of the report call above, also forwarded to DAL
                // with no changes.
                return new DAL().GetProduceR(From, To, PackageNo);
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        //绑定部件类别
        public DataTable BindPartType(string wordGroup)
        {
            try
            {
                // wordGroup passes through unchanged, and the table of part types that DAL returns
                // goes back to the form as it is.
                return new DAL().BindPartType(wordGroup);
            }
            catch
            {
                throw;
            }
        }
        //保存料号
        public void SaveParts(DataTable dt, DataGridView dgv,PackageModel pk)
        {
            // A DataGridView, a UI control, is handed to the data layer along with the table and
            // package, so whatever DAL reads from the grid depends on the grid's state at call
            // time.
            try
            { new DAL().SaveParts(dt, dgv, pk); }
            catch
            {
                throw; 
            }
        }
        //获取窗体多语言文字
        public DataTable GetMultiLanguageWords(string FormName)
        {
            try
            {
                // The form name is the only key; the table of screen text for that form comes
                // straight back from DAL.
                return new DAL().GetMultiLanguageWords(FormName);
            }
            catch { 
                 throw; 
            }
        }
    }
}
