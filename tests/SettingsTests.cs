/*
 * Checks Settings against the current user's registry. Paths, text and flags are written and read
 * back, change events are raised after the value is stored, default keys either fill gaps or
 * overwrite, and the recent-maps list is capped. Handlers on the static events are removed in
 * finally so they do not stay attached for later tests.
 */
using Abide_AddOn_API.Classes;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Abide_AddOn_API.Tests
{
    /// <summary>
    /// Writes the registry of the user running the tests: test.sh points HOME at a new folder.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the key is ensured before every test.
        /// </summary>
        public SettingsTests()
        {
            // Windows always has HKEY_CURRENT_USER\Software; a new Mono registry does not.
            Registry.CurrentUser.CreateSubKey("Software").Close();
        }

        [Fact]
        public void PathIsWrittenThenTheChangeIsRaisedWithTheNewValue()
        {
            var seen = new List<string>();
            // Each handler records its sender and the value read back inside it.
            EventHandler plugins = (s, e) => seen.Add(s + "=" + Settings.H2_PluginsPath);
            EventHandler debugIp = (s, e) => seen.Add(s + "=" + Settings.DebugIp);
            Settings.PluginsPathChanged += plugins;
            Settings.DebugIpChanged += debugIp;
            try
            {
                Settings.H2_PluginsPath = "/plugins/h2";
                Settings.DebugIp = "devkit";
            }
            finally
            {
                Settings.PluginsPathChanged -= plugins;
                Settings.DebugIpChanged -= debugIp;
            }

            // The sender is the new value, and the value is already stored when the event is
            // raised.
            Assert.Equal(new[] { "/plugins/h2=/plugins/h2", "devkit=devkit" }, seen);
            // FilterValue was never written, and its getter throws.
            Assert.Throws<NullReferenceException>(() => Settings.FilterValue);
        }

        [Fact]
        public void CreateKeysFillsOnlyMissingValuesAndOverwriteResetsThem()
        {
            Settings.Theme = "Dark";
            Settings.H2_SharedPath = "/maps/shared";
            // CreateKeys keeps values already set and fills missing ones with defaults such as
            // TagType and Not Set.
            Settings.CreateKeys();

            Assert.Equal("Dark", Settings.Theme);
            Assert.Equal("/maps/shared", Settings.H2_SharedPath);
            Assert.Equal("TagType", Settings.TagViewType_H3);
            Assert.Equal("Not Set", Settings.H2B_MainMenuPath);

            // Passing true writes the defaults over existing values.
            Settings.CreateAbideValues(true);
            Settings.CreateSharedKeys(true);
            Assert.Equal("Default", Settings.Theme);
            Assert.Equal("Not Set", Settings.H2_SharedPath);
        }

        [Fact]
        public void RecentMapsComeBackInOrderAtMostTen()
        {
            var maps = Enumerable.Range(0, 12).Select(i => "map" + i).ToList();
            Settings.RecentMaps_H2 = maps;
            // Of twelve maps only the first ten come back, in order; a shorter list then replaces
            // all of them.
            Assert.Equal(maps.Take(10), Settings.RecentMaps_H2);

            Settings.RecentMaps_H2 = maps.Take(3).ToList();
            Assert.Equal(maps.Take(3), Settings.RecentMaps_H2);
        }

        [Fact]
        public void UseTagViewIconsIsStoredAsLowercaseText()
        {
            Settings.UseTagViewIcons = true;
            Assert.True(Settings.UseTagViewIcons);
            // The flag is stored as the text true; any other text, such as yes, reads as false.
            Assert.Equal("true", Settings.GetKey(@"Xbox\Halo2\Abide", "UseTVIcons"));
            Settings.UseTagViewIcons = false;
            Assert.False(Settings.UseTagViewIcons);
            Settings.SetKey(@"Xbox\Halo2\Abide", "UseTVIcons", "yes", true);
            Assert.False(Settings.UseTagViewIcons);
        }

        [Fact]
        public void ChangeVisibleValueStoresTheFlagAndRaisesTheChange()
        {
            object sender = null;
            EventHandler handler = (s, e) => sender = s;
            Settings.ValueVisibilityChanged += handler;
            try
            {
                Settings.ChangeVisibleValue("Offset", false);
            }
            finally
            {
                Settings.ValueVisibilityChanged -= handler;
            }

            // The sender is the value name, and the flag is stored as bool text under Visible
            // Values.
            Assert.Equal("Offset", sender);
            Assert.Equal("False", Settings.GetKey(@"Xbox\Halo2\Abide\Visible Values", "Offset").ToString());
        }
    }
}
