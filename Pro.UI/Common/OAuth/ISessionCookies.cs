using System;

namespace Pro.Common.OAuth
{
    /// <summary>A signed-in client that holds the cookies of its session.</summary>
    public interface ISessionCookies
    {
        string GetCookie(string domain, string name, out DateTime? expiration);
    }
}
