using System.Windows.Input;
using Pro.DO.Storage;

namespace Pro.UI.ViewModels
{
    /// <summary>The settings of a stream to an RTMP server.</summary>
    public interface IRtmpCaptureVM
    {
        string Address { get; set; }

        string Key { get; set; }

        bool SaveLocalCopy { get; set; }

        RelativePath SaveToLocation { get; set; }

        ICommand SaveToOtherLocationCommand { get; }
    }
}
