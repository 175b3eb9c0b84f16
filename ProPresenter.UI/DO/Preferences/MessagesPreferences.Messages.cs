using System;
using System.Collections.Generic;
using ProPresenter.DO.Messages;

namespace ProPresenter.DO.Preferences
{
    public partial class MessagesPreferences
    {
        private bool _isEditing;
        private Guid _selectedMessageID;
        private List<MessageTextData> _defaultTokens = new List<MessageTextData>
        {
            new MessageTextData("Name", string.Empty),
            new MessageTextData("Number", string.Empty)
        };

        /// <summary>Whether the messages window shows its editor.</summary>
        public bool IsEditing
        {
            get => _isEditing;
            set => SetValue(ref _isEditing, value, nameof(IsEditing));
        }

        /// <summary>The message picked last, picked again at start.</summary>
        public Guid SelectedMessageID
        {
            get => _selectedMessageID;
            set => SetValue(ref _selectedMessageID, value, nameof(SelectedMessageID));
        }

        /// <summary>The text tokens offered in the messages window.</summary>
        public List<MessageTextData> DefaultTokens
        {
            get => _defaultTokens;
            set => SetValue(ref _defaultTokens, value, nameof(DefaultTokens));
        }
    }
}
