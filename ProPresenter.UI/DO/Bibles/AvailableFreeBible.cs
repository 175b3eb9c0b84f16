/*
 * A store Bible offered at no charge; it adds nothing to the base.
 */
namespace ProPresenter.DO.Bibles
{
    public class AvailableFreeBible : AvailableBibleBase
    {
    }
}
