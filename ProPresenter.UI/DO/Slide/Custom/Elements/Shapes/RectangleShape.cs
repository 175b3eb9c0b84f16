using ProPresenter.DO.Slide.Custom.Elements.Fills;

namespace ProPresenter.DO.Slide.Custom.Elements.Shapes
{
    public class RectangleShape : SlideElementBase
    {
        private Fill _fill;

        public Fill Fill
        {
            get => _fill;
            set => Change(ref _fill, value, v => Fill = v);
        }
    }
}
