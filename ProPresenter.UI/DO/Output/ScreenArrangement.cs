using Pro.Common.Mathematics;

namespace ProPresenter.DO.Output
{
    /// <summary>A set of screens shown as one output (audience or stage), with its total size in pixels.</summary>
    public class ScreenArrangement
    {
        public string Name { get; set; } = string.Empty;

        public Vector2<double> TotalSize { get; set; } = new Vector2<double>(1920.0, 1080.0);
    }
}
