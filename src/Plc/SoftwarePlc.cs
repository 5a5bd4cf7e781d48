/*
 * An in-memory IPlc that stands in for a tunnel PLC without hardware. It keeps one PlcStatus and
 * flips its Shield and OpenDoor flags as the tunnel calls the door and result methods. Barcode
 * success and CloseDoor close the door with Shield on. Read success or failure, OpenDoor and
 * Initialize open it with Shield off. SetM maps M3 and M11 to the barcode and weigh mode flags.
 * The conveyor, mode and register commands change nothing and report success.
 */
namespace Milanix.Tunnel.Plc
{
    internal class SoftwarePlc : IPlc
    {
        /// <summary>
        /// Only Open and Close change this flag. No other method checks it, so commands still
        /// succeed while the PLC is closed.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// The single mutable state of this PLC. GetStatus returns a clone, so readers see a
        /// snapshot taken at the moment of the call.
        /// </summary>
        private PlcStatus plcStatus = new PlcStatus();

        public bool Open()
        {
            // A second Open while connected returns false and leaves the state unchanged.
            if (IsConnected)
            {
                return false;
            }

            IsConnected = true;
            return true;
        }

        public void Close()
        {
            IsConnected = false;
        }

        public PlcStatus GetStatus()
        {
            return plcStatus.Clone();
        }

        public bool ScanBarcodeSuccess()
        {
            plcStatus.Shield = true;
            plcStatus.OpenDoor = false;
            return true;
        }

        public bool WeighingCompleted()
        {
            return true;
        }

        public bool ReadTagsSuccess()
        {
            plcStatus.Shield = false;
            plcStatus.OpenDoor = true;
            return true;
        }

        public bool ReadTagsFailed()
        {
            plcStatus.Shield = false;
            plcStatus.OpenDoor = true;
            return true;
        }

        /// <summary>
        /// Also sets AutoMode, which no other method here changes.
        /// </summary>
        public bool Initialize()
        {
            plcStatus.AutoMode = true;
            plcStatus.Shield = false;
            plcStatus.OpenDoor = true;
            return true;
        }

        public bool OpenDoor()
        {
            plcStatus.Shield = false;
            plcStatus.OpenDoor = true;
            return true;
        }

        public bool CloseDoor()
        {
            plcStatus.Shield = true;
            plcStatus.OpenDoor = false;
            return true;
        }

        public bool SetTrafficMode(bool isEnabled)
        {
            return true;
        }

        public bool SetTestMode(bool isEnabled)
        {
            return true;
        }

        public bool SetBarcodeMode(bool isEnabled)
        {
            return true;
        }

        public bool SetWeighMode(bool isEnabled)
        {
            return true;
        }

        public bool SetNonClosedMode(bool isEnabled)
        {
            return true;
        }

        public bool A_Forward()
        {
            return true;
        }

        public bool A_Stop()
        {
            return true;
        }

        public bool A_BackOff()
        {
            return true;
        }

        public bool B_Forward()
        {
            return true;
        }

        public bool B_Stop()
        {
            return true;
        }

        public bool B_BackOff()
        {
            return true;
        }

        public bool B_Rollback()
        {
            return true;
        }

        public bool C_Forward()
        {
            return true;
        }

        public bool C_Stop()
        {
            return true;
        }

        public bool C_BackOff()
        {
            return true;
        }

        public bool Send(string hexString)
        {
            return true;
        }

        /// <summary>
        /// Uses the same numbers that TunnelPlc reads from RawData for Mitsubishi types. M3 sets
        /// BarcodeMode and M11 sets WeighMode, so SetM(3, true) makes the next GetStatus report
        /// BarcodeMode true. Any other number is accepted, ignored and reported as success.
        /// </summary>
        public bool SetM(int mNo, bool isOn)
        {
            switch (mNo)
            {
                case 3:
                    plcStatus.BarcodeMode = isOn;
                    break;

                case 11:
                    plcStatus.WeighMode = isOn;
                    break;
            }

            return true;
        }

        public bool SetD(int dNo, int data)
        {
            return true;
        }

        public bool GetD(int dNo, ref int data)
        {
            // Reports zero with success for every register number.
            data = 0;
            return true;
        }

        public object GetLastError()
        {
            return null;
        }
    }
}
