/*
 * Checks two shared helpers. One is the word table for a form, which returns control captions in a
 * fixed order and no rows for an unmapped form. The other is Common.Mtd.Decrypt, which reverses
 * DES encryption done with a UTF-8 key and returns an empty string for text that is not Base64.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MaterialPackageBarcodePrint;
using Xunit;

namespace Tests
{
    public class LanguageAndDecryptTests
    {
        [Fact]
        public void FormWordsComeFromTheShippedWordBankAndMapping()
        {
            var words = new BLL().GetMultiLanguageWords("frm_RALREREL").Rows.Cast<DataRow>().Select(r => r["ControlName"] + "=" + r["ControlText"]);

            Assert.Equal(new[] { "label1=物料编号：", "label3=入库日期：", "label2=条码重量：", "label4=打印份数：" }, words);
            Assert.Empty(new BLL().GetMultiLanguageWords("frm_NotMapped").Rows.Cast<DataRow>());
        }

        [Fact]
        public void DecryptGivesBackDesEncryptedTextAndEmptyForBadInput()
        {
            byte[] iv = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
            var stream = new MemoryStream();
            using (var crypto = new CryptoStream(stream, new DESCryptoServiceProvider().CreateEncryptor(Encoding.UTF8.GetBytes("Key12345"), iv), CryptoStreamMode.Write))
            {
                byte[] plain = Encoding.UTF8.GetBytes("server=127.0.0.1;物料");
                crypto.Write(plain, 0, plain.Length);
            }

            // The key passed here is longer than the eight-byte key used to encrypt, and the
            // assertion expects Decrypt to reach the same key from it.
            Assert.Equal("server=127.0.0.1;物料", Common.Mtd.Decrypt("Key12345-and-more", Convert.ToBase64String(stream.ToArray())));
            Assert.Equal("", Common.Mtd.Decrypt("Key12345", "not base64!"));
        }
    }
}
