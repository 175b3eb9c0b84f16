using System;
using System.Collections.ObjectModel;

namespace ProPresenter.DO.Cues
{
    /// <summary>A group of a presentation's cues.</summary>
    public class CueGroup
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = string.Empty;

        public ObservableCollection<SlideCue> Cues { get; set; } = new ObservableCollection<SlideCue>();
    }
}
