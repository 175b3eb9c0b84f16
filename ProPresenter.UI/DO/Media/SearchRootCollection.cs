using System.Collections.ObjectModel;

namespace ProPresenter.DO.Media
{
    /// <summary>The folders searched for media that has moved.</summary>
    public class SearchRootCollection : ObservableCollection<string>
    {
    }
}
