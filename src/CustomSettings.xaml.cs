/*
 * Lets the user edit a custom headset profile and previews each change live by pushing lens
 * distortion and geometry correction coefficients into the native capture library through
 * P/Invoke. The constructor fills the sliders from the given headset before attaching their
 * handlers. Distortion changes send k1 and k2 directly; geometry changes read the stored phone
 * screen parameters and compute scale and offset with DistortionUtils. Saving writes the headset
 * and the typed phone parameters through UserSettingsUtils. Closing reapplies whichever headset
 * the saved settings select, which replaces any unsaved preview.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace TelsaLin
{
    /// <summary>
    /// Interaction logic for CustomSettings.xaml
    /// </summary>
    public partial class CustomSettings : Window
    {
        /// <summary>
        /// Native setters and getters for the two coefficient groups; the setters are what every
        /// preview and revert path below calls.
        /// </summary>
        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void GetDistortionCorrectionCoefs(out float kx1, out float ky1, out float kx2, out float ky2);
        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void SetDistortionCorrectionCoefs(float kx1, float ky1, float kx2, float ky2);
        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void GetGeometryCorrectionCoefs(out float deltaX, out float deltaY, out float scaleX, out float scaleY);
        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void SetGeometryCorrectionCoefs(float deltaX, float deltaY, float scaleX, float scaleY);
        [DllImport("ScreenCaptureLib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int GetConnectedDevicePhisicalProperties(
            out uint cx, out uint cy, out float xdpi, out float ydpi);

        private Headset headsetFromXml;

        public CustomSettings(Headset headset)
        {
            InitializeComponent();
            headsetFromXml = headset;

            // Only kx1 and kx2 are loaded, because the dialog has one slider per coefficient order
            // and uses it for both axes, as coefficient_Changed and saveBtn_Click show.
            k1Slider.Value = headset.kx1;
            k2Slider.Value = headset.kx2;
            screenToLensSlider.Value = headset.screenToLenseDistance;
            fovOSlider.Value = headset.fovOuter;
            fovISlider.Value = headset.fovInner;
            fovTopSlider.Value = headset.fovTop;
            fovBottomSlider.Value = headset.fovBottom;

            // An alignment string other than Top, Center or Bottom checks no radio button, so
            // GetSelectedAlign later reports Bottom.
            SelectAlign(headset.verticalAlign);

            trayToLensSlider.Value = headset.trayToLensCenterDistance;

            // Center alignment needs no tray distance, so the tray panel is hidden and the window
            // made shorter; the same 800/900 layout rule is repeated in alignment_Checked,
            // ResetToDefault and ApplyLastSavedChanges and must be kept in step.
            if (headset.verticalAlign == "Center")
            {
                Height = 800;
                trayStackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                Height = 900;
                trayStackPanel.Visibility = Visibility.Visible;
            }


            UpdatePhoneResolutionFromSettings();

            // Handlers are attached only after the initial values are set, so the loading
            // assignments above push nothing and leave Save disabled.
            k1Slider.ValueChanged += coefficient_Changed;
            k2Slider.ValueChanged += coefficient_Changed;
            screenToLensSlider.ValueChanged += setting_ValueChanged;
            fovOSlider.ValueChanged += setting_ValueChanged;
            fovISlider.ValueChanged += setting_ValueChanged;
            fovTopSlider.ValueChanged += setting_ValueChanged;
            fovBottomSlider.ValueChanged += setting_ValueChanged;
            trayToLensSlider.ValueChanged += setting_ValueChanged;
            centerAlignment.Checked += alignment_Checked;
            bottomAlignment.Checked += alignment_Checked;
            topAlignment.Checked += alignment_Checked;

        }

        /// <summary>
        /// Refreshes the phone parameter panel from stored settings; the name marks it for use when
        /// a client device connects.
        /// </summary>
        public void ClientConnected()
        {
            UpdatePhoneResolutionFromSettings();
        }

        /// <summary>
        /// Shows the manual phone-parameter panel only when a stored width, height or dpi is not
        /// positive; the text boxes are filled with the stored values either way.
        /// </summary>
        private void UpdatePhoneResolutionFromSettings()
        {
            uint x, y;
            float xdpi, ydpi;
            UserSettingsUtils.GetDeviceScreenParams(out xdpi, out ydpi, out x, out y);

            if (x > 0 && y > 0 && xdpi > 0 && ydpi > 0)
            {
                phoneParams.Visibility = Visibility.Collapsed;
            }
            else
            {
                phoneParams.Visibility = Visibility.Visible;
            }
            
            phoneWidthBox.Text = x.ToString();
            phoneHeightBox.Text = y.ToString();
            phoneXdpiBox.Text = xdpi.ToString();
            phoneYdpiBox.Text = ydpi.ToString();
        }

        private void SelectAlign(string vAlign)
        {
            switch (vAlign)
            {
                case "Top":
                    topAlignment.IsChecked = true;
                    break;
                case "Center":
                    centerAlignment.IsChecked = true;
                    break;
                case "Bottom":
                    bottomAlignment.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Falls through to Bottom whenever neither Top nor Center is checked, including when no
        /// button is checked at all.
        /// </summary>
        private string GetSelectedAlign()
        {
            if (topAlignment.IsChecked == true)
            {
                return "Top";
            }
            if (centerAlignment.IsChecked == true)
            {
                return "Center";
            }
            return "Bottom";
        }

        /// <summary>
        /// Sends k1 as both kx1 and ky1 and k2 as both kx2 and ky2, so the distortion pushed is the
        /// same on both axes. Sender and arguments are unused, which lets other methods call it
        /// with nulls to force a push.
        /// </summary>
        private void coefficient_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SetDistortionCorrectionCoefs((float)k1Slider.Value, (float)k1Slider.Value, (float)k2Slider.Value, (float)k2Slider.Value);
            saveBtn.IsEnabled = true;
        }

        /// <summary>
        /// Recomputes geometry correction from the sliders and alignment. The native call is
        /// skipped when any stored screen parameter is not positive, since a zero screen size would
        /// be divided by; Save is enabled either way.
        /// </summary>
        private void setting_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            uint deviceX;
            uint deviceY;
            float xdpi;
            float ydpi;
            // Reads the saved phone parameters, not the text boxes, so edits in the boxes affect
            // the preview only after applyPhoneParamsBtn_Click saves them.
            UserSettingsUtils.GetDeviceScreenParams(out xdpi, out ydpi, out deviceX, out deviceY);
            if (xdpi > 0.0f && ydpi > 0.0f && deviceX > 0 && deviceY > 0)
            {
                float deltaX;
                float deltaY;
                float scaleX;
                float scaleY;

                // Slider values are truncated to whole numbers here, e.g. a distance of 42.7
                // becomes 42.
                DistortionUtils.CalculateDistortionForDevice(deviceX, deviceY, xdpi, ydpi, (int)screenToLensSlider.Value,
                    (int)fovOSlider.Value, (int)fovISlider.Value, (int)fovTopSlider.Value, (int)fovBottomSlider.Value,
                    GetSelectedAlign(), (int)trayToLensSlider.Value, out deltaX, out deltaY, out scaleX, out scaleY);

                SetGeometryCorrectionCoefs(deltaX, deltaY, scaleX, scaleY);
            }
            saveBtn.IsEnabled = true;

        }

        /// <summary>
        /// A box that does not parse, such as an empty box or text with two dots, yields 0 for that
        /// value instead of failing.
        /// </summary>
        private void CheckGetFromUI(out uint deviceX, out uint deviceY, out float xdpi, out float ydpi)
        {
            deviceX = 0;
            uint resX;
            if (uint.TryParse(phoneWidthBox.Text, out resX))
            {
                deviceX = resX;
            }

            deviceY = 0;
            uint resY;
            if (uint.TryParse(phoneHeightBox.Text, out resY))
            {
                deviceY = resY;
            }

            xdpi = 0.0f;
            float resXDpi;
            if (float.TryParse(phoneXdpiBox.Text, out resXDpi))
            {
                xdpi = resXDpi;
            }

            ydpi = 0.0f;
            float resYDpi;
            if (float.TryParse(phoneYdpiBox.Text, out resYDpi))
            {
                ydpi = resYDpi;
            }
        }

        /// <summary>
        /// Runs for whichever radio button becomes checked and reads centerAlignment rather than
        /// the sender, so the layout follows the current state. Geometry is recomputed because
        /// alignment decides deltaY.
        /// </summary>
        private void alignment_Checked(object sender, RoutedEventArgs e)
        {
            if (centerAlignment.IsChecked == true)
            {
                Height = 800;
                trayStackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                Height = 900;
                trayStackPanel.Visibility = Visibility.Visible;
            }

            setting_ValueChanged(null, null);
            saveBtn.IsEnabled = true;
        }

        /// <summary>
        /// Builds a fresh Custom headset from the controls rather than editing headsetFromXml,
        /// saves it and makes Custom the selected headset, so OnClosing reapplies these values.
        /// </summary>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            Headset headset = new Headset();
            headset.Type = "Custom";
            headset.Name = "Custom";
            headset.kx1 = (float)k1Slider.Value;
            headset.ky1 = (float)k1Slider.Value;
            headset.kx2 = (float)k2Slider.Value;
            headset.ky2 = (float)k2Slider.Value;
            headset.screenToLenseDistance = (int)screenToLensSlider.Value;
            headset.fovOuter = (int)fovOSlider.Value;
            headset.fovInner = (int)fovISlider.Value;
            headset.fovTop = (int)fovTopSlider.Value;
            headset.fovBottom = (int)fovBottomSlider.Value;
            headset.verticalAlign = GetSelectedAlign();
            headset.trayToLensCenterDistance = (int)trayToLensSlider.Value;
            UserSettingsUtils.SaveHeadsetConfig(headset);

            Properties.Settings.Default["selectedHeadset"] = "Custom";
            Properties.Settings.Default.Save();

            saveBtn.IsEnabled = false;

            // Typed phone parameters are saved as well, even if they were never applied, with
            // unparsable fields stored as 0.
            uint resX;
            uint resY;
            float resXDpi;
            float resYDpi;
            CheckGetFromUI(out resX, out resY, out resXDpi, out resYDpi);
            UserSettingsUtils.SaveDeviceScreenParams(resXDpi, resYDpi, resX, resY);
        }

        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Do you want to reset changes?", "Custom settings", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                ResetToDefault();
            }
        }

        /// <summary>
        /// Restores built-in defaults. Each assignment that changes a value triggers its own
        /// handler; the explicit calls at the end push both coefficient sets even when every value
        /// was already at its default and no ValueChanged event fired.
        /// </summary>
        private void ResetToDefault()
        {
            k1Slider.Value = 0.441;
            k2Slider.Value = 0.156;
            screenToLensSlider.Value = 42;
            fovOSlider.Value = 50;
            fovISlider.Value = 50;
            fovTopSlider.Value = 50;
            fovBottomSlider.Value = 50;
            SelectAlign("Center");
            trayToLensSlider.Value = 35;
            Height = 800;
            trayStackPanel.Visibility = Visibility.Collapsed;
            coefficient_Changed(null, null);
            setting_ValueChanged(null, null);
        }

        /// <summary>
        /// Reapplies a saved headset to the native library. NoDistortion and Default types push
        /// only their k values plus an identity geometry of zero offset and unit scale, leaving the
        /// sliders alone. Any other type is loaded into the sliders and then pushed in full, the
        /// explicit calls covering values that did not change.
        /// </summary>
        private void ApplyLastSavedChanges(Headset headset)
        {
            if (headset.Type == "NoDistortion" || headset.Type == "Default")
            {
                SetDistortionCorrectionCoefs(headset.kx1, headset.kx1, headset.kx2, headset.kx2);
                SetGeometryCorrectionCoefs(0, 0, 1, 1);
            }else
            {
                k1Slider.Value = headset.kx1;
                k2Slider.Value = headset.kx2;
                screenToLensSlider.Value = headset.screenToLenseDistance;
                fovOSlider.Value = headset.fovOuter;
                fovISlider.Value = headset.fovInner;
                fovTopSlider.Value = headset.fovTop;
                fovBottomSlider.Value = headset.fovBottom;
                SelectAlign(headset.verticalAlign);
                trayToLensSlider.Value = headset.trayToLensCenterDistance;

                if (headset.verticalAlign == "Center")
                {
                    Height = 800;
                    trayStackPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Height = 900;
                    trayStackPanel.Visibility = Visibility.Visible;
                }

                coefficient_Changed(null, null);
                setting_ValueChanged(null, null);
            }
        }

        /// <summary>
        /// Rejects typed text containing any non-digit character by marking the input handled;
        /// accepted input enables both Apply and Save.
        /// </summary>
        private void IntegerValidation(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);

            if (!e.Handled)
            {
                applyPhoneParamsBtn.IsEnabled = true;
                saveBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Like IntegerValidation but also lets dots through, so the text may still fail float
        /// parsing, which CheckGetFromUI turns into 0.
        /// </summary>
        private void FloatValidation(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.]+");
            e.Handled = regex.IsMatch(e.Text);

            if (!e.Handled)
            {
                applyPhoneParamsBtn.IsEnabled = true;
                saveBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Saves the typed phone parameters first because setting_ValueChanged reads the stored
        /// ones, then repushes both coefficient sets.
        /// </summary>
        private void applyPhoneParamsBtn_Click(object sender, RoutedEventArgs e)
        {
            uint resX;
            uint resY;
            float resXDpi;
            float resYDpi;
            CheckGetFromUI(out resX, out resY, out resXDpi, out resYDpi);
            UserSettingsUtils.SaveDeviceScreenParams(resXDpi, resYDpi, resX, resY);
            coefficient_Changed(null, null);
            setting_ValueChanged(null, null);
            applyPhoneParamsBtn.IsEnabled = false;
        }

        /// <summary>
        /// Closing runs OnClosing, which reapplies the last saved headset in place of the unsaved
        /// preview.
        /// </summary>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("Do you want to cancel changes?", "Custom settings", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                Close();
            }
        }

        /// <summary>
        /// Reads the selected headset name from application settings and reapplies that headset
        /// before the window closes, so the native library matches what was last saved, which is
        /// Custom after a save. This runs on every close, not only through Cancel.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            string prevHeadset = (string)Properties.Settings.Default["selectedHeadset"];
            Headset headset = UserSettingsUtils.GetHeadset(prevHeadset);
            ApplyLastSavedChanges(headset);

            base.OnClosing(e);
        }
    }
}
