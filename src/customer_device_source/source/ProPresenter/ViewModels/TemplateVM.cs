using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.IO;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.Export;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Themes;
using ProPresenter.UI.ViewModels;
using static Pro.Common.Strings.StringExtensions;

namespace ProPresenter.ViewModels
{
    public class TemplateVM : LinkedNotifyPropertyChangedBase, ITemplateVM
    {
        #region Members

        private readonly ISlideSelectorStrategy _slideSelectorStrategy;
        private readonly IThemePrompt _themePrompt;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the default theme
        /// </summary>
        public Theme DefaultTheme => Themes.DefaultTheme;

        /// <summary>
        /// Gets the collection of all themes
        /// </summary>
        public ThemeCollection Themes { get; }

        /// <summary>
        /// Command to create a new theme from the current selected item in the editor
        /// </summary>
        public ICommand NewThemeCommand => new RelayCommand(() => PromptSave(SaveNewThemeCommand));

        /// <summary>
        /// Command to delete an existing theme
        /// </summary>
        public ICommand<Theme> DeleteThemeCommand => new RelayCommand<Theme>(OnDeleteThemeCommand);

        /// <summary>
        /// Command to edit an existing theme
        /// </summary>
        public ICommand<Theme> EditThemeCommand => new RelayCommand<Theme>(t => EditTheme?.Invoke(t));

        /// <summary>
        /// Command to export a theme to the chooses location on the file system
        /// </summary>
        public ICommand ExportThemeCommand => new RelayCommand(OnExportThemeCommand, () => Themes.Any());

        /// <summary>
        /// Command to create a new theme using the current slide selection
        /// </summary>
        public ICommand AddSelectionToNewThemeCommand => new RelayCommand(() => PromptSave(SaveSlidesToNewThemeCommand));

        /// <summary>
        /// Command to add the current to an existing theme collection
        /// </summary>
        public ICommand<Theme> AddSelectionToThemeCommand => new RelayCommand<Theme>(OnAddSelectionToThemeCommand, t => t != null);

        /// <summary>
        /// Command to create a new theme, overwriting or renaming if necessary
        /// </summary>
        private ICommand<string> SaveNewThemeCommand => new RelayCommand<string>(n => SaveNewTheme(n), CanSaveNewTheme);

        /// <summary>
        /// Command to create a new theme using the current selection overwriting or renaming if necessary
        /// </summary>
        private ICommand<string> SaveSlidesToNewThemeCommand => new RelayCommand<string>(n => SaveNewTheme(n, _slideSelectorStrategy.GetSelectedSlides()), CanSaveNewTheme);

        /// <summary>
        /// Event fired when a theme is to be edited.
        /// </summary>
        public event Action<Theme> EditTheme;

        #endregion

        #region Constructors

        public TemplateVM(ThemeCollection themes, ISlideSelectorStrategy slideSelectorStrategy, IThemePrompt themePrompt = null)
        {
            Themes = themes;
            _slideSelectorStrategy = slideSelectorStrategy;
            _themePrompt = themePrompt ?? new ThemePrompt();

            LinkProperties("DefaultTheme", "DefaultTheme", null);

            Themes.PropertyChanged += RaiseLinkedValues;

            Themes.CollectionChanged += (s, e) => OnPropertyChanged(nameof(Themes));
        }

        #endregion
        #region Methods

        /// <summary>
        /// Adds the selected slides to a theme
        /// </summary>
        private void OnAddSelectionToThemeCommand(Theme theme)
        {
            theme.Add(_slideSelectorStrategy.GetSelectedSlides());
        }

        /// <summary>
        /// Adds the selected collection of slides to a new theme
        /// </summary>
        private void AddSelectionToNewTheme(string themeName, IEnumerable<CustomSlide> slides = null)
        {
            if (themeName == null)
            {
                return;
            }

            var theme = Themes.FirstOrDefault(t => t.Name.Equals(themeName, StringComparison.OrdinalIgnoreCase));

            var hasSlides = slides != null && slides.Any();

            if (theme != null)
            {
                theme.Clear();

                if (hasSlides)
                {
                    theme.Add(slides);
                }
                else
                {
                    theme.Add();
                    EditTheme?.Invoke(theme);
                }

                theme.Name = themeName;

            }
            else
            {
                if (hasSlides)
                {
                    Themes.Add(themeName, slides);
                }
                else
                {
                    Themes.Add(themeName);
                    EditTheme?.Invoke(Themes.First(t => t.Name == themeName));
                }
            }

            OnPropertyChanged(nameof(Themes));
        }

        /// <summary>
        /// Prompts for a saving a theme using the current selection
        /// </summary>
        private void PromptSave(ICommand<string> saveCommand) 
            => _themePrompt.SaveNewTheme(saveCommand);

        /// <summary>
        /// Determines if a name can be used to save a new theme to the file system
        /// </summary>
        private bool CanSaveNewTheme(string name) =>
                IOValidation.Validate(CommonPaths.Themes, name, null, out _, out _)
                            .IsAnyOf(IOValidationError.Success, IOValidationError.NoName);

        /// <summary>
        /// Saves a new theme to the file system, allowing to overwrite or rename if slected
        /// </summary>
        private void SaveNewTheme(string name, IEnumerable<CustomSlide> slides = null)
        {
            if (Themes.DoesThemeExist(name))
            {
                _themePrompt.ResolveConflict(out var rename, out var cancel);

                if (cancel)
                {
                    return;
                }

                if (!rename)
                {
                    name = name.DuplicateName(Themes, t => t.Name);
                }
            }

            AddSelectionToNewTheme(name, slides);
        }

        /// <summary>
        /// Confirms the theme should be deleted
        /// </summary>
        private void OnDeleteThemeCommand(Theme theme)
        {
            if (_themePrompt.ConfirmDelete(theme))
            {
                Themes.Remove(theme);
            }
        }

        /// <summary>
        /// Prompts for an export location and exports a theme to the file system
        /// </summary>
        private void OnExportThemeCommand()
        {
            if (_themePrompt.Export(out var themes, out var location))
            {
                new ExportProcess(themes, location, null).StartExport();
            }
        }

        #endregion
    }
}
