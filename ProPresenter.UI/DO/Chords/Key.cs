using System;

namespace ProPresenter.DO.Chords
{
    /// <summary>A musical key: its note and scale.</summary>
    public class Key
    {
        public Key(Note note, Scale scale)
        {
            Note = note;
            Scale = scale;
        }

        public Note Note { get; }

        public Scale Scale { get; }

        /// <summary>The key of a note written as C, C#, Db ...</summary>
        public static Key Parse(string note, bool minor)
        {
            var name = note.Trim().Replace("#", "Sharp");
            return new Key(Enum.Parse<Note>(name, true), minor ? Scale.Minor : Scale.Major);
        }

        public override string ToString() => Note.ToString().Replace("Sharp", "#") + (Scale == Scale.Minor ? "m" : string.Empty);
    }
}
