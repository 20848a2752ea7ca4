/*
 * Runs the program as a single tray-resident instance that hosts a native screen-capture library
 * and a command server. OnStartup checks the platform, takes a named mutex, builds the tray view
 * model and a Server, registers Connected with the native library, then pushes stored quality,
 * monitor, direct-mode and headset correction settings into it. The library reports connection
 * changes through Connected, which updates the tray, forwards the state to the server and stores
 * the device's screen metrics for later geometry correction. A disconnect from the tray menu drops
 * clients and replaces the Server with a new one, and OnExit tears everything down unless startup
 * ended early.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CommandServer;
using H.NotifyIcon;

namespace TelsaLin
{
    /// <summary>
    /// GarnoTec Application class. It is responsible for starting/stopping communication server, handling system tray and running capturing library
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Assembly version, read once in the constructor and copied into every ServerSettings so a
        /// replacement Server gets the same value.
        /// </summary>
        private Version alnotixVersion;
        /// <summary>
        /// Tray icon taken from application resources in OnStartup; it stays null until then, which
        /// is why OnExit disposes it only on the normal path.
        /// </summary>
        TaskbarIcon notifyIcon;
        /// <summary>
        /// Kept in a field so the delegate stays reachable for as long as the native library may
        /// call it; a collected delegate would leave the library calling into freed code. OnExit
        /// removes Connected only after DoneServer has run.
        /// </summary>
        ConnectedCallback captureCallback;
        /// <summary>
        /// Replaced rather than reset on each disconnect, so Connected always talks to the current
        /// instance.
        /// </summary>
        Server server;
        TrayIconViewModel iconContext;

        /// <summary>
        /// Signature the native library calls back with; Connected treats 1 as connected and any
        /// other value as disconnected.
        /// </summary>
        private delegate void ConnectedCallback(int connected);

        #region CaptureLib extern
        /// <summary>
        /// Entry points of the native capture library. Integers carry flags: ServerCanRun and
        /// InitServer return 0 on failure, and SetDirectMode takes 1 or 0.
        /// </summary>
        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern Int32 ServerCanRun();

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I4)]
        static extern int InitServer(ConnectedCallback connected);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void DoneServer();

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HookToProcess(IntPtr windHandle);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void ChangeQuality(int value);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void DisconnectAllClients();

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void SetWin7Capture();

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int GetEncoderType();

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void SetEncoderType([In]int encoder);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int GetCaptureMonitor();

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void SetCaptureMonitor([In]int monitor);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int GetDirectMode();

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void SetDirectMode([In]int directMode);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void GetDistortionCorrectionCoefs(out float kx1, out float ky1, out float kx2, out float ky2);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void SetDistortionCorrectionCoefs(float kx1, float ky1, float kx2, float ky2);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void GetGeometryCorrectionCoefs(out float deltaX, out float deltaY, out float scaleX, out float scaleY);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void SetGeometryCorrectionCoefs(float deltaX, float deltaY, float scaleX, float scaleY);

        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int GetConnectedDevicePhisicalProperties(out uint cx, out uint cy, out float xdpi, out float ydpi);
        #endregion CaptureLib extern

        public App()
        {
            alnotixVersion = Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Callback from the native library. The tray icon and the server are told of either state;
        /// only on connect are the device metrics fetched and saved and the open settings window
        /// notified.
        /// </summary>
        private void Connected(int connected)
        {
            bool isConnected = (connected == 1);
            ClientConnected(isConnected);
            server.ClientConnected(isConnected);
            if (isConnected)
            {
                uint deviceWidthInPixels, deviceHeightInPixels;
                float xdpi, ydpi;
                // SaveDeviceScreenParams ignores any value that is not positive, so a zero
                // reported here keeps the value stored from an earlier device.
                GetConnectedDevicePhisicalProperties(out deviceWidthInPixels, out deviceHeightInPixels, out xdpi, out ydpi);
                UserSettingsUtils.SaveDeviceScreenParams(xdpi, ydpi, deviceWidthInPixels, deviceHeightInPixels);
                iconContext.ClientConnected();
            }
        }

        private void ClientConnected(bool connected)
        {
            iconContext.ChangeIcon(connected);
        }

        /// <summary>
        /// Handles the tray's disconnect command: the library drops its clients, the icon goes
        /// inactive, and the stopped Server is replaced by one built from settings read now, so
        /// changes saved since startup apply to the next client.
        /// </summary>
        private void Disconnect()
        {
            DisconnectAllClients();
            ClientConnected(false);
            server.Stop();
            ServerSettings settings = new ServerSettings
            {
                InstanceId = UserSettingsUtils.GetAlnotixInstanceId(),
                Version = alnotixVersion,
                FullWidth = UserSettingsUtils.GetFullWidth(),
                PromoCode = UserSettingsUtils.GetPromoCode(),
                Tracker = UserSettingsUtils.GetTrackerSettings()
            };
            server = new Server(settings);
        }

        /// <summary>
        /// Named mutex shared by every process of this program; it is created owned, but if another
        /// process already made it ownership is not granted, so WaitOne below decides.
        /// </summary>
        private static System.Threading.Mutex applicationMutex = new System.Threading.Mutex(true, "CF5934B6-E609-4AE5-836B-5405E053933A");
        /// <summary>
        /// Set on each path that ends startup early, so OnExit skips teardown of objects that were
        /// never created.
        /// </summary>
        private static bool exitAnotherInstance = false;
        protected override void OnStartup(StartupEventArgs e)
        {
            // Checked before the mutex, so a system lacking the required Windows updates shows the
            // error and exits even when no other instance runs.
            if (ServerCanRun() == 0)
            {
                MessageBox.Show("The AlnoTix Server requires Window 7 SP1 and Window 7 Platform Update", "Missing required Windows updates", MessageBoxButton.OK, MessageBoxImage.Error);
                this.Shutdown();
                exitAnotherInstance = true;
                return;
            }

            // A zero timeout makes this a non-blocking test: a second instance gets false and
            // shuts down at once.
            if (applicationMutex.WaitOne(TimeSpan.Zero, true))
            {
                // The headset profile parsing below runs on this thread, so '.' is the decimal
                // separator and "0.25" in the profile file reads as 0.25 under any regional
                // setting.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                
                // The tray view model and the server exist before the callback is registered,
                // since the library may report a connection as soon as InitServer has run.
                iconContext = new TrayIconViewModel();
                ServerSettings settings = new ServerSettings
                {
                    InstanceId = UserSettingsUtils.GetAlnotixInstanceId(),
                    Version = alnotixVersion,
                    FullWidth = UserSettingsUtils.GetFullWidth(),
                    PromoCode = UserSettingsUtils.GetPromoCode(),
                    Tracker = UserSettingsUtils.GetTrackerSettings()
                };
                server = new Server(settings);

                // Subscribed before InitServer because the library receives this delegate there.
                captureCallback += new ConnectedCallback(Connected);
                // A return of 0 means failure.
                if (InitServer(captureCallback) == 0)
                {
                    MessageBox.Show("GarnoTec encountered an error during initialization\r\n\r\nCheck log-files at <User>/AppData/Local/GarnoTec/Logs\r\n\r\nPlease contact GarnoTec at office@garnotec.example", "Initialization Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    // The Server was already built, so it is stopped before shutting down.
                    server.Stop();
                    this.Shutdown();
                    exitAnotherInstance = true;
                    return;
                }

                base.OnStartup(e);

                // The icon is declared as an application resource; giving it the view model as
                // DataContext lets its bindings follow IconPath, ToolTipMessage and the disconnect
                // item's visibility.
                notifyIcon = (TaskbarIcon)FindResource("TrayIcon");
                iconContext.Disconnected += new Action(Disconnect);
                notifyIcon.DataContext = iconContext;
                // Creates the icon in the tray right away; the balloon shown next attaches to it.
                notifyIcon.ForceCreate(false);
                WelcomePopup popup = new WelcomePopup();
                // The welcome balloon slides in and closes after 12000 ms, that is 12 seconds.
                notifyIcon.ShowCustomBalloon(popup, PopupAnimation.Slide, 12000);

                // Stored user settings are pushed to the native library on every start; each cast
                // throws if a setting's stored type differs.
                ChangeQuality((int)TelsaLin.Properties.Settings.Default["quality"]);
                SetCaptureMonitor((int)TelsaLin.Properties.Settings.Default["selectedMonitor"]);
                // The library takes direct mode as an int, so true becomes 1 and false 0.
                SetDirectMode((bool)TelsaLin.Properties.Settings.Default["directMode"] ? 1 : 0); 
                var selectedHeadset = (string)TelsaLin.Properties.Settings.Default["selectedHeadset"]; 
                Headset headsetConfig = UserSettingsUtils.GetHeadset(selectedHeadset);
                // GetHeadset returns null for a missing profile file, an unknown type or a
                // malformed entry; in that case no correction coefficients are sent.
                if (headsetConfig != null)
                {
                    // GetHeadset fills kx1 and ky1 from the same k1 element and kx2 and ky2 from
                    // k2, so passing the x values for both axes gives the same numbers.
                    SetDistortionCorrectionCoefs(headsetConfig.kx1, headsetConfig.kx1, headsetConfig.kx2, headsetConfig.kx2);
                    if (headsetConfig.Type == "NoDistortion" || headsetConfig.Type == "Default")
                    {
                        // Identity geometry: no offset and a scale of 1 on both axes.
                        SetGeometryCorrectionCoefs(0.0f, 0.0f, 1.0f, 1.0f);
                    } 
                    // Caluclate and set  geometry correction coefficients if available
                    else
                    {
                        float xdpi, ydpi;
                        uint deviceWidthInPixels, deviceHeightInPixels;
                        // These are the metrics Connected saved from the last device; if any of
                        // them is not positive, for example a width never stored, geometry
                        // correction is skipped.
                        UserSettingsUtils.GetDeviceScreenParams(out xdpi, out ydpi, out deviceWidthInPixels, out deviceHeightInPixels);
                        if (xdpi > 0 && ydpi > 0 && deviceWidthInPixels > 0 && deviceHeightInPixels > 0)
                        {
                            float deltaX, deltaY, scaleX, scaleY;
                            
                            DistortionUtils.CalculateDistortionForDevice(
                            deviceWidthInPixels, deviceHeightInPixels,
                            xdpi, ydpi,
                            headsetConfig.screenToLenseDistance,
                            headsetConfig.fovOuter, headsetConfig.fovInner,
                            headsetConfig.fovTop, headsetConfig.fovBottom,
                            headsetConfig.verticalAlign, headsetConfig.trayToLensCenterDistance,
                            out deltaX, out deltaY, out scaleX, out scaleY);

                            SetGeometryCorrectionCoefs(deltaX, deltaY, scaleX, scaleY);
                        }
                    }
                }
            }
            else
            {
                exitAnotherInstance = true;
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// On a normal exit the native server is shut down first, then the callback is removed, the
        /// Server stopped, the tray handler and icon released, and the mutex freed last. Early
        /// exits run only the base handler.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            if (!exitAnotherInstance)
            {
                DoneServer();
                captureCallback -= new ConnectedCallback(Connected);
                server.Stop();
                iconContext.Disconnected -= new Action(Disconnect);
                notifyIcon.Dispose();
                base.OnExit(e);
                applicationMutex.ReleaseMutex();
            }
            else
            {
                base.OnExit(e);
            }
        }
    }
}
