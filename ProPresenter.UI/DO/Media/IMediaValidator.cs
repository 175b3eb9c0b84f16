/*
 * Says whether a path's file is usable media; FillMediaValidator judges by extension.
 */
namespace ProPresenter.DO.Media
{
    public interface IMediaValidator
    {
        bool IsValid(string path);
    }
}
