/*
 * Code-behind for a settings window that drives a native screen-capture library and an input
 * server. The constructor counts monitors with EnumDisplayMonitors, fills the bound MainViewModel,
 * and sets every control from the native getters, the application Settings and UserSettingsUtils.
 * Each change handler compares the control's new value with the stored one and enables the save
 * button when they differ. Nothing is applied until saveBtn_Click, which pushes quality, tracking,
 * geometry and distortion coefficients and the capture monitor to the native libraries, sends
 * ServerSettings to Server and persists the UI choices. The phone-parameter panel appears only for
 * lens-based headsets whose stored device screen values are incomplete, and save reads missing
 * values back from it.
 */
using System;
using System.Windows;

using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows.Input;
using CommandServer;
using Microsoft.Win32;
using System.Linq;
using System.Threading;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Reflection;
using System.Diagnostics;

namespace TelsaLin
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Number of monitors reported by EnumDisplayMonitors; MonitorCallback increments it during
        /// the constructor, which reads it right after to build the monitor list.
        /// </summary>
        private int monitorCount = 0;
        /// <summary>
        /// Callback shape passed to EnumDisplayMonitors; only the number of calls matters here, so
        /// the handle, device context and rectangle are ignored.
        /// </summary>
        private delegate bool MonitorEnumDelegate(IntPtr hMonitor, IntPtr hdcMonitor, ref Rect lprcMonitor, IntPtr dwData);

        /// <summary>
        /// Capture library entry points, all stdcall. This window maps quality to four levels (20,
        /// 50, 80, 95) and passes the capture monitor as a zero-based combo index.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void ChangeQuality(int value);

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetQuality();

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void SetWin7Capture();

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void RestoreCapture();

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetEncoderType();

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void SetEncoderType(int encoder);

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetCaptureMonitor();

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void SetCaptureMonitor(int monitor);

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetDirectMode();

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void SetDirectMode(int directMode);

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void GetDistortionCorrectionCoefs(out float kx1, out float ky1, out float kx2, out float ky2);

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void SetDistortionCorrectionCoefs(float kx1, float ky1, float kx2, float ky2);

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void GetGeometryCorrectionCoefs(out float deltaX, out float deltaY, out float scaleX, out float scaleY);

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern void SetGeometryCorrectionCoefs(float deltaX, float deltaY, float scaleX, float scaleY);

        [System.Runtime.InteropServices.DllImport("ScreenCaptureLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetConnectedDevicePhisicalProperties(out uint cx, out uint cy, out float xdpi, out float ydpi);
        
        /// <summary>
        /// Input server entry point, cdecl; its flags are ints, so SetupTracker passes each boolean
        /// as 1 or 0.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("InputServer.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        static extern void SetTrackingSettings(int trackVideo, int controller, int yawSensitivity, int yawOffset, int invertYaw, int pitchSensitivity, int pitchOffset, int invertPitch, int rollSensitivity, int rollOffset, int invertRoll);

        /// <summary>
        /// With both the device context and the clip rectangle zero, Windows calls the callback
        /// once for each display monitor on the desktop.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumDelegate lpfnEnum, IntPtr dwData);

        private bool MonitorCallback(IntPtr hMonitor, IntPtr hdcMonitor, ref Rect lprcMonitor, IntPtr dwData)
        {
            // Returning true keeps the enumeration going so every monitor is counted; returning
            // false would stop it after the first one.
            monitorCount++;
            return true;
        }
       
        /// <summary>
        /// Child windows are kept so a later click can re-show a still loaded instance instead of
        /// opening a second one; ClientConnected also forwards to the distortion window.
        /// </summary>
        private CustomSettings advancedDistortionSettingsWindow;
        private HeadTracking headTrackingWindow;

        public MainWindow()
        {
            InitializeComponent();

            // Get count of connected displays
            EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, new MonitorEnumDelegate(MonitorCallback), IntPtr.Zero);

            // The view model becomes DataContext before it is filled; the observable collections
            // notify the bound combo boxes of each Add.
            MainViewModel vm = new MainViewModel();
            DataContext = vm;

            // Monitors choice initialization
            if (monitorCount > 0)
            {
                // Change height in this case
                SettingsWindow.Height += 50;

                // Items are the numbers 1..monitorCount while the saved setting is a zero-based
                // index, so the saved index maps straight to SelectedIndex.
                monitorsGrid.Visibility = Visibility.Visible;
                for (int i = 1; i <= monitorCount; i++)
                {
                    vm.MonitorsCollection.Add(i);
                }
                // Clamps a saved index that no longer exists: with 2 monitors and a saved value of
                // 3, Math.Min(1, 3) selects index 1, the second monitor.
                int selectedMonitor = Math.Min(monitorCount - 1, (int)TelsaLin.Properties.Settings.Default["selectedMonitor"]);
                monitorsBox.SelectedIndex = selectedMonitor;
            }

            // Controller
            int controller = UserSettingsUtils.GetTrackerSettings().Controller;
            // Controller 0 checks the mouse radio button and 1 checks FreeTrack; any other value
            // leaves both radio buttons as they are.
            switch (controller)
            {
                case 0:
                    mouseController.IsChecked = true;
                    break;
                case 1:
                    freeTrackController.IsChecked = true;
                    break;
            }

            // Quality            
            int quality = GetQuality();
            // Native quality values map to combo indexes 0 to 3; a value other than 20, 50, 80 or
            // 95 leaves the selection unchanged. saveBtn_Click reverses this mapping and
            // GetCurrentQuality names the same levels.
            switch (quality)
            {
                case 20:
                    qualityBox.SelectedIndex = 0;
                    break;
                case 50:
                    qualityBox.SelectedIndex = 1;
                    break;
                case 80:
                    qualityBox.SelectedIndex = 2;
                    break;
                case 95:
                    qualityBox.SelectedIndex = 3;
                    break;
            }


            // WatchVideo
            bool watchVideo = (bool)TelsaLin.Properties.Settings.Default["watchVideo"];
            watchVideoBox.IsChecked = watchVideo;

            // SBS
            bool sbsMode = UserSettingsUtils.GetFullWidth();
            sbsBox.IsChecked = sbsMode;

            // Headset choice            
            string selectedHeadset = (string)TelsaLin.Properties.Settings.Default["selectedHeadset"];
            // The comparison ignores case, so "Custom" and "custom" both enable the button;
            // headsetBox_SelectionChanged applies the same test later.
            if (selectedHeadset.ToLower() == "custom")    // If selected headset is custom, set Advanced settings button to active
            {
                advancedDistortionBtn.IsEnabled = true;
            }
            else    // Else set it to not active
            {
                advancedDistortionBtn.IsEnabled = false;
            }

            // Headsets come from user settings in the order returned; that order fixes the combo
            // indexes, and reset later picks index 0.
            List<Headset> headsets = UserSettingsUtils.GetAllHeadsets();

            // And select item
            int it = 0;
            int selectedIt = 0;
            // The match on Type is exact and case-sensitive, unlike the lowercase checks; if
            // several headsets share the type the last one wins, and if none matches index 0 stays
            // selected. Example: saved type is the third headset, so selectedIt ends at 2.
            foreach (Headset headset in headsets)
            {
                vm.HeadsetsCollection.Add(headset);
                if (headset.Type == selectedHeadset)
                {
                    selectedIt = it;
                }
                it++;
            }

            headsetBox.SelectedIndex = selectedIt;

            // Set promo code
            promoCodeBox.Text = UserSettingsUtils.GetPromoCode();

            // Display mode
            directMode.IsChecked = UserSettingsUtils.GetDirectMode();
            // extendedMode is set to the negation of directMode, so exactly one of the two is
            // checked; the save button is cleared just after all these assignments, so handlers
            // they raise cannot leave it enabled at start-up.
            extendedMode.IsChecked = !directMode.IsChecked;

            // Disable save button
            saveBtn.IsEnabled = false;

            // Custom, default and nodistortion need no phone screen parameters, so the panel is
            // hidden; for any other headset UpdateUIFromSettings decides from the stored device
            // values.
            if (selectedHeadset.ToLower() == "custom" || selectedHeadset.ToLower() == "default" || selectedHeadset.ToLower() == "nodistortion")
            {
                phoneParamsPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Tune all controlers
                UpdateUIFromSettings();
            }

        }

        /// <summary>
        /// Refreshes the phone panel from the device values held in user settings, then the custom
        /// distortion window too, but only when one exists and is still loaded.
        /// </summary>
        public void ClientConnected()
        {
            UpdateUIFromSettings();

            // For custom distortion settings window
            if (advancedDistortionSettingsWindow != null && advancedDistortionSettingsWindow.IsLoaded)
            {
                advancedDistortionSettingsWindow.ClientConnected();
            }
            
        }

        /// <summary>
        /// Hides the phone panel when all four stored device values are positive; otherwise shows
        /// it and copies the stored values, zeros included, into the text boxes for the user to
        /// complete. Example: width 1080, height 0 shows the panel with 1080 and 0.
        /// </summary>
        private void UpdateUIFromSettings()
        {
            uint deviceX;
            uint deviceY;
            float xdpi;
            float ydpi;

            // Note the out order: dpi values come first, then pixel sizes.
            UserSettingsUtils.GetDeviceScreenParams(out xdpi, out ydpi, out deviceX, out deviceY);

            if (deviceX > 0 && deviceY > 0 && xdpi > 0 && ydpi > 0)
            {
                phoneParamsPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                phoneParamsPanel.Visibility = Visibility.Visible;
                // From saved settings
                phoneWidthBox.Text = deviceX.ToString();
                phoneHeightBox.Text = deviceY.ToString();
                phoneXdpiBox.Text = xdpi.ToString();
                phoneYdpiBox.Text = ydpi.ToString();
            }            
        }
       
        /// <summary>
        /// Names the native quality with the same labels as the quality combo items; any value
        /// outside the four levels gives an empty string, which never equals a selected label.
        /// </summary>
        private string GetCurrentQuality()
        {
            
            int quality = GetQuality();
            
            string res = string.Empty;

            switch (quality)
            {
                case 20:
                    res = "Low";
                    break;
                case 50:
                    res = "Medium";
                    break;
                case 80:
                    res = "High";
                    break;
                case 95:
                    res = "Ultra";
                    break;
            }

            return res;
        }

        private void qualityBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Compares the new item's caption with the active native level, so choosing the level
            // already in use does not enable saving; once enabled, selecting back does not disable
            // it.
            if ((e.AddedItems[0] as ComboBoxItem).Content as string != GetCurrentQuality())
            {
                saveBtn.IsEnabled = true;
            }
            
        }

        /// <summary>
        /// Items are monitor numbers from 1 and the setting is zero-based, hence the minus one:
        /// choosing item 2 compares 1 with the saved index.
        /// </summary>
        private void monitorsBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Monitor
            if ((int)e.AddedItems[0] - 1 != (int)TelsaLin.Properties.Settings.Default["selectedMonitor"])
            {
                saveBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Setting Handled to true rejects the typed text; any character outside 0-9 makes the
        /// pattern match, so only digits get through.
        /// </summary>
        private void IntegerValidation(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex validationReg = new System.Text.RegularExpressions.Regex("[^0-9]+");

            e.Handled = validationReg.IsMatch(e.Text);
        }

        /// <summary>
        /// Same filter but also lets the dot through; float.TryParse in CheckGetFromUI later
        /// decides whether the text is a number.
        /// </summary>
        private void FloatValidation(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex validationReg = new System.Text.RegularExpressions.Regex("[^0-9.]+");

            e.Handled = validationReg.IsMatch(e.Text);
        }

        /// <summary>
        /// Accepts only ASCII letters and digits; length is checked only on save, where a non-empty
        /// code must be 12 characters.
        /// </summary>
        private void PromoCodeValidation(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex validationReg = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9]+");

            e.Handled = validationReg.IsMatch(e.Text);
        }

        /// <summary>
        /// Acts only when the chosen type differs exactly from the saved one, so returning to the
        /// saved headset leaves buttons and panel as they are. Otherwise it follows the
        /// constructor's rules: the advanced button only for custom, the panel only for lens-based
        /// types.
        /// </summary>
        void headsetBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string type = ((Headset)e.AddedItems[0]).Type;
            if (type != (string)TelsaLin.Properties.Settings.Default["selectedHeadset"])
            {
                string selectedItem = type.ToLower();
                saveBtn.IsEnabled = true;

                if (selectedItem == "custom")    // If selected headset is custom, set Advanced settings button to active
                {
                    advancedDistortionBtn.IsEnabled = true;
                }
                else    // Else set it to not active
                {
                    advancedDistortionBtn.IsEnabled = false;                    
                }

                if (selectedItem != "custom" && selectedItem != "default" && selectedItem != "nodistortion") 
                {
                    uint devX, devY;
                    float xdpi, ydpi;
                    UserSettingsUtils.GetDeviceScreenParams(out xdpi, out ydpi, out devX, out devY);

                    // Shows the panel when any stored value is zero; unlike UpdateUIFromSettings,
                    // a complete set does not hide it, so it keeps its previous visibility.
                    if (xdpi == 0 || ydpi == 0 || devX == 0 || devY == 0)
                    {
                        phoneParamsPanel.Visibility = Visibility.Visible;

                        // From saved settings
                        phoneWidthBox.Text = devX.ToString();
                        phoneHeightBox.Text = devY.ToString();
                        phoneXdpiBox.Text = xdpi.ToString();
                        phoneYdpiBox.Text = ydpi.ToString();
                    }
                }
                else
                {
                    phoneParamsPanel.Visibility = Visibility.Collapsed;
                }
                
            }
            
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the link with the system's default handler; marking the event handled stops
            // further routing.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void advancedTracking_Click(object sender, RoutedEventArgs e)
        {
            // A closed WPF window cannot be shown again and reports IsLoaded as false, so only a
            // still loaded instance is reused and otherwise a new one is created.
            if (this.headTrackingWindow != null && this.headTrackingWindow.IsLoaded)
            {
                this.headTrackingWindow.Show();
                return;
            }

            this.headTrackingWindow = new HeadTracking();
            this.headTrackingWindow.Show();
        }

        // Show advanced distortion settings
        private void advancedDistortionSettings_Click(object sender, RoutedEventArgs e)
        {
            if (this.advancedDistortionSettingsWindow != null && this.advancedDistortionSettingsWindow.IsLoaded)
            {
                this.advancedDistortionSettingsWindow.Show();                    
                return;
            }


            //Load
            string selectedHeadset = (string)TelsaLin.Properties.Settings.Default["selectedHeadset"];
            // The headset is looked up from the saved selectedHeadset setting, not from
            // headsetBox's current item.
            this.advancedDistortionSettingsWindow = new CustomSettings(UserSettingsUtils.GetHeadset(selectedHeadset));
            this.advancedDistortionSettingsWindow.Show();
        }

        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Resets only the controls; nothing is applied or stored until Save. Defaults: direct
            // mode, mouse controller, first monitor, Medium quality (index 1, value 50), watch
            // video and SBS off, first headset.
            if (MessageBox.Show("Do you want to reset all settings to their default values?", "Reset settings",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)           
            {
                directMode.IsChecked = true;
                mouseController.IsChecked = true;
                monitorsBox.SelectedIndex = 0;
                qualityBox.SelectedIndex = 1;
                watchVideoBox.IsChecked = false;
                sbsBox.IsChecked = false;
                headsetBox.SelectedIndex = 0;

                // Can save
                saveBtn.IsEnabled = true;
                
                // Params
                if (phoneParamsPanel.Visibility == Visibility.Visible)
                {
                    // Phone boxes are zeroed only when the panel is visible and the box enabled; a
                    // zero left there keeps the geometry step of saveBtn_Click from running.
                    if (phoneWidthBox.IsEnabled)
                    {
                        phoneWidthBox.Text = "0";
                    }
                    if (phoneHeightBox.IsEnabled)
                    {
                        phoneHeightBox.Text = "0";
                    }
                    if (phoneXdpiBox.IsEnabled)
                    {
                        phoneXdpiBox.Text = "0";
                    }
                    if (phoneYdpiBox.IsEnabled)
                    {
                        phoneYdpiBox.Text = "0";
                    }
                }
                
            }
        }

        private void PromoCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Compares the raw text with the saved code, so any edit that differs from it,
            // clearing the box included, enables saving.
            if(promoCodeBox.Text != (string)TelsaLin.Properties.Settings.Default["promoCode"])
            {
                saveBtn.IsEnabled = true;
            }  
        }

        /// <summary>
        /// Booleans become 1 or 0 and the eleven values go in the order the native signature
        /// declares.
        /// </summary>
        private void SetupTracker(TrackerSettings settings)
        {
            SetTrackingSettings(settings.TrackVideo ? 1 : 0, settings.Controller, settings.YawSensitivity, settings.YawOffset, settings.InvertYaw ? 1 : 0, settings.PitchSensitivity, settings.PitchOffset, settings.InvertPitch ? 1 : 0, settings.RollSensitivity, settings.RollOffset, settings.InvertRoll ? 1 : 0);
        }

        /// <summary>
        /// Applies and stores everything in a fixed order: the promo code check first, returning
        /// before anything changes; then native quality, tracker (native, then stored), server
        /// settings, geometry and distortion coefficients, capture monitor, direct mode, and
        /// finally the UI settings file. A valid promo code is empty or exactly 12 characters.
        /// </summary>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Check promo code validation
            if (!string.IsNullOrEmpty(promoCodeBox.Text) && promoCodeBox.Text.Length != 12)
            {
                promoCodeInvalidMessage.Visibility = Visibility.Visible;                
                return;
            }

            // Else
            promoCodeInvalidMessage.Visibility = Visibility.Collapsed;

            // Quality
            int qual = 0;
            // Reverse of the constructor's mapping; with no selection (index -1) qual stays 0, and
            // that value is sent and stored.
            switch (qualityBox.SelectedIndex)
            {
                case 0:
                    qual = 20;
                    break;
                case 1:
                    qual = 50;
                    break;
                case 2:
                    qual = 80;
                    break;
                case 3:
                    qual = 95;
                    break;
            }
            ChangeQuality(qual);

            // Controller
            bool watchVideo = watchVideoBox.IsChecked.Value;
            int controller = 0;

            // Starts from the stored tracker settings so sensitivities and offsets are kept; only
            // video tracking, controller and the three invert flags are overwritten.
            TrackerSettings tracker = UserSettingsUtils.GetTrackerSettings();
            tracker.TrackVideo = watchVideo;

            // If it is mouse - for watching video
            if (tracker.TrackVideo)
            {
                // In video mode the controller is forced to 0 (mouse) whatever the radio buttons
                // show, and all three axes are inverted.
                tracker.Controller = controller;
                tracker.InvertYaw = true;
                tracker.InvertPitch = true;
                tracker.InvertRoll = true;
            }
            else // ... FreeTrack for OC viewer
            {
                // Otherwise the FreeTrack radio button gives 1 and anything else 0, with no axis
                // inverted.
                if (freeTrackController.IsChecked.Value)
                {
                    controller = 1;
                }
                tracker.Controller = controller;
                tracker.InvertYaw = false;
                tracker.InvertPitch = false;
                tracker.InvertRoll = false;
            }

            // Set settings data
            SetupTracker(tracker);
            // Save first
            UserSettingsUtils.SetTrackerSettings(tracker);
            
            bool sbsMode = sbsBox.IsChecked.Value;

            // Get instance ID         
            ServerSettings settings = new ServerSettings() { InstanceId = UserSettingsUtils.GetAlnotixInstanceId(), FullWidth = sbsMode, PromoCode = promoCodeBox.Text, Tracker = UserSettingsUtils.GetTrackerSettings(), Version = Assembly.GetExecutingAssembly().GetName().Version };
            // The tracker in ServerSettings comes from a fresh GetTrackerSettings call made after
            // SetTrackerSettings; Version is the running assembly's version.
            Server.UpdateSettings(settings);

            // Distortion            
            Headset selectedHeadset = (Headset)headsetBox.SelectedItem;
            // Exact, case-sensitive type names here; these two get identity geometry (no offset,
            // scale 1), while custom and every other type go through the device calculation.
            if (selectedHeadset.Type == "NoDistortion" || selectedHeadset.Type == "Default")
            {
                SetGeometryCorrectionCoefs(0, 0, 1, 1);
            }
            else    // Calculate geometric params
            {
                uint deviceX;
                uint deviceY;
                float xdpi;
                float ydpi;
                UserSettingsUtils.GetDeviceScreenParams(out xdpi, out ydpi, out deviceX, out deviceY);

                // If physical device properties are equal 0 try to get from UI
                CheckGetFromUI(ref deviceX, ref deviceY, ref xdpi, ref ydpi);                    
                // Stored, as the custom distortion window does, so the next start finds them.
                UserSettingsUtils.SaveDeviceScreenParams(xdpi, ydpi, deviceX, deviceY);

                // Geometry is recomputed only when all four device values are positive; otherwise
                // the library keeps the geometry coefficients it already has.
                if (xdpi > 0 && ydpi > 0 && deviceX > 0 && deviceY > 0)
                {
                    float deltaX;
                    float deltaY;
                    float scaleX;
                    float scaleY;
                    // Combines screen size in pixels and dpi with the headset's lens distance,
                    // field-of-view angles, vertical alignment and tray offset to yield an offset
                    // and a scale per axis.
                    DistortionUtils.CalculateDistortionForDevice(deviceX, deviceY, xdpi, ydpi, 
                        selectedHeadset.screenToLenseDistance, selectedHeadset.fovOuter, selectedHeadset.fovInner, selectedHeadset.fovTop, selectedHeadset.fovBottom, selectedHeadset.verticalAlign, selectedHeadset.trayToLensCenterDistance,
                        out deltaX, out deltaY, out scaleX, out scaleY);
                    SetGeometryCorrectionCoefs(deltaX, deltaY, scaleX, scaleY);
                }

            }

            // Distortion coefficients are sent for every headset, the identity-geometry types
            // included, straight from the selected Headset.
            SetDistortionCorrectionCoefs(selectedHeadset.kx1, selectedHeadset.ky1, selectedHeadset.kx2, selectedHeadset.ky2);
            
            // Monitor
            int monitor = monitorsBox.SelectedIndex;
            // The zero-based index sent here is the same value stored below as selectedMonitor.
            SetCaptureMonitor(monitor);

            // DirectMode
            UserSettingsUtils.SetDirectMode(directMode.IsChecked.Value);

            // Save settings for UI            
            TelsaLin.Properties.Settings.Default["quality"] = qual;
            // These stored values are the baseline the constructor and change handlers compare
            // against on the next run.
            TelsaLin.Properties.Settings.Default["sendFullWidth"] = sbsMode;
            TelsaLin.Properties.Settings.Default["selectedMonitor"] = monitorsBox.SelectedIndex;
            TelsaLin.Properties.Settings.Default["selectedHeadset"] = selectedHeadset.Type;
            TelsaLin.Properties.Settings.Default["promoCode"] = promoCodeBox.Text;
            // The "watchVideo" setting was stored above by SetTrackerSettings.
            TelsaLin.Properties.Settings.Default.Save();

            // Disable save button
            saveBtn.IsEnabled = false;
        }

        /// <summary>
        /// Enables saving when the box differs from the stored watchVideo value, and always checks
        /// the mouse radio button, matching saveBtn_Click, which forces controller 0 in video mode.
        /// </summary>
        private void watchVideoBox_Checked(object sender, RoutedEventArgs e)
        {
            // WatchVideo state
            bool watchVideo = (bool)TelsaLin.Properties.Settings.Default["watchVideo"];
            if (watchVideoBox.IsChecked.Value != watchVideo)
            {
                saveBtn.IsEnabled = true;
            }
            mouseController.IsChecked = true;
        }

        /// <summary>
        /// Compares with the full-width flag from UserSettingsUtils, the same source the
        /// constructor used to set the box.
        /// </summary>
        private void sbsBox_Checked(object sender, RoutedEventArgs e)
        {
            bool isFullWidthEnabled = UserSettingsUtils.GetFullWidth();

            // SBS
            if (sbsBox.IsChecked.Value != isFullWidthEnabled)
            {
                saveBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Fills each value still zero (or negative, for the dpi floats) from its text box when the
        /// text parses; a positive value or unparsable text leaves it unchanged. Example: stored
        /// width 0 and box text 1080 make deviceX 1080.
        /// </summary>
        private void CheckGetFromUI(ref uint deviceX, ref uint deviceY, ref float xdpi, ref float ydpi)
        {
            if (deviceX <= 0)
            {
                uint width;
                if (uint.TryParse(phoneWidthBox.Text, out width))
                {
                    deviceX = width;
                }
            }
            if (deviceY <= 0)
            {
                uint height;
                if (uint.TryParse(phoneHeightBox.Text, out height))
                {
                    deviceY = height;
                }
            }
            if (xdpi <= 0)
            {
                float xd;
                if (float.TryParse(phoneXdpiBox.Text, out xd))
                {
                    xdpi = xd;
                }
            }
            if (ydpi <= 0)
            {
                float yd;
                if (float.TryParse(phoneYdpiBox.Text, out yd))
                {
                    ydpi = yd;
                }
            }
        }

        /// <summary>
        /// Maps radio-button captions to encoder numbers: Turbo JPEG 0, GDI+ 1, h264 2; any other
        /// caption also gives 0.
        /// </summary>
        private int GetEncoderNum(string name)
        {
            int res = 0;
            switch (name)
            {
                case "Turbo JPEG":
                    res = 0;
                    break;
                case "GDI+":
                    res = 1;
                    break;
                case "h264":
                    res = 2;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Mouse gives 0 and FreeTrack 1, the numbers the constructor uses to check the radio
        /// buttons; any other caption gives 0.
        /// </summary>
        private int GetControllerNum(string name)
        {
            int res = 0;
            switch (name)
            {
                case "Mouse":
                    res = 0;
                    break;
                case "FreeTrack":
                    res = 1;
                    break;
                
            }
            return res;
        }

        /// <summary>
        /// Compares the checked radio button's caption, mapped by GetEncoderNum, with the library's
        /// current encoder.
        /// </summary>
        private void encoder_Checked(object sender, RoutedEventArgs e)
        {
            int currentState = GetEncoderType();

            RadioButton currentRB = (RadioButton)sender;
            string encoderName = currentRB.Content.ToString();

            int encoderNum = GetEncoderNum(encoderName);
            if (currentState != encoderNum)
            {
                saveBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Only a caption of exactly "Direct Mode" counts as direct; a mismatch with the stored
        /// direct-mode flag enables saving.
        /// </summary>
        private void display_Checked(object sender, RoutedEventArgs e)
        {
            bool currentState = UserSettingsUtils.GetDirectMode();

            RadioButton currentRB = (RadioButton)sender;
            bool state = (currentRB.Content.ToString().Equals("Direct Mode"));

            if (currentState != state)
            {
                saveBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Compares the caption's controller number with the stored tracker controller;
        /// saveBtn_Click later reads the FreeTrack radio button itself rather than this number.
        /// </summary>
        private void controller_Checked(object sender, RoutedEventArgs e)
        {
            TrackerSettings tracker = UserSettingsUtils.GetTrackerSettings();

            RadioButton currentRB = (RadioButton)sender;
            string controllerName = currentRB.Content.ToString();

            int controllerNum = GetControllerNum(controllerName);
            if (tracker.Controller != controllerNum)
            {
                saveBtn.IsEnabled = true;
            }
        } 
        
    }
}
