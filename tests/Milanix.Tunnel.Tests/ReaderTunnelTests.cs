/*
 * xUnit tests for tunnel types that run on the software PLC with the simulated reader. They cover
 * a parcel cycle in which the tunnel starts and stops the reader itself, de-duplication by TID,
 * GPI and GPO signalling on R303, manual reader control, and reader config changes. They also
 * check how Open, Stop and the polling loop behave when a config is refused, a handler is slow, a
 * reader stop fails or a handler throws. TunnelEvents collects the tunnel's events, and tests take
 * them in order with Next or wait on them.
 */
namespace Milanix.Tunnel.Tests
{
    using System;
    using System.Linq;
    using System.Threading;
    using Milanix.Device;
    using Milanix.Reader;
    using Milanix.Reader.Simulator;
    using Milanix.Tunnel.Adapter;
    using Milanix.Tunnel.Plc;
    using Milanix.Tunnel.Reader;
    using Xunit;

    /// <summary>
    /// Tunnels that run on the software PLC and the reader stand-in.
    /// </summary>
    public class ReaderTunnelTests
    {
        [Theory]
        [InlineData(TunnelType.ReaderOnly)]
        [InlineData(TunnelType.R303)]
        [InlineData(TunnelType.R1004_GPI)]
        public void ParcelIsReadOnceAndLetOut(TunnelType type)
        {
            var config = TestTunnels.Config(PlcType.Mitsubishi, "E1", "E2");
            var tunnel = (ITunnel)TunnelFactory.CreateTunnel(type, config);
            // The factory switches config.PlcType to Sotfware for these types even though
            // Mitsubishi was asked for, and it changes the passed object in place.
            Assert.Equal(PlcType.Sotfware, config.PlcType);
            var events = new TunnelEvents(tunnel);
            Assert.True(tunnel.Open());
            Assert.True(tunnel.Initialize());
            Assert.True(tunnel.Start());

            // On the software PLC, closing the door is enough to make the tunnel start the reader.
            Assert.True(tunnel.CloseDoor());
            var running = events.ReaderStates.Next();
            Assert.Equal((int)ReaderRunningState.Running, running.RunningState);
            // Three rounds each carry E1 and E2, yet exactly one of each must have arrived, all
            // with the scan id of the start event.
            events.WaitRounds(3);
            var tags = events.Tags.ToArray();
            Assert.Equal(new[] { "E1", "E2" }, tags.Select(t => t.EPC).OrderBy(e => e));
            Assert.All(tags, t => Assert.Equal(running.ScanId, t.ScanId));

            Assert.True(tunnel.ReadTagsSuccess());
            var stopped = events.ReaderStates.Next();
            Assert.Equal((int)ReaderRunningState.NotRun, stopped.RunningState);
            // The stop event carries the same scan id as the start, which ties the stop to that
            // scan.
            Assert.Equal(running.ScanId, stopped.ScanId);
            Assert.False(tunnel.Reader.IsStarted);
            Assert.True(tunnel.GetPlcStatus().OpenDoor);

            tunnel.Close();
            // Close must end the tunnel loop and disconnect both the reader and the PLC.
            Assert.False(tunnel.IsStarted);
            Assert.False(tunnel.Reader.IsConnected);
            Assert.False(tunnel.Plc.IsConnected);
        }

        [Fact]
        public void TidFieldDeduplicatesByTidThenEpc()
        {
            var config = TestTunnels.Config(PlcType.Sotfware);
            // Tags are keyed by TID, so E1 and E2 share the key T1 and only E1, reported first,
            // comes through. E3 has no TID and is kept by its EPC, which leaves {E1, E3}.
            config.TagIdFieldName = "TID";
            config.ReaderConfig = new SimulativeReaderConfig
            {
                Tags = { new Tag { EPC = "E1", TID = "T1" }, new Tag { EPC = "E2", TID = "T1" }, new Tag { EPC = "E3" } },
            };
            var tunnel = TestTunnels.Open<ITunnel>(TunnelType.ReaderOnly, config);
            var events = new TunnelEvents(tunnel);

            Assert.True(tunnel.StartReader());
            events.WaitRounds(2);
            Assert.True(tunnel.StopReader());
            Assert.Equal(new[] { "E1", "E3" }, events.Tags.Select(t => t.EPC).OrderBy(e => e));
            tunnel.Close();
        }

        [Fact]
        public void R303SignalsThroughGpiAndGpo()
        {
            var tunnel = TestTunnels.Open<R303Adapter>(TunnelType.R303, TestTunnels.Config(PlcType.Sotfware));
            var reader = (SimulativeReader)tunnel.Reader;
            tunnel.GPITriggerPort = 3;
            tunnel.GPODuration = 1000;
            // GPO 1 and 2 are switched on by hand so the checks that follow prove that Initialize
            // switches them off.
            reader.SetGPO(1, true);
            reader.SetGPO(2, true);
            Assert.True(tunnel.Initialize());
            Assert.False(reader.GPOStates[1]);
            Assert.False(reader.GPOStates[2]);

            Assert.True(tunnel.Start());
            // Start must arm the trigger on the configured GPI port 3.
            Assert.True(reader.GPITriggers[3]);

            // Success pulses GPO 1 and failure pulses GPO 2. Each port turns on at once and must
            // turn off again within the test timeout.
            foreach (var (port, report) in new (int, Func<bool>)[] { (1, tunnel.ReadTagsSuccess), (2, tunnel.ReadTagsFailed) })
            {
                Assert.True(report());
                Assert.True(reader.GPOStates[port]);
                Assert.True(SpinWait.SpinUntil(() => !reader.GPOStates[port], TestTunnels.Timeout));
            }

            Assert.True(tunnel.Stop());
            // Stop must disarm the GPI trigger.
            Assert.False(reader.GPITriggers[3]);
            tunnel.Close();
        }

        [Fact]
        public void ManualControlLeavesTheReaderToTheCaller()
        {
            var tunnel = TestTunnels.Open<ITunnel>(TunnelType.ReaderOnly, TestTunnels.Config(PlcType.Sotfware, "E1"));
            tunnel.AutoControlReader = false;
            var events = new TunnelEvents(tunnel);
            Assert.True(tunnel.Start());

            Assert.True(tunnel.CloseDoor());
            events.WaitPlc(s => s.Shield);
            // A later change shows the loop has handled the shield of the poll before it.
            Assert.True(tunnel.SetM(3, true));
            events.WaitPlc(s => s.BarcodeMode);
            // With AutoControlReader off, the shield seen above must not start the reader.
            Assert.False(tunnel.Reader.IsStarted);

            Assert.True(tunnel.StartReader());
            Assert.Equal("E1", events.Tags.Next().EPC);
            // E1 comes a second time within the same scan only because PurgeTags was called.
            tunnel.PurgeTags();
            Assert.Equal("E1", events.Tags.Next().EPC);
            Assert.True(tunnel.StopReader());
            Assert.False(tunnel.Reader.IsStarted);
            tunnel.Close();
        }

        [Fact]
        public void SetReaderChangesTheField()
        {
            var tunnel = TestTunnels.Open<ITunnel>(TunnelType.ReaderOnly, TestTunnels.Config(PlcType.Sotfware, "E1"));
            var events = new TunnelEvents(tunnel);

            // The truncated JSON must be refused.
            Assert.False(tunnel.SetReader("{\"Tags\":["));
            // Valid JSON replaces the reader's field, so J1 and its TID replace E1.
            Assert.True(tunnel.SetReader("{\"Tags\":[{\"EPC\":\"J1\",\"TID\":\"T1\"}]}"));
            Assert.True(tunnel.StartReader());
            var tag = events.Tags.Next();
            Assert.Equal(("J1", "T1"), (tag.EPC, tag.TID));
            tunnel.Close();
        }

        /// <summary>
        /// SimulativeReader.SetConfig rejects any config that is not a SimulativeReaderConfig, so
        /// this type forces a refusal.
        /// </summary>
        private class OtherConfig : IReaderConfig
        {
        }

        [Fact]
        public void RefusedReaderConfigFailsOpenAndClosesAll()
        {
            var config = TestTunnels.Config(PlcType.Sotfware);
            config.ReaderConfig = new OtherConfig();
            var tunnel = TunnelFactory.CreateTunnel(TunnelType.ReaderOnly, config);

            // The refused config must fail Open and leave both the PLC and the reader closed.
            Assert.False(tunnel.Open());
            Assert.False(tunnel.Plc.IsConnected);
            Assert.False(tunnel.Reader.IsConnected);
        }

        private class ExtensionDevice : IDevice
        {
            public bool IsConnected { get; private set; }

            public bool Open() => IsConnected = true;

            public void Close() => IsConnected = false;
        }

        [Fact]
        public void ExtensionDevicesOpenAndCloseWithTheTunnel()
        {
            var tunnel = TunnelFactory.CreateTunnel(TunnelType.ReaderOnly, TestTunnels.Config(PlcType.Sotfware));
            var device = new ExtensionDevice();
            // Devices maps a name to a list of devices, and the tunnel must open and close every
            // device in it along with itself.
            tunnel.Devices["Scale"] = new() { device };

            Assert.True(tunnel.Open());
            Assert.True(device.IsConnected);
            tunnel.Close();
            Assert.False(device.IsConnected);
        }

        [Fact]
        public void StopWaitsForAPollInProgress()
        {
            var tunnel = TestTunnels.Open<ITunnel>(TunnelType.ReaderOnly, TestTunnels.Config(PlcType.Sotfware, "E1"));
            // Closing the door before Start makes the first poll see the shield on.
            Assert.True(tunnel.CloseDoor());
            var polling = new ManualResetEventSlim();
            var polled = new ManualResetEventSlim();
            tunnel.PlcStateChanged += (t, e) =>
            {
                polling.Set();
                // Keeps the first poll, which sees the shield, going while Stop is called.
                Thread.Sleep(500);
                polled.Set();
            };
            Assert.True(tunnel.Start());
            Assert.True(polling.Wait(TestTunnels.Timeout));

            // Stop must not return until the running poll's handler has finished, so polled is
            // already set.
            Assert.True(tunnel.Stop());
            Assert.True(polled.IsSet);
            Assert.False(tunnel.Reader.IsStarted);
            tunnel.Close();
        }

        /// <summary>
        /// A reader that starts but fails every stop.
        /// </summary>
        private class StuckReader : IReader
        {
            public StuckReader(ConnectionConfig connectionConfig)
            {
            }

            public bool IsConnected { get; private set; }

            public bool IsStarted { get; private set; }

            /// <summary>
            /// The empty accessors drop every handler, so this reader never raises events.
            /// </summary>
            public event ReaderTagsReportedEventHandler TagsReported { add { } remove { } }
            public event ReaderEventHandler ReaderStarted { add { } remove { } }
            public event ReaderEventHandler ReaderStopped { add { } remove { } }

            public bool Open() => IsConnected = true;

            public void Close() => IsConnected = false;

            public bool Start() => IsStarted = true;

            public bool Stop() => false;

            public bool SetConfig(IReaderConfig readerConfig) => true;

            public bool SetConfig(string jsonConfig) => true;

            public bool SetGPITrigger(bool enabled, int port) => true;

            public bool SetGPO(int port, bool on) => true;
        }

        [Fact]
        public void FailedReaderStopStillEndsTheLoop()
        {
            // The registered name lets DeviceFactory find the type without looking for a DLL.
            DeviceRegister.RegisterDevice("StuckReader", typeof(StuckReader));
            var config = TestTunnels.Config(PlcType.Sotfware);
            config.ReaderType = ReaderType.Other;
            // ReaderType.Other reads the name from Args[0] and the class from Args[1]. Because the
            // name is already registered, the lookup by name succeeds first.
            config.ReaderConnectionConfig.Args = new object[] { "StuckReader", typeof(StuckReader).FullName };
            var tunnel = TestTunnels.Open<ITunnel>(TunnelType.ReaderOnly, config);
            Assert.True(tunnel.Start());
            Assert.True(tunnel.StartReader());

            // Stop reports the failed reader stop, yet the loop must still end, and a new Start
            // must work.
            Assert.False(tunnel.Stop());
            Assert.False(tunnel.IsStarted);
            // TunnelEvents subscribes only after the failed stop, so Next sees the restarted
            // loop's first state.
            var events = new TunnelEvents(tunnel);
            Assert.True(tunnel.Start());
            Assert.True(events.PlcStates.Next().AutoMode);
            tunnel.Close();
        }

        [Fact]
        public void FailureInTheLoopIsReportedAndTheLoopGoesOn()
        {
            var tunnel = TestTunnels.Open<ITunnel>(TunnelType.ReaderOnly, TestTunnels.Config(PlcType.Sotfware));
            var events = new TunnelEvents(tunnel);
            // This handler throws on every state change, after TunnelEvents has already received
            // the state.
            tunnel.PlcStateChanged += (t, e) => throw new InvalidOperationException("handler failed");
            Assert.True(tunnel.Start());

            Assert.Equal("handler failed", events.Errors.Next().ErrorMessage);
            Assert.True(tunnel.CloseDoor());
            events.WaitPlc(s => s.Shield);
            // The loop must have survived the first exception, since a later poll raises the same
            // error again.
            Assert.Equal("handler failed", events.Errors.Next().ErrorMessage);
            tunnel.Close();
        }
    }
}
