/*
 * The kind of icon reported by the clear group icon change event.
 */
namespace ProPresenter.DO.Analytics
{
    public enum ChangeIconType
    {
        Default,
        Custom
    }
}
