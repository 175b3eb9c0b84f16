using System.Collections.ObjectModel;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Masks
{
    /// <summary>The masks a screen look can lay over a screen, each a slide.</summary>
    public class MaskCollection : ObservableCollection<SlideCue>
    {
    }
}
