// The media cue inspector's PropertiesVM names the audio bin's behaviour type without its namespace.
global using AudioBehaviorType = ProPresenter.UI.AudioLibrary.AudioBehaviorType;
// CueInspectorVM names the render view parameters of Pro.Interprocess without its namespace.
global using CreateRenderViewParameters = Pro.Interprocess.CreateRenderViewParameters;
global using DestroyRenderViewParameters = Pro.Interprocess.DestroyRenderViewParameters;
