/*
 * Exposes the fade settings and audio routing of the active media cue for binding, reading and
 * writing straight through to the cue media's Transport and Audio objects. Setters push the four
 * fade values to the core manager only while _updateFades is on, and Audio changes are forwarded
 * through its DataModified event. Assigning ActiveMediaCue moves these subscriptions from the old
 * media to the new one, then raises change notifications so bindings reread every value.
 */
using Pro.Common.Components;
using Pro.Common.Time;
using Pro.DO.Audio;
using Pro.UI.Components;
using Pro.UI.DialogService;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.UI.ViewModels.CueInspector;

namespace ProPresenter.ViewModels.CueInspector
{
  public class AudioVM : LinkedNotifyPropertyChangedBase, IAudioVM
  {
    private readonly Controller.CoreManager _manager;

    public AudioVM(Controller.CoreManager manager)
    {
      _manager = manager;
      LinkProperties(nameof(ShouldFadeIn), nameof(ShouldFadeIn));
      LinkProperties(nameof(ShouldFadeOut), nameof(ShouldFadeOut));
      LinkProperties(nameof(FadeIn), nameof(FadeIn));
      LinkProperties(nameof(FadeOut), nameof(FadeOut));
    }

    /// <summary>
    /// Gate for sending fades to the manager; it stays off while switching cues, and is turned on
    /// only when the new media is IAudioMedia.
    /// </summary>
    private bool _updateFades;

    #region Properties

    private MediaCue _activeMediaCue;
    public MediaCue ActiveMediaCue
    {
      get => _activeMediaCue;
      set => SetValue(nameof(ActiveMediaCue), ref _activeMediaCue, value, OnActiveMediaCueChanged);
    }

    /// <summary>
    /// Null when no cue is active, which makes Transport, Audio and every property below fall back
    /// to its default.
    /// </summary>
    public MediaBase Media => _activeMediaCue?.MediaAction.Media;

    private TransportProperties Transport => (Media as ITransportMedia)?.Transport;

    private AudioProperties Audio => (Media as IAudioMedia)?.Audio;

    public bool ShouldFadeIn
    {
      get => Transport?.ShouldFadeIn ?? false;
      // UpdateFades runs even with no Transport, but then sends nothing.
      set { if (Transport != null) Transport.ShouldFadeIn = value; UpdateFades(); }
    }

    public bool ShouldFadeOut
    {
      get => Transport?.ShouldFadeOut ?? false;
      set { if (Transport != null) Transport.ShouldFadeOut = value; UpdateFades(); }
    }

    public TimeSlice FadeIn
    {
      get => Transport?.FadeIn ?? TimeSlice.Zero;
      set { if (Transport != null) Transport.FadeIn = value; UpdateFades(); }
    }

    public TimeSlice FadeOut
    {
      get => Transport?.FadeOut ?? TimeSlice.Zero;
      set { if (Transport != null) Transport.FadeOut = value; UpdateFades(); }
    }

    public AudioMap<MediaChannel, Bus> AudioMap => Audio?.AudioMap;

    public ChannelSet<MediaChannel> InputChannelSet => Audio?.InputChannelSet;

    #endregion

    /// <summary>
    /// Sends all four fade values together, so changing a single setting still resends the full
    /// set.
    /// </summary>
    private void UpdateFades()
    {
      if (_updateFades && Transport != null)
      {
        _manager.UpdateCIAudioFades(
          Transport.ShouldFadeIn,
          Transport.FadeIn,
          Transport.ShouldFadeOut,
          Transport.FadeOut);
      }
    }

    private void AudioPropertiesModified()
    {
      _manager.UpdateCIAudioProperties(Audio);
    }

    /// <summary>
    /// Unsubscribing from the old media first stops its events from reaching the manager once the
    /// cue is replaced.
    /// </summary>
    private void OnActiveMediaCueChanged(MediaCue o, MediaCue n)
    {
      if (o != null)
      {
        if (o.MediaAction.Media is IAudioMedia audioMedia)
          audioMedia.Audio.DataModified -= AudioPropertiesModified;

        if (o.MediaAction.Media is ITransportMedia transportMedia)
          transportMedia.Transport.PropertyChanged -= RaiseLinkedValues;
      }

      // Turned off before the re-assignments below, so copying values through the setters sends
      // nothing to the manager.
      _updateFades = false;
      ShouldFadeIn = Transport?.ShouldFadeIn ?? false;
      ShouldFadeOut = Transport?.ShouldFadeOut ?? false;
      FadeIn = Transport?.FadeIn ?? TimeSlice.Zero;
      FadeOut = Transport?.FadeOut ?? TimeSlice.Zero;

      OnPropertyChanged(nameof(Media));
      OnPropertyChanged(nameof(AudioMap));
      OnPropertyChanged(nameof(InputChannelSet));

      if (n != null)
      {
        if (n.MediaAction.Media is IAudioMedia audioMedia)
        {
          // Media with only a Transport leaves the gate off, so its fade edits are never sent.
          _updateFades = true;
          audioMedia.Audio.DataModified += AudioPropertiesModified;
          // Pushes the current fades and audio properties once, so the manager matches the new cue
          // without waiting for an edit.
          UpdateFades();
          AudioPropertiesModified();
        }

        if (n.MediaAction.Media is ITransportMedia transportMedia)
          transportMedia.Transport.PropertyChanged += RaiseLinkedValues;
      }

      // Raised after the subscriptions are in place so bindings read the new cue's values.
      OnPropertyChanged(nameof(ShouldFadeIn));
      OnPropertyChanged(nameof(ShouldFadeOut));
      OnPropertyChanged(nameof(FadeIn));
      OnPropertyChanged(nameof(FadeOut));
    }
  }
}
