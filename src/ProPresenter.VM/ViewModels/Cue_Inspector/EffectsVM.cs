/*
 * Manages the effects stack of the media cue shown in the cue inspector, and how that stack links
 * to named effect presets. Setting ActiveMediaCue moves event subscriptions from the old drawing's
 * effects to the new one. After that, list edits push the whole stack to the controller through
 * SetCIEffects, and single-parameter edits push just that parameter; both refresh the thumbnail. A
 * drawing is linked to a preset only by carrying the preset's ID. Saving, renaming or removing a
 * preset walks the visual playlists and updates each media cue whose effects carry that ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Common.Collections;
using Pro.DO.Effects;
using Pro.DO.Effects.Descriptions;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Effects;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.CueInspector;
using ProPresenter.UI.ViewModels.CueInspector;

namespace ProPresenter.ViewModels.CueInspector
{
  public class EffectsVM : NotifyPropertyChangedBase, IEffectsVM
  {
    private readonly CoreManager _manager;

    public ObservableCollection<EffectParameters> SelectedEffects { get; } = new ObservableCollection<EffectParameters>();

    public EffectsVM(CoreManager manager)
    {
      _manager = manager;
    }

    #region Properties

    private MediaCue _activeMediaCue;
    public MediaCue ActiveMediaCue
    {
      get => _activeMediaCue;
      // The callback gets the old and new cue. It unhooks every effect and the collection of the
      // old drawing before hooking the new one, so edits to a cue that is no longer shown stop
      // reaching the controller.
      set => SetValue(nameof(ActiveMediaCue), ref _activeMediaCue, value, (o, n) =>
      {
        if (o?.MediaAction.Media is IDrawMedia oldDrawMedia)
        {
          var effects = oldDrawMedia.Drawing.Effects;
          effects.ForEach(p =>
          {
            p.ParametersChanged -= EffectParameterChanged;
            p.PropertyChanged -= EffectPropertyChanged;
          });
          effects.CollectionChanged -= Effects_CollectionChanged;
        }

        if (n?.MediaAction.Media is IDrawMedia newDrawMedia)
        {
          var effects = newDrawMedia.Drawing.Effects;
          effects.ForEach(p =>
          {
            p.ParametersChanged += EffectParameterChanged;
            p.PropertyChanged += EffectPropertyChanged;
          });
          effects.CollectionChanged += Effects_CollectionChanged;
        }
        
        // MediaEffects is derived from _activeMediaCue and has no setter, so this is the only
        // change notice its bindings receive.
        OnPropertyChanged(nameof(MediaEffects));
      });
    }

    private VisualMedia VisualMedia => _activeMediaCue?.MediaAction.VisualMedia;

    private DrawingProperties Drawing => (_activeMediaCue?.MediaAction.Media as IDrawMedia)?.Drawing;

    public IEnumerable<EffectDescription> AvailableEffects => OutputVault.AvailableEffects;

    public EffectsCollection MediaEffects => Drawing?.Effects;

    public EffectsPresetCollection PresetCollection => DataVault.EffectsPresetCollection;

    private readonly SavePresetContent _savePresetContent = new SavePresetContent();

    /// <summary>
    /// Each command getter builds a new RelayCommand on every read. The can-execute lambdas read
    /// Drawing when they are queried, so they track whichever cue is active at that moment.
    /// </summary>
    public ICommand<EffectsCollection> AddNewEffectsPresetCommand => new RelayCommand<EffectsCollection>(OnAddNewEffectsPresetCommand);

    public ICommand RemoveAllEffectsCommand => new RelayCommand(OnRemoveAllEffectsCommand, () => Drawing != null);

    public ICommand<EffectsCollection> RemoveEffectsPresetCommand => new RelayCommand<EffectsCollection>(OnRemoveEffectsPresetCommand);

    public ICommand<EffectsCollection> RenameEffectsPresetCommand => 
      new RelayCommand<EffectsCollection>(OnRenameEffectsPresetCommand, p => p != null);

    public ICommand<EffectCommandParameters> RemoveEffectCommand => 
      new RelayCommand<EffectCommandParameters>(OnRemoveEffectCommand, e => Drawing != null);

    public ICommand<EffectsCollection> SetEffectsPresetCommand => new RelayCommand<EffectsCollection>(OnSetEffectsPresetCommand);

    public ICommand SaveEffectsPresetCommand => new RelayCommand(OnSaveEffectsPresetCommand);

    public ICommand<EffectCommandParameters> UpdateEffectCommand => 
      new RelayCommand<EffectCommandParameters>(OnUpdateEffectsCommand, e => _activeMediaCue != null && Drawing != null);

    public ICommand UnlinkPresetCommand => new RelayCommand(OnUnlinkPresetCommand, () => Drawing != null);

    public ICommand SaveAsNewEffectPresetCommand => new RelayCommand(OnSaveAsNewEffectPresetCommand);

    #endregion

    /// <summary>
    /// The full stack is resent first. Then added effects get both handlers and removed ones lose
    /// them, so only effects in the current collection report parameter changes.
    /// </summary>
    private void Effects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      SetCIEffects();
      e.OldItems?.OfType<EffectParameters>().ForEach(p =>
      {
        p.ParametersChanged -= EffectParameterChanged;
        p.PropertyChanged -= EffectPropertyChanged;
      });
      e.NewItems?.OfType<EffectParameters>().ForEach(p =>
      {
        p.ParametersChanged += EffectParameterChanged;
        p.PropertyChanged += EffectPropertyChanged;
      });
    }

    private void EffectPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      SetCIEffects();
    }

    private void EffectParameterChanged(EffectParameters param)
    {
      // A parameter edit sends only the changed EffectParameters, not the whole collection as
      // SetCIEffects does.
      _manager.UpdateCIEffect(param);
      VisualMedia?.RefreshThumbnail();
    }

    private void OnAddNewEffectsPresetCommand(EffectsCollection preset)
    {
      if (Drawing == null)
        return;
      // The preset gets a fresh ID and copies of the current effects. The drawing then takes the
      // preset's name and ID, which links it to the preset, and HasChanges is cleared because the
      // two now match.
      preset.ID = Guid.NewGuid();
      Drawing.Effects.ForEach(i => preset.AddEffect(i.MakeCopy()));
      Drawing.Effects.Name = preset.Name;
      Drawing.Effects.ID = preset.ID;
      Drawing.Effects.HasChanges = false;
      preset.Lock();
      PresetCollection.AddNewEffectsPreset(preset);
    }

    private void OnRemoveEffectsPresetCommand(EffectsCollection preset)
    {
      // Every cue linked to this preset has its effects removed and its ID cleared before the
      // preset itself is deleted, so no drawing keeps the ID of a preset that is gone.
      SearchAllVisualMedia(preset, (m, p) => OnRemoveAllEffectsCommand((m as IDrawMedia)?.Drawing));
      PresetCollection.RemoveEffectsPreset(preset);
    }

    private void OnRenameEffectsPresetCommand(EffectsCollection preset)
    {
      ShowSavePresetDialog(
        LocalizedStrings.Get("CUE_INSPECTOR_EFFECTS_TAB_RENAME_PRESET_title"), preset.Name, name =>
        {
          preset.Name = name;
          // Linked drawings hold their own copy of the preset name, so the new name is pushed to
          // each of them.
          SearchAllVisualMedia(preset, (m, p) => ((IDrawMedia)m).Drawing.Effects.Name = p.Name);
        });
    }

    private void OnSetEffectsPresetCommand(EffectsCollection preset)
    {
      if (Drawing == null)
        return;
      Drawing.Effects.Name = preset.Name;
      Drawing.Effects.ID = preset.ID;
      // The preset's effects are copied, so later edits on this cue leave the preset unchanged.
      Drawing.Effects.UpdateEffects(preset.Select(p => p.MakeCopy()));
    }

    private void OnRemoveEffectCommand(EffectCommandParameters parameter)
    {
      Drawing.Effects.RemoveEffect(parameter.TargetEffectParameters);
    }

    private void OnRemoveAllEffectsCommand()
    {
      RemoveEffects(Drawing);
    }

    private void OnRemoveAllEffectsCommand(DrawingProperties drawing)
    {
      RemoveEffects(drawing);
    }

    private static void RemoveEffects(DrawingProperties drawing)
    {
      if (drawing == null)
        return;
      // Clearing the ID unlinks the drawing from any preset, so later preset saves or renames skip
      // it.
      drawing.Effects.ID = null;
      drawing.Effects.RemoveAllEffects();
    }

    private void OnSaveEffectsPresetCommand()
    {
      // The preset is found by matching ID. When the active effects match no preset, nothing is
      // saved.
      var preset = PresetCollection.FirstOrDefault(e => e.ID == MediaEffects?.ID);
      if (preset != null)
      {
        preset.UpdateEffects(MediaEffects.Collect(p => p.MakeCopy()));
        // Every linked cue, the active one included, receives its own fresh copies of the updated
        // preset's effects.
        SearchAllVisualMedia(preset, (m, p) => ((IDrawMedia)m).Drawing.Effects.UpdateEffects(p.Select(e => e.MakeCopy())) );
        Drawing.Effects.HasChanges = false;
      }
    }

    private void OnUpdateEffectsCommand(EffectCommandParameters parameter)
    {
      var target = parameter.TargetEffectParameters;
      // A replacement keeps the enabled state of the effect it replaces, while a newly added
      // effect always starts enabled.
      if (parameter.IsReplace)
        Drawing.Effects.ReplaceEffect(target, new EffectParameters(parameter.NewEffect, target.IsEnabled, false));
      else
        Drawing.Effects.AddEffect(new EffectParameters(parameter.NewEffect, true, false));
    }

    private void SearchAllVisualMedia(
      EffectsCollection preset,
      Action<MediaBase, EffectsCollection> action)
    {
      // The predicate accepts every playlist. Only VisualPlaylist instances and their MediaCue
      // items are searched, and a cue matches when its drawing's effects ID equals the preset's
      // ID.
      PlaylistHelper.GetPlaylists(
          DataVault.VisualPlaylistCollection,
          p => true).OfType<VisualPlaylist>()
        .SelectMany(p => p.OfType<MediaCue>())
        .Where(m =>
        {
          if (m.MediaAction.Media is IDrawMedia drawMedia)
          {
            var id = drawMedia.Drawing.Effects.ID;
            var presetID = preset.ID;
            return id == presetID;
          }

          return false;
        })
        .ForEach(i => action(i.MediaAction.Media, preset));
    }

    private void OnUnlinkPresetCommand()
    {
      Drawing.Effects.ID = null;
    }

    private void SetCIEffects()
    {
      // Sends the entire current collection, which may be null when no drawable cue is active.
      _manager.SetCIEffects(MediaEffects);
      VisualMedia?.RefreshThumbnail();
    }

    private void OnSaveAsNewEffectPresetCommand()
    {
      // The dialog opens with an empty name. On confirmation a new EffectsCollection goes through
      // the same path as the add-preset command.
      ShowSavePresetDialog(
        LocalizedStrings.Get("CUE_INSPECTOR_EFFECTS_TAB_NEW_PRESET_title"),
        string.Empty,
        n => OnAddNewEffectsPresetCommand(new EffectsCollection(n)));
    }

    private void ShowSavePresetDialog(string title, string name, Action<string> newNameCallback)
    {
      // One dialog content instance is reused across calls, so its name field is reset to the
      // given value each time.
      _savePresetContent.SetCurrentValue(SavePresetContent.PresetNameProperty, name);
      if (MessageDialogService.ShowSimpleContent(title, _savePresetContent))
      {
        var newName = _savePresetContent.PresetName;
        // A name equal to any existing preset's name, compared case-sensitively, shows an alert
        // and skips the callback. Renaming a preset to its own current name is rejected the same
        // way. A cancelled dialog does nothing.
        if (PresetCollection.Any(p => p.Name.Equals(newName)))
        {
          MessageDialogService.ShowAlert(LocalizedStrings.Get("CUE_INSPECTOR_EFFECTS_TAB_PRESET_ALERT_info") );
          return;
        }
        newNameCallback?.Invoke(newName);
      }
    }
  }
}
