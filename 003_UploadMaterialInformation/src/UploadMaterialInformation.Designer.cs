using System;

namespace UploadMaterialInformation {
    internal class UploadMaterialInformation : System.ServiceProcess.ServiceBase {
        #region Private Fields

        private System.Collections.ArrayList arrLog = new System.Collections.ArrayList();
        private System.ComponentModel.IContainer components = null;
        private string logName = "UploadTotalPackage";
        private System.Timers.Timer timer;

        #endregion Private Fields

        #region Public Constructors

        public UploadMaterialInformation() {
            this.InitializeComponent();
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override void OnStart(string[] args) {
            try {
                EventLog.WriteEntry("AutoScale.UploadTotalPackage.Service Start");

                arrLog.Clear();
                arrLog.Add("###自动上传总料包信息服务启动###");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);

                timer = new System.Timers.Timer();
                timer.Interval = 30 * 1000; //30s
                timer.Elapsed += new System.Timers.ElapsedEventHandler(UploadTotalPackageInformationStart);
                timer.AutoReset = true;
                timer.Enabled = true;
            }
            catch (Exception ex) {
                arrLog.Clear();
                arrLog.Add("执行异常：" + ex.Message);
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);

                Log.GetIns().WriteErrorLog(ex, Log.LogType.SqlError);
            }
        }

        private void UploadTotalPackageInformationStart(object source, System.Timers.ElapsedEventArgs e) {
            // A tick that comes while a pass still runs is let go.
            if (!System.Threading.Monitor.TryEnter(arrLog)) return;
            try {
                arrLog.Clear();
                arrLog.Add("***自动上传总料包信息服务执行开始***");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);

                BLL bll = new BLL();
                bll.UploadTotalPackageInformation();

                arrLog.Clear();
                arrLog.Add("***自动上传总料包信息服务执行完成***");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);
            }
            catch (Exception ex) {
                arrLog.Clear();
                arrLog.Add("执行异常：" + ex.Message);
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);

                Log.GetIns().WriteErrorLog(ex, Log.LogType.SqlError);
            }
            finally {
                System.Threading.Monitor.Exit(arrLog);
            }
        }

        protected override void OnStop() {
            timer?.Stop();
            EventLog.WriteEntry("AutoScale.UploadTotalPackage.Service Stop");

            arrLog.Clear();
            arrLog.Add("###自动上传总料包信息服务停止###");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Handshake, logName);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "AutoScale.UploadMaterialInformation.Service";
        }

        #endregion Private Methods
    }
}
