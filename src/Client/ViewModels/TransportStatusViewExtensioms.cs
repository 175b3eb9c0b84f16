/*
 * Converts between transport status views and core layer indices, and runs one of three callbacks
 * chosen by a view.
 */
using ProPresenter.UI.TransportStatus;
using ProPresenterCore.ProCore.Interop;
using System;

namespace ProPresenter.ViewModels
{
    public static class TransportStatusViewExtensions
    {
        /// <summary>
        /// Any of the actions may be null and is then skipped; None or an unlisted view runs
        /// nothing.
        /// </summary>
        public static void ViewAction(this TransportStatusView view, Action presentationAction, Action announcementAction, Action audioAction)
        {
            switch (view)
            {
                case TransportStatusView.Presentation:
                    presentationAction?.Invoke();
                    break;
                case TransportStatusView.Announcement:
                    announcementAction?.Invoke();
                    break;
                case TransportStatusView.Audio:
                    audioAction?.Invoke();
                    break;
                default:
                    break;
            }
        }

        public static TransportStatusView ToTransportStatusView(this ProLayerIndex layer)
        {
            // Each pair of graphics or props layers collapses to one view, so several layers share
            // a view.
            switch (layer)
            {
                case ProLayerIndex.ProLayerGraphics1:
                case ProLayerIndex.ProLayerGraphics2:
                    return TransportStatusView.Presentation;
                case ProLayerIndex.ProLayerProps1:
                case ProLayerIndex.ProLayerProps2:
                    return TransportStatusView.Announcement;
                case ProLayerIndex.ProLayerAudio:
                    return TransportStatusView.Audio;
                // Any other layer gives None.
                default:
                    return TransportStatusView.None;
            }
        }

        public static ProLayerIndex ToProLayerIndex(this TransportStatusView view)
        {
            // Returns the first layer of each pair, so this is not an inverse of
            // ToTransportStatusView: ProLayerGraphics2 becomes Presentation and then
            // ProLayerGraphics1.
            switch (view)
            {
                case TransportStatusView.Presentation:
                    return ProLayerIndex.ProLayerGraphics1;
                case TransportStatusView.Announcement:
                    return ProLayerIndex.ProLayerProps1;
                case TransportStatusView.Audio:
                    return ProLayerIndex.ProLayerAudio;
                default:
                    // None and any unlisted view give ProLayerError.
                    return ProLayerIndex.ProLayerError;
            }
        }
    }
}
