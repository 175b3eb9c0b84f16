/*
 * Payload of RegistrationChanged, carrying the registration state after the change.
 */
namespace Pro.Registration
{
    public class RegistrationChangedEventArgs
    {
        public RegistrationChangedEventArgs(bool isRegistered)
        {
            IsRegistered = isRegistered;
        }

        public bool IsRegistered { get; }
    }
}
