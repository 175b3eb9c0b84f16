/*
 * Outcomes that the registration client's Try methods report through their callbacks.
 */
namespace Pro.Registration
{
    public enum RegistrationResult
    {
        Uninitialized,
        Success,
        LicenseExpired,
        InvalidRegistration,
        SeatAccessFailure,
        ServerError,
        Unregistered
    }
}
