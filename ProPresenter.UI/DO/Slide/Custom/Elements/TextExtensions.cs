/*
 * Gives every string a HasText property, false when the string is null, empty or only whitespace.
 */
namespace ProPresenter.DO.Slide.Custom.Elements
{
    public static class TextExtensions
    {
        extension(string text)
        {
            /// <summary>Whether the text shows anything.</summary>
            public bool HasText => !string.IsNullOrWhiteSpace(text);
        }
    }
}
