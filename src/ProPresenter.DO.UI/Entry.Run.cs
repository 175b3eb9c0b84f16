/*
 * Starts the program or, when an instance already runs, passes this start's arguments to it and
 * exits. A first start builds the core, outputs, registration client and main window, wires
 * messages from later starts and runs the WPF loop until the main window closes, then saves the
 * first-launch flag. A later start writes its arguments to the shared data and then sends a
 * message. On receiving that message, the running instance takes the data and feeds it to the same
 * HandleArguments that handled its own arguments. Files found among the arguments reach the main
 * window's view model through ImportFile.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Pro.Common.Logging;
using Pro.Common.Versioning;
using Pro.Interprocess;
using Pro.Localization;
using Pro.Registration;
using NetworkLinkStandIn;
using ProPresenter.Controller;
using ProPresenter.Controller.NetworkAPI;
using ProPresenter.Controller.NetworkAPI.Receive;
using ProPresenter.Controller.Outputs;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.DO;
using ProPresenter.UI.Theming;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Preferences;
using ProPresenter.ViewModels.WhatsNew;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter
{
    public static partial class Entry
    {
        private const string UriScheme = "propresenter:";

        /// <summary>
        /// Runs the program: hands the arguments to the running instance if there is one, else starts everything,
        /// shows the main window and runs the WPF message loop until it closes.
        /// </summary>
        private static void Run(string[] args, InstanceValidator instanceValidator, SharedData<AppData> sharedData)
        {
            // The log file is set before the instance check, so a start that only hands over its
            // arguments is logged too.
            Log.SetOutputFile(LogFileManager.GetLogFileName(CommonPaths.Logs, LogFileName));
            Log.Info("Starting ProPresenter {0}", VersionInfo.FullDisplayAppVersion);

            using (var messages = new Messages<AppMessages>())
            {
                // Environment.Exit ends the process here, so a second start never reaches the
                // setup below.
                if (!instanceValidator.IsFirstInstance)
                {
                    Log.Info("ProPresenter is already running: handing the arguments over");
                    HandOverArguments(args, sharedData, messages);
                    Log.ShutdownOutputs();
                    Environment.Exit(DuplicateExitCode);
                }

                InitializeAnalytics(args);
                FollowReportingSettings();
                RegisterServices();
                InitWPF();
                // What the view models capture from here on posts to the UI thread.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(Application.Current.Dispatcher));
                InitCEF();
                // The flag is cleared only after the message loop returns, so packaged content
                // loads on each start until a run ends normally.
                if (Preferences.App.Settings.IsFirstLaunch)
                {
                    LoadPackagedContent();
                }
                var splash = ShowSplash();

                Log.Info("Starting the core...");
                var proCore = new ProCoreInstance(LogProCoreMessage);
                var manager = new CoreManager(proCore);
                var outputController = new ssAPIOutput(manager);
                var communicationOutput = new CommunicationOutput(manager);
                var registrationClient = new RegistrationClient();

                // The watermark is set once from the current state and then again on each
                // registration change; the handler reads the client's properties, not the event
                // argument.
                UpdateWatermark(proCore, registrationClient.IsRegistered, registrationClient.IsActiveSeat);
                registrationClient.RegistrationChanged += e => UpdateWatermark(proCore, registrationClient.IsRegistered, registrationClient.IsActiveSeat);

                // Declared before the alert handler so its closure can reach the window; the
                // handler may run before the window is assigned, hence the null-conditional close.
                MainWindow mainWindow = null;
                // Lets the countdown close the window only once, however many alerts run out.
                var quitting = false;
                // The alert is posted to the dispatcher, so it is shown on the UI thread whichever
                // thread raises the event.
                registrationClient.SystemTimeDiscrepancyDetected += seconds => Application.Current.Dispatcher.BeginInvoke(() =>
                    ShowCountdownAlert(LocalizedStrings.Get("REGISTRATION_SYSTEM_TIME_DISCREPANCY_ALERT_message"), seconds, () =>
                    {
                        if (!quitting)
                        {
                            quitting = true;
                            mainWindow?.CloseWithoutConfirmation();
                        }
                    }));

                // One handler is shared by both view models through static assignment, made before
                // the main window and its view model are created.
                var serverStateHandler = new ServerStateHandler(Preferences.Network.Settings);
                MessagesVM.AssignServerStateHandler(serverStateHandler);
                NetworkPreferenceVM.AssignServerStateHandler(serverStateHandler);
                NetworkLinkVM.AssignService(new NetworkLinkService(LinkNetwork.Load()));

                mainWindow = new MainWindow(messages, splash, outputController);
                var mainLayoutVM = new MainLayoutVM(manager, outputController, communicationOutput, messages, registrationClient);
                mainWindow.DataContext = mainLayoutVM;
                mainWindow.ContentRendered += OnContentRendered;
                // A local function so it can unsubscribe itself: the welcome shows on the first
                // ContentRendered only.
                void OnContentRendered(object sender, EventArgs e)
                {
                    mainWindow.ContentRendered -= OnContentRendered;
                    ShowWelcome(mainLayoutVM.WelcomeVM, (WhatsNewVM)mainLayoutVM.WhatsNewVM);
                }

                // A message from a later start is handled on the UI thread, and the window is then
                // brought forward.
                messages.Received += m => Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    HandleMessage(m, sharedData, registrationClient, ImportFile);
                    mainWindow.Activate();
                });
                // Received is wired before Listen, so a message that arrives at once already has a
                // handler.
                messages.Listen();
                // This start's own links and files are handled once listening has begun and before
                // the loop runs.
                HandleArguments(args, registrationClient, ImportFile);

                // With this mode, Run returns when the main window closes and the settings below
                // are then saved.
                Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
                Application.Current.Run(mainWindow);

                Preferences.App.Settings.IsFirstLaunch = false;
                Preferences.App.Settings.UpdateSettingsFile();
            }
        }

        /// <summary>Leaves the arguments in the shared data and tells the running instance; false when none listens.</summary>
        internal static bool HandOverArguments(string[] args, SharedData<AppData> sharedData, Messages<AppMessages> messages)
        {
            // The data is written before the message is sent, so the receiver finds it when the
            // message arrives.
            sharedData.Write(new AppData { Arguments = args });
            return messages.Send(AppMessages.HandleArguments);
        }

        /// <summary>Takes a message of another start: its arguments are handled as this start's.</summary>
        internal static void HandleMessage(AppMessages message, SharedData<AppData> sharedData, RegistrationClient registrationClient, Action<string> importFile)
        {
            // A message of any other kind, or no AppData to take, does nothing; null Arguments
            // count as none.
            if (message == AppMessages.HandleArguments && sharedData.Take() is AppData data)
            {
                HandleArguments(data.Arguments ?? new string[0], registrationClient, importFile);
            }
        }

        /// <summary>
        /// A propresenter://main/register/NAME/CODE link registers the program with its name and unlock code;
        /// a file is imported. Options (--key=value) are left to the start.
        /// </summary>
        internal static void HandleArguments(string[] args, RegistrationClient registrationClient, Action<string> importFile)
        {
            // Options such as "--key=value" are skipped here.
            foreach (var arg in args.Where(a => !a.StartsWith("--")))
            {
                // The scheme test ignores case, so "PROPRESENTER:..." is treated as a link too.
                if (arg.StartsWith(UriScheme, StringComparison.OrdinalIgnoreCase))
                {
                    if (UriParser.TryParseUnlockCode(arg.Substring(UriScheme.Length), out var name, out var unlockCode))
                    {
                        Log.Info("Registering {0} from a link...", name);
                        // The callback only logs the result; the seat count is not used.
                        registrationClient.TryRegister(name, unlockCode, (result, seats) => Log.Info("Registration from a link: {0}", result));
                    }
                    else
                    {
                        Log.Warning("Unknown link: {0}", arg);
                    }
                }
                else if (File.Exists(arg))
                {
                    // An argument that is neither a link nor an existing file is passed over
                    // without a log entry.
                    importFile(arg);
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no main window or its data context is not an IMainLayoutVM.
        /// </summary>
        private static void ImportFile(string file)
        {
            (Application.Current.MainWindow?.DataContext as IMainLayoutVM)?.ImportPendingFile(file);
        }
    }
}
