/*
 * Encrypts and decrypts strings with DES, RC2 or Rijndael, writing ciphertext as uppercase hex and
 * reading it back. Encrypting and Decrypting pick a key length from the provider type: 16 bytes
 * for RijndaelManaged and 8 for anything else. GetLegalKey then builds the key from a byte array,
 * a string of binary digits or plain text, and the same array is used as the IV. Both methods
 * clear the shared provider field in finally, so each SymmCrypto instance serves one call, and
 * Crypto creates a fresh instance for every operation.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
namespace OSUseInfo
{
    // Symmetric cipher helper (DES/RC2/Rijndael) producing hexadecimal ciphertext.
    public class SymmCrypto
    {
        public enum SymmProvEnum : int { DES, RC2, Rijndael }
        SymmetricAlgorithm mobjCryptoService; //Cryptographic service provider
        /// <summary>
        /// The enum value fixes the provider; a value outside the three cases leaves
        /// mobjCryptoService null.
        /// </summary>
        public SymmCrypto(SymmProvEnum NetSelected)
        {
            switch (NetSelected)
            {
                case SymmProvEnum.DES:
                    mobjCryptoService = new DESCryptoServiceProvider();
                    break;
                case SymmProvEnum.RC2:
                    mobjCryptoService = new RC2CryptoServiceProvider();
                    break;
                case SymmProvEnum.Rijndael:
                    mobjCryptoService = new RijndaelManaged();
                    break;
            }
        }
        /// <summary>
        /// An injected provider that is not RijndaelManaged gets an 8-byte key and IV, so it must
        /// accept that size.
        /// </summary>
        public SymmCrypto(SymmetricAlgorithm ServiceProvider)
        {
            //can inject specific DES / RC2 / Rijndael provider
            mobjCryptoService = ServiceProvider;
        }
        //Get Key
        private byte[] GetLegalKey(object keySource, int keyLength)
        {
            // A byte[] key is truncated or zero-padded to keyLength without further
            // interpretation.
            if (keySource.GetType().FullName == "System.Byte[]")
            {
                byte[] key = keySource as byte[];
                return GetByteAry(key, keyLength);
            }
            // Strings made only of 0, 1, b and B are read as binary: an optional 0b or 0B prefix,
            // then 8 digits per key byte, so an 8-byte key needs 64 digits, and "01000001" as the
            // first group gives 0x41.
            if (IsBit(keySource.ToString()))
            {
                byte[] key = new byte[keyLength];
                string result = string.Empty;
                try
                {
                    string source = keySource.ToString();
                    if (source.Substring(0, 2) == "0b" || source.Substring(0, 2) == "0B")
                    {
                        source = source.Substring(2);
                    }
                    for (int i = 0; i < keyLength; i++)
                    {
                        // When the digits run out, Substring throws and the catch swallows it,
                        // leaving the unfilled bytes at 0; a group containing b fails the base-2
                        // parse in the same way.
                        string sub = source.Substring(i * 8, 8);
                        int stoi = Convert.ToInt32(sub.ToString(), 2);
                        // Each group passes through a hex string and back to a byte, which ends at
                        // the same value as the base-2 parse.
                        result = Convert.ToString(stoi, 16);
                        key[i] = byte.Parse(result, System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                }
                catch
                {
                }
                return key;
            }
            // A key of any other type must be a string here; the as-cast yields null for anything
            // else.
            string keyString = keySource as string;
            string sLegalKey;
            if (mobjCryptoService.LegalKeySizes.Length > 0)
            {
                //Key length is in bits
                int lessSize = mobjCryptoService.LegalKeySizes[0].MinSize;
                int moreSize = mobjCryptoService.LegalBlockSizes[0].MaxSize;
                // Steps the size up from the provider's minimum by its skip size until it covers
                // the key text or reaches the maximum: for Rijndael (128 to 256 bits, step 64), a
                // 20-character key of 160 bits stops at 192, while DES stays at its fixed 64.
                while (keyString.Length * 8 > lessSize && lessSize < mobjCryptoService.LegalKeySizes[0].MaxSize)
                {
                    lessSize += mobjCryptoService.LegalKeySizes[0].SkipSize;
                }
                // Short keys are padded with spaces up to the chosen size, so "abc" under DES
                // becomes "abc" plus five spaces; byte[] keys are padded with zeros instead.
                sLegalKey = keyString.PadRight(lessSize / 8, ' ');
            }
            else
            {
                sLegalKey = keyString;
            }
            //Convert your Key to byte array
            byte[] keyArray = System.Text.Encoding.ASCII.GetBytes(sLegalKey);
            byte[] legalKey = new byte[keyLength];
            //CustomSize key byte codes
            if (keyArray.Length > keyLength)
            {
                for (int i = 0; i < keyLength; i++)
                {
                    legalKey[i] = keyArray[i];
                }
            }
            else
            {
                for (int i = 0; i < keyArray.Length; i++)
                {
                    legalKey[i] = keyArray[i];
                }
            }
            return legalKey;
        }
        // Normalize/pad or truncate byte[] key to target length.
        private byte[] GetByteAry(byte[] keyBytes, int keyLength)
        {
            // Copies at most keyLength bytes; shorter input leaves the remaining bytes as zeros.
            byte[] key = new byte[keyLength];
            if (keyBytes.Length > keyLength)
            {
                for (int i = 0; i < keyLength; i++)
                {
                    key[i] = keyBytes[i];
                }
            }
            else
            {
                for (int i = 0; i < keyBytes.Length; i++)
                {
                    key[i] = keyBytes[i];
                }
            }
            return key;
        }
        // Returns true if string contains only 0/1 characters (and b/B), i.e. a binary key.
        private bool IsBit(string text)
        {
            bool isBinary = true;
            for (int i = 0, count = text.Length; i < count; i++)
            {
                // b and B are accepted at any position, not only as a prefix, so "1b01" counts as
                // binary.
                if (text[i] == '0' || text[i] == 'B' || text[i] == 'b' || text[i] == '1')
                {
                }
                else
                {
                    isBinary = false;
                    break;
                }
            }
            return isBinary;
        }
        public string Encrypting(string Source, object Key)
        {
            try
            {
                // Encoding.Default follows the system code page, so Decrypting must run with the
                // same encoding to recover the text.
                byte[] bytIn = Encoding.Default.GetBytes(Source);
                int legalKeyLength = 0;
                // Matches the exact type name, so any other type, including a subclass of
                // RijndaelManaged, gets the 8-byte length.
                if (mobjCryptoService.GetType().FullName == "System.Security.Cryptography.RijndaelManaged")
                {
                    legalKeyLength = 16;
                }
                else
                {
                    legalKeyLength = 8;
                }
                byte[] KeyArray = GetLegalKey(Key, legalKeyLength);
                mobjCryptoService.Key = KeyArray;
                // The same array serves as key and IV, which fits because 16 and 8 bytes equal the
                // block sizes of Rijndael (by default) and of DES and RC2.
                mobjCryptoService.IV = KeyArray;
                MemoryStream ms = new MemoryStream();
                using (ICryptoTransform encrypto = mobjCryptoService.CreateEncryptor())
                using (CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write))
                {
                    cs.Write(bytIn, 0, bytIn.Length);
                    // FlushFinalBlock writes the padded last block; without it the output would
                    // lack its final bytes.
                    cs.FlushFinalBlock();
                }
                StringBuilder ret = new StringBuilder();
                foreach (byte b in ms.ToArray())
                {
                    // Each byte becomes two uppercase hex digits; for example, 5 input bytes under
                    // DES pad to one 8-byte block and give 16 characters.
                    ret.AppendFormat("{0:X2}", b);
                }
                return ret.ToString();
            }
            catch
            {
                throw;
            }
            finally
            {
                // Clearing the provider means any further call on this instance fails, so each
                // instance does only one operation.
                mobjCryptoService = null;
            }
        }
        public string Decrypting(string Source, object Key, bool IsGetSource)
        {
            try
            {
                // Every two hex characters form one byte; a trailing odd character is ignored, and
                // a non-hex pair throws into the catch below.
                byte[] bytIn = new byte[Source.Length / 2];
                for (int x = 0; x < Source.Length / 2; x++)
                {
                    bytIn[x] = (byte)Convert.ToInt32(Source.Substring(x * 2, 2), 16);
                }
                int legalKeyLength = 0;
                if (mobjCryptoService.GetType().FullName == "System.Security.Cryptography.RijndaelManaged")
                {
                    legalKeyLength = 16;
                }
                else
                {
                    legalKeyLength = 8;
                }
                byte[] KeyArray = GetLegalKey(Key, legalKeyLength);
                mobjCryptoService.Key = KeyArray;
                mobjCryptoService.IV = KeyArray;
                MemoryStream ms = new MemoryStream();
                using (ICryptoTransform encrypto = mobjCryptoService.CreateDecryptor())
                using (CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write))
                {
                    cs.Write(bytIn, 0, bytIn.Length);
                    cs.FlushFinalBlock();
                }
                return System.Text.Encoding.Default.GetString(ms.ToArray());
            }
            catch (System.Exception)
            {
                // On any failure, such as bad hex or a padding check that fails, IsGetSource true
                // returns the input unchanged; otherwise input that looks like ciphertext is
                // masked as "******" and anything else is returned as is.
                if (IsGetSource)
                {
                    return Source;
                }
                bool isEncrypted = IsEncrypted(Source);
                if (isEncrypted)
                {
                    return "******";
                }
                return Source;
            }
            finally
            {
                // The same single-use reset as in Encrypting, applied even when the catch returns
                // a value.
                mobjCryptoService = null;
            }
        }
        // Checks whether the text after the first 32 characters consists only of uppercase letters and digits.
        private bool IsEncrypted(string value)
        {
            bool isEncrypted = true;
            // Input needs at least 32 characters, and only the part after the first 32 is tested,
            // so a string of exactly 32 characters counts as encrypted; lowercase letters fail the
            // test.
            if (string.IsNullOrEmpty(value) || value.Length < 32)
            {
                isEncrypted = false;
                return isEncrypted;
            }
            value = value.Substring(32);
            string allowed = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            foreach (char c in value)
            {
                if (!allowed.Contains(c.ToString()))
                {
                    isEncrypted = false;
                    break;
                }
            }
            return isEncrypted;
        }
    }
    /// <summary>
    /// Wraps SymmCrypto with a fresh instance per call, which the single-use provider field
    /// requires; DES and RC2 decryption always pass IsGetSource true, so on failure they return the
    /// input and never mask it.
    /// </summary>
    public class Crypto
    {
        public string EncryptDES(string Source, object Key)
        {
            OSUseInfo.SymmCrypto c = new OSUseInfo.SymmCrypto(SymmCrypto.SymmProvEnum.DES);
            return c.Encrypting(Source, Key);
        }
        public string DecryptDES(string Source, object Key)
        {
            OSUseInfo.SymmCrypto c = new OSUseInfo.SymmCrypto(SymmCrypto.SymmProvEnum.DES);
            return c.Decrypting(Source, Key, true);
        }
        public string EncryptRC2(string Source, object Key)
        {
            OSUseInfo.SymmCrypto c = new OSUseInfo.SymmCrypto(SymmCrypto.SymmProvEnum.RC2);
            return c.Encrypting(Source, Key);
        }
        public string DecryptRC2(string Source, object Key)
        {
            OSUseInfo.SymmCrypto c = new OSUseInfo.SymmCrypto(SymmCrypto.SymmProvEnum.RC2);
            return c.Decrypting(Source, Key, true);
        }
        public string EncryptRijndael(string Source, object Key)
        {
            OSUseInfo.SymmCrypto c = new OSUseInfo.SymmCrypto(SymmCrypto.SymmProvEnum.Rijndael);
            return c.Encrypting(Source, Key);
        }
        public string DecryptRijndael(string Source, object Key, bool IsGetSource)
        {
            OSUseInfo.SymmCrypto c = new OSUseInfo.SymmCrypto(SymmCrypto.SymmProvEnum.Rijndael);
            return c.Decrypting(Source, Key, IsGetSource);
        }
    }
}
