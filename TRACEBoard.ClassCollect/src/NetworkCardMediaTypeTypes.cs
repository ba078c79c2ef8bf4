/*
 * Has the same three members as the LicenseValidatePack enum but is a distinct type.
 */
namespace FenmeNo.ClassCollect
{
    public enum NetworkCardMediaTypeTypes
    {
        PCI,
        Wireless,
        Virtual
    }
}
