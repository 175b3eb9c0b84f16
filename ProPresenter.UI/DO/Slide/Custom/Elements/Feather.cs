namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>The soft edge of a shape.</summary>
    public class Feather : ElementPart
    {
        private double _radius = 0.05;

        /// <summary>The width of the soft edge, as a part of the shape's size.</summary>
        public double Radius
        {
            get => _radius;
            set => Change(ref _radius, value, v => Radius = v);
        }
    }
}
