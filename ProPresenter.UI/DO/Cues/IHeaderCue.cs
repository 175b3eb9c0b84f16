/*
 * Items with a header colour; PCOPlanCue's is null unless it is a header.
 */
namespace ProPresenter.DO.Cues
{
    public interface IHeaderCue
    {
        HeaderAction HeaderAction { get; }
    }
}
