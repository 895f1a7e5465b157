/*
 * Groups a UDP socket with an endpoint and two flags for whether its port is closing or closed;
 * the class only stores these values and enforces no link or order between them.
 */
using System.Net;
using System.Net.Sockets;

namespace MobileSheetsCompanion
{
    public class BroadcastInfo
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Net.Sockets.UdpClient _socket;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _portClosing;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _portClosed;

        public UdpClient Socket { get => _socket; set => _socket = value; }
        /// <summary>
        /// Setters only assign the flag; they never close or touch the socket.
        /// </summary>
        public bool PortClosing { get => _portClosing; set => _portClosing = value; }
        public bool PortClosed { get => _portClosed; set => _portClosed = value; }
        public IPEndPoint EndPoint;
    }
}
