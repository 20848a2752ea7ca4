/*
 * Tests the headset profile store behind UserSettingsUtils, which reads and rewrites
 * VrProfiles.xml in the working folder: shipped profile order and values, lookup by type, failure
 * on a malformed number, and saving of the Custom profile. The shipped values asserted here only
 * hold if each test starts from the unmodified file, because two tests rewrite it.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace TelsaLin.Tests
{
    public class HeadsetProfilesTests : WorkingFolder
    {
        [Fact]
        public void GetAllHeadsets_ReadsTheShippedProfiles()
        {
            var headsets = UserSettingsUtils.GetAllHeadsets();

            // Profiles come back in file order with their Type; the first is "Default", which is
            // also the stored default of the selectedHeadset setting.
            Assert.Equal(new[] { "Default", "NoDistortion", "Custom", "Cardboard" }, headsets.Select(h => h.Type));
            var first = headsets[0];
            Assert.Equal("Default", first.Name);
            Assert.Equal(0.441f, first.kx1);
            Assert.Equal(0.441f, first.ky1);
            Assert.Equal(0.156f, first.kx2);
            Assert.Equal(0.156f, first.ky2);
            Assert.Equal("Center", first.verticalAlign);
            Assert.Equal(35, first.trayToLensCenterDistance);
        }

        [Fact]
        public void GetHeadset_GivesNullForAMissingTypeOrABadNumber()
        {
            Assert.Equal("Cardboard", UserSettingsUtils.GetHeadset("Cardboard").Type);
            Assert.Null(UserSettingsUtils.GetHeadset("Unknown"));

            // Spoiling a fovO value makes both lookups return null, so one unparsable number fails
            // the whole read rather than skipping that profile.
            File.WriteAllText("VrProfiles.xml", File.ReadAllText("VrProfiles.xml").Replace("<fovO>40</fovO>", "<fovO>forty</fovO>"));

            Assert.Null(UserSettingsUtils.GetHeadset("Cardboard"));
            Assert.Null(UserSettingsUtils.GetAllHeadsets());
        }

        [Fact]
        public void SaveHeadsetConfig_RewritesCustomAndLeavesAnUnknownTypeAlone()
        {
            // Only kx1 and kx2 are given, yet the reads below expect ky1 and ky2 to come back with
            // the same values (0.25 and 0.5) and Name to equal the type "Custom".
            UserSettingsUtils.SaveHeadsetConfig(new Headset
            {
                Type = "Custom", kx1 = 0.25f, kx2 = 0.5f, screenToLenseDistance = 30,
                fovOuter = 20, fovInner = 30, fovTop = 40, fovBottom = 60,
                verticalAlign = "Top", trayToLensCenterDistance = 12
            });

            var custom = UserSettingsUtils.GetHeadset("Custom");
            Assert.Equal("Custom", custom.Name);
            Assert.Equal(0.25f, custom.ky1);
            Assert.Equal(0.5f, custom.ky2);
            Assert.Equal(new[] { 30, 20, 30, 40, 60, 12 }, new[] { custom.screenToLenseDistance, custom.fovOuter, custom.fovInner, custom.fovTop, custom.fovBottom, custom.trayToLensCenterDistance });
            Assert.Equal("Top", custom.verticalAlign);
            // Default still reads 0.441, so a save touches only the profile whose type matches.
            Assert.Equal(0.441f, UserSettingsUtils.GetHeadset("Default").kx1);

            // A type with no matching profile must leave the file byte-for-byte unchanged.
            string before = File.ReadAllText("VrProfiles.xml");
            UserSettingsUtils.SaveHeadsetConfig(new Headset { Type = "Unknown", kx1 = 0.9f, verticalAlign = "Top" });
            Assert.Equal(before, File.ReadAllText("VrProfiles.xml"));
        }
    }
}
