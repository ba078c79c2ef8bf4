/*
 * Holds the decoded license file in two maps keyed by LicenseDataType. Signed static items cover
 * the machine code, dates, user limit, modules, services and functions; unsigned dynamic items
 * hold the last recorded current date. Instance loads the file from the common application data
 * TraceClass folder on first access and caches the result. CreateFrom reads static records from
 * offset 0, dynamic records from offset 100, then a 128-byte signature, and verifies that
 * signature over the static bytes only. Update rewrites the dynamic block in place at offset 100
 * with the current UTC time, and GetStillData and GetDynamicData emit the count-plus-records
 * layout that CreateFrom reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TraceBoard.Models.License
{
    /// <summary>
    /// 授权文件数据
    /// </summary>
    public class LicenseData
    {
        /// <summary>
        /// The static region verifies only when it was signed with the private key paired with this
        /// public key.
        /// </summary>
        private const string publickKey = "<RSAKeyValue><Modulus>8Nz46E5q3pWxwNSHQSbU/SK3J5Mbpf7x24JRP6V2aB2NhHO0ctRI3eM3T/Qtkc+qFHz0x+U9AHbaOn3rTPiP0lOql/3XswhXx92rtixB+CZXjWDNfB7e3Mf+q0JcuFYCZ2txSf7bboefuHaDEVawJAd6ar+N64CPkFYbclPHRjM=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Assigned only inside Instance and only while null, so once loaded the file is not
        /// re-read during the process.
        /// </summary>
        private static LicenseData _instance;
        /// <summary>
        /// Keyed by type, so a second AddData for the same type replaces the first item instead of
        /// adding another.
        /// </summary>
        private Dictionary<LicenseDataType, LicenseDataItem> _stillData = new Dictionary<LicenseDataType, LicenseDataItem>();
        private Dictionary<LicenseDataType, LicenseDataItem> _dynamicData = new Dictionary<LicenseDataType, LicenseDataItem>();

        /// <summary>
        /// 授权码
        /// </summary>
        public string Key { get; private set; }

        #region static function

        /// <summary>
        /// 获取授权数据
        /// </summary>
        public static LicenseData Instance
        {
            get
            {
                // If the file exists but parsing or the signature check throws, the exception
                // leaves this method and _instance stays null, so the next access retries. A
                // missing file instead caches an empty LicenseData, whose Valid returns false for
                // every type.
                if (_instance == null)
                {
                    string locol = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass");
                    if (File.Exists(System.IO.Path.Combine(locol, "license.lic")))
                    {
                        _instance = CreateFrom(File.ReadAllBytes(System.IO.Path.Combine(locol, "license.lic")));
                    }
                    else
                    {
                        _instance = new LicenseData();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// 验证的数据是否在授权范围内
        /// </summary>
        /// <param name="type">验证类型</param>
        /// <param name="data">输入数据</param>
        /// <returns>是否在授权范围内</returns>
        public bool Valid(LicenseDataType type, object data)
        {
            // Func and any type without a stored item in its map fall through to false.
            switch (type)
            {
                case LicenseDataType.Mac:
                case LicenseDataType.StartDate:
                case LicenseDataType.EndDate:
                case LicenseDataType.Users:
                case LicenseDataType.Module:
                case LicenseDataType.Service:
                    if (_stillData.ContainsKey(type))
                    {
                        return _stillData[type].Valid(data);
                    }
                    break;
                case LicenseDataType.CurrentDate:
                    if (_dynamicData.ContainsKey(type))
                    {
                        return _dynamicData[type].Valid(data);
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// 获取授权数据
        /// </summary>
        /// <param name="type">授权数据类型</param>
        /// <returns>授权数据</returns>
        public object GetData(LicenseDataType type)
        {
            // Each type without a stored item returns a default: "000000000000" for Mac, 0 users,
            // MinValue ticks for EndDate and CurrentDate, MaxValue ticks for StartDate, and None
            // for Module, Service and Func. An empty license therefore reads as already ended and
            // not yet started.
            switch (type)
            {
                case LicenseDataType.Mac:
                    if (_stillData.ContainsKey(type))
                    {
                        return _stillData[type].Data;
                    }
                    return "000000000000";
                case LicenseDataType.Users:
                    if (_stillData.ContainsKey(type))
                    {
                        return _stillData[type].Data;
                    }
                    return 0;
                case LicenseDataType.EndDate:
                    if (_stillData.ContainsKey(type))
                    {
                        return _stillData[type].Data;
                    }
                    return DateTime.MinValue.Ticks;
                case LicenseDataType.StartDate:
                    if (_stillData.ContainsKey(type))
                    {
                        return _stillData[type].Data;
                    }
                    return DateTime.MaxValue.Ticks;
                case LicenseDataType.Module:
                    if (_stillData.ContainsKey(type))
                    {
                        return _stillData[type].Data;
                    }
                    return ModuleType.None;
                case LicenseDataType.Service:
                    if (_stillData.ContainsKey(type))
                    {
                        return _stillData[type].Data;
                    }
                    return ServiceType.None;
                case LicenseDataType.CurrentDate:
                    if (_dynamicData.ContainsKey(type))
                    {
                        return _dynamicData[type].Data;
                    }
                    return DateTime.MinValue.Ticks;
                case LicenseDataType.Func:
                    if (_stillData.ContainsKey(type))
                    {
                        return _stillData[type].Data;
                    }
                    return FunctionType.None;
            }
            // Reached only for enum values not listed above.
            return null;
        }

        /// <summary>
        /// 获取静态数据的字节数组
        /// </summary>
        /// <param name="privateKeyFile">证书私钥文件</param>
        /// <param name="password">证书密码</param>
        /// <param name="sign">是否需要签名</param>
        /// <returns>静态数据的字节数组</returns>
        public byte[] GetStillData(string privateKeyFile, string password, bool sign)
        {
            List<byte> buffer = new List<byte>();

            // The layout is a 4-byte item count in BitConverter byte order, followed by each
            // item's GetBytes output in dictionary enumeration order.
            Int32 count = _stillData.Count;

            buffer.AddRange(BitConverter.GetBytes(count));

            foreach (var data in _stillData.Values)
            {
                buffer.AddRange(data.GetBytes());
            }

            if (sign)
            {
                // X509SignData appends the signature directly after these bytes.
                return CoreAlgorithm.X509SignData(buffer.ToArray(), privateKeyFile, password);
            }

            return buffer.ToArray();
        }

        /// <summary>
        /// 获取动态数据的字节数组
        /// </summary>
        /// <returns>动态数据的字节数组</returns>
        public byte[] GetDynamicData()
        {
            List<byte> buffer = new List<byte>();

            Int32 count = _dynamicData.Count;

            buffer.AddRange(BitConverter.GetBytes(count));

            foreach (var data in _dynamicData.Values)
            {
                buffer.AddRange(data.GetBytes());
            }

            return buffer.ToArray();
        }

        /// <summary>
        /// 添加正确的授权数据
        /// </summary>
        /// <param name="type">授权数据类型</param>
        /// <param name="data">授权数据</param>
        public void AddData(LicenseDataType type, object data)
        {
            switch (type)
            {
                case LicenseDataType.Mac:
                case LicenseDataType.StartDate:
                case LicenseDataType.EndDate:
                case LicenseDataType.Users:
                case LicenseDataType.Module:
                case LicenseDataType.Service:
                case LicenseDataType.Func:
                    _stillData[type] = new LicenseDataItem { DataType = type, Data = data };
                    break;
                case LicenseDataType.CurrentDate:
                    _dynamicData[type] = new LicenseDataItem { DataType = type, Data = data };
                    break;
            }
        }

        /// <summary>
        /// 字节数组创建证书数据
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <returns>授权数据</returns>
        private static LicenseData CreateFrom(Byte[] data)
        {
            LicenseData license = new LicenseData();

            var pos = 0;

            // Static records start at offset 0 with their count; each ReadType and ReadData call
            // advances pos past the bytes it consumed.
            Int32 count = ReadInt(data, ref pos);

            for (int i = 0; i < count; i++)
            {
                var type = ReadType(data, ref pos);

                license.AddData(type, ReadData(type, data, ref pos));
            }

            // pos now marks the end of the static records, so bytes 0 up to pos form the signed
            // region. For example, a count of 2 with a Users record (1 + 4 bytes) and an EndDate
            // record (1 + 8 bytes) gives pos = 4 + 5 + 9 = 18.
            var stillData = new Byte[pos];//签名的静态数据

            System.Buffer.BlockCopy(data, 0, stillData, 0, pos);

            // The dynamic block starts at a fixed offset of 100 wherever the static records end,
            // so the static data has to fit within the first 100 bytes; Update writes at the same
            // offset.
            pos = 100;//动态数据起始

            Int32 dynamicCount = ReadInt(data, ref pos);

            for (int i = 0; i < dynamicCount; i++)
            {
                var type = ReadType(data, ref pos);

                license.AddData(type, ReadData(type, data, ref pos));
            }

            // The 128-byte signature follows the dynamic records, and the dynamic block lies
            // outside the signed range, which lets Update rewrite it without re-signing.
            var sign = ReadSign(data, ref pos);

            // A mismatch throws LicenseException, so CreateFrom returns no instance for a file
            // whose static region fails the check.
            CoreAlgorithm.X509VerifyData(sign, stillData, publickKey);

            // Key is the entire file as it was when loaded, including the dynamic block and the
            // signature; Update does not recompute it.
            license.Key = Util.BytesToString(data);

            return license;
        }

        /// <summary>
        /// 更新证书动态数据
        /// </summary>
        public void Update()
        {
            string locol = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass");
            var license = System.IO.Path.Combine(locol, "license.lic");
            // Update does nothing when the file is absent.
            if (File.Exists(license))
            {
                // FileMode.Open does not truncate, so only the bytes written below change. With
                // one CurrentDate item the block is 4 + 1 + 8 = 13 bytes, the same size as when it
                // was read, so the signature after it keeps its offset.
                using (var stream = File.Open(license, FileMode.Open))
                {
                    using (var writer = new BinaryWriter(stream))
                    {
                        writer.Seek(100, SeekOrigin.Begin);//动态数据起始

                        // Also updates the in-memory map, so later CurrentDate checks on this
                        // instance compare against this moment.
                        _dynamicData[LicenseDataType.CurrentDate] = new LicenseDataItem { DataType = LicenseDataType.CurrentDate, Data = DateTime.UtcNow.Ticks };

                        var buffer = GetDynamicData();

                        writer.Write(buffer, 0, buffer.Length);
                    }
                }
            }
        }

        /// <summary>
        /// 读取整型
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="index">下标</param>
        /// <returns>整型</returns>
        private static Int32 ReadInt(Byte[] data, ref Int32 index)
        {
            // Throws an argument exception when fewer than 4 bytes remain after index.
            var num = BitConverter.ToInt32(data, index);

            index += 4;

            return num;
        }

        /// <summary>
        /// 读取签名
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="index">下标</param>
        /// <returns>读取的签名</returns>
        private static Byte[] ReadSign(Byte[] data, ref Int32 index)
        {
            var sign = new byte[128];

            // BlockCopy throws ArgumentException when fewer than 128 bytes remain after index.
            System.Buffer.BlockCopy(data, index, sign, 0, 128);

            index += 128;

            return sign;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="dataType">数据类型</param>
        /// <param name="data">数据</param>
        /// <param name="index">下标</param>
        /// <returns>读取的数据</returns>
        private static object ReadData(LicenseDataType dataType, Byte[] data, ref Int32 index)
        {
            object result = null;

            switch (dataType)
            {
                case LicenseDataType.Mac:
                    var macs = new List<string>();
                    // A Mac record is a 4-byte count. When the count exceeds 1, that many raw
                    // bytes follow and are decoded as UTF-8 text; otherwise a single 16-byte MD5
                    // follows and becomes a string. Either way the result is a one-element string
                    // array, and GenerateBytesFromMacList writes a one-entry list as count 1 plus
                    // 16 bytes.
                    var count = BitConverter.ToInt32(data, index);
                    index += 4;
                    if (count > 1)
                    {
                        var macData = new byte[count];
                        System.Buffer.BlockCopy(data, index, macData, 0, count);
                        macs.Add(Encoding.UTF8.GetString(macData));
                        index += count;
                    }
                    else
                    {
                        var md5Data = new byte[16];
                        System.Buffer.BlockCopy(data, index, md5Data, 0, 16);
                        macs.Add(Util.BytesToString(md5Data));
                        index += 16;
                    }
                    result = macs.ToArray();
                    break;
                case LicenseDataType.StartDate:
                    result = BitConverter.ToInt64(data, index);
                    index += 8;
                    break;
                case LicenseDataType.CurrentDate:
                    result = BitConverter.ToInt64(data, index);
                    index += 8;
                    break;
                case LicenseDataType.EndDate:
                    result = BitConverter.ToInt64(data, index);
                    index += 8;
                    break;
                case LicenseDataType.Users:
                    // Users occupies 4 bytes; every other value type here is an 8-byte Int64
                    // holding ticks or bit flags.
                    result = BitConverter.ToInt32(data, index);
                    index += 4;
                    break;
                case LicenseDataType.Module:
                    result = BitConverter.ToInt64(data, index);
                    index += 8;
                    break;
                case LicenseDataType.Service:
                    result = BitConverter.ToInt64(data, index);
                    index += 8;
                    break;
                case LicenseDataType.Func:
                    result = BitConverter.ToInt64(data, index);
                    index += 8;
                    break;
            }

            // Types not handled above return null and leave index unchanged.
            return result;
        }

        /// <summary>
        /// 读取类型
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="index">下标</param>
        /// <returns>数据类型</returns>
        private static LicenseDataType ReadType(Byte[] data, ref Int32 index)
        {
            // The type is a single byte cast to the enum, so only enum values 0 to 255 can be
            // stored, and any byte converts without a range check.
            LicenseDataType type = (LicenseDataType)data[index];

            index += 1;

            return type;
        }

        #endregion
    }
}
