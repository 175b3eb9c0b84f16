/*
 * Points an action at a message by ID and name. Validate looks the ID up among DataVault's
 * messages. TakeData accepts only a message.
 */
using System;
using System.Linq;
using Pro.DO.Triggering;
using Pro.Localization;

namespace ProPresenter.DO.Actions
{
    /// <summary>Shows a message.</summary>
    public class MessageAction : ActionBase
    {
        private Guid _messageID;

        public Guid MessageID
        {
            get => _messageID;
            set => SetValue(ref _messageID, value, nameof(MessageID));
        }

        public override ActionType ActionType => ActionType.Message;

        public override bool IsActionEditable() => true;

        public override bool Validate(out string message)
        {
            // If DataVault has no message list at all, the null check makes this false, so the
            // action reports its message as missing.
            var valid = DataVault.Messages?.Any(m => m.ID == MessageID) ?? false;
            // The message is null when the action is valid and is built from the stored name when
            // it is not.
            message = valid ? null : LocalizedStrings.Get("ACTION_MESSAGE_MISSING", Name);
            return valid;
        }

        protected override bool TakeData(object data)
        {
            if (!(data is Messages.Message message))
            {
                return false;
            }
            MessageID = message.ID;
            Name = message.Name;
            return true;
        }
    }
}
