/*
 * Checks that the tunnel factory maps each tunnel type to its class and kind flags, and that a
 * null config throws. It also checks that a reader can be loaded by assembly and type name given
 * in the connection arguments. Configs come from TestTunnels.Config, with a simulator reader and
 * socket connections to the local host.
 */
namespace Milanix.Tunnel.Tests
{
    using System;
    using Milanix.Reader.Simulator;
    using Milanix.Tunnel.Plc;
    using Milanix.Tunnel.Reader;
    using Xunit;

    /// <summary>
    /// What the factories make of a tunnel type and a reader type.
    /// </summary>
    public class TunnelFactoryTests
    {
        /// <summary>
        /// Each row gives the expected class name and a space-separated list of kinds, and an empty
        /// string, as for R203, means every kind check must be false.
        /// </summary>
        [Theory]
        [InlineData(TunnelType.SC201, "Tunnel201", "three")]
        [InlineData(TunnelType.R202, "Tunnel201", "three")]
        [InlineData(TunnelType.R308, "Tunnel308", "three")]
        [InlineData(TunnelType.SC401, "Tunnel401", "tray")]
        [InlineData(TunnelType.R403, "Tunnel401", "tray")]
        [InlineData(TunnelType.R405, "Tunnel401", "tray")]
        [InlineData(TunnelType.R203, "Tunnel203", "")]
        [InlineData(TunnelType.R120, "Tunnel305", "hdre")]
        [InlineData(TunnelType.R305, "Tunnel305", "hdre")]
        [InlineData(TunnelType.R101, "Tunnel305", "hdre")]
        [InlineData(TunnelType.R306, "Tunnel305", "hdre")]
        [InlineData(TunnelType.R303, "R303Adapter", "readerOnly desktop")]
        [InlineData(TunnelType.ReaderOnly, "ReaderAdapter", "readerOnly desktop")]
        [InlineData(TunnelType.R1004_GPI, "Desktop1004GPI", "readerOnly desktop")]
        [InlineData(TunnelType.R1004_PLC, "Desktop1004PLC", "desktop")]
        public void CreateTunnelMakesTheMappedClass(TunnelType type, string className, string kinds)
        {
            var tunnel = TunnelFactory.CreateTunnel(type, TestTunnels.Config(PlcType.Mitsubishi));

            Assert.Equal(className, tunnel.GetType().Name);
            // Each flag must equal whether its word appears in the kinds string, so "readerOnly
            // desktop" expects IsReaderOnlyDevice and IsDesktopDevice true and the other three
            // false.
            Assert.Equal(kinds.Contains("three"), tunnel.IsThreeSectionTunnel());
            Assert.Equal(kinds.Contains("tray"), tunnel.IsTrayTypeTunnel());
            Assert.Equal(kinds.Contains("hdre"), tunnel.IsHDRE());
            Assert.Equal(kinds.Contains("readerOnly"), tunnel.IsReaderOnlyDevice());
            Assert.Equal(kinds.Contains("desktop"), tunnel.IsDesktopDevice());
            // Start is called without Open or Initialize and must return false.
            Assert.False(tunnel.Start());
        }

        [Fact]
        public void CreateTunnelWithoutConfigThrows()
        {
            Assert.Throws<ArgumentNullException>(() => TunnelFactory.CreateTunnel(TunnelType.ReaderOnly, null));
        }

        [Fact]
        public void ReaderPlugInsAreLoadedByName()
        {
            var config = TestTunnels.Config(PlcType.Sotfware);
            config.ReaderType = ReaderType.Other;
            // With ReaderType.Other, the two arguments name the assembly and the full type name of
            // the reader to load.
            config.ReaderConnectionConfig.Args = new object[] { "Milanix.Reader.Simulator", "Milanix.Reader.Simulator.SimulativeReader" };
            Assert.IsType<SimulativeReader>(TunnelFactory.CreateTunnel(TunnelType.ReaderOnly, config).Reader);
            Assert.IsType<SimulativeReader>(ReaderFactory.Create("SimulatorByName", "Milanix.Reader.Simulator", "Milanix.Reader.Simulator.SimulativeReader", TestTunnels.Socket()));

            // A single argument with no type name must be rejected with ArgumentException.
            config.ReaderConnectionConfig.Args = new object[] { "Milanix.Reader.Simulator" };
            Assert.Throws<ArgumentException>(() => TunnelFactory.CreateTunnel(TunnelType.ReaderOnly, config));

            // With Impinj, creation must throw a plain Exception with this exact message rather
            // than an argument error.
            config.ReaderType = ReaderType.Impinj;
            var e = Assert.Throws<Exception>(() => TunnelFactory.CreateTunnel(TunnelType.ReaderOnly, config));
            Assert.Equal("Failed to create reader instance!", e.Message);
        }
    }
}
