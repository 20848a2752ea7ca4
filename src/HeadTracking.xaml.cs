/*
 * Edits head-tracking options: which controller drives tracking and, for yaw, pitch and roll, a
 * sensitivity, an offset and an invert flag. Controls are filled from application settings before
 * change handlers are attached, and any later change only enables Save. Saving merges the controls
 * into the stored tracker settings, writes them through UserSettingsUtils and pushes them to the
 * native input server through SetTrackingSettings. Resetting only restores default values in the
 * controls.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace TelsaLin
{
    /// <summary>
    /// Interaction logic for HeadTracking.xaml
    /// </summary>
    public partial class HeadTracking : Window
    {
        /// <summary>
        /// Native entry point using the Cdecl convention; every flag is passed as an int, 1 for on
        /// and 0 for off.
        /// </summary>
        [DllImport("InputServer.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void SetTrackingSettings(int trackVideo, int controller,
            int yawSensitivity, int yawOffset, int invertYaw,
            int pitchSensitivity, int pitchOffset, int invertPitch,
            int rollSensitivity, int rollOffset, int invertRoll);

        public HeadTracking()
        {
            InitializeComponent();

            // A stored 0 checks the mouse option and 1 the second controller; any other value
            // leaves neither checked.
            switch((int)Properties.Settings.Default["trackingController"])
            {
                case 0:
                    mouseController.IsChecked = true;
                    break;
                case 1:
                    freeTrackController.IsChecked = true;
                    break;
                default:
                    break;
            }

            // Handlers are attached after loading so that restoring the saved values does not
            // enable Save.
            mouseController.Checked += controller_Checked;
            freeTrackController.Checked += controller_Checked;
            
            yawSensitivitySlider.Value = (int)Properties.Settings.Default["yawSensitivity"];
            yawOffsetSlider.Value = (int)Properties.Settings.Default["yawOffset"];
            invertYawBox.IsChecked = (bool)Properties.Settings.Default["invertYaw"];
            pitchSensitivitySlider.Value = (int)Properties.Settings.Default["pitchSensitivity"];
            pitchOffsetSlider.Value = (int)Properties.Settings.Default["pitchOffset"];
            invertPitchBox.IsChecked = (bool)Properties.Settings.Default["invertPitch"];
            rollSensitivitySlider.Value = (int)Properties.Settings.Default["rollSensitivity"];
            rollOffsetSlider.Value = (int)Properties.Settings.Default["rollOffset"];
            invertRollBox.IsChecked = (bool)Properties.Settings.Default["invertRoll"];

            yawSensitivitySlider.ValueChanged += sensitivitySlider_ValueChanged;
            yawOffsetSlider.ValueChanged += sensitivitySlider_ValueChanged;
            invertYawBox.Checked += invertBox_Checked;
            // Both Checked and Unchecked are wired, because clearing an invert box is also a
            // change that must enable Save.
            invertYawBox.Unchecked += invertBox_Checked;

            pitchSensitivitySlider.ValueChanged += sensitivitySlider_ValueChanged;
            pitchOffsetSlider.ValueChanged += sensitivitySlider_ValueChanged;
            invertPitchBox.Checked += invertBox_Checked;
            invertPitchBox.Unchecked += invertBox_Checked;

            rollSensitivitySlider.ValueChanged += sensitivitySlider_ValueChanged;
            rollOffsetSlider.ValueChanged += sensitivitySlider_ValueChanged;
            invertRollBox.Checked += invertBox_Checked;
            invertRollBox.Unchecked += invertBox_Checked;
        }

        private void sensitivitySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            saveBtn.IsEnabled = true;
        }

 
        private void invertBox_Checked(object sender, RoutedEventArgs e)
        {
            saveBtn.IsEnabled = true;
        }

        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Starts from the stored settings so fields this window does not edit, such as
            // TrackVideo, keep their saved values.
            var settings = UserSettingsUtils.GetTrackerSettings();

            // Any state other than the mouse option being checked is saved as controller 1.
            settings.Controller = mouseController.IsChecked.Value ? 0 : 1;
            
            settings.YawSensitivity = (int)yawSensitivitySlider.Value;
            settings.YawOffset = (int)yawOffsetSlider.Value;
            settings.InvertYaw = invertYawBox.IsChecked.Value;
            settings.PitchSensitivity = (int)pitchSensitivitySlider.Value;
            settings.PitchOffset = (int)pitchOffsetSlider.Value;
            settings.InvertPitch = invertPitchBox.IsChecked.Value;
            settings.RollSensitivity = (int)rollSensitivitySlider.Value;
            settings.RollOffset = (int)rollOffsetSlider.Value;
            settings.InvertRoll = invertRollBox.IsChecked.Value;

            UserSettingsUtils.SetTrackerSettings(settings);

            // Sends the newly stored settings to the native tracker at once.
            SetupTracker(settings);

            saveBtn.IsEnabled = false;
        }

        /// <summary>
        /// Restores defaults in the controls only; nothing is stored or sent until Save is clicked.
        /// Save is enabled explicitly because controls already at their defaults raise no change
        /// events.
        /// </summary>
        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Do you want to reset all settings to their default values?", "Reset settings", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                mouseController.IsChecked = true;
                yawSensitivitySlider.Value = 50;
                yawOffsetSlider.Value = 0;
                invertYawBox.IsChecked = false;
                pitchSensitivitySlider.Value = 50;
                pitchOffsetSlider.Value = 45;
                invertPitchBox.IsChecked = false;
                rollSensitivitySlider.Value = 50;
                rollOffsetSlider.Value = 0;
                invertRollBox.IsChecked = false;
                saveBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Converts each bool field to 1 or 0 and passes the controller number as stored.
        /// </summary>
        private void SetupTracker(CommandServer.TrackerSettings settings)
        {
            SetTrackingSettings(settings.TrackVideo ? 1 : 0, settings.Controller,
                settings.YawSensitivity, settings.YawOffset, settings.InvertYaw ? 1 : 0,
                settings.PitchSensitivity, settings.PitchOffset, settings.InvertPitch ? 1 : 0,
                settings.RollSensitivity, settings.RollOffset, settings.InvertRoll ? 1 : 0);
        }

        private void controller_Checked(object sender, RoutedEventArgs e)
        {
            saveBtn.IsEnabled = true;
        }

        /// <summary>
        /// Maps a controller name to its number, Mouse to 0 and the other listed name to 1; any
        /// unknown name gives 0, the same as Mouse.
        /// </summary>
        int GetControllerNum(string name)
        {
            int controller = 0;

            switch (name)
            {
                case "Mouse":
                    controller = 0;
                    break;
                case "FreeTrack":
                    controller = 1;
                    break;
                default:
                    break;
            }
            return controller;
        }
    }
}
