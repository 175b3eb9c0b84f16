namespace Pro.Registration
{
    public enum RegistrationResult
    {
        Uninitialized,
        Success,
        InvalidRegistration,
        SeatAccessFailure,
        ServerError,
        Unregistered
    }
}
