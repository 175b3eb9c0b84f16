#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

using Pro.Common;
using Pro.Common.Collections;
using Pro.Common.FileSystem;
using Pro.Common.Utility;

using Pro.DO;
using Pro.DO.Token;

using Pro.Localization;

using Pro.UI.Components;
using Pro.UI.DialogService;

using ProPresenter.DO;

using ProPresenter.UI.Commands;
//using ProPresenter.UI.Mvvm;
//using ProPresenter.UI.Settings;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.CCLI;
using ProPresenter.DO.Media;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.ViewModels.Preferences;
using ProPresenter.DO.Themes;

using ProPresenter.Controller;
using ProPresenter.UI.Preferences.General;

//using ProCore.Colors;
using System.Globalization;
using Pro.DO;
//using Pro.DO.Controls;
using ProPresenter.DO.Preferences;
using System.IO;
//using ProPresenter.Wires;
using Pro.UI;
using System.Collections.Generic;
//using ProCore;
using ProPresenter.UI.Preferences;
//using ProPresenter.DO.Wires;
//using ProPresenter.Wires.Translators;
//using ProPresenter.Wires.Listeners;
//using ProPresenter.Wires.Listeners.Events;
//using Pro.Events;
//using ProPresenter.DO.Storage;
using Pro.Interprocess;
//using Pro.Interprocess.Events;
using Pro.Common.Components;
//using ProPresenter.DO.Language;
//using ProPresenter.UI.ViewModels.General;
//using Pro.Localization.Models;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Presentation;

using static ProPresenter.DO.Preferences.General;

#endregion

namespace ProPresenter.ViewModels.Preferences
{
  #region GeneralPreferenceVM Class

  /// <summary>
  /// Most properties pass straight through to Settings, DataVault.CCLIPresentation or the
  /// CoreManager. HookupLinkedProperties maps their change notifications onto this view model's
  /// property names.
  /// </summary>
  public class GeneralPreferenceVM : LinkedNotifyPropertyChangedBase, IGeneralPreferenceVM
  {
    #region Public Events

    public event Action<CCLIPresentation> EditCCLITemplate;

    public event Action<UndoStack> StackChanged;

    #endregion

    #region Public Properties

    public bool EnableCrashReporting
    {
      get { return Settings.EnableCrashReporting; }
      set { Settings.EnableCrashReporting = value; }
    }

    public bool ContiguousViewEnabled
    {
      get { return _manager.IsContiguousActive; }
      set { _manager.IsContiguousActive = value; }
    }

    public bool ShowHoW
    {
      get { return Settings.ShowHoW; }
      set { Settings.ShowHoW = value; }
    }

    public bool EnableAnalytics
    {
      get { return Settings.EnableAnalytics; }
      set { Settings.EnableAnalytics = value; }
    }

    /// <summary>
    /// Null until a logo's metadata has loaded. RemoveLogoCommand and OpenFileLocationCommand are
    /// enabled only while it is non-null.
    /// </summary>
    public BitmapSource LogoImageSource => _manager.Logo?.VisualMedia.Drawing.PreviewImage;
    
    public bool DisplayCopyright
    {
      get { return DataVault.CCLIPresentation.Display; }
      set { DataVault.CCLIPresentation.Display = value; }
    }

    public bool CCLILayoutOpen
    {
      get
      {
        return _ccliLayoutOpen;
      }
      set
      {
        SetValue(nameof(CCLILayoutOpen), ref _ccliLayoutOpen, value);
      }
    }

    public string LicenseNumber
    {
      get { return DataVault.CCLIPresentation.License; }
      set { DataVault.CCLIPresentation.License = value; }
    }

    /// <summary>
    /// Reads and writes whichever layout data object is current; the CCLILayoutData link action
    /// swaps that object.
    /// </summary>
    public string CCLILayoutText
    {
      get { return _cCLILayoutData.Text; }
      set
      {
        _cCLILayoutData.Text = value;
      }
    }
    
    public TokenCollection CCLITokens
    {
      get { return _cCLILayoutData.Tokens; }
    }

    /// <summary>
    /// A fixed set of tokens offered to the token box, built separately for each view model.
    /// </summary>
    public TokenCollection AvailableCCLITokens { get; } = new TokenCollection()
    {
      new CCLIToken(CCLITokenType.SongTitle),
      new CCLIToken(CCLITokenType.SongAuthor),
      new CCLIToken(CCLITokenType.LicenseNumber),
      new CCLIToken(CCLITokenType.Year),
      new CCLIToken(CCLITokenType.Copyright),
      new CCLIToken(CCLITokenType.Author),
      new CCLIToken(CCLITokenType.PowerPointEvent)
    };

    public CCLIReportCollection CCLIReportList => Settings.CCLIReport;

    public CCLIDisplayType CCLIDisplayType
    {
      get { return DataVault.CCLIPresentation.DisplayType; }
      set { DataVault.CCLIPresentation.DisplayType = value; }
    }

    public string SelectedLanguage
    {
      get { return Settings.SelectedLanguage; }
      set { Settings.SelectedLanguage = value; }
    }
    
    /// <summary>
    /// Scans the localization folder again on every read.
    /// </summary>
    public IEnumerable<string> AvailableLanguages
    {
      get { return GetAvailableLanguages(); }
    }

    #endregion

    #region Public Commands

    ///<summary> Returns a command that adds a logo </summary>
    public ICommand AddLogoCommand
    {
      // Every command getter returns a new RelayCommand. The CanExecute lambdas read live state,
      // so nothing is cached.
      get { return new RelayCommand(() => OnAddLogoCommand()); }
    }

    ///<summary> Returns a command that removes the logo </summary>
    public ICommand RemoveLogoCommand
    {
      get { return new RelayCommand(() => OnRemoveLogoCommand(), () => LogoImageSource is not null); }
    }

    ///<summary> Returns a command that opens the folder location of the selected logo </summary>
    public ICommand OpenFileLocationCommand
    {
      get
      {
        return new RelayCommand(
          () =>
          {
            ProcessHelper.ShowFileInExplorer(Settings.LogoFilename);
          },
          () => LogoImageSource is not null);
      }
    }

    ///<summary> Returns a command that displays the CCLI Layout Window </summary>
    public ICommand OpenCCLILayoutCommand
    {
      get { return new RelayCommand(() => CCLILayoutOpen = true); }
    }

    ///<summary> Returns a command that displays the CCLI Report Window </summary>
    public ICommand OpenCCLIReportCommand
    {
      // The window is built on first use with this view model as its DataContext. Later opens only
      // make it visible again.
      get { return new RelayCommand(() => _ccliReportWindow.Value.Visibility = Visibility.Visible); }
    }

    ///<summary> Returns a command that resets the CCLI Report window if confirmed </summary>
    public ICommand ResetCCLIReportCommand
    {
      // Reset and export are enabled only while the report has at least one entry.
      get { return new RelayCommand(OnResetCCLIReportCommand, () => Settings.CCLIReport.Any()); }
    }

    ///<summary> Returns a command that Exports the CCLI Report List </summary>
    public ICommand ExportCCLIReportCommand
    {
      get { return new RelayCommand(OnExportCCLIReportCommand, () => Settings.CCLIReport.Any()); }
    }

    ///<summary> Returns a command that Edit the CCLI Template </summary>
    public ICommand<ShowSource> EditTemplateCommand
    {
      get { return new RelayCommand<ShowSource>(OnEditTemplateCommand); }
    }

    ///<summary> Returns a command that toggles the value of contiguous view.</summary>
    public ICommand ShowMultiplePlaylistItemsCommand
    {
      get { return new RelayCommand(() => ContiguousViewEnabled = !ContiguousViewEnabled); }
    }
    
    /// <summary> Returns a command when gotfocus is fired on the CCLI Text box </summary>
    public ICommand GotFocusCommand
    {
      get { return new RelayCommand(() => StackChanged?.Invoke(_cCLILayoutData.UndoStack)); }
    }

    /// <summary> Returns a command fired when undo-able changes are starting on the CCLI Token Box </summary>
    public ICommand<bool> DocumentChangeStartedCommand
    {
      get { return new RelayCommand<bool>(OnDocumentChangedStarted); }
    }

    /// <summary> Returns a command fired when undo-able changes are ending on the CCLI Token Box </summary>
    public ICommand<bool> DocumentChangeEndedCommand
    {
      get { return new RelayCommand<bool>(OnDocumentChangedEnded); }
    }

    #endregion

    #region Constructor

    ///<summary> Creates a new General Preference ViewModel with the given core manager </summary>
    /// <param name="manager">The CoreManager that holds the logo and the contiguous view state.</param>
    public GeneralPreferenceVM(CoreManager manager)
    {
      _manager = manager;
      // An empty filename leaves the logo unset. Any other name starts a load, and the logo
      // appears once its metadata arrives.
      SetLogo(Settings.LogoFilename);

      _cCLILayoutData = Settings.CCLILayoutData;
      // Once the link action runs, it removes this handler from the old object before adding it to
      // the new one.
      _cCLILayoutData.DataModified += CCLILayoutData_DataModified;
     

      HookupLinkedProperties();

      _ccliReportWindow = new Lazy<CCLIReportWindow>(() => new CCLIReportWindow() { DataContext = this });
    }

    #endregion

    #region Private Methods
      #region Linked Properties
    /// <summary>
    /// Hooks up the linked properties between the viewmodel and the preferences data.
    /// </summary>
    private void HookupLinkedProperties()
    {
      // direct links
      LinkProperties("Logo", "LogoImageSource");
      // Each pair is (source property name, view-model property name). A change to the first
      // raises the second.
      LinkProperties("EnableCrashReporting", "EnableCrashReporting");
      LinkProperties("ShowHoW", "ShowHoW");
      LinkProperties("EnableAnalytics", "EnableAnalytics");
      // This name comes from the CoreManager, not from Settings.
      LinkProperties("IsContiguousActive", "ContiguousViewEnabled");

      // Raised by the CCLI layout data object, which is subscribed below.
      LinkProperties("Text", "CCLILayoutText");
      // Hook up our CCLI Info
      LinkProperties("Display", "DisplayCopyright");
      LinkProperties("License", "LicenseNumber");
      LinkProperties("DisplayType", "CCLIDisplayType");
      LinkProperties("SelectedLanguage", "SelectedLanguage");

      // An empty or missing file clears the logo at once. An existing file starts a new load, and
      // the old logo stays until that load succeeds.
      LinkAction("LogoFilename", () =>
      {
        if(string.IsNullOrWhiteSpace(Settings.LogoFilename) == false &&
           File.Exists(Settings.LogoFilename))
        {
          SetLogo(Settings.LogoFilename);
          return;
        }

        _manager.Logo = null;
      });

      LinkAction("CCLILayoutData", () =>
      {
        // The flag is set while CCLILayoutData_DataModified writes the same object back to
        // Settings. That write must not unhook and rehook the object being edited.
        if(_ignoreCCLILayoutChanges)
        {
          return;
        }

        _ignoreCCLILayoutChanges = true;

        if(_cCLILayoutData is not null)
        {
          // Both handlers are unhooked from the old object first, so it can no longer raise
          // notifications into this view model after the swap.
          _cCLILayoutData.DataModified -= CCLILayoutData_DataModified;
          _cCLILayoutData.PropertyChanged -= RaiseLinkedValues;
        }

        _cCLILayoutData = Settings.CCLILayoutData;

        if(_cCLILayoutData is not null)
        {
          _cCLILayoutData.DataModified += CCLILayoutData_DataModified;
          _cCLILayoutData.PropertyChanged += RaiseLinkedValues;

        }

        // The whole object changed, so both text and tokens are raised, not just the property that
        // fired.
        this.OnPropertyChanged(nameof(CCLILayoutText));
        this.OnPropertyChanged(nameof(CCLITokens));

        _ignoreCCLILayoutChanges = false;
      });
      

      //Hook up property change events to the linked properties.
      Settings.PropertyChanged += RaiseLinkedValues;
      _manager.PropertyChanged += RaiseLinkedValues;

      Settings.PropertyChanged += RaiseLinkedValues;
      DataVault.CCLIPresentation.PropertyChanged += RaiseLinkedValues;
      // Subscribes to the first layout data object; the CCLILayoutData link action moves this
      // subscription whenever Settings replaces it.
      _cCLILayoutData.PropertyChanged += RaiseLinkedValues;
    }

    private void CCLILayoutData_DataModified()
    {
      if(_ignoreCCLILayoutChanges)
      {
        return;
      }

      _ignoreCCLILayoutChanges = true;
      // Hands the edited instance back to Settings so the change is stored. The flag stops the
      // CCLILayoutData notification this causes from re-running the swap.
      Settings.CCLILayoutData = _cCLILayoutData;
      _ignoreCCLILayoutChanges = false;
    }

    #endregion

    #region Logo Management

    ///<summary> Creates a file filter and filedialog to allow the user to selected a logo file. </summary>
    private void OnAddLogoCommand()
    {
      var fileDialog = new OpenFileDialog
      {
        Filter = FileFilters.ImageFilter,
        Multiselect = false
      };

      // ShowDialog returns bool?. Only an explicit true counts, so cancelling keeps the current
      // logo.
      if(fileDialog.ShowDialog() == true)
      {
        // Loading happens in the LogoFilename link action, not here.
        Settings.LogoFilename = fileDialog.FileName;
      }
    }

    ///<summary> Removes the logo from the file path and clears the logo from the main window. </summary>
    private void OnRemoveLogoCommand()
    {
      // An empty filename makes the LogoFilename link action set _manager.Logo to null.
      Settings.LogoFilename = string.Empty;
    }

    /// <summary>
    /// Creates a new media from the selected file path.
    /// </summary>
    /// <param name="filename">The logo media we wish to upload.</param>
    private void SetLogo(string filename)
    {
      // Null or whitespace leaves _manager.Logo as it is; clearing it is the link action's job.
      if(string.IsNullOrWhiteSpace(filename))
      {
        return;
      }

      var media = MediaHelper.CreateEmptyMedia(filename);
      // Each callback detaches itself when it runs.
      media.MetadataLoadSuccessful += LogoMetadataLoaded;
      media.MetadataLoadFailed += LogoMetadataLoadFailed;
      // Only starts the load; _manager.Logo is set in LogoMetadataLoaded.
      media.UpdateSource(filename, true);
    }

    /// <summary>
    /// If the media metadata fails to load, handle details.
    /// </summary>
    /// <param name="media">The logo media we failed to load.</param>
    private void LogoMetadataLoadFailed(MediaBase media)
    {
      media.MetadataLoadFailed -= LogoMetadataLoadFailed;
      // Clearing the filename makes the link action drop the logo, so a file that cannot be read
      // is not kept as the logo.
      OnRemoveLogoCommand();
    }
    
    /// <summary>
    /// If the media metadata loads, handle details.
    /// </summary>
    /// <param name="media">The logo media we loaded</param>
    private void LogoMetadataLoaded(MediaBase media)
    {
      var visualMedia = media as VisualMedia;
      visualMedia.MetadataLoadSuccessful -= LogoMetadataLoaded;
      visualMedia.Drawing.ScaleBehavior = Pro.ssAPI.ScaleBehavior.Center;
      // The logo is centred and shown on the background layer.
      _manager.Logo = new MediaAction(visualMedia) { TriggerLayer = TriggerLayer.Background };
    }

    #endregion

    

    #region CCLI Layout Methods

    ///<summary> Asks the parent window to edit the CCLI Template and sets the CCLI Open to be false because we don't want this window stealing focus from the CCLI editor. </summary>
    private void OnEditTemplateCommand(ShowSource source)
    {     
      CCLILayoutOpen = false;
      EditCCLITemplate?.Invoke(DataVault.CCLIPresentation);

      // Any other source publishes no editor event.
      switch(source)
      {
        case ShowSource.PreferencesWindow:
          MainViewCopyrightEditorEvent.Publish(MainViewSource.Preferences);
          break;
        case ShowSource.CCLIReporting:
          MainViewCopyrightEditorEvent.Publish(MainViewSource.Reporting);
          break;
      }
    }
    #endregion

    #region CCLI Report Methods


    /// <summary> Resets the CCLI Report List </summary>
    private void OnResetCCLIReportCommand()
    {
      // The title is empty and Yes is the default button. Only a Yes answer clears the report.
      var confirmation = MessageDialogService.ShowDialog<DefaultButtons>(string.Empty, LocalizedStrings.Get("GENERAL_PREFERENCES_CCLI_REPORTING_RESET_ALERT_message"), DefaultButtons.Yes | DefaultButtons.No, DefaultButtons.Yes);
      if(confirmation == DefaultButtons.Yes)
      {
        Settings.CCLIReport.Clear();
      }
    }

    ///<summary> Creates a file filter and filedialog to allow the user to export the CCLI Report List to a file. </summary>
    private void OnExportCCLIReportCommand()
    {
      // Suggests a file named CCLIData in the Documents folder.
      var fileDialog = new SaveFileDialog
      {
        Filter = FileFilters.TextFilter,
        FileName = "CCLIData",
        InitialDirectory = CommonPaths.DocumentsFolder
      };

      if(fileDialog.ShowDialog() == true)
      {
        Settings.CCLIReport.Export(fileDialog.FileName);
      }
    }
    #endregion

    /// <summary> Fired when the focus is lost from a document change and the transaction should be finalized. </summary>
    /// <param name="autoFinalize">True to automatically finalize the transaction.</param>
    private void OnDocumentChangedEnded(bool autoFinalize)
    {
      // Closes the commit opened by OnDocumentChangedStarted; the two calls are paired.
      _cCLILayoutData.UndoStack.EndCommit(null, null, autoFinalize);
    }

    /// <summary> Fired when document changes are going to start and ctrl-z should be fed through the CCLI UndoStack </summary>
    /// <param name="isTokens">true for Tokens, false for CCLi text</param>
    private void OnDocumentChangedStarted(bool isTokens)
    {
      // The undo entry is labelled as a token change or a text change, depending on which box
      // started editing.
      _cCLILayoutData.UndoStack.BeginCommit(isTokens ? UndoActionTypes.CCLILayoutTokens.ToAction() : UndoActionTypes.CCLILayoutText.ToAction());
    }

    /// <summary> Get all languages from the localization folder and return them as a string list </summary>
    /// <returns>List Of All Languages</returns>
    private static IEnumerable<string> GetAvailableLanguages()
    {
      // The path is relative, so it resolves against the working directory. Each subfolder name
      // must be a culture name, or CultureInfo throws. The text after the last dot is dropped, so
      // a folder named "a.b" is read as "a".
      IEnumerable<CultureInfo> availableLanguages = Directory.GetDirectories("resources\\Localizations").Select(f => new CultureInfo(Path.GetFileNameWithoutExtension(f)));

      List<CultureInfo> uniqueCultures = new List<CultureInfo>();
      foreach(CultureInfo culture in availableLanguages)
      {
        // Keeps one culture per two-letter language. For example, with "en-US" and "en-GB", only
        // whichever the listing returns first is kept.
        if(uniqueCultures.FirstOrDefault(c => c.TwoLetterISOLanguageName == culture.TwoLetterISOLanguageName) == null)
        {
          // We don't have an equivalent culture, add it to our lists.
          uniqueCultures.Add(culture);
        }
      }

      // Return all culture names (in English)
      return uniqueCultures.Select(c => c.EnglishName).Prepend("Default");
    }
    #endregion

    #region Private Fields

    private readonly CoreManager _manager;

    private CCLILayoutData _cCLILayoutData;
    private readonly Lazy<CCLIReportWindow> _ccliReportWindow;

    private bool _ccliLayoutOpen;

    /// <summary>
    /// Set around the hand-off between Settings.CCLILayoutData and _cCLILayoutData, so neither side
    /// echoes the other.
    /// </summary>
    private bool _ignoreCCLILayoutChanges;

    #endregion
  }

  #endregion
}
