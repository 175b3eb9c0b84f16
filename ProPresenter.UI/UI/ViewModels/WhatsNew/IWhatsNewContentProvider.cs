using System;

namespace ProPresenter.UI.ViewModels.WhatsNew
{
    /// <summary>The What's New pages of each version.</summary>
    public interface IWhatsNewContentProvider
    {
        Version LatestVersion { get; }

        string[] GetContent(Version version);
    }
}
