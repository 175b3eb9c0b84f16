// Entry and MainWindow (namespace ProPresenter) name the preference groups as Preferences.General.Settings.
global using Preferences = ProPresenter.DO.Preferences;
