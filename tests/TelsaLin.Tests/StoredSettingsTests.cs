/*
 * Tests how UserSettingsUtils reads and writes the user-scoped Settings values: the instance id,
 * the plain defaults, the device screen parameters and the tracker block. Several tests call
 * Settings.Default.Reload before reading back, which discards the in-memory values and loads the
 * stored user settings again. A read that still matches after that shows the value was saved, not
 * just held in memory.
 */
using System;
using CommandServer;
using Xunit;

namespace TelsaLin.Tests
{
    public class StoredSettingsTests : WorkingFolder
    {
        [Fact]
        public void GetAlnotixInstanceId_MakesAnIdOnceAndKeepsIt()
        {
            Guid id = UserSettingsUtils.GetAlnotixInstanceId();
            Properties.Settings.Default.Reload();

            // The stored default is Guid.Empty, so a non-empty id shows that one was generated.
            // The second call returning the same id shows that it was kept.
            Assert.NotEqual(Guid.Empty, id);
            Assert.Equal(id, UserSettingsUtils.GetAlnotixInstanceId());
        }

        [Fact]
        public void StartsFromTheDefaultsThatTheResetButtonsSet()
        {
            // Each expected value is the DefaultSettingValue of its setting, for example quality
            // 50 and pitchOffset 45, so this test only holds on a fresh settings store.
            Assert.True(UserSettingsUtils.GetDirectMode());
            Assert.False(UserSettingsUtils.GetFullWidth());
            Assert.Equal("", UserSettingsUtils.GetPromoCode());
            Assert.Equal("Default", (string)Properties.Settings.Default["selectedHeadset"]);
            Assert.Equal(50, (int)Properties.Settings.Default["quality"]);

            TrackerSettings tracker = UserSettingsUtils.GetTrackerSettings();
            Assert.Equal(new[] { 0, 50, 0, 50, 45, 50, 0 }, new[] { tracker.Controller, tracker.YawSensitivity, tracker.YawOffset, tracker.PitchSensitivity, tracker.PitchOffset, tracker.RollSensitivity, tracker.RollOffset });
            Assert.False(tracker.TrackVideo || tracker.InvertYaw || tracker.InvertPitch || tracker.InvertRoll);
        }

        [Fact]
        public void SaveDeviceScreenParams_KeepsTheStoredValueWhereANewOneIsZero()
        {
            UserSettingsUtils.SaveDeviceScreenParams(400f, 410f, 1080, 1920);
            // A zero means keep the stored value. Tracing both calls, xdpi stays 400 and width
            // stays 1080, while ydpi becomes 420 and height becomes 2000.
            UserSettingsUtils.SaveDeviceScreenParams(0f, 420f, 0, 2000);
            Properties.Settings.Default.Reload();

            UserSettingsUtils.GetDeviceScreenParams(out float xdpi, out float ydpi, out uint width, out uint height);
            Assert.Equal(400f, xdpi);
            Assert.Equal(420f, ydpi);
            Assert.Equal(1080u, width);
            Assert.Equal(2000u, height);
        }

        [Fact]
        public void SetTrackerSettings_GivesBackAllElevenFields()
        {
            UserSettingsUtils.SetTrackerSettings(new TrackerSettings
            {
                Controller = 1, TrackVideo = true,
                YawSensitivity = 11, YawOffset = -12, InvertYaw = true,
                PitchSensitivity = 21, PitchOffset = 22, InvertPitch = false,
                RollSensitivity = 31, RollOffset = -32, InvertRoll = true
            });
            Properties.Settings.Default.Reload();

            TrackerSettings tracker = UserSettingsUtils.GetTrackerSettings();
            Assert.Equal(new[] { 1, 11, -12, 21, 22, 31, -32 }, new[] { tracker.Controller, tracker.YawSensitivity, tracker.YawOffset, tracker.PitchSensitivity, tracker.PitchOffset, tracker.RollSensitivity, tracker.RollOffset });
            Assert.Equal(new[] { true, true, false, true }, new[] { tracker.TrackVideo, tracker.InvertYaw, tracker.InvertPitch, tracker.InvertRoll });
            // TrackVideo is stored under the watchVideo key, not under a name of its own.
            Assert.True((bool)Properties.Settings.Default["watchVideo"]);
        }
    }
}
