/*
 * An RTMP destination: a server address and a stream key, both stored as empty text in place of
 * null, plus a static check of an address's form.
 */
using System;
using Pro.Common.Components;

namespace ProPresenter.DO.Capture
{
    public class RTMPDestination : NotifyPropertyChangedBase, IDestination
    {
        private string _address = string.Empty;
        private string _key = string.Empty;

        public DestinationType Type => DestinationType.RTMP;

        public string Address
        {
            get => _address;
            set => SetValue(ref _address, value ?? string.Empty, nameof(Address));
        }

        public string Key
        {
            get => _key;
            set => SetValue(ref _key, value ?? string.Empty, nameof(Key));
        }

        /// <summary>Whether the address is an rtmp:// or rtmps:// address with a host.</summary>
        public static bool IsValidAddress(string address)
        {
            // Uri.TryCreate rejects relative or malformed text, and Uri gives the scheme in lower
            // case, so the exact comparison also accepts upper-case input. An address with an
            // empty host fails.
            return Uri.TryCreate(address, UriKind.Absolute, out var uri)
                && (uri.Scheme == "rtmp" || uri.Scheme == "rtmps")
                && !string.IsNullOrEmpty(uri.Host);
        }
    }
}
