using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Utility;
using Pro.Editor;
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A closed shape of a slide that holds text, and whose fill can be linked to live content.</summary>
    public partial class ClosedBezierPath : BezierPath, ICanvasElement
    {
        private Pro.Text.TextDocument _text;
        private ColorValue _textColor = new ColorValue(255, 255, 255, 255);

        public ClosedBezierPath()
        {
            FillLink = new FillLink(this);
            Fill = Fills.FillGenerator.GenerateFill(Fills.FillType.Solid);
            Text = new Pro.Text.TextDocument();
            LineFillMask = new Pro.Text.LineFillMask { Owner = this };
        }

        public override BezierPathType PathType => BezierPathType.Closed;

        [System.Text.Json.Serialization.JsonIgnore]
        public virtual bool SupportsFill => true;

        /// <summary>What fills the shape instead of its own fill, when linked.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public FillLink FillLink { get; }

        /// <summary>The shape's rich text; a plain string sets it as one text with default settings.</summary>
        public Pro.Text.TextDocument Text
        {
            get => _text;
            set
            {
                Change(ref _text, value ?? new Pro.Text.TextDocument(), v => Text = v);
                _text.Owner = this;
            }
        }

        /// <summary>The band of colour behind each line of the text.</summary>
        [System.Text.Json.Serialization.JsonObjectCreationHandling(System.Text.Json.Serialization.JsonObjectCreationHandling.Populate)]
        public Pro.Text.LineFillMask LineFillMask { get; }

        /// <summary>The text's caret and selection while the editor edits it in place; null otherwise.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public UI.Controls.EditTextbox EditTextbox { get; set; }

        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsInlineEditActive => IsEditModeActive && EditTextbox != null;

        public ColorValue TextColor
        {
            get => _textColor;
            set => Change(ref _textColor, value, v => TextColor = v);
        }

        private TextLink _textLink;

        /// <summary>What text the shape shows instead of its own, when linked.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public TextLink TextLink => _textLink ??= new TextLink(this);

        private TextScroller _textScroller;
        private int _revealFromIndex;

        /// <summary>How the text scrolls across the shape.</summary>
        [System.Text.Json.Serialization.JsonObjectCreationHandling(System.Text.Json.Serialization.JsonObjectCreationHandling.Populate)]
        public TextScroller TextScroller => _textScroller ??= new TextScroller(this);
    

        /// <summary>The builds of the text's parts after the first, while its text is revealed piece by piece.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public System.Collections.ObjectModel.ObservableCollection<Builds.IBuild> ChildBuilds { get; } = new System.Collections.ObjectModel.ObservableCollection<Builds.IBuild>();

        /// <summary>The text part the reveal starts from: 0 the build in, n the n-th child build.</summary>
        public int RevealFromIndex
        {
            get => _revealFromIndex;
            set => Change(ref _revealFromIndex, value, v => RevealFromIndex = v);
        }

        /// <summary>One child build per line of text after the first, while revealed.</summary>
        internal void UpdateChildBuilds()
        {
            ChildBuilds.Clear();
            if (RevealType != RevealType.None && BuildIn != null)
            {
                Text.AllText.Split('\n').Skip(1).ForEach(_ => ChildBuilds.Add(new Builds.Build(this, true, BuildIn.SelectedTransition) { UndoStack = UndoStack }));
            }
        }

        private VisibilityLink _visibilityLink;

        /// <summary>When the shape shows, by the live state it is linked to.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public VisibilityLink VisibilityLink => _visibilityLink ??= new VisibilityLink(this);

        /// <summary>Whether the editor is editing the shape's text (the inspectors then act on it first).</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsEditModeActive
        {
            get => _isEditModeActive;
            set => SetValue(ref _isEditModeActive, value, nameof(IsEditModeActive));
        }

        private bool _isEditModeActive;

        public AdditionalInfo AdditionalInfo { get; set; }
    }
}
