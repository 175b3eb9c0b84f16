// MainLayoutVM names the media inspector's interface and the communication output without their namespaces.
global using ICueInspectorVM = ProPresenter.UI.ViewModels.CueInspector.ICueInspectorVM;
global using CommunicationOutput = ProPresenter.Controller.Outputs.Communication.CommunicationOutput;
// MainLayoutVM names the media play state with ProCore.Interop's names.
global using MediaStatus = ProPresenterCore.ProCore.Interop.Triggering.Types.MediaStatus;
// MenuLayoutVM reads the logo's still without the media namespace.
global using static ProPresenter.DO.Media.DrawingPropertiesExtensions;
