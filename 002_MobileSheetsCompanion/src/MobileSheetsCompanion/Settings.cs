/*
 * Holds process-wide, mutable connection settings: Wi-Fi or USB sync mode, a manual tablet
 * endpoint, the broadcast, send and receive ports, and the auto-connect flag.
 */
using System.Net;

namespace MobileSheetsCompanion
{
    public static class Settings
    {
        public enum ConnectionType
        {
            Wifi,
            USB
        }

        public static ConnectionType _syncMode = ConnectionType.Wifi;
        public static IPEndPoint _manualTabletIP = new IPEndPoint(IPAddress.Parse("0.0.0.0"), 16569);

        public static int _broadcastPort = 8888;
        public static int _sendPort = 16569;
        public static int _recvPort = 16568;

        public static bool _autoConnect = false;
    }
}
