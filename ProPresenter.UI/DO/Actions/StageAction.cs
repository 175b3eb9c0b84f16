/*
 * Assigns a stage layout to stage screens. TakeData accepts a slide cue as the layout. When the
 * action lists no screens yet, it first adds one assignment for each stage screen in OutputVault,
 * then points every assignment at that layout.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Serialization;
using Pro.DO.Triggering;

namespace ProPresenter.DO.Actions
{
    /// <summary>Sets the layout that stage screens show.</summary>
    public class StageAction : ActionBase
    {
        /// <summary>
        /// Populate lets the JSON reader fill this get-only collection in place, since it has no
        /// setter.
        /// </summary>
        [JsonObjectCreationHandling(JsonObjectCreationHandling.Populate)]
        public ObservableCollection<StageScreenAssignment> ScreenAssignments { get; } = new ObservableCollection<StageScreenAssignment>();

        public override ActionType ActionType => ActionType.StageLayout;

        public override bool IsActionEditable() => true;

        /// <summary>Sets the layout for each screen of the action (each stage screen, when it names none).</summary>
        protected override bool TakeData(object data)
        {
            if (!(data is Cues.SlideCue layout))
            {
                return false;
            }
            // Screens are filled in only the first time. Later calls keep the existing screen list
            // and change only the layout.
            if (ScreenAssignments.Count == 0)
            {
                OutputVault.StageScreenArrangementCollection.ToList().ForEach(s => ScreenAssignments.Add(new StageScreenAssignment { Screen = new DocumentReference { ID = s.ID, Name = s.Name } }));
            }
            // For example, with three stage screens and an empty list, three assignments are added
            // and all three get this layout's ID and name.
            ScreenAssignments.ToList().ForEach(a => a.Layout = new DocumentReference { ID = layout.ID, Name = layout.Name });
            Name = layout.Name;
            return true;
        }
    }
}
