using System;
using System.Net;

namespace MobileSheetsCompanion
{
    /// <summary>A tablet that asked to connect, as a row of TabletConnection's list.</summary>
    public class TabletConnectionRequest
    {
        public string Name { get; }
        public IPEndPoint IP { get; }
        public bool IsPaid { get; }
        public DateTime LastRequest { get; set; }

        public TabletConnectionRequest(string name, IPEndPoint ip, int isPaid, DateTime lastRequest)
        {
            Name = name;
            IP = ip;
            IsPaid = isPaid == 1;
            LastRequest = lastRequest;
        }

        public override string ToString() => Name;
    }
}
