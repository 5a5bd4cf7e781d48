// Stand-in for the PLC simulator plug-in, a device simulator that is not here: a PLC kept in
// memory with the coil map of the PLC controller library's stand-in (stubs/tunnelPlc).
namespace Milanix.Tunnel.Plc.Simulator
{
    using System.Linq;

    /// <summary>
    /// A PLC in memory: 160 M coils (M0 auto mode, M1 door open, M2 shield, M3 barcode mode, M4
    /// traffic mode, M5 test mode, M6 non-closed mode, M7/M8 section A forward/back, M9/M10
    /// section B forward/back, M11 weigh mode, M12 section B rollback, M13/M14 section C
    /// forward/back) and data registers.
    /// </summary>
    public class SimulativePlc : IPlc
    {
        private static readonly int[] SectionA = { 7, 8 };
        private static readonly int[] SectionB = { 9, 10, 12 };
        private static readonly int[] SectionC = { 13, 14 };

        private readonly bool[] coils = new bool[160];
        private readonly int[] data = new int[1024];
        private object lastError;

        public bool IsConnected { get; private set; }

        public bool Open()
        {
            IsConnected = true;
            return Check(true, null);
        }

        public void Close()
        {
            IsConnected = false;
        }

        public PlcStatus GetStatus()
        {
            if (!Check(true, null))
            {
                return null;
            }

            return new PlcStatus
            {
                RawData = new string(coils.Select(c => c ? '1' : '0').ToArray()),
                AutoMode = coils[0],
                OpenDoor = coils[1],
                Shield = coils[2],
                BarcodeMode = coils[3],
                WeighMode = coils[11],
            };
        }

        public bool Initialize() => SetM(0, true) && Door(true);

        public bool ScanBarcodeSuccess() => Door(false);

        public bool WeighingCompleted() => Check(true, null);

        public bool ReadTagsSuccess() => Door(true);

        public bool ReadTagsFailed() => Door(true);

        public bool OpenDoor() => Door(true);

        public bool CloseDoor() => Door(false);

        public bool SetBarcodeMode(bool isEnabled) => SetM(3, isEnabled);

        public bool SetTrafficMode(bool isEnabled) => SetM(4, isEnabled);

        public bool SetTestMode(bool isEnabled) => SetM(5, isEnabled);

        public bool SetNonClosedMode(bool isEnabled) => SetM(6, isEnabled);

        public bool SetWeighMode(bool isEnabled) => SetM(11, isEnabled);

        public bool A_Forward() => Convey(SectionA, 7);

        public bool A_BackOff() => Convey(SectionA, 8);

        public bool A_Stop() => Convey(SectionA, -1);

        public bool B_Forward() => Convey(SectionB, 9);

        public bool B_BackOff() => Convey(SectionB, 10);

        public bool B_Rollback() => Convey(SectionB, 12);

        public bool B_Stop() => Convey(SectionB, -1);

        public bool C_Forward() => Convey(SectionC, 13);

        public bool C_BackOff() => Convey(SectionC, 14);

        public bool C_Stop() => Convey(SectionC, -1);

        public bool Send(string hexString)
        {
            var isHex = !string.IsNullOrEmpty(hexString) && hexString.Length % 2 == 0 && hexString.All(char.IsAsciiHexDigit);
            return Check(isHex, "Not a hex command: " + hexString);
        }

        public bool SetM(int mNo, bool isOn)
        {
            if (!Check(mNo >= 0 && mNo < coils.Length, "M out of range: " + mNo))
            {
                return false;
            }
            coils[mNo] = isOn;
            return true;
        }

        public bool SetD(int dNo, int data)
        {
            if (!Check(dNo >= 0 && dNo < this.data.Length, "D out of range: " + dNo))
            {
                return false;
            }
            this.data[dNo] = data;
            return true;
        }

        public bool GetD(int dNo, ref int data)
        {
            if (!Check(dNo >= 0 && dNo < this.data.Length, "D out of range: " + dNo))
            {
                return false;
            }
            data = this.data[dNo];
            return true;
        }

        public object GetLastError()
        {
            return lastError;
        }

        /// <summary>
        /// Door open and shield off, or door closed and shield on: a parcel is held in the tunnel.
        /// </summary>
        private bool Door(bool open)
        {
            return SetM(1, open) && SetM(2, !open);
        }

        /// <summary>
        /// Sets the coil of one motion of a section and clears the section's others; -1 stops it.
        /// </summary>
        private bool Convey(int[] section, int motion)
        {
            if (!Check(true, null))
            {
                return false;
            }
            foreach (var m in section)
            {
                coils[m] = m == motion;
            }
            return true;
        }

        /// <summary>
        /// Fails a call on a closed PLC, or one whose arguments are not valid, keeping why.
        /// </summary>
        private bool Check(bool valid, string why)
        {
            lastError = !IsConnected ? "Connection closed" : valid ? null : why;
            return lastError == null;
        }
    }
}
