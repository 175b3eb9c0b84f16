/*
 * Points at a clear group by name. Validation and the dispatcher both look the group up in
 * DataVault by that name.
 */
using System.Linq;
using Pro.DO.Triggering;
using Pro.Localization;

namespace ProPresenter.DO.Actions
{
    /// <summary>Clears what a clear group clears; names the group (group names are unique).</summary>
    public class ClearGroupAction : ActionBase, IScrimSource
    {
        private string _clearGroupName;

        public string ClearGroupName
        {
            get => _clearGroupName;
            set => SetValue(ref _clearGroupName, value, nameof(ClearGroupName));
        }

        public override ActionType ActionType => ActionType.ClearGroup;

        public override bool Validate(out string message)
        {
            // Fails once the group is renamed or removed, and the message names the missing group.
            var valid = DataVault.ClearGroups.Any(c => c.Name == ClearGroupName);
            message = valid ? null : LocalizedStrings.Get("ACTION_CLEAR_GROUP_MISSING", ClearGroupName);
            return valid;
        }

        protected override bool TakeData(object data)
        {
            if (!(data is ClearGroups.ClearGroup clearGroup))
            {
                return false;
            }
            // Both fields take the group's name, so the action's name starts out equal to its key.
            ClearGroupName = clearGroup.Name;
            Name = clearGroup.Name;
            return true;
        }
    }
}
