/*
 * Encrypts and decrypts with DES, using one fixed key as both key and IV, and exchanges ciphertext
 * as uppercase hexadecimal with two characters per byte. DESEncrypt and DESDecrypt convert text
 * through Encoding.Default, while DESEncryptByte and DESDecryptByte take or return raw bytes. Both
 * encrypt methods produce the same hex form, so output from either one can be passed to either
 * decrypt method. LicenseDataItem hashes the hex string from DESEncrypt with MD5 to build a
 * machine code.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace TraceBoard.Models.License
{
    /// <summary>
    /// DES加密/解密
    /// </summary>
    public class Encoder
    {
        /// <summary>
        /// 默认密钥
        /// </summary>
        public readonly static string key = "CHANGEME";

        /// <summary>
        /// 加密帮助类.使用2进制2进制加密
        /// </summary>
        /// <param name="inputByteArray">待加密的字节数组</param>
        /// <returns>加密后的字符串</returns>
        public static string DESEncryptByte(byte[] inputByteArray)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Encoding.ASCII.GetBytes(key);
            des.IV = Encoding.ASCII.GetBytes(key);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock writes the last padded block; with the default PKCS7 padding, a
            // 5-byte input becomes 8 bytes of ciphertext, or 16 hex characters.
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                // X2 gives two uppercase hex digits per byte, so byte 10 becomes "0A" and 255
                // becomes "FF".
                ret.AppendFormat("{0:X2}", b);
            }

            cs.Close();
            ms.Close();
            return ret.ToString();
        }

        /// <summary>
        /// 解密帮助类.解密字符串返回字节数组
        /// </summary>
        /// <param name="code">待解密的字符串</param>
        /// <returns>解密后的字符串</returns>
        public static byte[] DESDecryptByte(string code)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = new byte[code.Length / 2];
            for (int x = 0; x < code.Length / 2; x++)
            {
                // Each character pair becomes one byte, so "0AFF" gives {10, 255}; an odd trailing
                // character is ignored, and non-hex characters make Convert.ToInt32 throw
                // FormatException.
                int i = (Convert.ToInt32(code.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }
            des.Key = Encoding.ASCII.GetBytes(key);
            des.IV = Encoding.ASCII.GetBytes(key);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Ciphertext whose length is not a multiple of 8, or whose padding does not decrypt
            // correctly, makes this throw CryptographicException.
            cs.FlushFinalBlock();
            return ms.ToArray();
        }

        /// <summary>
        /// 加密帮助类,加密传入的字符串并返回2进制加密后的字符串
        /// </summary>
        /// <param name="code">待加密的字符串</param>
        /// <returns>加密后的字符串</returns>
        public static string DESEncrypt(string code)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // Encoding.Default follows the machine's code page, so the same text can yield
            // different bytes, and different ciphertext, on machines with different settings;
            // DESDecrypt uses the same encoding to reverse this step.
            byte[] inputByteArray = Encoding.Default.GetBytes(code);
            des.Key = Encoding.ASCII.GetBytes(key);
            des.IV = Encoding.ASCII.GetBytes(key);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                ret.AppendFormat("{0:X2}", b);
            }

            cs.Close();
            ms.Close();
            return ret.ToString();
        }

        /// <summary>
        /// 解密帮助类.解密传入的2进制字符串并返回解密后的字符串
        /// </summary>
        /// <param name="code">待解密的加密后的字符串</param>
        /// <returns>解密后的字符串</returns>
        public static string DESDecrypt(string code)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = new byte[code.Length / 2];
            for (int i = 0; i < code.Length / 2; i++)
            {
                int j = (Convert.ToInt32(code.Substring(i * 2, 2), 16));
                inputByteArray[i] = (byte)j;
            }

            des.Key = Encoding.ASCII.GetBytes(key);
            des.IV = Encoding.ASCII.GetBytes(key);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            // The decrypted bytes are read back with Encoding.Default, matching the encoding
            // DESEncrypt used.
            return Encoding.Default.GetString(ms.ToArray());
        }
    }
}
