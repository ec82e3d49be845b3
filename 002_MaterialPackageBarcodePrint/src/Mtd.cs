/*
 * Holds shared static helpers: multi-language state and DES decryption of Base64 text. Both XML
 * paths resolve once, at type initialization, under the application base directory; Language and
 * the two DataTables stay null until something assigns them. Decrypt uses the caller's key with a
 * fixed IV and returns the UTF-8 plaintext.
 */
using System.Text;

using System;
using System.Security.Cryptography;
using System.IO;
using System.Data;

namespace Common
{
	/// <summary>
	///全部公共方法
	/// </summary>
	public class Mtd
	{
		#region 多语言
		public static string Language;
		public static DataTable dtMultiLanguageWordBank;
		public static DataTable dtMultiLanguageMapping;
		public static string filePathWordBank = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", "MultiLanguageWordBank.xml");
		public static string filePathMapping = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", "MultiLanguageMapping.xml");
		#endregion

		 #region DES解密 
		private static byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

        public static string Decrypt(string Key, string DecryptStr)
        {
            try
            {
                // Only Key's first eight characters are used; a shorter or null Key, bad Base64 or
                // a wrong key size throws, and the catch returns string.Empty.
                byte[] rgbKey = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] rgbIV = IV;
                byte[] inputByteArray = Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();

                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion     
      
	}
}
