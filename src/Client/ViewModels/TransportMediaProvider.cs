/*
 * Narrows the core manager's media-triggered events to the one transport view this provider was
 * built for, and re-raises each match as a single media item or as null.
 */
using System;
using ProPresenter.Controller;
using ProPresenter.Controller.Extensions;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Media;
using ProPresenter.UI.TransportStatus;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.ViewModels
{
    public class TransportMediaProvider : ITransportMediaProvider
    {
        private readonly TransportStatusView _view;

        public TransportMediaProvider(CoreManager manager, TransportStatusView view)
        {
            this._view = view;

            manager.MediaTriggered += this.CoreManager_MediaTriggered;
        }

        public event Action<MediaBase> MediaTriggered;

        private void CoreManager_MediaTriggered(MediaTriggeredParameters parameters)
        {
            if (parameters == null)
                return;

            var layer = parameters.Layer;
            var resourceState = parameters.ResourceState;

            // Layers map to views in groups, so for the Announcement view an event on
            // ProLayerProps2 passes as well as one on ProLayerProps1.
            if (layer.ToTransportStatusView() == this._view)
            {
                if (resourceState == ProResourceState.Triggered)
                {
                    // Only the Audio view reads the audio media; Presentation and Announcement
                    // both take the graphic media.
                    var media = this._view == TransportStatusView.Audio
                                    ? parameters.AudioMedia
                                    : parameters.GraphicMedia;

                    if (media != null)
                        this.MediaTriggered?.Invoke(media);
                }
                else if (resourceState == ProResourceState.Cleared)
                {
                    // Null tells listeners the view's layer was cleared; states other than
                    // Triggered and Cleared raise nothing.
                    this.MediaTriggered?.Invoke(null);
                }
            }
        }
    }
}
