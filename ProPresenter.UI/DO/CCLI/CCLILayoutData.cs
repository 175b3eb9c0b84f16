/*
 * Keeps the CCLI notice's editable text and token list and raises DataModified on a real text
 * change or any token-list change. TokenTypes is the form the tokens are saved in, and setting it
 * rebuilds the list.
 */
using System;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.DO.Token;

namespace ProPresenter.DO.CCLI
{
    /// <summary>The CCLI notice's layout: its text and the tokens in it; DataModified tells each change.</summary>
    public class CCLILayoutData : NotifyPropertyChangedBase
    {
        private string _text = string.Empty;

        public CCLILayoutData()
        {
            // Any change to the token list counts as a modification.
            Tokens.CollectionChanged += (s, e) => DataModified?.Invoke();
        }

        public event Action DataModified;

        public string Text
        {
            get => _text;
            set
            {
                // DataModified fires only when SetValue returns true, so setting the same text
                // again raises nothing.
                if (SetValue(ref _text, value, nameof(Text)))
                {
                    DataModified?.Invoke();
                }
            }
        }

        /// <summary>The tokens, by their types, in their order.</summary>
        public CCLITokenType[] TokenTypes
        {
            // Only CCLIToken entries are listed; any other token in Tokens is skipped.
            get => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.OfType<CCLIToken>(Tokens), t => t.Type));
            set
            {
                // Rebuilding raises DataModified once for the clear and once for each added token.
                Tokens.Clear();
                foreach (var type in value)
                {
                    Tokens.Add(new CCLIToken(type));
                }
            }
        }

        [JsonIgnore]
        public TokenCollection Tokens { get; } = new TokenCollection();

        [JsonIgnore]
        public UndoStack UndoStack { get; } = new UndoStack();
    }
}
