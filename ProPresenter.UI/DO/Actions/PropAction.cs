/*
 * Points an action at a prop by ID and name. Validate searches the arranged cues of the props
 * presentation's default arrangement, and TakeData reads the prop from an arranged cue.
 */
using System;
using System.Linq;
using Pro.DO.Triggering;
using Pro.Localization;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.DO.Actions
{
    /// <summary>Shows a prop on the props layer.</summary>
    public class PropAction : ActionBase
    {
        private Guid _propID;

        public Guid PropID
        {
            get => _propID;
            set => SetValue(ref _propID, value, nameof(PropID));
        }

        public override ActionType ActionType => ActionType.Prop;

        public override bool IsActionEditable() => true;

        public override bool Validate(out string message)
        {
            // A missing props presentation makes this false. Only the default arrangement is
            // searched, matching on each cue's Source ID.
            var valid = DataVault.PropsPresentation?.DefaultArrangement.ArrangedCues.Any(a => a.Source.ID == PropID) ?? false;
            message = valid ? null : LocalizedStrings.Get("ACTION_PROP_MISSING", Name);
            return valid;
        }

        protected override bool TakeData(object data)
        {
            if (!(data is ArrangedCue prop))
            {
                return false;
            }
            // The ID comes from the cue's Source, the same field that Validate compares against.
            PropID = prop.Source.ID;
            Name = prop.Source.Name;
            return true;
        }
    }
}
