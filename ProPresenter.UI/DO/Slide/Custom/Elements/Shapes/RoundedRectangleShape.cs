namespace ProPresenter.DO.Slide.Custom.Elements.Shapes
{
    public class RoundedRectangleShape : RectangleShape
    {
        private double _cornerRadius = 0.1;

        /// <summary>The corners' radius, as a part of the shorter side.</summary>
        public double CornerRadius
        {
            get => _cornerRadius;
            set => Change(ref _cornerRadius, value, v => CornerRadius = v);
        }
    }
}
