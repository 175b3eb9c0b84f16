/*
 * Exposes a disk capture's save location and interlacing, with commands to pick another location
 * or a custom resolution.
 */
using System.Windows.Input;
using Pro.DO.Storage;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The settings of a capture to disk.</summary>
    public interface IDiskCaptureVM
    {
        RelativePath SaveToLocation { get; set; }

        bool IsInterlaced { get; set; }

        ICommand SaveToOtherLocationCommand { get; }

        ICommand SelectCustomResolutionCommand { get; }
    }
}
