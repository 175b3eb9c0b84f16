using System;

namespace Pro.Registration.Exceptions
{
    /// <summary>The licence server could not be asked, or answered with an error.</summary>
    public class RegistrationException : Exception
    {
        public RegistrationException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
