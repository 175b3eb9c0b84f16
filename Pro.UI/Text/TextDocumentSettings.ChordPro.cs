/*
 * Keeps one ChordPro settings object, which deserialisation fills in place. Each read points it at
 * this object's Document and Owner, so its changes reach the same undo stack.
 */
using System.Text.Json.Serialization;

namespace Pro.Text
{
    public partial class TextDocumentSettings
    {
        private readonly ChordProSettings _chordPro = new ChordProSettings();

        [JsonObjectCreationHandling(JsonObjectCreationHandling.Populate)]
        public ChordProSettings ChordPro
        {
            get
            {
                _chordPro.Document = Document;
                _chordPro.Owner = Owner;
                return _chordPro;
            }
        }
    }
}
