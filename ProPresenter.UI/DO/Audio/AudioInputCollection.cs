using System.Collections.ObjectModel;

namespace ProPresenter.DO.Audio
{
    public class AudioInputCollection : ObservableCollection<AudioInput>
    {
    }
}
