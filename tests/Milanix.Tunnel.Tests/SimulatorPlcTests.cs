/*
 * Drives a tray-type SC401 tunnel, whose PLC comes from the simulator plug-in, through one door
 * cycle with a single tag, E1, in the reader's field. It then checks barcode mode and that closing
 * the tunnel disconnects the PLC.
 */
namespace Milanix.Tunnel.Tests
{
    using Milanix.Tunnel.Plc;
    using Milanix.Tunnel.Plc.Simulator;
    using Xunit;

    /// <summary>
    /// A tunnel on the PLC simulator plug-in, here its stand-in.
    /// </summary>
    public class SimulatorPlcTests
    {
        [Fact]
        public void TrayTunnelRunsOnTheSimulatorPlugIn()
        {
            var tunnel = TestTunnels.Open<ITunnel>(TunnelType.SC401, TestTunnels.Config(PlcType.Simulator, "E1"));
            Assert.IsType<SimulativePlc>(tunnel.Plc);
            tunnel.ShieldAntiShake = 200;
            // Handlers are attached before Start, so no report raised from then on is missed.
            var events = new TunnelEvents(tunnel);
            Assert.True(tunnel.Start());

            Assert.True(tunnel.CloseDoor());
            // Next waits up to ten seconds for a tag and fails the test if none arrives.
            Assert.Equal("E1", events.Tags.Next().EPC);
            Assert.True(tunnel.ReadTagsSuccess());
            Assert.False(tunnel.Reader.IsStarted);
            Assert.True(tunnel.GetPlcStatus().OpenDoor);

            Assert.True(tunnel.SetBarcodeMode(true));
            Assert.True(tunnel.GetPlcStatus().BarcodeMode);
            tunnel.Close();
            Assert.False(tunnel.Plc.IsConnected);
        }
    }
}
