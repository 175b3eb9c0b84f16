using ProPresenter.DO.Presentation;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static PropsPresentation _propsPresentation;

        public static PropsPresentation PropsPresentation => _propsPresentation ??= new PropsPresentation();
    }
}
