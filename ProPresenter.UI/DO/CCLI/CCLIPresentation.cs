using System.IO;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.CCLI
{
    /// <summary>The CCLI notice: whether it shows, the licence number and on which slides.</summary>
    public class CCLIPresentation : NotifyPropertyChangedBase
    {
        private bool _display;
        private string _license = string.Empty;
        private CCLIDisplayType _displayType;
        private Theme _template;

        public bool Display { get => _display; set => SetValue(ref _display, value, nameof(Display)); }
        public string License { get => _license; set => SetValue(ref _license, value, nameof(License)); }
        public CCLIDisplayType DisplayType { get => _displayType; set => SetValue(ref _displayType, value, nameof(DisplayType)); }

        /// <summary>The slides the notice shows on, edited in the theme editor: a theme kept in &lt;CommonPaths.Preferences&gt;/CCLI.</summary>
        [JsonIgnore]
        public Theme Template => _template ??= LoadTemplate();

        public static implicit operator Theme(CCLIPresentation ccli) => ccli?.Template;

        private static Theme LoadTemplate()
        {
            var folder = Path.Combine(CommonPaths.Preferences, "CCLI");
            if (File.Exists(Path.Combine(folder, Theme.FileName)))
            {
                return Theme.Load(folder);
            }
            // The default texture: one slide with one text showing the CCLI notice.
            var slide = new TemplateSlide();
            var text = (ClosedBezierPath)ElementHelper.ConstructShape(ShapeType.Text, slide.Size);
            text.TextLink.LinkedObject = new CCLITextLinkedObject();
            slide.AddElement(text);
            var theme = new Theme { Name = "CCLI", Folder = folder };
            theme.Add(slide);
            return theme;
        }
    }
}
