using Pro.Common.Utility;

namespace ProPresenter.DO.Cues
{
    /// <summary>A header's colour.</summary>
    public class HeaderAction
    {
        public ColorValue Color { get; set; } = new ColorValue(255, 128, 128, 128);
    }
}
