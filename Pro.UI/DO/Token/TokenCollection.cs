using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Pro.DO.Token
{
    /// <summary>The tokens of a text, each at its index among the characters.</summary>
    public class TokenCollection : ObservableCollection<TokenBase>
    {
        public TokenCollection()
        {
        }

        public TokenCollection(IEnumerable<TokenBase> tokens) : base(tokens)
        {
        }

        /// <summary>A token that another collection holds (one offered in a token list) goes in as a copy.</summary>
        protected override void InsertItem(int index, TokenBase item)
        {
            if (item.Owner != null && item.Owner != this)
            {
                item = item.Copy();
            }
            item.Owner = this;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var token in this)
            {
                token.Owner = null;
            }
            base.ClearItems();
        }

        /// <summary>The text with each token's value put in at its index.</summary>
        public string Resolve(string text)
        {
            text = text ?? string.Empty;
            var tokens = this.OrderBy(t => t.Index).ToList();
            var result = new StringBuilder();
            int position = 0, character = 0, token = 0;
            while (character < text.Length || token < tokens.Count)
            {
                if (token < tokens.Count && (tokens[token].Index <= position || character >= text.Length))
                {
                    result.Append(tokens[token++].GetText());
                }
                else
                {
                    result.Append(text[character++]);
                }
                position++;
            }
            return result.ToString();
        }
    }
}
