/*
 * Receives the events sent through ApplicationEventPublisher.Publish.
 */
namespace ProPresenter.DO.Events
{
    public interface IApplicationEventHandler
    {
        void Handle(IApplicationEvent @event);
    }
}
