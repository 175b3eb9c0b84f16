using System;
using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.Cues
{
    /// <summary>A presentation as an item of a library or playlist.</summary>
    public partial class DocumentCue : ProPresenterCue, IDocumentCue
    {
        private DocumentAction _documentAction;

        /// <summary>A library's item: its ID is its presentation's, so that it is found again after a restart.</summary>
        public DocumentCue(PresentationBase presentation)
        {
            DocumentAction = new DocumentAction { Presentation = presentation, Destination = presentation.Destination };
            Name = presentation.Name;
            ID = presentation.ID;
        }

        /// <summary>A change of its destination is a change of the item, which its library and playlist keep.</summary>
        public DocumentAction DocumentAction
        {
            get => _documentAction;
            private set
            {
                _documentAction = value;
                value.PropertyChanged += (s, e) => OnPropertyChanged(nameof(DocumentAction));
            }
        }

        public override CueType Type => CueType.Document;

        /// <summary>A playlist's copy: the same presentation, its own arrangement and destination.</summary>
        public override object Clone()
        {
            var clone = (DocumentCue)base.Clone();
            clone.DocumentAction = new DocumentAction { Presentation = DocumentAction.Presentation, ActiveArrangement = DocumentAction.ActiveArrangement, Destination = DocumentAction.Destination };
            return clone;
        }

        /// <summary>An item of a presentation kept in no library when temporary (the Bible's working one).</summary>
        public DocumentCue(PresentationBase presentation, bool isPlaylistItem, bool isTemporary)
            : this(presentation)
        {
            IsPlaylistItem = isPlaylistItem;
            IsTemporary = isTemporary;
            if (isPlaylistItem)
            {
                ID = Guid.NewGuid();
            }
        }

        public bool IsPlaylistItem { get; }

        public bool IsTemporary { get; }
    }
}
