namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    /// <summary>A web page filling a shape.</summary>
    public class HTMLFill : Fill
    {
        private string _url;

        public override FillType Type => FillType.HTML;

        public string Url
        {
            get => _url;
            set => Change(ref _url, value, v => Url = v);
        }

        /// <summary>The page as last drawn (PNG), shown until it is drawn again; not saved.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public byte[] Bitmap { get; set; }
    }
}
