/*
 * Static accessors over the application's user settings and over the headset profile file
 * VrProfiles.xml. Settings getters cast stored values straight to their expected types, and
 * setters call Save so changes persist. Headset methods reload the file on every call and turn any
 * failure into null or a silent no-op. App reads these at startup and on connect, and writes the
 * device's screen metrics here for later geometry correction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TelsaLin
{
    public class UserSettingsUtils
    {
        /// <summary>
        /// An empty GUID means none was ever assigned: the first call generates one and saves it,
        /// so every later call returns the same id.
        /// </summary>
        public static Guid GetAlnotixInstanceId()
        {
            Guid instanceId = (Guid)Properties.Settings.Default["instanceId"];
            if (instanceId.Equals(Guid.Empty))
            {
                instanceId = Guid.NewGuid();
                Properties.Settings.Default["instanceId"] = instanceId;
                Properties.Settings.Default.Save();
            }
            return instanceId;
        }

        public static bool GetFullWidth()
        {
            return (bool)Properties.Settings.Default["sendFullWidth"];
        }

        public static string GetPromoCode()
        {
            return (string)Properties.Settings.Default["promoCode"];
        }

        public static bool GetDirectMode()
        {
            return (bool)Properties.Settings.Default["directMode"];
        }

        public static void SetDirectMode(bool directMode)
        {
            Properties.Settings.Default["directMode"] = directMode;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Builds a new TrackerSettings from the stored keys on every call; SetTrackerSettings
        /// writes the same keys back.
        /// </summary>
        public static CommandServer.TrackerSettings GetTrackerSettings()
        {
            return new CommandServer.TrackerSettings 
            { 
                Controller = (int)Properties.Settings.Default["trackingController"],
                TrackVideo = (bool)Properties.Settings.Default["watchVideo"],

                YawSensitivity = (int)Properties.Settings.Default["yawSensitivity"],
                YawOffset = (int)Properties.Settings.Default["yawOffset"],
                InvertYaw = (bool)Properties.Settings.Default["invertYaw"],

                PitchSensitivity = (int)Properties.Settings.Default["pitchSensitivity"],
                PitchOffset = (int)Properties.Settings.Default["pitchOffset"],
                InvertPitch = (bool)Properties.Settings.Default["invertPitch"],

                RollSensitivity = (int)Properties.Settings.Default["rollSensitivity"],
                RollOffset = (int)Properties.Settings.Default["rollOffset"],
                InvertRoll = (bool)Properties.Settings.Default["invertRoll"],
            };
        }

        public static void SetTrackerSettings(CommandServer.TrackerSettings settings)
        {
            Properties.Settings.Default["trackingController"] = settings.Controller;
            Properties.Settings.Default["watchVideo"] = settings.TrackVideo;

            Properties.Settings.Default["yawSensitivity"] = settings.YawSensitivity;
            Properties.Settings.Default["yawOffset"] = settings.YawOffset;
            Properties.Settings.Default["invertYaw"] = settings.InvertYaw;

            Properties.Settings.Default["pitchSensitivity"] = settings.PitchSensitivity;
            Properties.Settings.Default["pitchOffset"] = settings.PitchOffset;
            Properties.Settings.Default["invertPitch"] = settings.InvertPitch;

            Properties.Settings.Default["rollSensitivity"] = settings.RollSensitivity;
            Properties.Settings.Default["rollOffset"] = settings.RollOffset;
            Properties.Settings.Default["invertRoll"] = settings.InvertRoll;
            // One Save after all keys are set persists them together.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// No check here; App uses these only when all four are positive.
        /// </summary>
        public static void GetDeviceScreenParams(out float xdpi, out float ydpi, out uint deviceWidthInPixels, out uint deviceHeightInPixels)
        {
            xdpi = (float)Properties.Settings.Default["xdpi"];
            ydpi = (float)Properties.Settings.Default["ydpi"];
            deviceWidthInPixels = (uint)Properties.Settings.Default["deviceWPixels"];
            deviceHeightInPixels = (uint)Properties.Settings.Default["deviceHPixels"];
        }

        /// <summary>
        /// Only positive values overwrite stored ones: for xdpi 0 and ydpi 400 just ydpi changes.
        /// Save runs even when nothing changed.
        /// </summary>
        public static void SaveDeviceScreenParams(float xdpi, float ydpi, uint deviceWidthInPixels, uint deviceHeightInPixels)
        {
            if (xdpi > 0)
            {
                Properties.Settings.Default["xdpi"] = xdpi;
            }
            if (ydpi > 0)
            {
                Properties.Settings.Default["ydpi"] = ydpi;
            }
            if (deviceWidthInPixels > 0)
            {
                Properties.Settings.Default["deviceWPixels"] = deviceWidthInPixels;
            }
            if (deviceHeightInPixels > 0)
            {
                Properties.Settings.Default["deviceHPixels"] = deviceHeightInPixels;
            }
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Builds one Headset per Headset element anywhere in the file, k1 feeding both kx1 and ky1
        /// and k2 both kx2 and ky2. A single missing element or unparsable number makes the whole
        /// call return null, not a partial list.
        /// </summary>
        public static List<Headset> GetAllHeadsets()
        {
            try
            {
                XDocument doc = XDocument.Load("VrProfiles.xml");
                return doc
                    .Descendants("Headset")
                    .Select
                    (
                        h => new Headset
                        {
                            Type = h.Element("Type").Value,
                            Name = h.Element("Name").Value,
                            kx1 = float.Parse(h.Element("k1").Value),
                            ky1 = float.Parse(h.Element("k1").Value),
                            kx2 = float.Parse(h.Element("k2").Value),
                            ky2 = float.Parse(h.Element("k2").Value),
                            screenToLenseDistance = int.Parse(h.Element("screenToLenseD").Value),
                            fovOuter = int.Parse(h.Element("fovO").Value),
                            fovInner = int.Parse(h.Element("fovI").Value),
                            fovTop = int.Parse(h.Element("fovT").Value),
                            fovBottom = int.Parse(h.Element("fovB").Value),
                            verticalAlign = h.Element("verticalAlign").Value,
                            trayToLensCenterDistance = int.Parse(h.Element("trayToLensCenterD").Value)
                        }
                    )
                    .ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Rebuilds one profile matched by Type; the first match wins when types repeat. First
        /// throws when no element matches, so an unknown or null type, like a missing file, yields
        /// null.
        /// </summary>
        public static Headset GetHeadset(string type)
        {
            try
            {
                XDocument doc = XDocument.Load("VrProfiles.xml");
                var config = doc
                    .Descendants("Headset")
                    .First(h => h.Element("Type").Value == type);

                // Parsed once and used for both axes, so kx1 equals ky1 and kx2 equals ky2.
                float k1 = float.Parse(config.Element("k1").Value);
                float k2 = float.Parse(config.Element("k2").Value);
                return new Headset
                {
                    Type = config.Element("Type").Value,
                    Name = config.Element("Name").Value,
                    kx1 = k1,
                    ky1 = k1,
                    kx2 = k2,
                    ky2 = k2,
                    screenToLenseDistance = int.Parse(config.Element("screenToLenseD").Value),
                    fovOuter = int.Parse(config.Element("fovO").Value),
                    fovInner = int.Parse(config.Element("fovI").Value),
                    fovTop = int.Parse(config.Element("fovT").Value),
                    fovBottom = int.Parse(config.Element("fovB").Value),
                    verticalAlign = config.Element("verticalAlign").Value,
                    trayToLensCenterDistance = int.Parse(config.Element("trayToLensCenterD").Value)
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void SaveHeadsetConfig(Headset headset)
        {
            try
            {
                // The file is located by a relative path, so it resolves against the current
                // working directory.
                XDocument doc = XDocument.Load("VrProfiles.xml");
                var config = doc
                    .Descendants("Headset")
                    .First(h => h.Element("Type").Value == headset.Type);

                // Only the x coefficients are written; GetHeadset reads each back into both axes.
                // Type and Name are left as they are.
                config.Element("k1").Value = headset.kx1.ToString();
                config.Element("k2").Value = headset.kx2.ToString();
                config.Element("screenToLenseD").Value = headset.screenToLenseDistance.ToString();
                config.Element("fovO").Value = headset.fovOuter.ToString();
                config.Element("fovI").Value = headset.fovInner.ToString();
                config.Element("fovT").Value = headset.fovTop.ToString();
                config.Element("fovB").Value = headset.fovBottom.ToString();
                config.Element("verticalAlign").Value = headset.verticalAlign;
                config.Element("trayToLensCenterD").Value = headset.trayToLensCenterDistance.ToString();
                // Any failure, including no profile with this type, is swallowed, and the caller
                // gets no signal that nothing was saved.
                doc.Save("VrProfiles.xml");
            }
            catch {
            }
        }
    }
}
