/*
 * Light or dark look of the PCO Live countdown fill.
 */
namespace ProPresenter.DO.PCO
{
    public enum PCOLiveTheme
    {
        Light,
        Dark
    }
}
