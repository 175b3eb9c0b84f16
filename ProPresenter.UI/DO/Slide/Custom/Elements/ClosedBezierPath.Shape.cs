using System.Text.Json.Serialization;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    public partial class ClosedBezierPath
    {
        public override BezierPathType PathType => BezierPathType.Closed;

        [JsonIgnore]
        public virtual bool SupportsFill => true;
    }
}
