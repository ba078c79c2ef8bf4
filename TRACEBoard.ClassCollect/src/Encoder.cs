/*
 * Encrypts a string with DES and returns the ciphertext as uppercase hex, and turns such hex back
 * into text. Both methods take the DES Key and IV from the same static key string, so only text
 * produced with that key decrypts.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FenmeNo.ClassCollect
{
    public class Encoder
    {
        /// <summary>
        /// Its ASCII bytes become both the DES Key and IV; DES needs exactly 8 bytes, so this must
        /// stay 8 ASCII characters.
        /// </summary>
        public readonly static string key = "CHANGEME";

        /// <summary>
        /// DES对称加密
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string DESEncrypt(string code)
        { DESCryptoServiceProvider dp = new DESCryptoServiceProvider();

            // Encoding.Default depends on the machine, so DESDecrypt must run with the same
            // default encoding to get the original text back.
            byte[] mkey = Encoding.Default.GetBytes(code);

            dp.Key = ASCIIEncoding.ASCII.GetBytes(key);
            dp.IV = ASCIIEncoding.ASCII.GetBytes(key);

            MemoryStream ms = new MemoryStream();


            CryptoStream cs = new CryptoStream(ms, dp.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(mkey, 0, mkey.Length);
            // FlushFinalBlock writes the padded last block, so ms is read only after it. With the
            // default PKCS7 padding a 5-byte input gives 8 cipher bytes (16 hex characters), and
            // an 8-byte input gives 16 bytes (32 characters).
            cs.FlushFinalBlock();

            StringBuilder ret = new StringBuilder();

            // Each byte becomes two uppercase hex digits, e.g. 10 becomes "0A".
            foreach (byte b in ms.ToArray())
                ret.AppendFormat("{0:X2}", b);

            cs.Close();
            ms.Close();

            return ret.ToString();
        }
        /// <summary>
        /// DES对称解密
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string DESDecrypt(string code)
        {
            DESCryptoServiceProvider dp = new DESCryptoServiceProvider();
            // Two hex characters make one byte; an odd trailing character is dropped.
            byte[] mkey = new byte[code.Length / 2];


            for (int i = 0; i < code.Length / 2; i++)
            {
                // Throws FormatException if a pair is not valid hex.
                int low = Convert.ToInt32(code.Substring(i * 2, 2), 16);
                mkey[i] = (byte)low;
            }

            dp.Key = ASCIIEncoding.ASCII.GetBytes(key);
            dp.IV = ASCIIEncoding.ASCII.GetBytes(key);


            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms, dp.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(mkey, 0, mkey.Length);
            // Throws CryptographicException here when the key differs or the padding does not
            // check out.
            cs.FlushFinalBlock();
            return Encoding.Default.GetString(ms.ToArray());

        }

    }
}
