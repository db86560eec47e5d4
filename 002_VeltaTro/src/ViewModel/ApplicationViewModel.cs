/*
 * Runs a firmware update from a WPF window. A fixed set of page view models is kept by name, and
 * the visible page is switched between them. The update itself runs through the IBios service
 * resolved from the container. The library reports back through the nested BiosUpdateInteraction,
 * which posts every callback to the UI dispatcher and maps each code to a resource string. Each
 * callback then shows an UpdateMessageBox, switches page, or sets NeedExitApp or
 * NeedReturnToFirstPage. UpdateBiosAsync reads those flags once the update finishes and either
 * closes the window or returns to the first page. The message box sends the user's answer back
 * through OnUpdateMessageConfirmed to the same IBios instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BiosUpdateTool;
using BiosUpdateTool.Enums;
using BiosUpdateTool.Interfaces;
using VeltaTro.Enums;
using VeltaTro.ViewModel.Pages;
using SwissArmyKnife.Log;
using Unity;
using WpfExtension;
using WpfExtension.Enums;
using System.Threading;
using OSAL;
using OSAL.Enums.System;

namespace VeltaTro.ViewModel
{
    /// <summary>
    /// 为 <c>VeltaTro.View.ApplicationView</c> 视图提供数据支持的
    /// <c>viewModel</c>（遵循 MVVM 模式）。
    /// </summary>
    internal class ApplicationViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Shared shell view model: ShowTitleBar and HasUpdateMessage are written through to it, so
        /// the outer shell follows this view's state.
        /// </summary>
        private readonly ShellViewModel _shell;

        private readonly ILog _log;
        /// <summary>
        /// Resolved once; this one instance runs the update and also receives confirmations and the
        /// supervisor password, so every question and answer goes through the same object.
        /// </summary>
        private readonly IBios _bios;

        // 禁止 GC 回收这个对象，因为需要将其赋值给 IBios，若被回收将导致程序运行过程中
        // 无法再向 UI 报告数据。
        private readonly BiosUpdateInteraction _biosUpdateInteraction;

        /// <summary>
        /// Copied from the update options once in the constructor; later changes to that option
        /// object are not seen here.
        /// </summary>
        public bool IsSkipPowerCheck { get; }

        /// <summary>
        /// Each of these profile-backed properties reads RT.ToolProfile on every get, and none
        /// raises a change notification.
        /// </summary>
        public string CopyRight => RT.ToolProfile.CopyRight;

        /// <summary>
        /// Null when either logo dimension in the profile is not positive; otherwise a path is
        /// built in the constructor.
        /// </summary>
        public string CompanyLogoPath { get; }

        public double CompanyLogoWidth => RT.ToolProfile.CompanyLogoWidth;

        public double CompanyLogoHeight => RT.ToolProfile.CompanyLogoHeight;

        public PageTransitionType PageTransitionAnimation => RT.ToolProfile.PageTransitionAnimation;

        private readonly string _firstPageName;
        private readonly UpdateProgressPageViewModel _updateProgressPage;
        private readonly SupervisorPasswordPageViewModel _supervisorPasswordPage;
        /// <summary>
        /// Ordinal comparison: a name passed to SwitchIntoNewPage must match a page's Name exactly,
        /// including case.
        /// </summary>
        private readonly IDictionary<string, PageViewModel> _pages =
            new Dictionary<string, PageViewModel>(StringComparer.Ordinal);

        private PageViewModel _selectedPage;

        /// <summary>
        /// The setter calls Initialize only when a different instance is assigned, so re-selecting
        /// the current page does not re-run its setup.
        /// </summary>
        public PageViewModel SelectedPage
        {
            get => _selectedPage;
            private set
            {
                if (!ReferenceEquals(value, _selectedPage))
                {
                    _selectedPage = value;
                    // Initialize runs before the notification, so the view binds to a page that is
                    // already prepared.
                    _selectedPage.Initialize();
                    RaisePropertyChanged(nameof(SelectedPage));
                }
            }
        }

        private UpdateMessageBox _updateMessageBox;

        /// <summary>
        /// Raises the notification on every set; ShowUpdateMessage always assigns a new instance.
        /// </summary>
        public UpdateMessageBox UpdateMessage
        {
            get => _updateMessageBox;
            private set
            {
                _updateMessageBox = value;
                RaisePropertyChanged(nameof(UpdateMessage));
            }
        }

        private bool _isLowBattery;

        /// <summary>
        /// Set to true by OnLowBatteryDetected and cleared by ConfirmLowBatteryMessageCommand,
        /// which does nothing while this is false, so a repeated click acts only once.
        /// </summary>
        public bool IsLowBattery
        {
            get => _isLowBattery;
            set
            {
                if (value != _isLowBattery)
                {
                    _isLowBattery = value;
                    RaisePropertyChanged(nameof(IsLowBattery));
                }
            }
        }

        /// <summary>
        /// Storage lives in the shell; this property raises no notification of its own.
        /// </summary>
        public bool ShowTitleBar
        {
            get => _shell.ShowTitleBar;
            set => _shell.ShowTitleBar = value;
        }

        private bool _isUpdatingBios;

        /// <summary>
        /// Used as a reentrancy guard in UpdateBiosAsync and to block the close button. Every set
        /// is copied into App when the current application is App, with no check for change.
        /// </summary>
        private bool IsUpdatingBios
        {
            get => _isUpdatingBios;
            set
            {
                _isUpdatingBios = value;

                if (Application.Current is App app) app.IsUpdatingBios = value;
            }
        }

        private bool _hasUpdateMessage;

        /// <summary>
        /// The notification fires only on a real change, but the shell is written on every set.
        /// </summary>
        public bool HasUpdateMessage
        {
            get => _hasUpdateMessage;
            set
            {
                if (value != _hasUpdateMessage)
                {
                    _hasUpdateMessage = value;
                    RaisePropertyChanged(nameof(HasUpdateMessage));
                }

                _shell.HasUpdateMessage = value;
            }
        }

        /// <summary>
        /// Callbacks and the message box cancel command set these during an update, and
        /// UpdateBiosAsync reads them afterwards. This class only ever sets NeedExitApp to true and
        /// never clears it, so once it is set, the next finished update closes the window.
        /// NeedReturnToFirstPage is reset when it is acted on.
        /// </summary>
        public bool NeedExitApp { get; set; }
        public bool NeedReturnToFirstPage { get; set; }

        public ICommand ConfirmLowBatteryMessageCommand { get; }

        /// <summary>
        /// Order: resolve the services, build the callback object, force NeedReboot on the shared
        /// options, work out the logo path, register the pages, log the version and OS, then build
        /// the low-battery command.
        /// </summary>
        public ApplicationViewModel(ShellViewModel shell)
        {
            if (shell == null)
                throw new ArgumentNullException(nameof(shell));

            _shell = shell;
            var unityContainer = RT.UnityContainer;
            _log = unityContainer.Resolve<ILog>();
            _bios = unityContainer.Resolve<IBios>();

            // The charged-battery check is requested only when the runtime information reports no
            // built-in battery.
            _biosUpdateInteraction = new BiosUpdateInteraction(this)
            {
                NeedCheckChargedBattery = !RT.BiosRuntimeInformation.HasBuiltInBattery,
            };

            var biosUpdateOption = unityContainer.Resolve<IBiosUpdateOption>();
            // Set on the shared option object before any update can start, whatever it was
            // configured to.
            biosUpdateOption.NeedReboot = true;
            IsSkipPowerCheck = biosUpdateOption.IsSkipPowerCheck;

            var toolProfile = RT.ToolProfile;
            // Example: width 120 and height 0 give a null path (no logo); 120 by 40 gives
            // RfsRootDirectory/CompanyLogos/<CompanyName>.png.
            if (toolProfile.CompanyLogoWidth <= 0 || toolProfile.CompanyLogoHeight <= 0)
            {
                CompanyLogoPath = null;
            }
            else
            {
                CompanyLogoPath = Path.Combine(
                    RT.RfsRootDirectory,
                    Path.Combine("CompanyLogos", toolProfile.CompanyName + ".png"));
            }

            // 初始化所有的的页面，BIOS 升级页面，升级进度页面需要特殊处理
            var biosPurposePage = new BiosPurposePageViewModel(this);
            _updateProgressPage = new UpdateProgressPageViewModel(this);
            _supervisorPasswordPage = new SupervisorPasswordPageViewModel(this);

            // Each page is stored under its own Name. Dictionary.Add throws ArgumentException if
            // two pages share a name. The page-name literals used in this file must match these
            // Name values.
            foreach (var page in new PageViewModel[]
            {
                biosPurposePage,
                new EnsureFollowingPageViewModel(this),
                new DoNotPowerOffPageViewModel(this),
                new SerialNumberAndMtmPageViewModel(this),
                _supervisorPasswordPage,
                new SupervisorPasswordCriticalErrorPageViewModel(this),
                _updateProgressPage,
            })
            {
                _pages.Add(page.Name, page);
            }

            // Remembered so that a failed update can go back to the purpose page.
            _firstPageName = biosPurposePage.Name;
            // Assigned to the field directly, bypassing the SelectedPage setter, so no Initialize
            // call or change notification happens for the first page here.
            _selectedPage = biosPurposePage;

            var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(GetType().Assembly.Location);
            var appVer = versionInfo.FileMajorPart + "." + versionInfo.FileMinorPart;

            _log.I("VeltaTro vserion: " + appVer);
            LogOSVersion();

            // The parameter "Continue" goes ahead; any other value, null included, closes the main
            // window.
            ConfirmLowBatteryMessageCommand = new RelayCommand<string>(result =>
            {
                if (!IsLowBattery) return;
                IsLowBattery = false;
                if (result == "Continue")
                {
                    // Hiding the title bar also makes OnCloseButtonClick ignore clicks.
                    ShowTitleBar = false;
                    
                    // If the profile supports any of the serial number, machine type or model
                    // number updates, the serial/MTM page comes first; otherwise the update starts
                    // at once.
                    if (toolProfile.IsUpdateSerialNumberSupported
                        || toolProfile.IsUpdateMachineTypeSupported
                        || toolProfile.IsUpdateModelNumberSupported)
                    {
                        // The bool result is ignored; if the name were not registered, the page
                        // would simply stay the same.
                        SwitchIntoNewPage("SerialNumberAndMtmPage");
                    }
                    else
                    {
                        UpdateBiosAsync();
                    }
                }
                else
                {
                    Application.Current.MainWindow.Close();
                }
            });
        }

        /// <summary>
        /// Only logs a warning if an update is still running; it does not stop the update. Every
        /// registered page is disposed, including any that were never shown.
        /// </summary>
        public void Dispose()
        {
            if (_isUpdatingBios)
            {
                // 不应该在升级 BIOS 的过程中终止程序运行（会留下隐患），此时当然也不能够再将信息报告给 UI 了
                _log.W("The application shouldn't be terminated during the bios update.");
            }

            foreach (var pair in _pages)
                pair.Value.Dispose();
        }

        /// <summary>
        /// Maps Environment.OSVersion to a name. Unmatched versions stay "Unknown", and major
        /// version 10 is split by build number. Examples: 10.0.22631 gives "Windows 11" and
        /// 10.0.19045 gives "Windows 10". Any exception is swallowed, so logging cannot break
        /// construction.
        /// </summary>
        private void LogOSVersion()
        {
            try
            {
                var os = Environment.OSVersion;
                var osName = "Unknown";

                if (os.Platform == PlatformID.Win32NT)
                {
                    switch (os.Version.Major)
                    {
                        case 5:
                            switch (os.Version.Minor)
                            {
                                case 0: osName = "Windows 2000"; break;
                                case 1: osName = "Windows XP"; break;
                                case 2: osName = "Windows XP"; break;
                            }

                            break;

                        case 6:
                            switch (os.Version.Minor)
                            {
                                case 0: osName = "Windows Vista"; break;
                                case 1: osName = "Windows 7"; break;
                                case 2: osName = "Windows 8"; break;
                                case 3: osName = "Windows 8.1"; break;
                                case 4: osName = "Windows 10"; break;
                            }

                            break;

                        case 10:
                            osName = os.Version.Build >= 22000 ? "Windows 11" : "Windows 10";

                            break;
                    }
                }

                // The bitness is that of the operating system, not of this process.
                _log.I("OS = " + osName + " " + (Environment.Is64BitOperatingSystem ? "64bit" : "32bit"));
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// In silent mode the update starts as soon as the view loads, with no page interaction.
        /// </summary>
        public void OnLoaded()
        {
            if (RT.IsSilent)
                UpdateBiosAsync();
        }

        /// <summary>
        /// The window closes only while the title bar is shown and no update is running; otherwise
        /// the click does nothing.
        /// </summary>
        public void OnCloseButtonClick()
        {
            if (ShowTitleBar && !IsUpdatingBios)
                Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// Only raises the flag; ConfirmLowBatteryMessageCommand acts only after this.
        /// </summary>
        public void OnLowBatteryDetected()
        {
            IsLowBattery = true;
        }

        /// <summary>
        /// Returns true when the page is already selected (nothing is re-initialized) or the switch
        /// succeeds. An unknown name returns false and leaves the current page unchanged.
        /// </summary>
        public bool SwitchIntoNewPage(string newPageName)
        {
            if (newPageName == _selectedPage.Name)
            {
                return true;
            }

            if (!_pages.ContainsKey(newPageName))
            {
                return false;
            }

            SelectedPage = _pages[newPageName];
            return true;
        }

        /// <summary>
        /// Callers cannot await this method. Its continuation after the await runs on the captured
        /// synchronization context.
        /// </summary>
        public async void UpdateBiosAsync()
        {
            // Reentrancy guard: a second call while an update is running returns at once.
            if (IsUpdatingBios)
                return;

            IsUpdatingBios = true;
            // The progress page is selected before the update starts, so progress callbacks have a
            // page to write to.
            SelectedPage = _updateProgressPage;
            // Asks the system to stay awake for the whole update; the call after the await with
            // Continuous alone clears that request.
            OS.SetThreadExecutionState(ExecutionState.Continuous | ExecutionState.SystemRequired);
            var updateResult = default(BiosUpdateResult);
            // All library callbacks come through _biosUpdateInteraction. updateResult is passed by
            // ref but not read afterwards.
            var success = await _bios.UpdateAsync(
                _biosUpdateInteraction,
                ref updateResult);

            OS.SetThreadExecutionState(ExecutionState.Continuous);

            // On success, App is marked to reboot and the window closes. On failure in interactive
            // mode, with no exit requested and a return flagged, the flag is reset, the title bar
            // comes back and the purpose page is shown. Any other failure leaves the current page
            // in place. Example: an invalid machine type sets only NeedReturnToFirstPage, so an
            // interactive run returns to the purpose page and the window stays open.
            var closeWindow = false;
            if (success)
            {
                if (Application.Current is App app) app.NeedReboot = true;
                closeWindow = true;
            }
            else if (!RT.IsSilent && !NeedExitApp && NeedReturnToFirstPage)
            {
                NeedReturnToFirstPage = false;
                ShowTitleBar = true;
                SelectedPage = _pages[_firstPageName];
            }

            // Cleared before Close, so the mirrored App flag already says no update is running
            // when the window closes.
            IsUpdatingBios = false;
            if (RT.IsSilent || closeWindow || NeedExitApp)
                Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// Replaces whatever message box is current with a new one, then raises HasUpdateMessage so
        /// the view shows it.
        /// </summary>
        public void ShowUpdateMessage(
            UpdateMessageType type,
            string caption,
            string message,
            BehaviorAfterNoOrCancelClicked behaviorAfterNoOrCancelClicked =
                BehaviorAfterNoOrCancelClicked.None)
        {
            UpdateMessage = new UpdateMessageBox(
                this,
                type,
                caption,
                message,
                behaviorAfterNoOrCancelClicked);

            HasUpdateMessage = true;
        }

        /// <summary>
        /// Used for Info and Error messages, which carry no yes/no answer.
        /// </summary>
        public void OnUpdateMessageConfirmed()
        {
            _bios.NotifyOnConfirmation();
        }

        /// <summary>
        /// Used for Confirmation messages: Yes from NextCommand, No from CancelCommand.
        /// </summary>
        public void OnUpdateMessageConfirmed(BiosUpdateConfirmationResult result)
        {
            _bios.NotifyOnConfirmation(result);
        }

        /// <summary>
        /// The password is forwarded exactly as entered.
        /// </summary>
        public void EnterSupervisorPassword(string supervisorPassword)
        {
            _bios.EnterSupervisorPassword(supervisorPassword);
        }

        #region internal class

        /// <summary>
        /// Callback object handed to IBios.UpdateAsync. Each UI-touching method posts its work with
        /// BeginInvoke to the dispatcher captured at construction, which is the thread that built
        /// the view model. Such a method returns before the UI work has run.
        /// </summary>
        private sealed class BiosUpdateInteraction : IBiosUpdateInteraction
        {
            private readonly Dispatcher _dispatcher;
            private readonly ApplicationViewModel _app;

            /// <summary>
            /// These are fixed answers to the library: no confirmation before updating, and retry
            /// when the supervisor password is wrong.
            /// </summary>
            public bool NeedConfirmBeforeUpdating => false;

            public bool RetryOnSvpIncorrect => true;

            /// <summary>
            /// Defaults to true; the owning constructor overrides it from the runtime battery
            /// information.
            /// </summary>
            public bool NeedCheckChargedBattery { get; set; } = true;

            public BiosUpdateInteraction(ApplicationViewModel app)
            {
                _dispatcher = Dispatcher.CurrentDispatcher;
                _app = app;
            }

            /// <summary>
            /// Only FlashImageSameWithRom is handled; it requests an exit and shows an Info box.
            /// Every other value is ignored.
            /// </summary>
            public void MessageInformation(BiosUpdateInformation information, params object[] args)
            {
#pragma warning disable IDE0010

                _dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    string res;
                    switch (information)
                    {
                        case BiosUpdateInformation.FlashImageSameWithRom:
                            res = "STR_FW_IMAGE_SAME_AS_ROM";

                            _app.NeedExitApp = true;
                            break;
                        default:
                            return;
                    }

                    // FindResource throws if a key is missing, so each key and its "_TITLE"
                    // companion must exist in the application resources.
                    var app = Application.Current;
                    _app.ShowUpdateMessage(
                        UpdateMessageType.Info,
                        app.FindResource(res + "_TITLE").ToString(),
                        app.FindResource(res).ToString(),
                        BehaviorAfterNoOrCancelClicked.None);
                });

#pragma warning restore IDE0010
            }

            /// <summary>
            /// Most error codes map to a resource key plus one flag. Failures reading the system or
            /// installing or accessing the flash components set NeedExitApp. Input problems such as
            /// machine type, model number, package, startup image or power status set
            /// NeedReturnToFirstPage.
            /// </summary>
            public void MessageError(BiosUpdateError error, params object[] args)
            {
#pragma warning disable IDE0010

                _dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    string res;
                    var app = Application.Current;
                    switch (error)
                    {
                        case BiosUpdateError.BinFlModuleNotFound:
                            res = "STR_FLASH_MODULE_NOT_FOUND";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateError.FlashDrvInstallFail:
                            res = "STR_FLASH_MODULE_UNABLE_INSTALL";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateError.BiosServiceAccessFail:
                            res = "STR_SMI_IF_DEV_ACCESS_DENIED";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateError.BiosInfoReadFail:
                            res = "STR_BIOS_INFORMATION_READ_FAILURE";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateError.UnableFixBiosConfig:
                            res = "STR_UNABLE_FIX_BIOS_CONFIG";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateError.McReadFail:
                            res = "STR_MACHINE_TYPE_READ_FAILURE";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateError.McReadWithInvalidValue:
                            res = "STR_SYSTEM_MACHINE_TYPE_INVALID";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateError.InvalidMachineType:
                            res = "STR_INVALID_MACHINE_TYPE";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateError.InvalidModelNumber:
                            res = "STR_INVALID_MODEL_NUMBER";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateError.BiosPackageNotFound:
                            res = "STR_BIOS_DIR_NOT_FOUND";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateError.UpdateStartupImageFail:
                            res = "STR_STARTUP_IMAGE_APPLY_FAILURE";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateError.CustomStartupImageNotFound:
                            res = "STR_STARTUP_IMAGE_NOT_FOUND";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateError.CustomStartupImageTooLarge:
                            res = "STR_STARTUP_IMAGE_TOO_LARGE";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateError.CustomStartupImageFormatNotSupported:
                            res = "STR_STARTUP_IMAGE_FORMAT_NOT_SUPPORTED";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateError.CustomStartupImageFormatNotSupportedForThisSystem:
                            res = "STR_STARTUP_IMAGE_FORMAT_NOT_SUPPORTED_FOR_THIS_SYSTEM";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateError.CmosReadFail:
                            res = "STR_CMOS_READ_FAILURE";

                            _app.NeedExitApp = true;
                            break;
                        // No message box here: the critical-error page is shown instead and an
                        // exit is requested.
                        case BiosUpdateError.SvpCheckFailSecurityLock:
                            _app.SwitchIntoNewPage("SupervisorPasswordCriticalErrorPage");
                            _app.NeedExitApp = true;
                            return;
                        case BiosUpdateError.SvpCheckFail:
                            res = "STR_UNEXPECTED_ERROR_OCCURRED_WHILE_CHECK_SVP";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateError.PowerStatusReadFail:
                            res = "STR_UNABLE_READ_POWER_STATUS";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        // The title key is fixed and the body key takes args[0] as a suffix, so
                        // args must hold at least one value. Example: args[0] of 3 looks up
                        // "STR_FLASH_ERROR_3".
                        case BiosUpdateError.BiosFlashError:
                            _app.NeedReturnToFirstPage = true;
                            _app.ShowUpdateMessage(
                                UpdateMessageType.Error,
                                app.FindResource("STR_FLASH_ERROR").ToString(),
                                app.FindResource("STR_FLASH_ERROR_" + args[0]).ToString(),
                                BehaviorAfterNoOrCancelClicked.None);

                            return;
                        default:
                            return;
                    }

                    // The body is passed through string.Format only when args were supplied; the
                    // title is never formatted.
                    var message = app.FindResource(res).ToString();
                    if (args.Length != 0)
                        message = string.Format(message, args);

                    _app.ShowUpdateMessage(
                        UpdateMessageType.Error,
                        app.FindResource(res + "_TITLE").ToString(),
                        message,
                        BehaviorAfterNoOrCancelClicked.None);
                });

#pragma warning restore IDE0010
            }

            /// <summary>
            /// Same pattern as MessageError, always shown as the Error type. NeedMemoryTraining
            /// shows a message but sets no flag. ProhibitUpdateWithSvpFlag switches to the
            /// critical-error page without requesting an exit. NeedShutdown and unknown values do
            /// nothing.
            /// </summary>
            public void Alert(BiosUpdateAlert alert, params object[] args)
            {
#pragma warning disable IDE0010

                _dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    string res;
                    switch (alert)
                    {
                        case BiosUpdateAlert.RunAsNonAdmin:
                            res = "STR_NON_ADMIN_ACCOUNT";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateAlert.NotSupportedThisPlatform:
                            res = "STR_MACHINE_NOT_SUPPORTED";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateAlert.BiosImageNotMatched:
                            res = "STR_BIOS_IMG_NOT_MATCH_SYSTEM";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateAlert.BiosImageNotSupport:
                            res = "STR_BIOS_IMG_CAN_NOT_UPDATE_SYSTEM";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateAlert.EcImageNotMatched:
                            res = "STR_EC_IMG_NOT_MATCH_SYSTEM";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateAlert.EcImageNotFound:
                            res = "STR_BIOS_AND_EC_IMG_NOT_FOUND";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateAlert.ProhibitUpdateBios:
                            res = "STR_NOT_ALLOW_BIOS_UPDATED";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateAlert.NeedMemoryTraining:
                            res = "STR_NEED_MEMORY_TRAINING";
                            break;
                        case BiosUpdateAlert.AlreadyLatest:
                            res = "STR_NO_ACTION_TO_UPDATE";

                            _app.NeedExitApp = true;
                            break;
                        case BiosUpdateAlert.ProhibitUpdateWithSvpFlag:
                            _app.SwitchIntoNewPage("SupervisorPasswordCriticalErrorPage");
                            return;
                        case BiosUpdateAlert.PowerSupplyConnected:
                            res = "STR_POWER_OFFLINE";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateAlert.NoBatteryDetected:
                            res = "STR_NO_SYSTEM_BATTERY";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateAlert.LowBatteryDetected:
                            res = "STR_SYSTEM_BATTERY_LOW";

                            _app.NeedReturnToFirstPage = true;
                            break;
                        case BiosUpdateAlert.NeedShutdown:
                            return;
                        default:
                            return;
                    }

                    var app = Application.Current;
                    _app.ShowUpdateMessage(
                        UpdateMessageType.Error,
                        app.FindResource(res + "_TITLE").ToString(),
                        app.FindResource(res).ToString(),
                        BehaviorAfterNoOrCancelClicked.None);
                });

#pragma warning restore IDE0010
            }

            /// <summary>
            /// Shows a Confirmation box whose answer returns through the message box commands. By
            /// default, answering No goes on as NeedReturnToProgressPage; the two version checks
            /// change that to NeedReturnToFirstPage.
            /// </summary>
            public void Confirm(BiosUpdateConfirmation confirmation, params object[] args)
            {
#pragma warning disable IDE0010

                _dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    string res;
                    var behavior = BehaviorAfterNoOrCancelClicked.NeedReturnToProgressPage;

                    switch (confirmation)
                    {
                        case BiosUpdateConfirmation.FlashImageVerNotNewer:
                            res = "STR_FW_IMAGE_OLDER_OR_SAME_AS_BIOS_ROM";
                            behavior = BehaviorAfterNoOrCancelClicked.NeedReturnToFirstPage;
                            break;
                        case BiosUpdateConfirmation.FlashImageVerOlder:
                            res = "STR_FW_IMAGE_OLDER_THAN_BIOS_ROM";
                            behavior = BehaviorAfterNoOrCancelClicked.NeedReturnToFirstPage;
                            break;
                        case BiosUpdateConfirmation.StartupImageFound:
                            res = "STR_CUSTOM_STARTUP_IMAGE_FOUND";
                            break;
                        case BiosUpdateConfirmation.StartupImageApplied:
                            res = "STR_CUSTOM_STARTUP_IMAGE_APPLIED";
                            break;
                        default:
                            return;
                    }

                    var app = Application.Current;
                    _app.ShowUpdateMessage(
                        UpdateMessageType.Confirmation,
                        app.FindResource(res + "_TITLE").ToString(),
                        app.FindResource(res).ToString(),
                        behavior);
                });

#pragma warning restore IDE0010
            }

            /// <summary>
            /// IsRetry is set before the switch. If the password page is already showing, the
            /// switch returns early without re-running Initialize, but the page still gets the new
            /// IsRetry value.
            /// </summary>
            public void NeedSupervisorPassword(bool isRetry)
            {
                _dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    _app._supervisorPasswordPage.IsRetry = isRetry;
                    _app.SwitchIntoNewPage("SupervisorPasswordPage");
                });
            }

            /// <summary>
            /// Turns each stage into text on the progress page; unknown stages are ignored. For
            /// UpdateCompleted, Complete is called before the text is set.
            /// </summary>
            public void ReportProgress(BiosUpdateProgress progress)
            {
#pragma warning disable IDE0010

                _dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate ()
                {
                    string res;
                    switch (progress)
                    {
                        case BiosUpdateProgress.ReadyToUpdateBios:
                            res = "STR_READY_UPDATE_BIOS";
                            break;
                        case BiosUpdateProgress.PreRuntimeEnvCheck:
                            res = "STR_RUNTIME_ENV_CHECKING";
                            break;
                        case BiosUpdateProgress.PreGatherBiosInfo:
                            res = "STR_READ_BIOS_INFORMATION";
                            break;
                        case BiosUpdateProgress.PreCheckMachineSupportability:
                            res = "STR_CHECK_IF_MACHINE_SUPPORTED";
                            break;
                        case BiosUpdateProgress.PreFixBiosConfigBits:
                            res = "STR_FIX_BIOS_CONFIG";
                            break;
                        case BiosUpdateProgress.FlashImageCheck:
                            res = "STR_FW_IMG_CHECKING";
                            break;
                        case BiosUpdateProgress.WaitingForUserEnterSvp:
                            res = "STR_WAIT_FOR_USER_ENTER_SVP";
                            break;
                        case BiosUpdateProgress.SvpCheck:
                            res = "STR_CHECK_SVP";
                            break;
                        case BiosUpdateProgress.PostPowerStatusChecking:
                            res = "STR_POWER_STATUS_CHECKING";
                            break;
                        case BiosUpdateProgress.BiosFlashing:
                            res = "STR_BIOS_FLASHING";
                            break;
                        case BiosUpdateProgress.EcFlashing:
                            res = "STR_EC_FLASHING";
                            break;
                        case BiosUpdateProgress.MtmUpdating:
                            res = "STR_MTM_UPDATING";
                            break;
                        case BiosUpdateProgress.UpdateCompleted:
                            res = "STR_UPDATE_COMPLETED";
                            _app._updateProgressPage.Complete();
                            break;
                        default:
                            return;
                    }

                    _app._updateProgressPage.Progress = Application.Current.FindResource(res).ToString();
                });

#pragma warning restore IDE0010
            }

            /// <summary>
            /// Limit changes are accepted and ignored.
            /// </summary>
            public void OnBiosUpdateLimitChanged(BiosUpdateLimit updateLimit)
            {
            }
        }

        /// <summary>
        /// One-shot prompt for a single message. Its commands act at most once, guarded by
        /// IsClosed, and closing it clears the owner's HasUpdateMessage.
        /// </summary>
        internal sealed class UpdateMessageBox
        {
            private readonly ApplicationViewModel _app;

            private bool _isClosed;

            /// <summary>
            /// Only a transition to true clears HasUpdateMessage; setting it to false does nothing
            /// more.
            /// </summary>
            private bool IsClosed
            {
                get => _isClosed;
                set
                {
                    _isClosed = value;
                    if (_isClosed)
                    {
                        _app.HasUpdateMessage = false;
                    }
                }
            }

            public UpdateMessageType Type { get; }

            public string Caption { get; }

            public string Message { get; }

            public BehaviorAfterNoOrCancelClicked BehaviorAfterNoOrCancelClicked { get; }

            public ICommand NextCommand { get; }

            public ICommand CancelCommand { get; }

            public UpdateMessageBox(
                ApplicationViewModel app,
                UpdateMessageType type,
                string caption,
                string message,
                BehaviorAfterNoOrCancelClicked behaviorAfterNoOrCancelClicked)
            {
                _app = app;
                Type = type;
                Caption = caption;
                Message = message;
                BehaviorAfterNoOrCancelClicked = behaviorAfterNoOrCancelClicked;

                // In silent mode the window is otherwise hidden; it is restored and made opaque so
                // the buttons can be clicked. The default branch of CancelCommand hides it again.
                if (RT.IsSilent)
                {
                    var window = Application.Current.MainWindow;

                    // 将窗口弹出来以保证 UI 可以正常开展工作，否则将无法点击按钮。
                    window.WindowState = WindowState.Normal;
                    window.Opacity = 1;
                }

                // Acts once: a Confirmation answers Yes, and any other type sends a plain
                // notification.
                NextCommand = new RelayCommand(() =>
                {
                    if (IsClosed)
                        return;

                    IsClosed = true;

                    if (Type == UpdateMessageType.Confirmation)
                    {
                        _app.OnUpdateMessageConfirmed(BiosUpdateConfirmationResult.Yes);
                    }
                    else
                    {
                        _app.OnUpdateMessageConfirmed();
                    }
                });

                // Only Confirmation boxes can be cancelled. No is sent to the library first, and
                // then the chosen behavior sets its flag.
                CancelCommand = new RelayCommand(() =>
                {
                    if (IsClosed || Type != UpdateMessageType.Confirmation)
                    {
                        return;
                    }

                    IsClosed = true;
                    _app.OnUpdateMessageConfirmed(BiosUpdateConfirmationResult.No);

                    switch (BehaviorAfterNoOrCancelClicked)
                    {
                        case BehaviorAfterNoOrCancelClicked.NeedExitApp:
                            _app.NeedExitApp = true;
                            break;
                        case BehaviorAfterNoOrCancelClicked.NeedReturnToFirstPage:
                            _app.NeedReturnToFirstPage = true;
                            break;
                        // NeedReturnToProgressPage and None arrive here, since no flag is needed
                        // for them. In silent mode the window is hidden again, reversing what the
                        // constructor did.
                        default:
                            if (RT.IsSilent)
                            {
                                var window = Application.Current.MainWindow;

                                // 恢复原状（隐藏窗口）
                                window.Opacity = 0;
                                window.WindowState = WindowState.Minimized;
                            }

                            break;
                    }
                });
            }
        }

        #endregion
    }
}
