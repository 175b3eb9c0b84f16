namespace ProPresenter.DO.Events
{
    /// <summary>Something that happened in the program, or a question to it, that ApplicationEventPublisher hands to its handlers.</summary>
    public interface IApplicationEvent
    {
    }
}
