using Pro.Common.Components;

namespace Pro.DO.Token
{
    /// <summary>A placeholder inside a text that shows a value of its own (a name, the clock, a timer).</summary>
    public abstract class TokenBase : NotifyPropertyChangedBase
    {
        private int _index;

        /// <summary>Where the token stands among the characters and tokens of its text.</summary>
        public int Index
        {
            get => _index;
            set => SetValue(ref _index, value, nameof(Index));
        }

        /// <summary>What the token is called in the token box.</summary>
        public abstract string Name { get; }

        /// <summary>The collection that holds the token.</summary>
        internal TokenCollection Owner { get; set; }

        /// <summary>The text the token shows now.</summary>
        public abstract string GetText();

        /// <summary>A token of the same kind and value, at the same index, in no collection.</summary>
        public abstract TokenBase Copy();
    }
}
