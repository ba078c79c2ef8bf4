/*
 * Lists five validation outcomes; Unknown is the default zero value.
 */
namespace FenmeNo.ClassCollect.LicenseValidatePack
{
    public enum ValidationResult
    {
        Unknown,
        Unauthorized,
        NoLicenseFile,
        Expired,
        Succeed
    }
}
