/*
 * Lists the three adapter classes GetAllNetworkCards assigns to a card.
 */
namespace FenmeNo.ClassCollect.LicenseValidatePack
{
    public enum NetworkCardMediaTypeTypes
    {
        PCI,
        Wireless,
        Virtual
    }
}
