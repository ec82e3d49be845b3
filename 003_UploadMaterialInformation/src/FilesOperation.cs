/*
 * Creates the target folder if needed, then appends text inside the lock. Every failure, from
 * folder creation to the encoding lookup, is absorbed and reported only as a false result, so
 * callers never see an exception.
 */
using System;
using System.IO;
using System.Text;

namespace UploadMaterialInformation
{
    /// <summary>
    /// Appends text to files; one lock for all instances, as every caller creates a new one.
    /// </summary>
    public class FilesOperation
    {
        private static object lockHelper = new object();
        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="path">文件夹路径</param>
        /// <param name="fileName">文件路径</param>
        /// <param name="content">文件内容</param>
        /// <returns>保存结果</returns>
        public bool SaveFile(String path, String fileName, String content, String encoding = "UTF-8")
        {
            try
            {
                bool result = false;

                // 锁定
                lock (lockHelper)
                {
                    try
                    {
                        // The result is ignored. It is false both when the folder already exists
                        // and when creation fails; a folder that is still missing makes the
                        // FileStream below throw, which gives false.
                        this.CreateDirectory(path);

                        // The folder and file name are joined by plain concatenation, so path must
                        // end with a separator. FileMode.Append creates the file if it is absent
                        // and writes at its end.
                        using (System.IO.FileStream fileStream1 = new System.IO.FileStream(path + fileName, System.IO.FileMode.Append, System.IO.FileAccess.Write))
                        {
                            // With UTF-8 the byte-order mark is written only into a new file,
                            // because otherwise the stream is already positioned past the start.
                            using (System.IO.StreamWriter writer1 = new System.IO.StreamWriter(fileStream1, Encoding.GetEncoding(encoding)))
                            {
                                writer1.Write(content);
                            }
                        }
                        result = true;
                    }
                    catch
                    {

                    }
                    finally
                    {

                    }
                }

                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="path">文件夹路径</param>
        /// <returns>创建结果</returns>
        public bool CreateDirectory(String path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
