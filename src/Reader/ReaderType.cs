/*
 * Lists the reader kinds. Members take implicit values 0 through 7, while Other is fixed at 99.
 */
namespace Milanix.Tunnel.Reader
{
    public enum ReaderType
    {
        Impinj,
        RoyalRay_R2000,
        Silion,
        ThingMagic,
        ROV_Simulator,
        Zebra,
        NordicID,
        CW,
        Other = 99
    }
}
