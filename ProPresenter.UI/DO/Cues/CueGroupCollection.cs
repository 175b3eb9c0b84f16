using System;
using System.Collections.ObjectModel;

namespace ProPresenter.DO.Cues
{
    /// <summary>The groups of a presentation; tells when their cues were changed.</summary>
    public class CueGroupCollection : ObservableCollection<CueGroup>
    {
        /// <summary>Raised after a change of the groups' cues: the group changed, or null when the change may span several.</summary>
        public event Action<CueGroup> DataModifed;

        public void OnDataModifed(CueGroup group)
        {
            DataModifed?.Invoke(group);
        }
    }
}
