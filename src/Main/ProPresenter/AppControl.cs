/*
 * Relays install requests for an UpdateDownload to subscribers of InstallUpdateRequested; with no
 * subscriber, InstallUpdate does nothing.
 */
using System;
using System.Windows;
using ProPresenter.DO.Updates;

namespace ProPresenter
{
    public static class AppControl
    {
        public static event Action<UpdateDownload> InstallUpdateRequested;

        public static void InstallUpdate(UpdateDownload updateDownload)
        {
            InstallUpdateRequested?.Invoke(updateDownload);
        }
    }
}
