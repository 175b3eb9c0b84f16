using System;
using System.Collections.ObjectModel;

namespace ProPresenter.DO.Cues
{
    /// <summary>A group of a presentation's cues.</summary>
    public class CueGroup : Pro.Common.Components.NotifyPropertyChangedBase
    {
        private string _name = string.Empty;

        public CueGroup()
        {
        }

        /// <summary>A group of the presentation named by the label.</summary>
        public CueGroup(Presentation.PresentationBase presentation, Label.GroupLabel label)
        {
            Presentation = presentation;
            _name = label?.Text ?? string.Empty;
        }

        public Guid ID { get; set; } = Guid.NewGuid();

        /// <summary>Raises Label too.</summary>
        public string Name
        {
            get => _name;
            set => SetValue(nameof(Name), ref _name, value ?? string.Empty, null, true, nameof(Label));
        }

        /// <summary>The presentation the group was made for, when made by the editor.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public Presentation.PresentationBase Presentation { get; }

        public ObservableCollection<SlideCue> Cues { get; set; } = new ObservableCollection<SlideCue>();

        /// <summary>The group's label, by its name.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public Label.GroupLabel Label => new Label.GroupLabel(Name);
    }
}
