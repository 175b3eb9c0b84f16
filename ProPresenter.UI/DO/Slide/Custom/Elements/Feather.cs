namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>The soft edge of a shape.</summary>
    public class Feather : ElementPart
    {
        private bool _isEnabled;
        private double _radius = 0.05;

        public bool IsEnabled
        {
            get => _isEnabled;
            set => Change(ref _isEnabled, value, v => IsEnabled = v);
        }

        /// <summary>The width of the soft edge, as a part of the shape's size.</summary>
        public double Radius
        {
            get => _radius;
            set => Change(ref _radius, value, v => Radius = v);
        }
    }
}
