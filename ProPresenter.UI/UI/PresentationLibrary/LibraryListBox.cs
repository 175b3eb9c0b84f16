using System.Windows.Controls;

namespace ProPresenter.UI.PresentationLibrary
{
    /// <summary>The list of libraries.</summary>
    public class LibraryListBox : ListBox
    {
    }
}
