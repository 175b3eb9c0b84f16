using Pro.Common.Utility;
using Pro.UI.Components;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The stage-layout editor's inspector: the layout edited and its background colour.</summary>
    public partial interface IStageLayoutInspectorVM
    {
        SlideCue SlideCue { get; set; }

        ICommand<ColorPair> ColorChangeFinishedCommand { get; }
    }
}
