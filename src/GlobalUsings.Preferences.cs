// ImportPreferenceVM names the audio bin's behaviours without their namespace.
global using AudioBehaviorType = ProPresenter.UI.AudioLibrary.AudioBehaviorType;
