/*
 * Holds the fixed name strings for each reader family, including a simulator. Being const, they
 * are compiled into the code that uses them.
 */
namespace Milanix.Tunnel.Reader
{
    static internal class ReaderNames
    {
        public const string Impinj_All = "Impinj-All";
        public const string RoyalRay_R2000_All = "RoyalRay-R2000";
        public const string Silion_All = "Silion-All";
        public const string ThingMagic_All = "ThingMagic-All";
        public const string ROV_Reader_Simulator = "ROV-Reader-Simulator";
        public const string Zebra_FX = "Zebra-FX";
        public const string NordicID = "NordicID-All";
        public const string CW = "CW-All";
    }
}
