/*
 * Builds one identifier per machine from hardware values read through WMI and turns it into
 * authorization strings, which can also be RSA-encrypted. The static fields are set first.
 * InfoCode joins the processor ID, the product identifying number and the product UUID, and
 * MachineCode is the lowercase hex MD5 of that text. The static constructor then creates the RSA
 * helper and loads a public key from a file next to the executing assembly, writing a newly
 * generated key there first if the file is missing. The authorization methods wrap MachineCode and
 * a school name in one bracketed format and pass it through that helper with the stored keys.
 */
using System.Reflection;
using System.Security.Cryptography;

namespace Tools
{
    /// <summary>
    /// All members are static, so the first access to any of them runs the WMI queries and the
    /// key-file check; an exception thrown there reaches the caller as a
    /// TypeInitializationException.
    /// </summary>
    public class MachineCodeManage
    {
        #region 公开属性

        /// <summary>
        /// 机器码中写入的信息
        /// </summary>
        public static readonly string InfoCode = string.Format("[{0}].[{1}].[{2}]"
                                                               , Get_CPU_ID().Replace(".", "*")
                                                               , Get_ComputerSystemProduct_IdentifyingNumber().Replace(".", "*")
                                                               , Get_ComputerSystemProduct_UUID().Replace(".", "*")
            );

        /// <summary>
        /// 机器码
        /// </summary>
        public static readonly string MachineCode = ToMD5(InfoCode);

        /// <summary>
        /// Holds the XML key text that the static constructor reads from public_key.der;
        /// GetAuthorizationCodeForRSAEncrypt encrypts with it.
        /// </summary>
        private static string public_key = string.Empty;
        /// <summary>
        /// Key text that GetAuthorizationCodeForRSADecrypt passes to RSADecrypt as the private key.
        /// </summary>
        private static string private_key = string.Empty;
        /// <summary>
        /// A single helper instance, shared by the static constructor and both RSA authorization
        /// methods.
        /// </summary>
        private static ToolsRSAManage toolsRas = null;
        #endregion

        /// <summary>
        /// C# runs the static field initializers before this body, so InfoCode and MachineCode
        /// already hold the hardware values when the key file is handled.
        /// </summary>
        static MachineCodeManage()
        {
            #region RSA加密

            toolsRas = new ToolsRSAManage();
            // This provider is used only to supply the public half of a new key pair, and only
            // when the key file has to be created.
            RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider();
            //生成公钥
            string mvcPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The file name ends in .der, but CreatePublicKeyXML writes the XML string form of the
            // key, and ReadKey later returns that text unchanged.
            string public_keyPath = System.IO.Path.Combine(mvcPath, "public_key.der");
            // An existing file is never overwritten, so the same public key is used on every run;
            // deleting the file makes the next start create a different key.
            if (!System.IO.File.Exists(public_keyPath))
            {
                toolsRas.CreatePublicKeyXML(public_keyPath, rsaCsp.ToXmlString(false));
            }
            // The key is always read back from disk, whether it was just written or already there,
            // so the value in memory matches the file.
            public_key = toolsRas.ReadKey(public_keyPath);//server加载公钥

            #endregion
        }

        #region 获取授权码

        /// <summary>
        /// 获取授权码
        /// </summary>
        /// <param name="schoolName"></param>
        /// <returns></returns>
        public static string GetAuthorizationCodeForNotRSA(string schoolName)
        {
            // Example: the school name "A.B" gives "[<md5>].[A*B]", and a null or empty name gives
            // "[<md5>].[-]". Because MachineCode is hex and dots in the name are replaced, the
            // only dot left is the separator between the two bracketed parts.
            string strAuthorizationCode = string.Format("[{0}].[{1}]"
                                        , MachineCode
                                        , string.IsNullOrEmpty(schoolName) ? "-" : schoolName.Replace(".", "*")
                                        );
            return strAuthorizationCode;
        }
        
        /// <summary>
        /// 获取RSA加密后的授权码
        /// </summary>
        /// <param name="schoolName"></param>
        /// <returns></returns>
        public static string GetAuthorizationCodeForRSAEncrypt(string schoolName)
        {
            string _str_Encrypt = string.Empty;
            // Builds the same text as GetAuthorizationCodeForNotRSA; it is then encrypted with the
            // public key loaded at startup.
            string strAuthorizationCode = string.Format("[{0}].[{1}]"
                                        , MachineCode
                                        , string.IsNullOrEmpty(schoolName) ? "-" : schoolName.Replace(".", "*")
                                        );
            // RSAEncrypt splits the UTF-8 bytes into blocks and returns Base64, so the result
            // grows in steps of one key-sized block as the school name's byte length grows.
            _str_Encrypt = toolsRas.RSAEncrypt(public_key, strAuthorizationCode);
            return _str_Encrypt;
        }

        /// <summary>
        /// 获取RSA解密后的授权码
        /// </summary>
        /// <param name="AuthorizationCode"></param>
        /// <returns></returns>
        public static string GetAuthorizationCodeForRSADecrypt(string AuthorizationCode)
        {
            string _str_Decrypt = string.Empty;
            // Expects Base64 ciphertext; RSADecrypt splits it into key-sized blocks and decodes
            // the joined plaintext as UTF-8.
            _str_Decrypt = toolsRas.RSADecrypt(private_key, AuthorizationCode);
            return _str_Decrypt;
        }

        #endregion

        #region 硬件基础信息

        /// <summary>
        /// 获取计算机CPU的ID
        /// </summary>
        /// <returns></returns>
        public static string Get_CPU_ID()
        {
            // Starts as a single space, so when no processor reports a ProcessorId the method
            // returns " " and the first part of InfoCode becomes "[ ]".
            string cpuInfo = " ";//cpu序列号 
            using (System.Management.ManagementClass cimobject = new System.Management.ManagementClass("Win32_Processor"))
            {
                System.Management.ManagementObjectCollection moc = cimobject.GetInstances();
                // With several processors the loop keeps overwriting cpuInfo, so the last instance
                // with a non-null ProcessorId wins.
                foreach (System.Management.ManagementObject mo in moc)
                {
                    object value = mo.Properties["ProcessorId"].Value;
                    if (value != null)
                    {
                        cpuInfo = value.ToString();
                        mo.Dispose();
                    }
                }
            }
            return cpuInfo.ToString();
        }

        /// <summary>
        /// 获取ComputerSystemProduct-UUID
        /// </summary>
        /// <returns></returns>
        public static string Get_ComputerSystemProduct_UUID()
        {
            string cpuInfo = string.Empty;
            System.Management.ManagementClass cimobject = new System.Management.ManagementClass("Win32_ComputerSystemProduct");
            System.Management.ManagementObjectCollection moc = cimobject.GetInstances();
            foreach (System.Management.ManagementObject mo in moc)
            {
                object value = mo.Properties["UUID"].Value;
                if (value != null)
                {
                    cpuInfo = value.ToString();
                    mo.Dispose();
                }
            }
            // Trim is used only for the test. A value that is empty or only whitespace becomes
            // "--"; otherwise every space is removed, so "AB CD" gives "ABCD".
            if (string.IsNullOrEmpty(cpuInfo.Trim()))
            {
                cpuInfo = "--";
            }
            else
            {
                cpuInfo = cpuInfo.Replace(" ", "");
            }
            return string.Format("{0}", cpuInfo);
        }

        /// <summary>
        /// 获取 ComputerSystemProduct-IdentifyingNumber
        /// </summary>
        /// <returns></returns>
        public static string Get_ComputerSystemProduct_IdentifyingNumber()
        {
            string cpuInfo = string.Empty;
            System.Management.ManagementClass cimobject = new System.Management.ManagementClass("Win32_ComputerSystemProduct");
            System.Management.ManagementObjectCollection moc = cimobject.GetInstances();
            foreach (System.Management.ManagementObject mo in moc)
            {
                object value = mo.Properties["IdentifyingNumber"].Value;
                if (value != null)
                {
                    cpuInfo = value.ToString();
                    mo.Dispose();
                }
            }
            // An empty value falls back to a single "-", which differs from the "--" fallback of
            // the UUID method.
            if (string.IsNullOrEmpty(cpuInfo.Trim()))
            {
                cpuInfo = "-";
            }
            else
            {
                cpuInfo = cpuInfo.Replace(" ", "");
            }
            return string.Format("{0}", cpuInfo);
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// Md5加密
        /// </summary>
        /// <param name="txtValue"></param>
        /// <returns></returns>
        public static string ToMD5(string txtValue)
        {
            MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
            // The text is hashed as UTF-8, so the same text gives the same hash on every machine;
            // ToolsRSAManage.ToMD5 uses GB2312 and Base64 and gives different output.
            byte[] originalBytes = System.Text.Encoding.UTF8.GetBytes(txtValue);
            byte[] encodedBytes = md5Provider.ComputeHash(originalBytes);
            md5Provider.Clear();
            string strValue = "";
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                // Each byte becomes two lowercase hex digits. PadLeft restores the leading zero:
                // 0x0A formats as "a" and becomes "0a". The 16 MD5 bytes therefore always give 32
                // characters.
                strValue += encodedBytes[i].ToString("x").PadLeft(2, '0');
            }
            return strValue;
        }
        #endregion
    }
}
