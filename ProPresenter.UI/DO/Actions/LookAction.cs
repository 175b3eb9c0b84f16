/*
 * Records which audience look an action makes live. TakeData accepts only an audience look and
 * copies its ID and name into the action, and LookID goes through SetValue like the other action
 * fields.
 */
using System;
using System.Linq;
using Pro.DO.Triggering;

namespace ProPresenter.DO.Actions
{
    /// <summary>Makes an audience look live.</summary>
    public class LookAction : ActionBase
    {
        private Guid _lookID;

        public Guid LookID
        {
            get => _lookID;
            set => SetValue(ref _lookID, value, nameof(LookID));
        }

        public override ActionType ActionType => ActionType.AudioLook;

        public override bool IsActionEditable() => true;

        protected override bool TakeData(object data)
        {
            // Any other kind of data is refused with false, and LookID and Name keep their old
            // values.
            if (!(data is Looks.AudienceLook look))
            {
                return false;
            }
            LookID = look.ID;
            Name = look.Name;
            return true;
        }
    }
}
