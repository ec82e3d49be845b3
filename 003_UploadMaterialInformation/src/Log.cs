/*
 * Writes timestamped text blocks to daily log files. Callers usually take the shared instance from
 * GetIns() and call WriteReadmeLog with a list of lines, or WriteErrorLog with an exception. Each
 * builds one block framed by dashed lines and hands it to a private WriteLog, which picks a folder
 * from the LogType, adds a yyyyMM month folder and a yyyy-MM-dd file name, and appends through
 * FilesOperation. The overloads that take a LogFileName put that name before the date. None of the
 * write methods throws: every exception is caught and dropped, so a failed write leaves no trace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UploadMaterialInformation
{
    public class Log
    {
        /// <summary>
        /// The values are spaced by ten and only select a folder: System, Error and SqlError go
        /// under Log, the rest under Readme. A value outside the list adds no type folder, so its
        /// files land directly in the month folder under LogPath.
        /// </summary>
        public enum LogType
        {
            System = 0,
            Error = 10,
            SqlError = 20,
            PlcLog = 30,
            PlcAlarm = 40,
            Handshake = 50,
            ProcessLog = 60,
            PackingLog = 70
        }


        /// <summary>
        /// Created once, when the type is first used, with the application base directory as
        /// LogPath.
        /// </summary>
        private static Log _instance = new Log();

        /// <summary>
        /// 获取唯一实例
        /// </summary>
        public static Log GetIns()
        {
            // Each call returns the same object, so all of these callers share one LogPath.
            return _instance;
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <param name="strLogPath">日志文件路径</param>
        public static Log GetIns(String strLogPath)
        {
            // Returns a new Log on every call, not the shared instance. The path must end with a
            // separator, because folder names are appended to it directly.
            return new Log(strLogPath);
        }

        /// <summary>
        /// 对象锁
        /// </summary>
        private object lockHelper = new object();
        /// <summary>
        /// 日志路径
        /// </summary>
        private String LogPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// 构造函数
        /// </summary>
        public Log() : this(AppDomain.CurrentDomain.BaseDirectory) { }

        /// <summary>
        /// Sets the folder that every log path is built on; the parameterless constructor passes
        /// the application base directory.
        /// </summary>
        public Log(String strLogPath)
        {
            this.LogPath = strLogPath;
        }

        /// <summary>
        /// 写日志文件
        /// </summary>
        /// <param name="LogStr">日志内容</param>
        private void WriteLog(String LogStr, LogType logType)
        {
            // The catch only guards building the path, because SaveFile reports failure by
            // returning false, and that result is discarded.
            try
            {
                /***************************************************************************************
                 * 路径格式：log(文件夹)\\Error(文件夹)\\201705(文件夹)\\2017-05-17(TXT文件名 + .log).log
                 * *************************************************************************************/

                /**
                 * 初始化存放路径
                 * */
                String LogPathTemp = this.LogPath;

                /**
                 * 根据错误级别定义不同的 log文件夹
                 * */
                switch (logType)
                {
                    case LogType.System:
                        LogPathTemp += "Log\\System\\";
                        break;
                    case LogType.Error:
                        LogPathTemp += "Log\\Error\\";
                        break;
                    case LogType.SqlError:
                        LogPathTemp += "Log\\SqlError\\";
                        break;
                    case LogType.PlcLog:
                        LogPathTemp += "Readme\\PLCLog\\";
                        break;
                    case LogType.PlcAlarm:
                        LogPathTemp += "Readme\\PlcAlarm\\";
                        break;
                    case LogType.Handshake:
                        LogPathTemp += "Readme\\Handshake\\";
                        break;
                    case LogType.ProcessLog:
                        LogPathTemp += "Readme\\ProcessLog\\";
                        break;
                    case LogType.PackingLog:
                        LogPathTemp += "Readme\\PackingLog\\";
                        break;
                }

                // 201705
                LogPathTemp = LogPathTemp + DateTime.Now.ToString("yyyyMM") + "\\";

                // 2017-05-18.log
                String LogFileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                /***************************************************************************************
                 * 路径格式：log(文件夹)\\Error(文件夹)\\201705(文件夹)\\2017-05-17(TXT文件名 + .log).log
                 * *************************************************************************************/
                new FilesOperation().SaveFile(LogPathTemp, LogFileName, LogStr, "UTF-8");
            }
            catch
            {

            }
        }

        /// <summary>
        /// 写日志文件
        /// </summary>
        /// <param name="LogStr">日志内容</param>
        private void WriteLog(String LogStr, LogType logType, String LogFileName)
        {
            try
            {
                /***************************************************************************************
                 * 路径格式：log(文件夹)\\Error(文件夹)\\201705(文件夹)\\2017-05-17(TXT文件名 + .log).log
                 * *************************************************************************************/

                /**
                 * 初始化存放路径
                 * */
                String LogPathTemp = this.LogPath;

                /**
                 * 根据错误级别定义不同的 log文件夹
                 * */
                switch (logType)
                {
                    case LogType.System:
                        LogPathTemp += "Log\\System\\";
                        break;
                    case LogType.Error:
                        LogPathTemp += "Log\\Error\\";
                        break;
                    case LogType.SqlError:
                        LogPathTemp += "Log\\SqlError\\";
                        break;
                    case LogType.PlcLog:
                        LogPathTemp += "Readme\\PLCLog\\";
                        break;
                    case LogType.PlcAlarm:
                        LogPathTemp += "Readme\\PlcAlarm\\";
                        break;
                    case LogType.Handshake:
                        LogPathTemp += "Readme\\Handshake\\";
                        break;
                    case LogType.ProcessLog:
                        LogPathTemp += "Readme\\ProcessLog\\";
                        break;
                    case LogType.PackingLog:
                        LogPathTemp += "Readme\\PackingLog\\";
                        break;
                }

                // 201705
                LogPathTemp = LogPathTemp + DateTime.Now.ToString("yyyyMM") + "\\";

                // For example, LogFileName UploadTotalPackage gives UploadTotalPackage_ followed
                // by the yyyy-MM-dd date and .log, so each name gets its own file per day inside
                // the same type and month folder.
                String StrLogFileName = LogFileName + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                /***************************************************************************************
                 * 路径格式：log(文件夹)\\Error(文件夹)\\201705(文件夹)\\2017-05-17(TXT文件名 + .log).log
                 * *************************************************************************************/
                new FilesOperation().SaveFile(LogPathTemp, StrLogFileName, LogStr, "UTF-8");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds an eight-line block: the innermost exception's message and stack, the log type,
        /// then the outer exception's message, source and stack, each line prefixed by the same
        /// timestamp.
        /// </summary>
        public void WriteErrorLog(Exception ex, LogType logType)
        {
            try
            {
                DateTime now = DateTime.Now;
                // Milliseconds are appended without padding, so 5 ms prints as :5 and 50 ms as
                // :50. The stamp is taken once, so every line of the block shares it.
                String strTimeNow = "[" + now.ToString("yyyy-MM-dd HH:mm:ss:") + now.Millisecond.ToString() + "] ";

                StringBuilder str = new StringBuilder();
                str.AppendLine("----------------------------------");
                // GetBaseException follows InnerException to the innermost exception. With no
                // inner exception it returns ex itself, so the same message appears twice in the
                // block.
                str.AppendFormat("{0} Error Msg：{1}", strTimeNow, ex.GetBaseException().Message);
                str.AppendLine();
                str.AppendFormat("{0} Stack：{1}", strTimeNow, ex.GetBaseException().StackTrace);
                str.AppendLine();
                // The enum prints by name, for example SqlError.
                str.AppendFormat("{0} Ect：{1}", strTimeNow, logType);
                str.AppendLine();
                // This is the outer message; when an inner exception exists it can differ from the
                // base message written above.
                str.AppendFormat("{0} {1}", strTimeNow, ex.Message);
                str.AppendLine();
                str.AppendFormat("{0} {1}", strTimeNow, ex.Source);
                str.AppendLine();
                str.AppendFormat("{0} {1}", strTimeNow, ex.StackTrace);
                str.AppendLine();
                str.AppendLine("----------------------------------");

                // 写日志
                WriteLog(str.ToString(), logType);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType)
        {
            // Writes to a file named only by the date; the service and BLL use the overloads that
            // take LogFileName instead.
            try
            {
                DateTime now = DateTime.Now;
                String strTimeNow = "[" + now.ToString("yyyy-MM-dd HH:mm:ss:") + now.Millisecond.ToString() + "] ";

                StringBuilder str = new StringBuilder();
                str.AppendLine("----------------------------------");
                // Each item is formatted with ToString, so any object can be logged, and a null
                // item yields an empty message after the stamp. An empty list writes just the two
                // dashed lines.
                foreach (Object arr in arrMsg)
                {
                    str.AppendFormat("{0} {1}", strTimeNow, arr);
                    str.AppendLine();
                }
                // The closing line ends with a newline, so blocks appended one after another stay
                // separated in the file.
                str.AppendLine("----------------------------------");

                // 写日志
                WriteLog(str.ToString(), logType);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        public void WriteReadmeLog(List<String> ltMsg, LogType logType)
        {
            // Same block layout as the ArrayList overload, for a typed list of strings.
            try
            {
                DateTime now = DateTime.Now;
                String strTimeNow = "[" + now.ToString("yyyy-MM-dd HH:mm:ss:") + now.Millisecond.ToString() + "] ";

                StringBuilder str = new StringBuilder();
                str.AppendLine("----------------------------------");
                // A null element is formatted as empty text, as in the ArrayList overload.
                foreach (String arr in ltMsg)
                {
                    str.AppendFormat("{0} {1}", strTimeNow, arr);
                    str.AppendLine();
                }
                str.AppendLine("----------------------------------");

                // 写日志
                WriteLog(str.ToString(), logType);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="ltMsg">信息</param>
        /// <param name="logType">类型</param>
        /// <param name="LogFileName">日志命名</param>
        public void WriteReadmeLog(List<String> ltMsg, LogType logType, String LogFileName)
        {
            // The block is built as in the overloads above, then written to the
            // LogFileName_date.log file.
            try
            {
                DateTime now = DateTime.Now;
                String strTimeNow = "[" + now.ToString("yyyy-MM-dd HH:mm:ss:") + now.Millisecond.ToString() + "] ";

                StringBuilder str = new StringBuilder();
                str.AppendLine("----------------------------------");
                foreach (String arr in ltMsg)
                {
                    str.AppendFormat("{0} {1}", strTimeNow, arr);
                    str.AppendLine();
                }
                str.AppendLine("----------------------------------");

                // 写日志
                WriteLog(str.ToString(), logType, LogFileName);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="arrMsg">信息</param>
        /// <param name="logType">类型</param>
        /// <param name="LogFileName">日志命名</param>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType, String LogFileName)
        {
            // This is the overload the service and BLL call: one Handshake block per call, written
            // to the file that starts with the name UploadTotalPackage and ends with the date.
            try
            {
                DateTime now = DateTime.Now;
                String strTimeNow = "[" + now.ToString("yyyy-MM-dd HH:mm:ss:") + now.Millisecond.ToString() + "] ";

                StringBuilder str = new StringBuilder();
                str.AppendLine("----------------------------------");
                foreach (Object arr in arrMsg)
                {
                    str.AppendFormat("{0} {1}", strTimeNow, arr);
                    str.AppendLine();
                }
                str.AppendLine("----------------------------------");

                // 写日志
                WriteLog(str.ToString(), logType, LogFileName);
            }
            catch (Exception)
            {

            }
        }
    }
}
