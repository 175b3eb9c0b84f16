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
