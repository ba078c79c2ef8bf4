/*
 * Provides the hashing and RSA signature helpers that the license code relies on. MD5 hashes UTF-8
 * text and returns raw bytes, or a string through Util.BytesToString. Verification checks a
 * SHA1-based RSA signature against a public key given as XML. Signing uses the private key from a
 * password-protected certificate file. Verification reports a mismatch by throwing
 * LicenseException rather than returning false, so a caller that reads a license needs no separate
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;

namespace TraceBoard.Models.License
{
    /// <summary>
    /// 授权和算法模块
    /// </summary>
    public class CoreAlgorithm
    {
        /// <summary>
        /// 获取MD5值
        /// </summary>
        /// <param name="input">输入文本</param>
        /// <returns>MD5值</returns>
        public static Byte[] CreateMD5(String input)
        {
            // Null input makes Encoding.UTF8.GetBytes throw ArgumentNullException before any
            // hashing.
            Byte[] buffer = Encoding.UTF8.GetBytes(input);

            MD5 md5 = new MD5CryptoServiceProvider();
            
            return md5.ComputeHash(buffer);
        }

        /// <summary>
        /// 获取MD5值
        /// </summary>
        /// <param name="input">输入文本</param>
        /// <returns>MD5值</returns>
        public static String CreateMD5String(String input)
        {
            return Util.BytesToString(CreateMD5(input));
        }

        /// <summary>
        /// X509数字证书Data校验数据
        /// </summary>
        /// <param name="sign">校验数据</param>
        /// <param name="data">数据</param>
        /// <param name="publicKey">公钥</param>
        public static void X509VerifyData(Byte[] sign, Byte[] data, String publicKey)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                // The key must be in the RSAKeyValue XML form that FromXmlString accepts; a
                // malformed string throws here.
                rsa.FromXmlString(publicKey);

                if (!rsa.VerifyData(data, "SHA1", sign))
                {
                    throw new LicenseException(typeof(CoreAlgorithm));
                }
            }
        }

        /// <summary>
        /// X509数字证书Data签名数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="certificateFile">私钥文件X509Certificate证书的路径</param>
        /// <param name="password">私钥密码</param>
        public static Byte[] X509SignData(Byte[] data, String certificateFile, String password)
        {
            List<byte> buffer = new List<byte>();

            // Exportable storage is required so the private key can be exported below as XML that
            // includes its private parameters.
            X509Certificate2 x509 = new X509Certificate2(certificateFile, password, X509KeyStorageFlags.Exportable);

            buffer.AddRange(data);

            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(x509.PrivateKey.ToXmlString(true));

                byte[] sign = rsa.SignData(data,"SHA1");

                buffer.AddRange(sign);
            }

            // The result is the unchanged data followed directly by the signature, with no length
            // prefix, so a reader must know the signature length to split them.
            return buffer.ToArray();
        }
    }
}
