using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using Pro.DO.Triggering;

namespace ProPresenter.DO.Actions
{
    /// <summary>Sets the layout that stage screens show.</summary>
    public class StageAction : ActionBase
    {
        [JsonObjectCreationHandling(JsonObjectCreationHandling.Populate)]
        public ObservableCollection<StageScreenAssignment> ScreenAssignments { get; } = new ObservableCollection<StageScreenAssignment>();

        public override ActionType ActionType => ActionType.StageLayout;

        public override bool IsActionEditable() => true;
    }
}
