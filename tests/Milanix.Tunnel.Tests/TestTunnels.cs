namespace Milanix.Tunnel.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using Milanix.Device;
    using Milanix.Reader;
    using Milanix.Reader.Simulator;
    using Milanix.Tunnel.Plc;
    using Milanix.Tunnel.Reader;
    using Xunit;

    /// <summary>
    /// Builds tunnels on the reader stand-in and records what they raise.
    /// </summary>
    internal static class TestTunnels
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        public static ConnectionConfig Socket() => new ConnectionConfig { ConnectionMode = ConnectionMode.Socket, NetworkAddress = "127.0.0.1", NetworkPort = 5000 };

        public static SimulativeReaderConfig Field(params string[] epcs) => new SimulativeReaderConfig { Tags = epcs.Select(e => new Tag { EPC = e }).ToList() };

        public static TunnelConfig Config(PlcType plcType, params string[] epcs) => new TunnelConfig
        {
            PlcType = plcType,
            PlcConnectionConfig = Socket(),
            ReaderType = ReaderType.ROV_Simulator,
            ReaderConnectionConfig = Socket(),
            ReaderConfig = Field(epcs),
        };

        /// <summary>
        /// Creates the tunnel through the factory, opens and initializes it.
        /// </summary>
        public static T Open<T>(TunnelType type, TunnelConfig config) where T : ITunnel
        {
            var tunnel = (T)TunnelFactory.CreateTunnel(type, config);
            Assert.True(tunnel.Open());
            Assert.True(tunnel.Initialize());
            return tunnel;
        }

        public static T Next<T>(this BlockingCollection<T> items)
        {
            Assert.True(items.TryTake(out var item, Timeout), "nothing came in time");
            return item;
        }
    }

    /// <summary>
    /// Collects a tunnel's events, and the reader's inventory rounds, as they are raised.
    /// </summary>
    internal sealed class TunnelEvents
    {
        public BlockingCollection<Tag> Tags { get; } = new BlockingCollection<Tag>();
        public BlockingCollection<TunnelReaderStateChangedEventArgs> ReaderStates { get; } = new BlockingCollection<TunnelReaderStateChangedEventArgs>();
        public BlockingCollection<PlcStatus> PlcStates { get; } = new BlockingCollection<PlcStatus>();
        public BlockingCollection<TunnelErrorReceivedEventArgs> Errors { get; } = new BlockingCollection<TunnelErrorReceivedEventArgs>();
        public BlockingCollection<List<Tag>> Rounds { get; } = new BlockingCollection<List<Tag>>();

        public TunnelEvents(ITunnel tunnel)
        {
            tunnel.TagsReported += (t, e) => e.Tags.ForEach(Tags.Add);
            tunnel.ReaderStateChanged += (t, e) => ReaderStates.Add(e);
            tunnel.PlcStateChanged += (t, e) => PlcStates.Add(e.PlcStatus);
            tunnel.ErrorReceived += (t, e) => Errors.Add(e);
            // Added after the tunnel's own handler, so a round seen here has been seen by the tunnel.
            tunnel.Reader.TagsReported += (r, tags) => Rounds.Add(tags);
        }

        /// <summary>
        /// Waits until the reader has reported the given number of rounds.
        /// </summary>
        public void WaitRounds(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Rounds.Next();
            }
        }

        /// <summary>
        /// Waits for the next PLC status that satisfies the condition.
        /// </summary>
        public PlcStatus WaitPlc(Func<PlcStatus, bool> condition)
        {
            PlcStatus status;
            while (!condition(status = PlcStates.Next()))
            {
            }
            return status;
        }
    }
}
