using Pro.Common.Utility;
using Pro.Text.Reversibility;

namespace Pro.Text
{
    /// <summary>How chords written in the text (ChordPro [C] marks) are shown.</summary>
    public class ChordProSettings : ReversibleTextObject
    {
        private bool _enabled;
        private ColorValue _color = new ColorValue(255, 255, 255, 255);
        private ChordProNotationType _notation;

        public bool Enabled { get => _enabled; set => Change(ref _enabled, value, v => Enabled = v); }

        /// <summary>The colour chords are written in, instead of the run's.</summary>
        public ColorValue Color { get => _color; set => Change(ref _color, value, v => Color = v); }

        public ChordProNotationType Notation { get => _notation; set => Change(ref _notation, value, v => Notation = v); }
    }

    public enum ChordProNotationType
    {
        /// <summary>As the chord sheet writes them.</summary>
        UseSheet
    }
}
