/*
 * Acts as the ComponentModel license provider and requires license.lic in the common application
 * data TraceClass folder. When the instance is not a LicenseDataItem, it validates the whole
 * license through LicenseValidater; otherwise FileLicense checks the single item passed in.
 * Failures throw LicenseException whatever allowExceptions says.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.IO;

namespace TraceBoard.Models.License
{
    /// <summary>
    /// 许可证简单文件验证提供程序
    /// </summary>
    public class TraceBoardLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// 获取许可证
        /// </summary>
        public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            string locol = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass");
            var license = System.IO.Path.Combine(locol, "license.lic");

            if (!File.Exists(license))
            {
                throw new LicenseException(typeof(TraceBoardLicenseProvider));
            }

            if (!(instance is LicenseDataItem))
            {
                //授权组件（如 AuthenticationModule）：整个授权文件须验证通过
                if (LicenseValidater.ValidateLicense() != ValidationResult.Succeed)
                {
                    throw new LicenseException(type, instance);
                }
                return new FileLicense();
            }

            // The instance doubles as the item to check, so callers pass a LicenseDataItem
            // carrying the DataType and the Data to compare against the license.
            return new FileLicense(type, (LicenseDataItem)instance);
        }
    }
}
