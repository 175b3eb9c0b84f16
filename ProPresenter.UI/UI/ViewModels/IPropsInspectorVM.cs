/*
 * Adds a settable PropSlide, a SlideCue, to IPropsInspectorVM.
 */
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPropsInspectorVM
    {
        SlideCue PropSlide { get; set; }
    }
}
