using System;
using System.Collections.ObjectModel;
using ProPresenter.DO.Output;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>The audience screens; tells when one of them was changed in place.</summary>
    public class AudienceScreenArrangementCollection : ObservableCollection<ScreenArrangement>
    {
        public event Action<ScreenArrangement> CollectionModified;

        /// <summary>Replaces the screen with its changed version and says so.</summary>
        public void ModifyScreenArrangement(int index, ScreenArrangement screen)
        {
            this[index] = screen;
            CollectionModified?.Invoke(screen);
        }
    }
}
