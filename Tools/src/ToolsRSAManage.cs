/*
 * Wraps RSACryptoServiceProvider for keys in XML form. It provides block-wise encryption and
 * decryption of text, PKCS#1 signing and verification with MD5, creating and reading key files,
 * and a registry helper. Keys are passed as the XML strings that ToXmlString produces: RSAKey and
 * CreatePublicKeyXML write them to files, ReadKey returns the file text, and the crypto methods
 * take that text directly. Encryption cuts the input into blocks sized to the key and joins the
 * ciphertext blocks, while decryption cuts by the key's byte length, so both sides must use keys
 * of the same size.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace Tools
{
    /// <summary>
    /// RSA加密算法  为非对称加密的一种
    /// </summary>
    public class ToolsRSAManage
    {
        /// <summary>
        /// MD5处理(base64)字符串,不可跑
        /// </summary>
        /// <param name="m_strSource"></param>
        /// <returns></returns>
        public string ToMD5(string m_strSource)
        {
            // Returns Base64 of the 16-byte MD5 digest of GB2312-encoded text, so for the same
            // input it differs from the hex MD5 helpers in the other classes.
            HashAlgorithm ha = HashAlgorithm.Create("MD5");
            byte[] buffer = Encoding.GetEncoding("GB2312").GetBytes(m_strSource);
            byte[] hash = ha.ComputeHash(buffer);
            return Convert.ToBase64String(hash);
        }
        /// <summary>
        /// RSA加密
        /// </summary>
        /// <param name="xmlPublicKey">大XML格式的RSA字符串</param>
        /// <param name="m_strEncryptString">明文</param>
        /// <param name="Encoder"></param>
        /// <returns></returns>
        public string RSAEncrypt(string xmlPublicKey, string m_strEncryptString, Encoding Encoder = null)
        {
            // A null encoder falls back to UTF-8; RSADecrypt must be given the same encoding to
            // get the text back.
            Encoder = Encoder == null ? Encoding.UTF8 : Encoder;
            using (RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider())
            {
            rsaCsp.FromXmlString(xmlPublicKey);

            byte[] encryptBuffer = Encoder.GetBytes(m_strEncryptString);

            //对密钥位数和密钥数据块长度处理(由于RSA算法对每段数据的加密长度是固定)
            int bufferSize = (rsaCsp.KeySize / 8) - 11;
            // PKCS#1 v1.5 padding (fOAEP false) uses 11 bytes, so each block holds KeySize/8 - 11
            // bytes, which is 117 for a 1024-bit key; input that fits in one block is encrypted in
            // a single call.
            if (encryptBuffer.Length <= bufferSize)
            {
                return Convert.ToBase64String(rsaCsp.Encrypt(encryptBuffer, false));
            }

            using (MemoryStream inputStream = new MemoryStream(encryptBuffer))
            using (MemoryStream outputStream = new MemoryStream())
            {
                byte[] buffer = new byte[bufferSize];
                // Longer input is read in full blocks plus a shorter last one. For example, 300
                // bytes with a 1024-bit key become 117 + 117 + 66, and each block produces 128
                // bytes of ciphertext, 384 in all.
                int readSize = inputStream.Read(buffer, 0, bufferSize);
                while (readSize > 0)
                {
                    byte[] encryptedBytes = new byte[readSize];
                    // Copying into an array of exactly readSize bytes stops the short last block
                    // from carrying stale bytes left in buffer from the previous read.
                    Array.Copy(buffer, 0, encryptedBytes, 0, readSize);
                    byte[] encryptCipherBytes = rsaCsp.Encrypt(encryptedBytes, false);
                    outputStream.Write(encryptCipherBytes, 0, encryptCipherBytes.Length);
                    readSize = inputStream.Read(buffer, 0, bufferSize);
                }
                /*关键处：该函数把数组中的指定数量的元素复制到另一个数组中，
                 * 复制是从数组的起始位置开始的。目标数组从起始位置开始接受复制过来的元素*/
                return Convert.ToBase64String(outputStream.ToArray(), Base64FormattingOptions.None);
            }
            }
        }
        /// <summary>
        /// RSA解密
        /// </summary>
        /// <param name="xmlPrivateKey">大XML格式的RSA字符串</param>
        /// <param name="m_strDecryptString">密文</param>
        /// <param name="Encoder"></param>
        /// <returns></returns>
        public string RSADecrypt(string xmlPrivateKey, string m_strDecryptString, Encoding Encoder = null)
        {
            Encoder = Encoder == null ? Encoding.UTF8 : Encoder;
            using (RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider())
            {
            rsaCsp.FromXmlString(xmlPrivateKey);
            byte[] decryptBuffer = Convert.FromBase64String(m_strDecryptString);

            //对密钥位数和密钥数据块长度处理(由于RSA算法对每段数据的加密长度是固定)
            int bufferSize = (rsaCsp.KeySize / 8);
            // Each ciphertext block is exactly KeySize/8 bytes, so input no longer than one block
            // is decrypted in a single call.
            if (decryptBuffer.Length <= bufferSize)
            {
                return Encoder.GetString(rsaCsp.Decrypt(decryptBuffer, false));
            }

            using (MemoryStream inputStream = new MemoryStream(decryptBuffer))
            using (MemoryStream outputStream = new MemoryStream())
            {
                byte[] buffer = new byte[bufferSize];//这里缓存数组的实例化和Encrypt不同,与DEcrypt相同
                // Reading KeySize/8 bytes at a time splits RSAEncrypt's joined output back into
                // its blocks, for example 384 bytes into three blocks of 128. The plaintext pieces
                // are joined before decoding, so a multibyte character split across blocks is
                // still decoded whole.
                int readSize = inputStream.Read(buffer, 0, bufferSize);
                while (readSize > 0)
                {
                    byte[] encryptedBytes = new byte[readSize];
                    Array.Copy(buffer, 0, encryptedBytes, 0, readSize);
                    byte[] rawBytes = rsaCsp.Decrypt(encryptedBytes, false);
                    outputStream.Write(rawBytes, 0, rawBytes.Length);
                    readSize = inputStream.Read(buffer, 0, bufferSize);
                }
                return Encoder.GetString(outputStream.ToArray());
            } 
            }
        }
        /// <summary>
        /// 数字签名(RSA)
        /// </summary>
        /// <param name="p_strKeyPrivate">私钥</param>
        /// <param name="m_strHashbyteSignature">要签名的字符串</param>
        /// <returns>签名(字符串形式)</returns>
        public string SignatureFormatter(string p_strKeyPrivate, string m_strHashbyteSignature)
        {
            // The input is expected to be Base64 of a hash that is already computed, such as this
            // class's ToMD5 output, because CreateSignature signs a hash and not raw data.
            byte[] HashbyteSignature = Convert.FromBase64String(m_strHashbyteSignature);

            #region 命名(签名) RSA

            using (RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider())
            {
            rsaCsp.FromXmlString(p_strKeyPrivate);
            // The formatter applies PKCS#1 v1.5 signature padding; the hash algorithm set next
            // must match the one SignatureDeformatter sets.
            RSAPKCS1SignatureFormatter rsaFormatter = new RSAPKCS1SignatureFormatter(rsaCsp);
            //设置签名的算法为MD5  
            rsaFormatter.SetHashAlgorithm("MD5");//设定指定算法的名称
            //执行签名；  
            byte[] SignedHashValue = rsaFormatter.CreateSignature(HashbyteSignature);//由散列值创建数据的数字签名。
            // Returns the signature as Base64, the form SignatureDeformatter expects as its second
            // argument.
            return Convert.ToBase64String(SignedHashValue);
            }

            #endregion
        }
        /// <summary>
        /// 验证数字签名(RSA)
        /// </summary>
        /// <param name="p_strKeyPublic">公钥</param>
        /// <param name="p_strHashbyteDeformatter">签名</param>
        /// <param name="p_strDeformatterData">要验证的字符串</param>
        /// <returns></returns>
        public bool SignatureDeformatter(string p_strKeyPublic, string p_strHashbyteDeformatter, string p_strDeformatterData)
        {   
            // Any failure, including malformed Base64 or bad key text, is reported as false
            // instead of being thrown, so a false result does not tell which check failed.
            try
            {
                byte[] HashbyteDeformatter = Convert.FromBase64String(p_strHashbyteDeformatter);

                #region 验证命名 RSA

                RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider();
                // Import the public key used to verify the signature. Must使用与签名算法相同的公钥
                rsaCsp.FromXmlString(p_strKeyPublic);
                // The third argument must also be Base64 of the hash, not the raw data, and the
                // hash must come from MD5 as in SignatureFormatter.
                RSAPKCS1SignatureDeformatter rsaDeformatter = new RSAPKCS1SignatureDeformatter(rsaCsp);
                //这是指定使用某个类型的签名  
                rsaDeformatter.SetHashAlgorithm("MD5");
                //验证签名  将字符串转成Byte数组
                byte[] HashbyteDeformatter1 = Convert.FromBase64String(p_strDeformatterData);
                //验证说明签名是正确的；返回true  
                if (rsaDeformatter.VerifySignature(HashbyteDeformatter1, HashbyteDeformatter))
                {
                    return true;
                }
                return false;

                #endregion
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 创建RSA密钥
        /// </summary>
        /// <param name="PrivateKeyPath"></param>
        /// <param name="PublicKeyPath"></param>
        public void RSAKey(string PrivateKeyPath, string PublicKeyPath)
        {
            try
            {
                RSACryptoServiceProvider rsacsp = new RSACryptoServiceProvider();
                // One key pair fills both files: the private file gets the full key parameters,
                // and the public file gets only the modulus and exponent.
                CreatePrivateKeyXML(PrivateKeyPath, rsacsp.ToXmlString(true));
                CreatePublicKeyXML(PublicKeyPath, rsacsp.ToXmlString(false));
            }
            catch(Exception x)
            {
                throw x;
            }
        }
        /// <summary>
        /// 创建公钥文件
        /// </summary>
        /// <param name="pathfile">完整的文件路径</param>
        /// <param name="publickey"></param>
        public  void CreatePublicKeyXML(string pathfile, string publickey)
        {
            try
            {
                // FileMode.Create replaces any existing file, so calling this on an existing path
                // overwrites the key stored there.
                FileStream fs = new FileStream(pathfile, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(publickey);
                sw.Close();
                fs.Close();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 创建私钥文件
        /// </summary>
        /// <param name="pathfile">完整的文件路径</param>
        /// <param name="privatekey"></param>
        public  void CreatePrivateKeyXML(string pathfile, string privatekey)
        {
            try
            {
                // Same write as CreatePublicKeyXML; an existing private key file at this path is
                // replaced.
                FileStream fs = new FileStream(pathfile, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(privatekey);
                sw.Close();
                fs.Close();
            }
            catch
            {
                throw;
            }

        }
        /// <summary>
        /// 读取私钥或者公钥字符串
        /// </summary>
        /// <param name="pathfile"></param>
        /// <returns></returns>
        public  string ReadKey(string pathfile)
        {
            // Reads the whole file, including the trailing newline that WriteLine added, and
            // returns it without trimming.
            StreamReader sr = new StreamReader(pathfile);
            string key = sr.ReadToEnd();
            sr.Close();
            return key;
        }
        #region 注册表

        /// <summary>
        /// Reads one value from a fixed subkey under HKEY_LOCAL_MACHINE; if the subkey or value is
        /// missing, the chained calls throw and the exception is rethrown.
        /// </summary>
        private string ReadReg(string key)
        {
            string value = "";
            try
            {
                RegistryKey lmKey = Registry.LocalMachine;
                RegistryKey testKey = lmKey.OpenSubKey("SOFTWARE\\FENNOREX\\Register");
                value = testKey.GetValue(key).ToString();
                testKey.Close();
                lmKey.Close();
                return value;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void WriteReg(string key, string value)
        {
            try
            {
                RegistryKey lmKey = Registry.LocalMachine;
                // CreateSubKey opens the subkey if it already exists, so repeated writes replace
                // the named value instead of adding a new one.
                RegistryKey newKey = lmKey.CreateSubKey("SOFTWARE\\FENNOREX\\Register");
                newKey.SetValue(key, value);
                newKey.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Makes sure the subkey exists, then stores the public key text read from path on every
        /// call. A random number is stored only when the subkey has no values yet.
        /// </summary>
        public void InitialReg(string path)
        {
            Registry.LocalMachine.CreateSubKey("SOFTWARE\\FENNOREX\\Register");

            RNGCryptoServiceProvider rd = new RNGCryptoServiceProvider();
            string PublicKey = ReadKey(path);
            //第一次产生随机码
            if (Registry.LocalMachine.OpenSubKey("SOFTWARE\\FENNOREX\\Register").ValueCount <= 0)
            {
                byte[] randomBytes = new byte[4];
                rd.GetBytes(randomBytes);
                // Four random bytes form a uint, which is mapped into 1 to 99999; for example,
                // 100000 gives 100000 % 99999 + 1 = 2.
                WriteReg("RegisterRandom", (BitConverter.ToUInt32(randomBytes, 0) % 99999 + 1).ToString());
                //写入公钥
                WriteReg("RegisterPublicKey", PublicKey);
            }
            //写入公钥
            else
            { WriteReg("RegisterPublicKey", PublicKey); }
        }
        #endregion

    }
}
