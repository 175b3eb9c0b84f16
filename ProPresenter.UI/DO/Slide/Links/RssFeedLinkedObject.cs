using System;
using System.Linq;
using System.Xml.Linq;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The items of an RSS feed.</summary>
    public class RssFeedLinkedObject : LinkedTextObjectBase
    {
        private RssFeedContentMode _contentMode;
        private string _url = string.Empty;
        private string _textDelimiter = " • ";

        public override LinkedTextType LinkedTextType => LinkedTextType.RssFeedText;

        public RssFeedContentMode ContentMode
        {
            get => _contentMode;
            set => Change(ref _contentMode, value, v => ContentMode = v);
        }

        public string Url
        {
            get => _url;
            set => Change(ref _url, value, v => Url = v);
        }

        public string TextDelimiter
        {
            get => _textDelimiter;
            set => Change(ref _textDelimiter, value, v => TextDelimiter = v);
        }

        /// <summary>The feed's items read from its address (a web, file: or local path), joined by the delimiter; empty while it can't be read.</summary>
        public override string GetText()
        {
            try
            {
                var items = XDocument.Load(Url).Descendants("item").Select(i => ContentMode == RssFeedContentMode.TitleAndDescription ? $"{(string)i.Element("title")}: {(string)i.Element("description")}" : (string)i.Element("title"));
                return string.Join(TextDelimiter, items);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
