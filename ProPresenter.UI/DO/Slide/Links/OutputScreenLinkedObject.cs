using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A fill that shows what an output screen shows.</summary>
    public class OutputScreenLinkedObject : LinkedObjectBase, ILinkedFillObject
    {
        public override LinkedFillType LinkedFillType => LinkedFillType.OutputScreen;

        private ScreenArrangementBase _screen;

        public OutputScreenLinkedObject(ScreenArrangementBase screen)
        {
            _screen = screen;
        }

        public ScreenArrangementBase Screen
        {
            get => _screen;
            set => Change(ref _screen, value, v => Screen = v);
        }

    }
}
