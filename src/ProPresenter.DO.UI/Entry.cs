/*
 * Starts the application and tears it down. It first checks that every common folder exists and is
 * writable, then registers a crash handler that shows and submits a report before exiting with an
 * error code. It initializes the GPU, sets the working directory, and runs the app under an
 * instance validator and shared data. Shutdown then stops the worker pool, CEF and WPF in that
 * order, and any update the app requested is installed after all of that. WPF and CEF are set up
 * lazily and guarded, so calling their init helpers again does nothing.
 */
using CefSharp;
using Pro.CrashRecovery;
using Pro.Interprocess;
using Pro.Localization;
using Pro.Registration;
using Pro.Reporting;
using Pro.UI;
using Pro.UI.Controls;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Media;
using ProPresenter.DO.Updates;
using ProPresenter.UI;
using ProPresenter.UI.Theming;
using ProPresenter.UI.ViewModels;
using ProPresenter.Windows;
using ProPresenterCore.ProCore.Interop;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using Brush = System.Windows.Media.Brush;
using Pro.Common.ServiceManager;
using Pro.Common.MessageService;
using ProPresenter.ViewModels;
using ProPresenter.DO.Analytics;
using Pro.Common.Background;
using Pro.Registration.Exceptions;

namespace ProPresenter
{
	/// <summary>
	/// The entry point for ProPresenter.
	/// </summary>
	public static partial class Entry
	{
		private const int NormalExitCode = 0;
		private const int DuplicateExitCode = -1;
		private const int ErrorExitCode = -2;
		
		private const string InstallPath = "GLSL";
		private const string LogFileName = "Log";

		/// <summary>
		/// The main entry point for this application.
		/// </summary>
		/// <param name="args">Any command-line arguments that were passed.</param>
		[STAThread]
		[HandleProcessCorruptedStateExceptions]
		public static void Main(string[] args)
		{
			// Only the InstallUpdateRequested handler sets this. If no update was requested it
			// stays null, and the installer is skipped.
			UpdateDownload update = null;

			// Runs before anything else so that a missing or unwritable folder stops startup:
			// shouldExit is true here.
			CheckPathPermissions();

			// FatalErrorShutdown ends in Environment.Exit, so control never returns to the code
			// that crashed.
			Dreamcatcher.WakeUp += crash =>
			{
				HandleCrash(crash);
				FatalErrorShutdown();
			};

			// Tells the reporter where crash reports go, which log file to attach, and the app
			// name ("ProPresenter", via nameof).
			Stargazer.SetAppInfoProvider((out string reportRootPath, out string logFileName, out string appName) =>
			{
				reportRootPath = CommonPaths.CrashReports;
				logFileName = Pro.Common.Logging.LogFileManager.GetLogFileName(CommonPaths.Logs, LogFileName);
				appName = nameof(ProPresenter);
			});

			ProPresenterCore.ProCore.Interop.ProCore.InitializeGPU(Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyProductAttribute>().Product);
			// Relative paths such as resources\Localizations and resources\Sample Content\Themes
			// resolve against the executable's folder, not against the folder the app was launched
			// from.
			Directory.SetCurrentDirectory(Path.GetFullPath(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)));

			// Each raise overwrites the captured value, so only the last requested update is
			// installed.
			AppControl.InstallUpdateRequested += u => update = u;

			using (var instanceValidator = new InstanceValidator())
			using (var sharedData = new SharedData<AppData>())
			{
				Run(args, instanceValidator, sharedData);
				// Runs inside the using block, so workers, CEF and WPF stop before the instance
				// validator and shared data are disposed.
				Shutdown();
			}

			if (update is {})
			{
				Pro.Common.Logging.Log.Info("Starting update installer...");
				update.RunUpdateInstaller();
			}
			Pro.Common.Logging.Log.Info("Main Ended");
			Pro.Common.Logging.Log.ShutdownOutputs();
			Environment.Exit(NormalExitCode);
		}

		private static void CheckPathPermissions()
		{
			CheckPathPermissions(shouldExit: true);

			// A later base-folder change only warns (shouldExit false) and keeps the app running.
			CommonPaths.BaseFolderChanged += f =>
			{
				CheckPathPermissions(shouldExit: false);
			};
		}

		private static void RegisterServices()
		{
			ServiceManager.RegisterInstance<IMessageService>(new MessageService());
			ServiceManager.RegisterInstance<IIndexingService>(new IndexingService());
			ServiceManager.RegisterInstance<IMediaMetadataCacheService>(new MediaMetadataCache(new MediaMetadataCacheRepository()));
		}

		private static void InitializeAnalytics(string[] args)
		{
			Stargazer.EnableAnalytics = Preferences.General.Settings.EnableAnalytics;
			Stargazer.EnableCrashReporting = Preferences.General.Settings.EnableCrashReporting;

			EventPublisher.AddDefaultHandler();

			// WPF has to exist before the console view model is created, so InitWPF is called
			// first.
			if (ParseArgument(args, "analytics-console") == "true")
			{
				InitWPF();
				EventPublisher.AddHandler(new ConsoleEventHandler(new AnalyticsConsoleVM()));
			}
		}

		private static string ParseArgument(string[] args, string key)
		{
			// For key "analytics-console" and args ["--analytics-console=true"], the result is
			// "true". The first matching argument wins, "--analytics-console=" gives an empty
			// string, and no match gives null.
			var prefix = $"--{key}=";
			var arg = args.FirstOrDefault(a => a.StartsWith(prefix));
			return arg?.Substring(prefix.Length);
		}

		private static void LoadPackagedContent()
		{
			Pro.Common.Logging.Log.Info("Installing bundled content...");
			Pro.Common.FileSystem.FileHelper.CopyAll(@"resources\Sample Content\Themes", CommonPaths.Themes, true);
		}

		private static void ShowCountdownAlert(string message, int startingSeconds, Action countdownComplete)
		{
			var countdownAlert = new CountdownAlert
			{
				Message = message,
				Subtext = LocalizedStrings.Get("REGISTRATION_SYSTEM_TIME_DISCREPANCY_ALERT_subtext"),
				CountdownForeground = AppTheme.Active.ERROR,
				StartingSeconds = startingSeconds
			};

			Window window = null;

			// The window variable is assigned only after ShowDialogNonBlocking returns, so the ?.
			// covers a countdown that finishes first. Both the countdown end and the Cancel button
			// call countdownComplete.
			countdownAlert.CountdownComplete += () =>
			{
				window?.Close();
				countdownComplete();
			};

			window = MessageDialogService.ShowDialogNonBlocking(string.Empty, countdownAlert, DefaultButtons.Cancel,
				DefaultButtons.Cancel, _ => { countdownComplete(); });
		}

		private static void Shutdown()
		{
			try
			{
				// If any step throws, the remaining steps are skipped and the exception is only
				// logged.
				SharedWorkerPool.ShutdownWorkers();
				ShutdownCEF();
				ShutdownWPF();
			}
			catch (Exception ex)
			{
				// Suppress to try to allow a clean exit
				Pro.Common.Logging.Log.Warning("Exception occured in Shutdown: {0}", ex);
			}
		}

		private static void FatalErrorShutdown()
		{
			try
			{
				// When Application.Current is null, the left side is null and the comparison is
				// false. It is true only when the crash is handled on the WPF dispatcher thread.
				var isWPFThread = Application.Current?.Dispatcher?.Thread?.ManagedThreadId == Thread.CurrentThread?.ManagedThreadId;

				SharedWorkerPool.AbortWorkers();
				ShutdownCEF(suppressException: true);

				if (isWPFThread)
				{
					// Application.Shutdown needs the dispatcher's own thread, so it is skipped
					// when the crash comes from any other thread.
					ShutdownWPF();
				}
			}
			catch (Exception ex)
			{
				Pro.Common.Logging.Log.Warning("Exception occured in FatalErrorShutdown: {0}", ex);
			}

			Pro.Common.Logging.Log.Info("Main Aborted");
			Pro.Common.Logging.Log.ShutdownOutputs();

			Environment.Exit(ErrorExitCode);
		}

		private static void HandleCrash(Crash crash)
		{
			// Initializing WPF often fails during a crash, because we encounter unrelated D3D errors that shut the app down.
			// So... avoid WPF if at all possible...
			CrashHelper.ShowCrashReport("ProPresenter", reportFile: crash.ReportFile);
			Stargazer.ReportCrash(crash);
		}

		private static void InitWPF()
		{
			// Only the first call builds the Application. Later calls return at once.
			if (Application.Current == null)
			{
				Pro.Common.Logging.Log.Info("Initializing WPF...");

				Pro.Common.Logging.Log.Info("Loading localized strings...");
				var cultureInfo = CultureInfo.CurrentUICulture;
				// "Default" keeps CurrentUICulture. Any other value is matched against installed
				// cultures by EnglishName, and if no culture matches, CurrentUICulture is still
				// used.
				if (Preferences.General.Settings.SelectedLanguage != "Default")
				{
					var ciOverride = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures)
						.Where(ci => ci.EnglishName == Preferences.General.Settings.SelectedLanguage)
						.FirstOrDefault();
					if (ciOverride != null)
					{
						cultureInfo = ciOverride;
					}
				}
				{
					// A load failure shows a dialog but does not stop startup.
					if (!LocalizedStrings.Load(@"resources\Localizations", cultureInfo, out var error))
					{
						var message = $"There was an error while attempting to load localized strings:\n\n   {error}\n\nPlease see log for more information.";
						MessageDialogService.ShowSimpleContent("Error Loading Localized Strings...", message);
					}
				}
				Pro.Common.Logging.Log.Info("Done loading localized strings");

				Pro.Common.Logging.Log.Info("Loading WPF themes...");
				var themesDictionary = new SharedResourceDictionary { Source = new Uri("pack://application:,,,/ProPresenter.UI;component/GlobalStyles.xaml") };
				themesDictionary.MergedDictionaries.Add(new SharedResourceDictionary { Source = new Uri("pack://application:,,,/Pro.UI;component/Themes/generic.xaml") });
				// Constructing the Application is enough to set Application.Current.
				// OnExplicitShutdown keeps it alive after windows close, until ShutdownWPF.
				new Application { Resources = themesDictionary, ShutdownMode = ShutdownMode.OnExplicitShutdown };
			}
		}

		private static void ShutdownWPF()
		{
			Application.Current?.Shutdown();
		}

		private static void InitCEF()
		{
			if (Cef.IsInitialized) { return; }

			Pro.Common.Logging.Log.Info("Initializing CEF...");

			// Any failure throws, so callers never continue without CEF.
			if (!Cef.Initialize(new CEFSettings
			{
				WindowlessRenderingEnabled = true,
				RootCachePath = CommonPaths.WebCache,
				CachePath = Path.Combine(CommonPaths.WebCache, "cef"),
				LogFile = Path.Combine(CommonPaths.WebCache, "cef.log"),
				LogSeverity = LogSeverity.Info
			})) { throw new Exception("Failed to initialize CEF"); }

			Pro.Common.Logging.Log.Info("Done initializing CEF");
		}

		/// <summary>
		/// The fatal path passes true so that a CEF error cannot block Environment.Exit.
		/// </summary>
		private static void ShutdownCEF(bool suppressException = false)
		{
			try
			{
				Pro.Common.Logging.Log.Info("Shutting down CEF...");

				Cef.Shutdown();
			}
			catch (Exception)
			{
				// Suppress to try to allow a clean exit
				if (!suppressException)
				{
					throw;
				}
			}
		}

		private static void LogProCoreMessage(ProMessageType type, string message, IntPtr userData)
		{
			var pre = "[ProCore] ";
			// Message types other than Info, Warning and Error are dropped.
			switch (type)
			{
				case ProMessageType.Info:
					Pro.Common.Logging.Log.Info(pre + message);
					break;
				case ProMessageType.Warning:
					Pro.Common.Logging.Log.Warning(pre + message);
					break;
				case ProMessageType.Error:
					Pro.Common.Logging.Log.Error(pre + message);
					break;
			}
		}

		private static SplashDialog ShowSplash()
		{
			// Returns null on first launch, so callers must handle a missing splash.
			if (Preferences.App.Settings.IsFirstLaunch) { return null; }

			Pro.Common.Logging.Log.Info("Opening the splash dialog...");

			SplashDialog splashDialog = null;

			// The dialog runs its own modal loop on a separate STA thread, so the main thread
			// keeps starting up while the splash is shown.
			var thread = new Thread(() =>
			{
				splashDialog = new SplashDialog()
				{
					AppVersion = Pro.Common.Versioning.VersionInfo.FullDisplayAppVersion
				};

				splashDialog.ShowDialog();
			});

			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();

			// Wait for the dialog to be created
			while (splashDialog is null) { Thread.Sleep(10); }

			return splashDialog;
		}

		private static void UpdateWatermark(ProCoreInstance proCore, bool isRegistered, bool isSeatActive)
		{
			Pro.Common.Logging.Log.Info("Updating the watermark...");

			// Registered and active hides the watermark. Registered but inactive shows text for
			// the true case. Unregistered shows text for false.
			if (isRegistered && isSeatActive)
			{
				// Licensed seat on activated machine
				proCore.DisableWatermark();
			}
			else
			{
				WatermarkHelper.UpdateText(isRegistered && !isSeatActive);
				proCore.EnableWatermark(WatermarkHelper.LogoImage, WatermarkHelper.TextImage);
			}
		}

        internal static void ShowFolderPermissionWarning(string commonPath, bool shouldExit)
        {
            InitWPF();
            MessageDialogService.ShowSimpleContent(string.Empty, new FolderPermissionWarning(LocalizedStrings.Get("FOLDER_PERMISSION_ALERT_message", commonPath)));

            if (shouldExit)
                Environment.Exit(0);

        }

        internal static void CheckPathPermissions(bool shouldExit)
        {
            // Stops at the first failing folder, so each check shows at most one warning.
            foreach (var commonPath in CommonPaths.AllCommonPaths)
            {
                if (!Directory.Exists(commonPath))
                {
                    try
                    {
                        // A folder that cannot be created is reported the same way as one without
                        // permission.
                        Directory.CreateDirectory(commonPath);
                    }
                    catch
                    {
                        ShowFolderPermissionWarning(commonPath, shouldExit);
                        break;
                    }
                    continue;
                }

                // A folder that already exists must allow both read and write.
                if (Pro.Common.FileSystem.PermissionChecker.HasReadWritePermission(commonPath)) continue;
                ShowFolderPermissionWarning(commonPath, shouldExit);
                break;
            }
        }
    }
}
