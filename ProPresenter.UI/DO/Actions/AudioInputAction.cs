/*
 * Holds the ID of an audio input, which TriggerPropOrInputAction turns on; TakeData fills the ID
 * and name from an AudioInput.
 */
using System;
using Pro.DO.Triggering;
using ProPresenter.DO.Audio;

namespace ProPresenter.DO.Actions
{
    /// <summary>Turns an audio input on.</summary>
    public class AudioInputAction : ActionBase
    {
        private Guid _inputID;

        public Guid InputID
        {
            get => _inputID;
            set => SetValue(ref _inputID, value, nameof(InputID));
        }

        public override ActionType ActionType => ActionType.AudioInput;

        public override bool IsActionEditable() => true;

        protected override bool TakeData(object data)
        {
            if (!(data is AudioInput input))
            {
                // Any other data is refused, and the action keeps its values.
                return false;
            }
            InputID = input.ID;
            Name = input.Name;
            return true;
        }
    }
}
