using System.ComponentModel;

namespace ProPresenter.DO.Capture
{
    /// <summary>Where a stream goes: a file, an RTMP server or Resi.</summary>
    public interface IDestination : INotifyPropertyChanged
    {
        DestinationType Type { get; }
    }
}
