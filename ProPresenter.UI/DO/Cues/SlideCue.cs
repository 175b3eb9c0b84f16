using System.Text.Json.Serialization;
using ProPresenter.DO.Presentation;
using System;
using System.Text.Json;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues
{
    /// <summary>A cue that shows a slide.</summary>
    public partial class SlideCue : ProPresenterCue
    {
        private SlideAction _slideAction;

        public SlideAction SlideAction
        {
            get => _slideAction ??= new SlideAction { Cue = this };
            set => (_slideAction = value).Cue = this;
        }

        /// <summary>A deep copy with IDs of its own, not yet in a document.</summary>
        public new SlideCue Clone()
        {
            var clone = JsonSerializer.Deserialize<SlideCue>(JsonSerializer.Serialize(this));
            clone.ID = Guid.NewGuid();
            clone.SlideAction.Slide.ID = Guid.NewGuid();
            return clone;
        }

        /// <summary>The presentation the cue is in.</summary>
        [JsonIgnore]
        public PresentationBase ParentPresentation { get; set; }

        /// <summary>An action that puts this slide live.</summary>
        public ActionBase ToAction() => new SlideAction { Name = Name, Slide = SlideAction.Slide };
    }
}
