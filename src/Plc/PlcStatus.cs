/*
 * Holds a snapshot of a PLC's state flags, with a flag-by-flag comparison and a copy. TunnelPlc
 * fills a new instance on each status read. SoftwarePlc keeps one instance and hands out clones,
 * so a caller who edits a returned status does not change its state. Equals compares every boolean
 * flag but not RawData, so two snapshots with the same decoded flags and different raw strings
 * count as equal.
 */
namespace Milanix.Tunnel.Plc
{
    public class PlcStatus
    {
        /// <summary>
        /// Raw status string from the SDK. For Mitsubishi PLC types, TunnelPlc reads the characters
        /// at index 3 and 11 as the barcode and weigh mode flags.
        /// </summary>
        public string RawData { get; set; }

        public bool AutoMode { get; set; }

        public bool OpenDoor { get; set; }

        /// <summary>
        /// SoftwarePlc keeps this opposite to OpenDoor: true when the door is closed, and false
        /// when it is open.
        /// </summary>
        public bool Shield { get; set; }

        public bool G1 { get; set; }

        public bool G2 { get; set; }

        public bool G3 { get; set; }

        public bool G4 { get; set; }

        public bool G5 { get; set; }
        public bool G6 { get; set; }

        public bool G7 { get; set; }

        public bool G8 { get; set; }

        public bool FrontDoorUp { get; set; }

        public bool FrontDoorDown { get; set; }

        public bool RearDoorUp { get; set; }

        public bool RearDoorDown { get; set; }

        public bool BarcodeMode { get; set; }

        public bool WeighMode { get; set; }

        /// <summary>
        /// This overloads rather than overrides object.Equals, so it runs only when the argument's
        /// static type is PlcStatus; == and GetHashCode keep reference behaviour. A null argument
        /// returns false, and the first differing flag ends the check with false.
        /// </summary>
        public bool Equals(PlcStatus plcStatus)
        {
            if (plcStatus == null)
            {
                return false;
            }

            if (plcStatus.AutoMode != this.AutoMode)
            {
                return false;
            }

            if (plcStatus.Shield != this.Shield)
            {
                return false;
            }

            if (plcStatus.OpenDoor != this.OpenDoor)
            {
                return false;
            }

            if (plcStatus.G1 != this.G1)
            {
                return false;
            }

            if (plcStatus.G2 != this.G2)
            {
                return false;
            }

            if (plcStatus.G3 != this.G3)
            {
                return false;
            }

            if (plcStatus.G4 != this.G4)
            {
                return false;
            }

            if (plcStatus.G5 != this.G5)
            {
                return false;
            }

            if (plcStatus.G6 != this.G6)
            {
                return false;
            }

            if (plcStatus.G7 != this.G7)
            {
                return false;
            }

            if (plcStatus.G8 != this.G8)
            {
                return false;
            }

            if (plcStatus.FrontDoorDown != this.FrontDoorDown)
            {
                return false;
            }

            if (plcStatus.FrontDoorUp != this.FrontDoorUp)
            {
                return false;
            }

            if (plcStatus.RearDoorDown != this.RearDoorDown)
            {
                return false;
            }

            if (plcStatus.RearDoorUp != this.RearDoorUp)
            {
                return false;
            }

            if (plcStatus.BarcodeMode != this.BarcodeMode)
            {
                return false;
            }

            if (plcStatus.WeighMode != this.WeighMode)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a new instance with every property copied, RawData included. Changing the copy's
        /// flags leaves this instance unchanged.
        /// </summary>
        public PlcStatus Clone()
        {
            return new PlcStatus
            {
                AutoMode = AutoMode,
                BarcodeMode = BarcodeMode,
                FrontDoorDown = FrontDoorDown,
                FrontDoorUp = FrontDoorUp,
                RearDoorDown = RearDoorDown,
                RearDoorUp = RearDoorUp,
                G1 = G1,
                G2 = G2,
                G3 = G3,
                G4 = G4,
                G5 = G5,
                G6 = G6,
                G7 = G7,
                G8 = G8,
                OpenDoor = OpenDoor,
                RawData = RawData,
                Shield = Shield,
                WeighMode = WeighMode,
            };
        }
    }
}
