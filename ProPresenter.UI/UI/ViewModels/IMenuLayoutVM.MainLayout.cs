using ProPresenter.DO;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMenuLayoutVM
    {
        /// <summary>The editor's mode, as the main layout hands it on.</summary>
        EditMode EditMode { get; set; }

        /// <summary>The pane in front, as the main layout hands it on.</summary>
        InlineType ActiveInlineType { get; set; }
    }
}
