using System;

namespace ProPresenter.UI.PresentationView.GoToNext
{
    /// <summary>The buttons of the go-to-next timer dialog.</summary>
    [Flags]
    public enum GTNTDialogButtons
    {
        Cancel = 1,
        Add = 2,
        Remove = 4
    }
}
