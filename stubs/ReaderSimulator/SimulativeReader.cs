// Stand-in for an RFID reader device and its vendor plug-in, which are not here: it reports the
// tags of its configured field every inventory round, in memory.
namespace Milanix.Reader.Simulator
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Json;
    using System.Threading;
    using Milanix.Device;

    /// <summary>
    /// The simulated reader's settings: the tags in its field.
    /// </summary>
    public class SimulativeReaderConfig : IReaderConfig
    {
        public List<Tag> Tags { get; set; } = new List<Tag>();
    }

    /// <summary>
    /// A reader that, while started, reports copies of the tags in its field every 100 ms.
    /// </summary>
    public class SimulativeReader : IReader
    {
        private List<Tag> tags = new List<Tag>();
        private CancellationTokenSource reporting;

        public SimulativeReader(ConnectionConfig connectionConfig)
        {
        }

        public bool IsConnected { get; private set; }

        public bool IsStarted { get; private set; }

        /// <summary>
        /// The last state set on each GPO port.
        /// </summary>
        public ConcurrentDictionary<int, bool> GPOStates { get; } = new ConcurrentDictionary<int, bool>();

        /// <summary>
        /// The last trigger state set on each GPI port.
        /// </summary>
        public ConcurrentDictionary<int, bool> GPITriggers { get; } = new ConcurrentDictionary<int, bool>();

        public event ReaderTagsReportedEventHandler TagsReported;
        public event ReaderEventHandler ReaderStarted;
        public event ReaderEventHandler ReaderStopped;

        public bool Open()
        {
            IsConnected = true;
            return true;
        }

        public void Close()
        {
            Stop();
            IsConnected = false;
        }

        public bool Start()
        {
            if (!IsConnected)
            {
                return false;
            }
            if (IsStarted)
            {
                return true;
            }

            IsStarted = true;
            reporting = new CancellationTokenSource();
            ReaderStarted?.Invoke(this);
            var token = reporting.Token;
            new Thread(() => Report(token)) { IsBackground = true }.Start();
            return true;
        }

        private void Report(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                var round = tags.Select(t => new Tag { EPC = t.EPC, TID = t.TID }).ToList();
                TagsReported?.Invoke(this, round);
                token.WaitHandle.WaitOne(100);
            }
        }

        /// <summary>
        /// Cancels the reporting thread without waiting for it, since a TagsReported handler may
        /// call this on that thread.
        /// </summary>
        public bool Stop()
        {
            if (!IsStarted)
            {
                return true;
            }

            reporting.Cancel();
            IsStarted = false;
            ReaderStopped?.Invoke(this);
            return true;
        }

        public bool SetConfig(IReaderConfig readerConfig)
        {
            if (!(readerConfig is SimulativeReaderConfig config) || config.Tags == null)
            {
                return false;
            }

            tags = config.Tags.ToList();
            return true;
        }

        public bool SetConfig(string jsonConfig)
        {
            try
            {
                return SetConfig(JsonSerializer.Deserialize<SimulativeReaderConfig>(jsonConfig));
            }
            catch (JsonException)
            {
                return false;
            }
        }

        public bool SetGPITrigger(bool enabled, int port)
        {
            GPITriggers[port] = enabled;
            return true;
        }

        public bool SetGPO(int port, bool on)
        {
            GPOStates[port] = on;
            return true;
        }
    }
}
