/*
 * Names a verse's place: its book, chapter and the verse itself.
 */
namespace ProPresenter.DO.Bibles
{
    public record VerseKey(Book Book, Chapter Chapter, Verse Verse);
}
