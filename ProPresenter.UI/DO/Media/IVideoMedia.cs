/*
 * Marks media carrying video settings: soft loop, end behavior, thumbnail position.
 */
namespace ProPresenter.DO.Media
{
    public interface IVideoMedia
    {
        VideoProperties Video { get; }
    }
}
