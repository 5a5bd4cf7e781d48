/*
 * Command-line demo that builds one tunnel on a Mitsubishi PLC and a simulated reader at fixed
 * loopback ports, loads the EPCs given as arguments into the reader, and starts the tunnel. It
 * then closes the door to take in a parcel and waits for tags. Every event handler prints its
 * event, and the tag handler also signals the main thread, which then reports the read result and
 * closes the tunnel.
 */
namespace Milanix.Tunnel.Examples
{
    using System;
    using System.Linq;
    using System.Text.Json;
    using System.Threading;
    using Milanix.Device;
    using Milanix.Reader;
    using Milanix.Tunnel.Plc;
    using Milanix.Tunnel.Reader;

    /// <summary>
    /// Runs one parcel through a tunnel: dotnet run -- TUNNELTYPE EPC [EPC ...]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric text, so "0" selects
            // the first TunnelType. Exit code 2 marks bad usage, and 1 marks a failed start or no
            // tags.
            if (args.Length < 2 || !Enum.TryParse(args[0], out TunnelType tunnelType))
            {
                Console.WriteLine("Usage: TunnelDemo TUNNELTYPE EPC [EPC ...]");
                return 2;
            }

            var tunnel = TunnelFactory.CreateTunnel(tunnelType, new TunnelConfig
            {
                PlcType = PlcType.Mitsubishi,
                PlcConnectionConfig = new ConnectionConfig { ConnectionMode = ConnectionMode.Socket, NetworkAddress = "127.0.0.1", NetworkPort = 5000 },
                ReaderType = ReaderType.ROV_Simulator,
                ReaderConnectionConfig = new ConnectionConfig { ConnectionMode = ConnectionMode.Socket, NetworkAddress = "127.0.0.1", NetworkPort = 5084 },
            });

            // The tag handler sets this event from the reporting thread so that Main can block
            // until the first round arrives.
            var tagsCame = new ManualResetEventSlim();
            tunnel.TagsReported += (t, e) =>
            {
                foreach (var tag in e.Tags)
                {
                    Console.WriteLine($"TagsReported: EPC={tag.EPC} ScanId={tag.ScanId}");
                }
                tagsCame.Set();
            };
            tunnel.ReaderStateChanged += (t, e) => Console.WriteLine($"ReaderStateChanged: {(ReaderRunningState)e.RunningState} ScanId={e.ScanId}");
            tunnel.PlcStateChanged += (t, e) => Console.WriteLine($"PlcStateChanged: AutoMode={e.PlcStatus.AutoMode} OpenDoor={e.PlcStatus.OpenDoor} Shield={e.PlcStatus.Shield}");

            // Serialized, this gives JSON such as {"Tags":[{"EPC":"E1"}]}, the same property names
            // SimulativeReaderConfig reads.
            var tags = args.Skip(1).Select(epc => new { EPC = epc });
            // The || chain stops at the first step that fails, so later steps never run on a
            // tunnel that is not set up, and Close runs after any failure.
            if (!tunnel.SetReader(JsonSerializer.Serialize(new { Tags = tags })) || !tunnel.Open() || !tunnel.Initialize() || !tunnel.Start())
            {
                Console.WriteLine("The tunnel could not be started.");
                tunnel.Close();
                return 1;
            }

            Console.WriteLine("A parcel comes in: CloseDoor");
            tunnel.CloseDoor();
            // Returns false if no TagsReported event came within ten seconds.
            var came = tagsCame.Wait(TimeSpan.FromSeconds(10));
            if (came)
            {
                Console.WriteLine("ReadTagsSuccess: " + tunnel.ReadTagsSuccess());
            }
            else
            {
                Console.WriteLine("No tags came.");
            }
            tunnel.Close();
            return came ? 0 : 1;
        }
    }
}
