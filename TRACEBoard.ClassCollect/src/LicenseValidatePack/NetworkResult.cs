/*
 * Flags combined with OR; NoNetwork is zero, so test for it with equality, not HasFlag.
 */
using System;

namespace FenmeNo.ClassCollect.LicenseValidatePack
{
    [Flags]
    public enum NetworkResult
    {
        NoNetwork  = 0x00,
        UseWireNetworkCard = 0x01,
        UseWireless = 0x02,
        VirtualMachine = 0x04,
        MultiWireNetworkCard = 0x08,

    }
}
