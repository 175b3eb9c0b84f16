namespace Pro.Common.OAuth
{
    /// <summary>Whether the user is signed in to an online service.</summary>
    public enum CredentialState
    {
        NotAuthorized,
        Ok,
        Authorized = Ok,
        Registered = Ok
    }
}
