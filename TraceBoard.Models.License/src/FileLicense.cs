/*
 * Wraps the shared LicenseData instance as a ComponentModel License. Both constructors copy its
 * Key, and the two-argument constructor also asks LicenseData to check the given item's data,
 * throwing LicenseException when that data falls outside the license.
 */
using System;
using System.ComponentModel;

namespace TraceBoard.Models.License
{
    internal class FileLicense : System.ComponentModel.License
    {
        public FileLicense(Type type, LicenseDataItem input)
            : base()
        {
            _licenseKey = LicenseData.Instance.Key;

            if (!LicenseData.Instance.Valid(input.DataType, input.Data))
            {
                throw new LicenseException(type, input);
            }
        }

        public FileLicense()
            : base()
        {
            _licenseKey = LicenseData.Instance.Key;
        }

        public override string LicenseKey
        {
            get { return _licenseKey; }
        }

        public override void Dispose()
        {
        }

        private string _licenseKey = string.Empty;
    }
}
