/*
 * xUnit tests for tunnels opened on real PLC types rather than the software PLC. They cover the
 * SC201 parcel cycle driven by the shield relay, the point count of a Siemens status, mode and
 * conveyor coils, door and result commands, raw hex commands and data registers, and failures on a
 * PLC with no address or after Close. Each test opens a tunnel through TestTunnels, drives it
 * through ITunnel or a concrete tunnel class, and reads the outcome back from GetPlcStatus.
 */
namespace Milanix.Tunnel.Tests
{
    using System;
    using System.Linq;
    using Milanix.Device;
    using Milanix.Reader;
    using Milanix.Tunnel.Plc;
    using Xunit;

    /// <summary>
    /// Tunnels whose PLC goes through the controller library, here its stand-in.
    /// </summary>
    public class PlcTunnelTests
    {
        /// <summary>
        /// Opens a tunnel of the given type on a Mitsubishi PLC, with E1 passed as the reader's
        /// tag.
        /// </summary>
        private static T OpenMitsubishi<T>(TunnelType type) where T : ITunnel
        {
            return TestTunnels.Open<T>(type, TestTunnels.Config(PlcType.Mitsubishi, "E1"));
        }

        /// <summary>
        /// Reads one relay from a fresh status. The result is nullable because a ReaderOnly tunnel
        /// answers null.
        /// </summary>
        private static bool? Relay(ITunnel tunnel, int mNo) => tunnel.GetRelayState(tunnel.GetPlcStatus(), mNo);

        [Fact]
        public void ParcelBreakingTheCurtainIsRead()
        {
            var tunnel = OpenMitsubishi<Tunnel201>(TunnelType.SC201);
            tunnel.ShieldAntiShake = 200;
            var events = new TunnelEvents(tunnel);
            Assert.True(tunnel.Start());
            // The first PLC state after Start must show auto mode on, door open and shield off.
            var first = events.PlcStates.Next();
            Assert.True(first.AutoMode && first.OpenDoor && !first.Shield);

            // Setting the shield coil M2 by hand acts as a parcel entering. The tunnel must start
            // the reader, and the first tag must carry the scan id of that start event.
            Assert.True(tunnel.SetM(2, true));
            var running = events.ReaderStates.Next();
            Assert.Equal((int)ReaderRunningState.Running, running.RunningState);
            var tag = events.Tags.Next();
            Assert.Equal(("E1", running.ScanId), (tag.EPC, tag.ScanId));

            // Reporting success must stop the reader and reopen the door with the shield cleared.
            Assert.True(tunnel.ReadTagsSuccess());
            Assert.False(tunnel.Reader.IsStarted);
            var status = tunnel.GetPlcStatus();
            Assert.True(status.OpenDoor && !status.Shield);
            tunnel.Close();
            Assert.False(tunnel.Plc.IsConnected);
        }

        [Fact]
        public void SiemensOverSerialReadsSixteenPoints()
        {
            var config = TestTunnels.Config(PlcType.Siemens);
            config.PlcConnectionConfig = new ConnectionConfig { ConnectionMode = ConnectionMode.Serial_Port, SerialPortName = "ttyS0", BaudRate = 9600 };
            var tunnel = TestTunnels.Open<ITunnel>(TunnelType.SC201, config);

            // A Siemens status has 16 points, so relays 0 to 15 are valid. Setting M16 fails, and
            // reading relay 16 throws ArgumentOutOfRangeException rather than returning null.
            Assert.Equal(16, tunnel.GetPlcStatus().RawData.Length);
            Assert.True(tunnel.SetM(15, true));
            Assert.True(Relay(tunnel, 15));
            Assert.False(tunnel.SetM(16, true));
            Assert.Throws<ArgumentOutOfRangeException>(() => Relay(tunnel, 16));
            // A raw string shorter than the 16 points does not read as true, even though every
            // character is '1'.
            Assert.False(tunnel.GetRelayState(new PlcStatus { RawData = "1111" }, 0));
            tunnel.Close();

            var softwareTunnel = TunnelFactory.CreateTunnel(TunnelType.ReaderOnly, TestTunnels.Config(PlcType.Siemens));
            // A ReaderOnly tunnel answers null even for a full 16-point status.
            Assert.Null(softwareTunnel.GetRelayState(new PlcStatus { RawData = new string('1', 16) }, 0));
        }

        [Theory]
        [InlineData(PlcType.Mitsubishi)]
        [InlineData(PlcType.Mitsubishi_FX5U)]
        public void ModesShowInTheStatus(PlcType plcType)
        {
            var tunnel = TestTunnels.Open<Tunnel201>(TunnelType.SC201, TestTunnels.Config(plcType));

            Assert.True(tunnel.SetBarcodeMode(true));
            Assert.True(tunnel.SetWeighMode(true));
            var status = tunnel.GetPlcStatus();
            Assert.True(status.BarcodeMode && status.WeighMode);
            Assert.True(tunnel.SetNonClosedMode(true));
            Assert.True(tunnel.SetTrafficMode(true));
            Assert.True(tunnel.SetTestMode(true));
            // The & operator evaluates all three reads, and on bool? it yields true only when each
            // one is true.
            Assert.True(Relay(tunnel, 6) & Relay(tunnel, 4) & Relay(tunnel, 5));
            Assert.True(tunnel.SetBarcodeMode(false));
            Assert.False(tunnel.GetPlcStatus().BarcodeMode);
            tunnel.Close();

            var tunnel203 = TestTunnels.Open<Tunnel203>(TunnelType.R203, TestTunnels.Config(plcType));
            Assert.True(tunnel203.SetTrafficMode(true));
            Assert.True(Relay(tunnel203, 4));
            tunnel203.Close();
        }

        [Fact]
        public void ConveyorCommandsMoveTheirSection()
        {
            // These are the coils of conveyor sections A, B and C. A command must set its own
            // coil, clear the rest of its section, and leave every other coil as it was. -1 marks
            // a stop, which clears the whole section.
            var sections = new[] { new[] { 7, 8 }, new[] { 9, 10, 12 }, new[] { 13, 14 } };
            var tunnel201 = OpenMitsubishi<Tunnel201>(TunnelType.SC201);
            var tunnel308 = OpenMitsubishi<Tunnel308>(TunnelType.R308);
            var tunnel203 = OpenMitsubishi<Tunnel203>(TunnelType.R203);
            var commands = new (ITunnel Tunnel, Func<bool> Command, int Section, int Coil)[]
            {
                (tunnel201, tunnel201.A_Forward, 0, 7), (tunnel201, tunnel201.A_BackOff, 0, 8), (tunnel201, tunnel201.A_Stop, 0, -1),
                (tunnel201, tunnel201.B_Forward, 1, 9), (tunnel201, tunnel201.B_BackOff, 1, 10), (tunnel201, tunnel201.B_Rollback, 1, 12), (tunnel201, tunnel201.B_Stop, 1, -1),
                (tunnel201, tunnel201.C_Forward, 2, 13), (tunnel201, tunnel201.C_BackOff, 2, 14), (tunnel201, tunnel201.C_Stop, 2, -1),
                (tunnel308, tunnel308.C_BackOff, 2, 14), (tunnel308, tunnel308.A_Forward, 0, 7),
                (tunnel203, tunnel203.B_Forward, 1, 9), (tunnel203, tunnel203.B_BackOff, 1, 10), (tunnel203, tunnel203.B_Rollback, 1, 12), (tunnel203, tunnel203.B_Stop, 1, -1),
            };

            foreach (var (tunnel, command, section, coil) in commands)
            {
                var before = tunnel.GetPlcStatus().RawData;
                Assert.True(command());
                var after = tunnel.GetPlcStatus().RawData;
                // Range(7, 8) covers M7 to M14. M11 lies inside it but belongs to no section, so
                // it must keep its value.
                foreach (var m in Enumerable.Range(7, 8))
                {
                    // For example, B_Rollback (coil 12) expects M9 and M10 '0', M12 '1', and M7,
                    // M8, M11, M13 and M14 unchanged.
                    var expected = sections[section].Contains(m) ? (m == coil ? '1' : '0') : before[m];
                    Assert.True(expected == after[m], $"{command.Method.Name} of {tunnel.TunnelType}: M{m}");
                }
            }
        }

        [Fact]
        public void DoorsAndResultsChangeTheStatus()
        {
            var tunnel = OpenMitsubishi<ITunnel>(TunnelType.SC401);
            // Each pair gives the door state expected after the command, with the shield always
            // the opposite. ScanBarcodeSuccess and WeighingCompleted leave the door closed, while
            // ReadTagsFailed opens it like OpenDoor.
            foreach (var (command, open) in new (Func<bool>, bool)[]
            {
                (tunnel.CloseDoor, false), (tunnel.OpenDoor, true), (tunnel.ScanBarcodeSuccess, false),
                (tunnel.WeighingCompleted, false), (tunnel.ReadTagsFailed, true),
            })
            {
                Assert.True(command());
                var status = tunnel.GetPlcStatus();
                Assert.Equal((open, !open), (status.OpenDoor, status.Shield));
            }
            tunnel.Close();
        }

        [Fact]
        public void RawCommandsAndDataRegisters()
        {
            var tunnel = OpenMitsubishi<ITunnel>(TunnelType.R305);

            // A command passes when it is non-empty, of even length and made of hex digits in
            // either case. "0A1b" passes, while "0AZZ" fails with RTN_ParamError.
            Assert.True(tunnel.SendCommand("0A1b"));
            Assert.False(tunnel.SendCommand("0AZZ"));
            Assert.Equal("RTN_ParamError", tunnel.Plc.GetLastError().ToString());
            Assert.True(tunnel.SendCommand("00"));
            Assert.False(tunnel.SendCommand(""));
            // The empty command fails without recording an error, so the null left by the
            // successful "00" remains.
            Assert.Null(tunnel.Plc.GetLastError());

            int value = 0;
            // Data register 100 must read back the 1234 written to it.
            Assert.True(tunnel.Plc.SetD(100, 1234));
            Assert.True(tunnel.Plc.GetD(100, ref value));
            Assert.Equal(1234, value);
            tunnel.Close();
        }

        [Fact]
        public void OpenWithoutAddressAndCallsAfterCloseFail()
        {
            var config = TestTunnels.Config(PlcType.Mitsubishi);
            // With no address in the connection config, Open fails with RTN_ParamError, and the
            // reader must not be left connected.
            config.PlcConnectionConfig = new ConnectionConfig();
            var unaddressed = TunnelFactory.CreateTunnel(TunnelType.SC201, config);
            Assert.False(unaddressed.Open());
            Assert.Equal("RTN_ParamError", unaddressed.Plc.GetLastError().ToString());
            Assert.False(unaddressed.Reader.IsConnected);

            var tunnel = OpenMitsubishi<ITunnel>(TunnelType.SC201);
            tunnel.Close();
            // After Close, PLC commands fail with RTN_ConnectionClosed and the status is null.
            Assert.False(tunnel.Plc.OpenDoor());
            Assert.Equal("RTN_ConnectionClosed", tunnel.Plc.GetLastError().ToString());
            Assert.Null(tunnel.GetPlcStatus());
        }

        [Fact]
        public void R1004PlcKeepsItsPlcType()
        {
            var tunnel = OpenMitsubishi<ITunnel>(TunnelType.R1004_PLC);
            // Unlike the types in ParcelIsReadOnceAndLetOut, R1004_PLC keeps the Mitsubishi PLC
            // and its 160 points.
            Assert.Equal(PlcType.Mitsubishi, tunnel.TunnelConfig.PlcType);
            Assert.Equal(160, tunnel.GetPlcStatus().RawData.Length);
            tunnel.Close();
        }
    }
}
