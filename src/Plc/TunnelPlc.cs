/*
 * Drives a hardware PLC through the native TunnelPlcSDK. Open builds a "name:value" connection
 * string and stores the SDK handle in hPlc, which every later call passes back. Each command
 * forwards to one SDK function and passes its result code through CheckResult. CheckResult turns
 * RTN_OK into true and keeps any other code as the last error. GetStatus copies the SDK status
 * struct into a PlcStatus and, for Mitsubishi types, decodes the barcode and weigh modes from
 * RawData.
 */
namespace Milanix.Tunnel.Plc
{
    using System.Security;
    using Milanix.Device;

    internal class TunnelPlc : IPlc
    {
        public bool IsConnected { get; private set; }

        private PlcType plcType;

        private ConnectionConfig connectionConfig;

        /// <summary>
        /// Native handle, zero by default and filled through ref by tunnelPlc_open. Every other
        /// method passes it to the SDK whether or not Open has succeeded.
        /// </summary>
        private int hPlc;

        /// <summary>
        /// Holds the boxed RTN_RES of the latest failed SDK call, or null after a successful one.
        /// Each SDK call overwrites it through CheckResult.
        /// </summary>
        private object lastError;

        public TunnelPlc(PlcType type, ConnectionConfig connectionConfig)
        {
            this.connectionConfig = connectionConfig;
            this.plcType = type;
        }

        public bool Open()
        {
            // Returns false when already open, so the existing handle is not replaced by a second
            // open.
            if (IsConnected)
            {
                return false;
            }

            // For example, serial port COM3 at 9600 baud gives "COM3:9600". A network config gives
            // its address and port joined the same way.
            string parameter;
            if (this.connectionConfig.ConnectionMode == ConnectionMode.Serial_Port)
            {
                parameter = string.Format("{0}:{1}", this.connectionConfig.SerialPortName, this.connectionConfig.BaudRate);
            }
            else
            {
                parameter = string.Format("{0}:{1}", this.connectionConfig.NetworkAddress, this.connectionConfig.NetworkPort);
            }

            // The PlcType value is cast to the SDK's own enum by number, so the two enums must
            // keep matching numeric values for each PLC type.
            var result = TunnelPlcSDK.tunnelPlc_open(ref hPlc, (TunnelPlcSDK.PlcType)this.plcType, parameter);
            if (!CheckResult(result))
            {
                IsConnected = false;
                return false;
            }

            IsConnected = true;
            return true;
        }

        public void Close()
        {
            // Calls the SDK close whatever IsConnected is, ignores its result and leaves hPlc
            // holding the old handle.
            TunnelPlcSDK.tunnelPlc_close(this.hPlc);
            IsConnected = false;
        }

        public PlcStatus GetStatus()
        {
            var plcStatus = new TunnelPlcSDK.PlcStatus();
            // A failed read returns null, with the code kept in lastError, so callers must check
            // for null before using the result.
            var result = TunnelPlcSDK.tunnelPlc_getPlcStatus(this.hPlc, ref plcStatus);
            if (!CheckResult(result))
            {
                return null;
            }

            var status = new PlcStatus
            {
                AutoMode = plcStatus.AutoMode,
                Shield = plcStatus.Shield,
                OpenDoor = plcStatus.OpenDoor,
                G1 = plcStatus.G1,
                G2 = plcStatus.G2,
                G3 = plcStatus.G3,
                G4 = plcStatus.G4,
                G5 = plcStatus.G5,
                G6 = plcStatus.G6,
                G7 = plcStatus.G7,
                G8 = plcStatus.G8,
                FrontDoorDown = plcStatus.FrontDoorDown,
                FrontDoorUp = plcStatus.FrontDoorUp,
                RearDoorDown = plcStatus.RearDoorDown,
                RearDoorUp = plcStatus.RearDoorUp,
                RawData = plcStatus.RawData,
            };

            // Only Mitsubishi types decode these two flags, and for other types they stay false. A
            // '1' at index 3 of RawData gives BarcodeMode true, and a '1' at index 11 gives
            // WeighMode true. Any other character means false. RawData must be non-null and at
            // least 12 characters long here, or indexing throws.
            if (this.plcType == PlcType.Mitsubishi || this.plcType == PlcType.Mitsubishi_FX5U)
            {
                status.BarcodeMode = plcStatus.RawData[3] == '1';
                status.WeighMode = plcStatus.RawData[11] == '1';
            }

            return status;
        }

        public bool ScanBarcodeSuccess()
        {
            var result = TunnelPlcSDK.tunnelPlc_scanBarcodeSuccess(this.hPlc);
            return CheckResult(result);
        }

        /// <summary>
        /// This method is not part of IPlc, so it is reachable only through a TunnelPlc reference.
        /// </summary>
        public bool ScanBarcodeFailed()
        {
            var result = TunnelPlcSDK.tunnelPlc_scanBarcodeFailed(this.hPlc);
            return CheckResult(result);
        }

        public bool WeighingCompleted()
        {
            var result = TunnelPlcSDK.tunnelPlc_weighingCompleted(this.hPlc);
            return CheckResult(result);
        }

        public bool ReadTagsSuccess()
        {
            var result = TunnelPlcSDK.tunnelPlc_readTagsSuccess(this.hPlc);
            return CheckResult(result);
        }

        public bool ReadTagsFailed()
        {
            var result = TunnelPlcSDK.tunnelPlc_readTagsFailed(this.hPlc);
            return CheckResult(result);
        }

        /// <summary>
        /// A failure leaves the SDK code in lastError, as for every other command.
        /// </summary>
        public bool Initialize()
        {
            var result = TunnelPlcSDK.tunnelPlc_initialize(this.hPlc);
            if (!CheckResult(result))
            {
                return false;
            }

            return true;
        }

        public bool OpenDoor()
        {
            var result = TunnelPlcSDK.tunnelPlc_openDoor(this.hPlc);
            return CheckResult(result);
        }

        public bool CloseDoor()
        {
            var result = TunnelPlcSDK.tunnelPlc_closeDoor(this.hPlc);
            return CheckResult(result);
        }

        public bool SetTrafficMode(bool isEnabled)
        {
            var result = TunnelPlcSDK.tunnelPlc_setTrafficMode(this.hPlc, isEnabled);
            return CheckResult(result);
        }

        public bool SetTestMode(bool isEnabled)
        {
            var result = TunnelPlcSDK.tunnelPlc_setTestMode(this.hPlc, isEnabled);
            return CheckResult(result);
        }

        public bool SetBarcodeMode(bool isEnabled)
        {
            var result = TunnelPlcSDK.tunnelPlc_setBarcodeMode(this.hPlc, isEnabled);
            return CheckResult(result);
        }

        public bool SetWeighMode(bool isEnabled)
        {
            var result = TunnelPlcSDK.tunnelPlc_setWeighMode(this.hPlc, isEnabled);
            return CheckResult(result);
        }

        public bool SetNonClosedMode(bool isEnabled)
        {
            var result = TunnelPlcSDK.tunnelPlc_setNonClosedMode(this.hPlc, isEnabled);
            return CheckResult(result);
        }

        public bool A_Forward()
        {
            var result = TunnelPlcSDK.tunnelPlc_a_forward(this.hPlc);
            return CheckResult(result);
        }

        public bool A_Stop()
        {
            var result = TunnelPlcSDK.tunnelPlc_a_stop(this.hPlc);
            return CheckResult(result);
        }

        public bool A_BackOff()
        {
            var result = TunnelPlcSDK.tunnelPlc_a_backOff(this.hPlc);
            return CheckResult(result);
        }

        public bool B_Forward()
        {
            var result = TunnelPlcSDK.tunnelPlc_b_forward(this.hPlc);
            return CheckResult(result);
        }

        public bool B_Stop()
        {
            var result = TunnelPlcSDK.tunnelPlc_b_stop(this.hPlc);
            return CheckResult(result);
        }

        public bool B_BackOff()
        {
            var result = TunnelPlcSDK.tunnelPlc_b_backOff(this.hPlc);
            return CheckResult(result);
        }

        public bool B_Rollback()
        {
            var result = TunnelPlcSDK.tunnelPlc_b_rollback(this.hPlc);
            return CheckResult(result);
        }

        public bool C_Forward()
        {
            var result = TunnelPlcSDK.tunnelPlc_c_forward(this.hPlc);
            return CheckResult(result);
        }

        public bool C_Stop()
        {
            var result = TunnelPlcSDK.tunnelPlc_c_stop(this.hPlc);
            return CheckResult(result);
        }

        public bool C_BackOff()
        {
            var result = TunnelPlcSDK.tunnelPlc_c_backOff(this.hPlc);
            return CheckResult(result);
        }

        public bool Send(string hexString)
        {
            // A null or empty command returns false before the SDK is called, and lastError keeps
            // its previous value.
            if (string.IsNullOrEmpty(hexString))
            {
                return false;
            }

            var result = TunnelPlcSDK.tunnelPlc_sendCommand(this.hPlc, hexString);
            return CheckResult(result);
        }

        /// <summary>
        /// SoftwarePlc gives M3 and M11 a meaning, matching the RawData positions 3 and 11 that
        /// GetStatus decodes. Here any number goes straight to the SDK.
        /// </summary>
        public bool SetM(int mNo, bool isOn)
        {
            var result = TunnelPlcSDK.tunnelPlc_setM(this.hPlc, mNo, isOn);
            return CheckResult(result);
        }

        public bool SetD(int dNo, int data)
        {
            var result = TunnelPlcSDK.tunnelPlc_setData(this.hPlc, dNo, data);
            return CheckResult(result);
        }

        public bool GetD(int dNo, ref int data)
        {
            // The SDK writes the register value into data through ref. Use it only when this
            // returns true.
            var result = TunnelPlcSDK.tunnelPlc_getData(this.hPlc, dNo, ref data);
            return CheckResult(result);
        }

        public object GetLastError()
        {
            return this.lastError;
        }

        /// <summary>
        /// Every SDK call uses this check. RTN_OK clears lastError and returns true. Any other code
        /// is stored boxed in lastError and returns false, so GetLastError reflects only the
        /// outcome of the most recent SDK call.
        /// </summary>
        private bool CheckResult(TunnelPlcSDK.RTN_RES res)
        {
            if (res == TunnelPlcSDK.RTN_RES.RTN_OK)
            {
                this.lastError = null;
                return true;
            }

            this.lastError = res;
            return false;
        }
    }
}
