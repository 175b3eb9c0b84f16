/*
 * An enum with one value, Content, which is zero and so its default.
 */
namespace ProPresenter.UI.WhatsNew
{
    public enum WhatsNewPage
    {
        Content
    }
}
