// Stand-in for the Android debug bridge program (adb). The companion runs "adb start-server" and
// "adb forward tcp:<port> tcp:<port>" before it connects over USB. Here the stand-in tablet
// (stubs/Tablet) already listens on the USB port on 127.0.0.1, so a forward has nothing to set up:
// it is checked and accepted. Usage: MOBILESHEETS_ADB=<path of the built adb program>.
namespace Adb;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: adb start-server | forward tcp:<local> tcp:<remote>");
            return 1;
        }
        switch (args[0])
        {
            case "start-server":
                Console.WriteLine("* daemon started successfully");
                return 0;
            case "forward":
                if (args.Length == 3 && IsTcpPort(args[1]) && IsTcpPort(args[2]))
                {
                    Console.WriteLine(args[1].Substring(4));
                    return 0;
                }
                Console.Error.WriteLine("error: bad forward specification");
                return 1;
            default:
                Console.Error.WriteLine("unknown command " + args[0]);
                return 1;
        }
    }

    private static bool IsTcpPort(string spec)
    {
        return spec.StartsWith("tcp:") && int.TryParse(spec.AsSpan(4), out int port) && port > 0 && port < 65536;
    }
}
