/*
 * A message's settings live as bindable properties whose user edits are pushed onto an undo stack
 * the holder assigns. Its token collection is watched, along with each token in it, so adding or
 * removing a token is recorded for undo and any change to the collection or a token is raised as a
 * Tokens change. Display text comes from the tokens resolving into the text.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.DO.Token;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Messages
{
    /// <summary>A message shown over the output: text with tokens, a template, and when it clears.</summary>
    public class Message : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Each new message starts with a fresh ID, which the public setter can replace.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        private string _name;
        private string _text = string.Empty;
        private bool _isVisibleOnNetwork;
        private TemplateSlide _selectedTemplate;
        private MessageClearType _clearType;
        private TimeSlice _timeToRemove = TimeSlice.FromSeconds(-1.0);
        private TokenCollection _tokens;

        public Message()
        {
            // The constructor goes through the private setter so the handlers are attached from
            // the start; JSON replaces the collection the same way.
            Tokens = new TokenCollection();
        }

        public Guid ID
        {
            get => _id;
            set => SetValue(ref _id, value, nameof(ID));
        }

        public string Name
        {
            get => _name;
            set => SetUndoable(ref _name, value, v => Name = v);
        }

        /// <summary>The text without its tokens.</summary>
        public string Text
        {
            get => _text;
            // Null becomes empty, so the text is never null.
            set => SetUndoable(ref _text, value ?? string.Empty, v => Text = v);
        }

        public bool IsVisibleOnNetwork
        {
            get => _isVisibleOnNetwork;
            set => SetUndoable(ref _isVisibleOnNetwork, value, v => IsVisibleOnNetwork = v);
        }

        public TemplateSlide SelectedTemplate
        {
            get => _selectedTemplate;
            set => SetUndoable(ref _selectedTemplate, value, v => SelectedTemplate = v);
        }

        public MessageClearType ClearType
        {
            get => _clearType;
            set => SetUndoable(ref _clearType, value, v => ClearType = v);
        }

        /// <summary>How long the message stays on the output when it clears after a time.</summary>
        public TimeSlice TimeToRemove
        {
            get => _timeToRemove;
            set => SetUndoable(ref _timeToRemove, value, v => TimeToRemove = v);
        }

        [JsonInclude]
        [JsonConverter(typeof(MessageTokensConverter))]
        public TokenCollection Tokens
        {
            get => _tokens;
            private set
            {
                // Detaching from the old collection and its tokens keeps a replaced collection
                // from still raising this message's changes.
                if (_tokens != null)
                {
                    _tokens.CollectionChanged -= OnTokensChanged;
                    _tokens.ToList().ForEach(t => t.PropertyChanged -= OnTokenPropertyChanged);
                }
                _tokens = value;
                _tokens.CollectionChanged += OnTokensChanged;
                _tokens.ToList().ForEach(t => t.PropertyChanged += OnTokenPropertyChanged);
            }
        }

        /// <summary>The undo stack of the collection that holds the message.</summary>
        [JsonIgnore]
        public UndoStack UndoStack { get; set; }

        /// <summary>The text as shown: the tokens' values put in at their places.</summary>
        public string GetDisplayText() => Tokens.Resolve(Text);

        /// <summary>
        /// The old value is captured before SetValue, and a step is recorded only when SetValue
        /// reports a change; undo and redo go back through the property setter.
        /// </summary>
        private void SetUndoable<T>(ref T field, T value, Action<T> set, [CallerMemberName] string propertyName = null)
        {
            var oldValue = field;
            if (SetValue(ref field, value, propertyName))
            {
                UndoStack?.Record(() => set(oldValue), () => set(value));
            }
        }

        private void OnTokensChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handlers move with the items, so tokens that leave stop notifying and new ones
            // start.
            e.OldItems?.Cast<TokenBase>().ToList().ForEach(t => t.PropertyChanged -= OnTokenPropertyChanged);
            e.NewItems?.Cast<TokenBase>().ToList().ForEach(t => t.PropertyChanged += OnTokenPropertyChanged);
            // Only the first added or removed item is recorded, and a removal keeps its index so
            // undo puts the token back in place; other actions record nothing.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var token = (TokenBase)e.NewItems[0];
                UndoStack?.Record(() => Tokens.Remove(token), () => Tokens.Add(token));
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var token = (TokenBase)e.OldItems[0];
                var index = e.OldStartingIndex;
                UndoStack?.Record(() => Tokens.Insert(index, token), () => Tokens.Remove(token));
            }
            OnPropertyChanged(nameof(Tokens));
        }

        /// <summary>
        /// A token's own change, such as its text, is raised as a Tokens change.
        /// </summary>
        private void OnTokenPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Tokens));
        }
    }
}
