// Stand-in for the tablet app (see TabletServer). Usage: dotnet run --project stubs/Tablet -- <folder>
// It takes connections on 127.0.0.1 at the Wi-Fi port (16569) and the USB port (Commands.USB_PORT),
// sends discovery datagrams to 127.0.0.1:8888, and reads commands from its input:
// "disconnect" ends the companion's connection from the tablet's side, "quit" stops it.
using MobileSheetsCompanion;

namespace Tablet;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: Tablet <folder>");
            return;
        }
        using TabletServer server = new TabletServer(args[0]);
        server.Start(Settings._sendPort, Commands.USB_PORT);
        _ = server.BroadcastLoop(Settings._broadcastPort, Settings._sendPort);
        Console.WriteLine($"tablet: serving {Path.GetFullPath(args[0])} on 127.0.0.1:{Settings._sendPort} (Wi-Fi) and :{Commands.USB_PORT} (USB)");
        string? line;
        while ((line = Console.ReadLine()) != null && line != "quit")
        {
            if (line == "disconnect")
            {
                server.Disconnect();
            }
        }
        if (line == null)
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
