/*
 * A key's scale; Key.ToString adds "m" only for Minor.
 */
namespace ProPresenter.DO.Chords
{
    public enum Scale
    {
        Major,
        Minor
    }
}
