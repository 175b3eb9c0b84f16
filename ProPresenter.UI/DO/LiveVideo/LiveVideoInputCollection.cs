using System.Collections.ObjectModel;

namespace ProPresenter.DO.LiveVideo
{
    public class LiveVideoInputCollection : ObservableCollection<LiveVideoInput>
    {
    }
}
