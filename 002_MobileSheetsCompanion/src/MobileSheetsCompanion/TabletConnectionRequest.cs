/*
 * Holds one tablet's connection request; only LastRequest can change afterward, raising
 * PropertyChanged so bound views refresh.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace MobileSheetsCompanion
{
    /// <summary>A tablet that asked to connect, as a row of TabletConnection's list.</summary>
    public class TabletConnectionRequest : INotifyPropertyChanged
    {
        private DateTime lastRequest;

        public string Name { get; }
        public IPEndPoint IP { get; }
        public bool IsPaid { get; }
        public DateTime LastRequest
        {
            get => lastRequest;
            set
            {
                lastRequest = value;
                // Raised on every set, even an unchanged value; the constructor's set has no
                // subscribers yet.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LastRequest)));
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public TabletConnectionRequest(string name, IPEndPoint ip, int isPaid, DateTime lastRequest)
        {
            Name = name;
            IP = ip;
            // Only exactly 1 means paid; 0, 2 or -1 give false.
            IsPaid = isPaid == 1;
            LastRequest = lastRequest;
        }

        /// <summary>
        /// Text displays of the object show the tablet's name.
        /// </summary>
        public override string ToString() => Name;
    }
}
