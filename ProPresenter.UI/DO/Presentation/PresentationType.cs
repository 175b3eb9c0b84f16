/*
 * Lists the four kinds a presentation can be classified as.
 */
namespace ProPresenter.DO.Presentation
{
    public enum PresentationType
    {
        Custom,
        MultiTracks,
        Imported,
        Template
    }
}
