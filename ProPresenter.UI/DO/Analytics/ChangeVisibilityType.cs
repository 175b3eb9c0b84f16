/*
 * The visibility reported, as text, by the clear group visibility event.
 */
namespace ProPresenter.DO.Analytics
{
    public enum ChangeVisibilityType
    {
        Visible,
        Hidden
    }
}
