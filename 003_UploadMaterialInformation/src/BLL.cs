/*
 * Runs one upload pass. It asks DAL whether printed total-package records still await upload,
 * calls DAL.UploadMaterialPackage only if so, and writes a Handshake entry for each outcome to the
 * UploadTotalPackage log. Exceptions from DAL pass up unchanged to the service's timer handler,
 * which logs them.
 */
using System;
using System.Collections;

namespace UploadMaterialInformation
{
    public class BLL
    {
        public void UploadTotalPackageInformation()
        {
            try
            {
                Boolean blnResult = false;
                DAL dal = new DAL();
                ArrayList arrLog = new ArrayList();
                String logName = "UploadTotalPackage";

                // Only total packages start a pass, so package records that are pending on their
                // own wait until some total package is printed and not yet uploaded.
                Boolean isUpload = dal.GetIsUpload();
                if (isUpload)
                {
                    arrLog.Clear();
                    arrLog.Add("有打印的总料包条码未上传，准备上传");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);
                    blnResult = dal.UploadMaterialPackage();
                    if (blnResult)
                    {
                        arrLog.Clear();
                        arrLog.Add("有打印的总料包条码未上传，上传成功");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);
                    }
                    else
                    {
                        arrLog.Clear();
                        arrLog.Add("有打印的总料包条码未上传，上传失败");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);
                    }
                }
                else
                {
                    arrLog.Clear();
                    arrLog.Add("无打印未上传的总料包条码！");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
