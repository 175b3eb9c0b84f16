using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Presentation
{
    /// <summary>The document of the stage layouts: each layout is a slide cue that stage screens show.</summary>
    public class StagePresentation : CustomPresentation
    {
        public StagePresentation()
        {
            UndoStack.Changed += () => ArrangementGroups.OnDataModifed(null);
        }

        /// <summary>The layouts, in the order of their groups.</summary>
        [JsonIgnore]
        public IEnumerable<SlideCue> Layouts => ArrangementGroups.SelectMany(g => g.Cues).ToList();

        protected override string NewCueName => "Layout";
    }
}
