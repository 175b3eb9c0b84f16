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

        /// <summary>The group's label, by its name.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public Label.GroupLabel Label => new Label.GroupLabel(Name);
    }
}
