/*
 * Label preferences: the slide label and group label collections, both exposed get-only.
 */
namespace ProPresenter.UI.ViewModels.Preferences
{
    public interface ILabelPreferenceVM
    {
        ProPresenter.DO.Label.SlideLabelCollection SlideLabels { get; }

        ProPresenter.DO.Label.GroupLabelCollection GroupLabels { get; }
    }
}
