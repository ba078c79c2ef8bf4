/*
 * Encrypts a string with DES into an uppercase hex string, and decrypts such hex back into text.
 * Both methods use the one static key, whose ASCII bytes serve as both the DES key and the IV.
 * DESEncrypt and DESDecrypt mirror each other. Text is turned into bytes with Encoding.Default, so
 * a round trip gives back the original only when both sides share the same default code page.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace FenmeNo.GetMacAddressTool
{
    public class Encoder
    {
        /// <summary>
        /// DES takes an 8-byte key and an 8-byte IV, so this string must encode to exactly eight
        /// ASCII bytes; otherwise setting Key or IV throws.
        /// </summary>
        public static readonly string key = "CHANGEME";

        #region DES算法加密
        /// <summary>
        /// DES算法加密
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string DESEncrypt(string code)
        {
            var des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Encoding.Default.GetBytes(code);
            des.Key = ASCIIEncoding.ASCII.GetBytes(key);
            des.IV = ASCIIEncoding.ASCII.GetBytes(key);
            var ms = new System.IO.MemoryStream();
            var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock pads the last block, so the output length is rounded up to a
            // multiple of 8. For example, 5 input bytes give 8 cipher bytes, or 16 hex characters.
            cs.FlushFinalBlock();
            var ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                // Each byte becomes two uppercase hex digits; for example, 0x0A is written as
                // "0A".
                ret.AppendFormat("{0:X2}", b);
            }
            cs.Close();
            ms.Close();
            return ret.ToString();
        }
        #endregion

        #region DES解密算法
        /// <summary>
        /// DES解密算法
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string DESDecrypt(string code)
        {
            var des = new DESCryptoServiceProvider();
            // Each pair of hex digits yields one byte, and an odd trailing digit is dropped: "0A1"
            // gives the single byte 10. A non-hex pair makes Convert.ToInt32 throw.
            var inputBytes = new byte[code.Length / 2];
            for (int x = 0; x < code.Length / 2; x++)
            {
                var i = (Convert.ToInt32(code.Substring(x * 2, 2), 16));
                inputBytes[x] = (byte)i;
            }
            des.Key = ASCIIEncoding.ASCII.GetBytes(key);
            des.IV = ASCIIEncoding.ASCII.GetBytes(key);
            var ms = new System.IO.MemoryStream();
            var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputBytes, 0, inputBytes.Length);
            // Bad padding, for example from a different key or altered hex, makes this throw
            // CryptographicException.
            cs.FlushFinalBlock();
            return System.Text.Encoding.Default.GetString(ms.ToArray());
        }
        #endregion
    }
}
