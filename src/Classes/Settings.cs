/*
 * Stores the application's settings as values under HKEY_CURRENT_USER\Software, with each property
 * tied to one fixed subkey path and value name. Single values are read through GetKey and written
 * through SetKey, which open and close their registry keys on every call, so no key handle is kept
 * between calls. CreateKeys and its parts seed defaults with overwrite off, filling in only
 * missing values, while the Overwrite overloads can reset them. The plugin path, debug ip and
 * visible-value setters write first and then raise a static event, passing the new value as sender
 * and null event args. Recent-file lists are kept as values named "0" to "9" in a separate subkey
 * per game.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;
using System.IO;

namespace Abide_AddOn_API.Classes
{
    /// <summary>
    /// Holds static information based on registry settings for the user's computer.
    /// </summary>
    public static class Settings
    {
        #region Event Handlers

        #region Visible Values

        /// <summary>
        /// Backing delegate for ValueVisibilityChanged; only ChangeVisibleValue invokes it, with
        /// the changed value name as sender.
        /// </summary>
        static EventHandler VisibleValueChanged;

        /// <summary>
        /// Fires when the visibility of an item changes in the options window.
        /// Can be used to update a value box when one is changed.
        /// </summary>
        public static event EventHandler ValueVisibilityChanged
        {
            // Subscribers are added to the static delegate, so they stay attached for the life of
            // the process until removed.
            add { VisibleValueChanged += value; }
            remove { VisibleValueChanged -= value; }
        }

        #endregion

        #region Debug IP Changed

        /// <summary>
        /// Backing delegate for DebugIpChanged; only the DebugIp setter invokes it, passing the new
        /// ip string as sender.
        /// </summary>
        static EventHandler DbgIpChanged;

        /// <summary>
        /// Event that fires when the user changes the debug ip using a given control.
        /// </summary>
        public static event EventHandler DebugIpChanged
        {
            add { DbgIpChanged += value; }
            remove { DbgIpChanged -= value; }
        }

        #endregion

        #region Plugins Path Changed

        /// <summary>
        /// Backing delegate for PluginsPathChanged, shared by the H2 and H2B plugin path setters,
        /// so one handler hears changes to either game and gets only the new path string as sender.
        /// </summary>
        static EventHandler plugPathChanged;

        /// <summary>
        /// This is for the Options form to be aware of when a new plugin path is added,
        /// so that the new path is added to the list immediately.
        /// </summary>
        public static event EventHandler PluginsPathChanged
        {
            add { plugPathChanged += value; }
            remove { plugPathChanged -= value; }
        }

        #endregion

        #endregion

        /// <summary>
        /// Reads Software\Abide\AddOns. The getter calls ToString on GetKey's result, which is null
        /// when the value is missing, so the value must exist first; CreateAbideValues seeds it to
        /// an Abide\AddOns folder inside the user's Documents folder.
        /// </summary>
        public static string AddOnsPath
        {
            get { return GetKey("Abide", "AddOns").ToString(); }
            // Setters pass overwrite true, so the new value always replaces whatever is stored.
            set { SetKey(@"Abide", "AddOns", value, true); }
        }

        /// <summary>
        /// Same pattern for Software\Abide\Themes, seeded by CreateAbideValues to an Abide\Themes
        /// folder beside the AddOns one.
        /// </summary>
        public static string ThemesPath
        {
            get { return GetKey("Abide", "Themes").ToString(); }
            set { SetKey(@"Abide", "Themes", value, true); }
        }

        #region H2

        /// <summary>
        /// Halo 2 plugin folder, seeded as "Not Set" by CreateSharedKeys, so on a fresh profile
        /// callers get that placeholder rather than a real path.
        /// </summary>
        public static string H2_PluginsPath
        {
            get { return GetKey(@"Xbox\Halo2\Paths", "Plugins").ToString(); }
            set
            {
                // The registry is written before the event fires, so a handler that reads
                // H2_PluginsPath already sees the new value.
                SetKey(@"Xbox\Halo2\Paths", "Plugins", value, true);

                // The null check keeps the setter from throwing when nobody has subscribed.
                if (plugPathChanged != null)
                    plugPathChanged(value, null);
            }
        }

        /// <summary>
        /// MainMenu, Shared and SPShared for Halo 2 are all seeded as "Not Set" by
        /// CreateSharedKeys.
        /// </summary>
        public static string H2_MainMenuPath
        {
            get { return GetKey(@"Xbox\Halo2\Paths", "MainMenu").ToString(); }
            set { SetKey(@"Xbox\Halo2\Paths", "MainMenu", value, true); }
        }

        public static string H2_SharedPath
        {
            get { return GetKey(@"Xbox\Halo2\Paths", "Shared").ToString(); }
            set { SetKey(@"Xbox\Halo2\Paths", "Shared", value, true); }
        }

        public static string H2_SinglePlayerSharedPath
        {
            get { return GetKey(@"Xbox\Halo2\Paths", "SPShared").ToString(); }
            set { SetKey(@"Xbox\Halo2\Paths", "SPShared", value, true); }
        }

        #endregion

        #region H2B

        /// <summary>
        /// Halo 2 Beta counterpart of H2_PluginsPath, stored under its own Paths key but raising
        /// the same PluginsPathChanged event.
        /// </summary>
        public static string H2B_PluginsPath
        {
            get { return GetKey(@"Xbox\Halo2 Beta\Paths", "Plugins").ToString(); }
            set
            {
                SetKey(@"Xbox\Halo2 Beta\Paths", "Plugins", value, true);

                // Same ordering as the H2 setter: write, then notify with the new path as sender.
                if (plugPathChanged != null)
                    plugPathChanged(value, null);
            }
        }

        /// <summary>
        /// Seeded as "Not Set" by CreateSharedKeys along with H2B_SharedPath.
        /// </summary>
        public static string H2B_MainMenuPath
        {
            get { return GetKey(@"Xbox\Halo2 Beta\Paths", "MainMenu").ToString(); }
            set { SetKey(@"Xbox\Halo2 Beta\Paths", "MainMenu", value, true); }
        }

        public static string H2B_SharedPath
        {
            get { return GetKey(@"Xbox\Halo2 Beta\Paths", "Shared").ToString(); }
            set { SetKey(@"Xbox\Halo2 Beta\Paths", "Shared", value, true); }
        }

        #endregion

        #region Games Shared
        //These paths are for maps, both clean and modded, as well as extracted data.
        public static string ModdedMapsPath
        {
            // Maps, CleanMaps and Extracts are read from the Halo 2 Paths key, but the seed
            // methods write Maps and CleanMaps only under the HaloCE Paths key and write no
            // Extracts value, so each of these must be set once before its getter is used.
            get { return GetKey(@"Xbox\Halo2\Paths", "Maps").ToString(); }
            set { SetKey(@"Xbox\Halo2\Paths", "Maps", value, true); }
        }

        public static string CleanMapsPath
        {
            get { return GetKey(@"Xbox\Halo2\Paths", "CleanMaps").ToString(); }
            set { SetKey(@"Xbox\Halo2\Paths", "CleanMaps", value, true); }
        }

        public static string ExtractFolderPath
        {
            get { return GetKey(@"Xbox\Halo2\Paths", "Extracts").ToString(); }
            set { SetKey(@"Xbox\Halo2\Paths", "Extracts", value, true); }
        }
        #endregion

        //This is the debug ip/name the user is using.
        public static string DebugIp
        {
            // Reads the "Debug Ip" value of the Xbox key, which CreateDebugIpValue seeds to
            // "<Auto>".
            get { return GetKey("Xbox", "Debug Ip").ToString(); }
            set
            {
                // As with the plugin paths, the value is saved before DebugIpChanged runs, so
                // handlers reading DebugIp get the new one.
                SetKey("Xbox", "Debug Ip", value, true);

                if (DbgIpChanged != null)
                    DbgIpChanged(value, null);
            }
        }

        #region Tag View Types

        public static string TagViewType_HCE
        {
            // Every TagViewType value, for all six games, is seeded to "TagType" by
            // CreateAbideValues, so these getters work on a fresh profile.
            get { return GetKey(@"Xbox\HaloCE\Abide", "TagViewType").ToString(); }
            set { SetKey(@"Xbox\HaloCE\Abide", "TagViewType", value, true); }
        }

        public static string TagViewType_H2
        {
            get { return GetKey(@"Xbox\Halo2\Abide", "TagViewType").ToString(); }
            set { SetKey(@"Xbox\Halo2\Abide", "TagViewType", value, true); }
        }

        public static string TagViewType_H2B
        {
            get { return GetKey(@"Xbox\Halo2 Beta\Abide", "TagViewType").ToString(); }
            set { SetKey(@"Xbox\Halo2 Beta\Abide", "TagViewType", value, true); }
        }

        public static string TagViewType_H3
        {
            // The Halo 3, Halo 3 Beta and Reach settings sit under the "Xbox 360" root key, not
            // under "Xbox".
            get { return GetKey(@"Xbox 360\Halo3\Abide", "TagViewType").ToString(); }
            set { SetKey(@"Xbox 360\Halo3\Abide", "TagViewType", value, true); }
        }

        public static string TagViewType_H3B
        {
            get { return GetKey(@"Xbox 360\Halo3 Beta\Abide", "TagViewType").ToString(); }
            set { SetKey(@"Xbox 360\Halo3 Beta\Abide", "TagViewType", value, true); }
        }

        public static string TagViewType_HR
        {
            get { return GetKey(@"Xbox 360\Halo Reach\Abide", "TagViewType").ToString(); }
            set { SetKey(@"Xbox 360\Halo Reach\Abide", "TagViewType", value, true); }
        }

        #endregion

        /// <summary>
        /// FilterValue, LastTool, UseSwapperForm, EnablePokeHistory and AutoConnect share the Halo
        /// 2 Abide key and are not seeded by CreateKeys, so each must be written before its getter
        /// is read. They are kept as raw strings; callers do any conversion.
        /// </summary>
        public static string FilterValue
        {
            get { return GetKey(@"Xbox\Halo2\Abide", "Filter").ToString(); }
            set { SetKey(@"Xbox\Halo2\Abide", "Filter", value, true); }
        }

        public static string LastTool
        {
            get { return GetKey(@"Xbox\Halo2\Abide", "LastTool").ToString(); }
            set { SetKey(@"Xbox\Halo2\Abide", "LastTool", value, true); }
        }

        public static string UseSwapperForm
        {
            get { return GetKey(@"Xbox\Halo2\Abide", "UseSwapperForm").ToString(); }
            set { SetKey(@"Xbox\Halo2\Abide", "UseSwapperForm", value, true); }
        }

        public static string EnablePokeHistory
        {
            get { return GetKey(@"Xbox\Halo2\Abide", "EnablePokeHistory").ToString(); }
            set { SetKey(@"Xbox\Halo2\Abide", "EnablePokeHistory", value, true); }
        }

        public static string AutoConnect
        {
            get { return GetKey(@"Xbox\Halo2\Abide", "AutoConnect").ToString(); }
            set { SetKey(@"Xbox\Halo2\Abide", "AutoConnect", value, true); }
        }

        #region Recent Maps

        /// <summary>
        /// Indexed collection of recently open CE maps, indexed from 0-9 with 0 being the most recent.
        /// </summary>
        public static List<string> RecentMaps_CE
        {
            get
            {
                List<string> MapList = new List<string>();
                // Opens the keys read-only and returns an empty list when Software or this game's
                // Recent Files key does not exist, without creating anything.
                RegistryKey sw = Registry.CurrentUser.OpenSubKey("Software", false);
                if (sw != null)
                {
                    RegistryKey rk = sw.OpenSubKey(@"Xbox\HaloCE\Recent Files", false);
                    if (rk != null)
                    {
                        // The "0" to "9" names are sorted, so index 0 is the most recent whatever
                        // order the registry returns them in. Any value in the key is included, not
                        // just ones this class wrote.
                        string[] Names = rk.GetValueNames();
                        Array.Sort(Names);
                        foreach (string s in Names)
                        {
                            // Each value is read again through GetKey, which reopens Software and
                            // this key for every name; rk is used only to list the names.
                            string val = GetKey(@"Xbox\HaloCE\Recent Files", s).ToString();
                            MapList.Add(val);
                        }
                        rk.Close();
                    }
                    sw.Close();
                }
                return MapList;
            }
            set
            {
                // Makes sure the Recent Files key exists, because DeleteSubKey throws when the
                // subkey is missing.
                CreateRecentMapsKey();
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true);
                // Deleting and recreating the key clears every old entry, so writing a shorter
                // list leaves no stale higher-numbered names behind.
                rk.DeleteSubKey(@"Xbox\HaloCE\Recent Files");
                RegistryKey n = rk.CreateSubKey(@"Xbox\HaloCE\Recent Files");

                // Only the first ten items are written, as names "0" to "9": for a list of 12
                // maps, items 0 to 9 are stored and the last two are dropped. An empty list leaves
                // the key empty. A null list throws at value.Count after the old entries have
                // already been deleted.
                for(int i = 0; i < Math.Min(value.Count, 10); i++)
                {
                    // SetKey reopens the key by its path, so n is only held open and then closed
                    // here.
                    SetKey(@"Xbox\HaloCE\Recent Files", i.ToString(), value[i], true);
                }
                n.Close();
                rk.Close();
            }
        }

        public static List<string> RecentMaps_H2
        {
            get
            {
                List<string> MapList = new List<string>();
                RegistryKey sw = Registry.CurrentUser.OpenSubKey("Software", false);
                if (sw != null)
                {
                    RegistryKey rk = sw.OpenSubKey(@"Xbox\Halo2\Recent Files", false);
                    if (rk != null)
                    {
                        string[] Names = rk.GetValueNames();
                        // Array.Sort compares the names as strings, so a name like "10" would fall
                        // between "1" and "2"; the setters write only single digits, which keeps
                        // string order the same as numeric order.
                        Array.Sort(Names);
                        foreach (string s in Names)
                        {
                            string val = GetKey(@"Xbox\Halo2\Recent Files", s).ToString();
                            MapList.Add(val);
                        }
                        rk.Close();
                    }
                    sw.Close();
                }
                return MapList;
            }
            set
            {
                CreateRecentMapsKey();
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true);
                // Same clear-and-rewrite as RecentMaps_CE, acting only on the Halo 2 key; the
                // other games' lists are left alone.
                rk.DeleteSubKey(@"Xbox\Halo2\Recent Files");
                RegistryKey n = rk.CreateSubKey(@"Xbox\Halo2\Recent Files");

                for (int i = 0; i < Math.Min(value.Count, 10); i++)
                {
                    SetKey(@"Xbox\Halo2\Recent Files", i.ToString(), value[i], true);
                }
                n.Close();
                rk.Close();
            }
        }

        public static List<string> RecentMaps_H2B
        {
            get
            {
                List<string> MapList = new List<string>();
                RegistryKey sw = Registry.CurrentUser.OpenSubKey("Software", false);
                if (sw != null)
                {
                    RegistryKey rk = sw.OpenSubKey(@"Xbox\Halo2 Beta\Recent Files", false);
                    if (rk != null)
                    {
                        string[] Names = rk.GetValueNames();
                        // Same sorted read as the other games, against the Halo 2 Beta key.
                        Array.Sort(Names);
                        foreach (string s in Names)
                        {
                            string val = GetKey(@"Xbox\Halo2 Beta\Recent Files", s).ToString();
                            MapList.Add(val);
                        }
                        rk.Close();
                    }
                    sw.Close();
                }
                return MapList;
            }
            set
            {
                CreateRecentMapsKey();
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true);
                // Same clear-and-rewrite, acting only on the Halo 2 Beta key.
                rk.DeleteSubKey(@"Xbox\Halo2 Beta\Recent Files");
                RegistryKey n = rk.CreateSubKey(@"Xbox\Halo2 Beta\Recent Files");

                for (int i = 0; i < Math.Min(value.Count, 10); i++)
                {
                    SetKey(@"Xbox\Halo2 Beta\Recent Files", i.ToString(), value[i], true);
                }
                n.Close();
                rk.Close();
            }
        }

        public static List<string> RecentMaps_H3
        {
            get
            {
                List<string> MapList = new List<string>();
                RegistryKey sw = Registry.CurrentUser.OpenSubKey("Software", false);
                if (sw != null)
                {
                    RegistryKey rk = sw.OpenSubKey(@"Xbox 360\Halo3\Recent Files", false);
                    if (rk != null)
                    {
                        string[] Names = rk.GetValueNames();
                        // Sorted read against the Halo 3 key under "Xbox 360".
                        Array.Sort(Names);
                        foreach (string s in Names)
                        {
                            string val = GetKey(@"Xbox 360\Halo3\Recent Files", s).ToString();
                            MapList.Add(val);
                        }
                        rk.Close();
                    }
                    sw.Close();
                }
                return MapList;
            }
            set
            {
                CreateRecentMapsKey();
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true);
                // Clears and rewrites only the Halo 3 key; the ten-item limit applies here too.
                rk.DeleteSubKey(@"Xbox 360\Halo3\Recent Files");
                RegistryKey n = rk.CreateSubKey(@"Xbox 360\Halo3\Recent Files");

                for (int i = 0; i < Math.Min(value.Count, 10); i++)
                {
                    SetKey(@"Xbox 360\Halo3\Recent Files", i.ToString(), value[i], true);
                }
                n.Close();
                rk.Close();
            }
        }

        public static List<string> RecentMaps_H3B
        {
            get
            {
                List<string> MapList = new List<string>();
                RegistryKey sw = Registry.CurrentUser.OpenSubKey("Software", false);
                if (sw != null)
                {
                    RegistryKey rk = sw.OpenSubKey(@"Xbox 360\Halo3 Beta\Recent Files", false);
                    if (rk != null)
                    {
                        string[] Names = rk.GetValueNames();
                        // Sorted read against the Halo 3 Beta key.
                        Array.Sort(Names);
                        foreach (string s in Names)
                        {
                            string val = GetKey(@"Xbox 360\Halo3 Beta\Recent Files", s).ToString();
                            MapList.Add(val);
                        }
                        rk.Close();
                    }
                    sw.Close();
                }
                return MapList;
            }
            set
            {
                CreateRecentMapsKey();
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true);
                // Clears and rewrites only the Halo 3 Beta key.
                rk.DeleteSubKey(@"Xbox 360\Halo3 Beta\Recent Files");
                RegistryKey n = rk.CreateSubKey(@"Xbox 360\Halo3 Beta\Recent Files");

                for (int i = 0; i < Math.Min(value.Count, 10); i++)
                {
                    SetKey(@"Xbox 360\Halo3 Beta\Recent Files", i.ToString(), value[i], true);
                }
                n.Close();
                rk.Close();
            }
        }

        public static List<string> RecentMaps_HR
        {
            get
            {
                List<string> MapList = new List<string>();
                RegistryKey sw = Registry.CurrentUser.OpenSubKey("Software", false);
                if (sw != null)
                {
                    RegistryKey rk = sw.OpenSubKey(@"Xbox 360\Halo Reach\Recent Files", false);
                    if (rk != null)
                    {
                        string[] Names = rk.GetValueNames();
                        // Sorted read against the Reach key.
                        Array.Sort(Names);
                        foreach (string s in Names)
                        {
                            string val = GetKey(@"Xbox 360\Halo Reach\Recent Files", s).ToString();
                            MapList.Add(val);
                        }
                        rk.Close();
                    }
                    sw.Close();
                }
                return MapList;
            }
            set
            {
                CreateRecentMapsKey();
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software", true);
                // Clears and rewrites only the Reach key.
                rk.DeleteSubKey(@"Xbox 360\Halo Reach\Recent Files");
                RegistryKey n = rk.CreateSubKey(@"Xbox 360\Halo Reach\Recent Files");

                for (int i = 0; i < Math.Min(value.Count, 10); i++)
                {
                    SetKey(@"Xbox 360\Halo Reach\Recent Files", i.ToString(), value[i], true);
                }
                n.Close();
                rk.Close();
            }
        }

        #endregion

        public static bool UseTagViewIcons
        {
            // The flag is stored as the text "true" or "false", not as a registry number. The
            // getter lowercases before comparing, so "True" also counts, and any other text reads
            // as false.
            get { return (GetKey(@"Xbox\Halo2\Abide", "UseTVIcons").ToString().ToLower() == "true"); }
            set { SetKey(@"Xbox\Halo2\Abide", "UseTVIcons", value.ToString().ToLower(), true); }
        }

        public static string Theme
        {
            get { return GetKey(@"Xbox\Halo2\Abide", "Theme").ToString(); }
            // Seeded to "Default" by CreateAbideValues; ToString on a string returns the same
            // text.
            set { SetKey(@"Xbox\Halo2\Abide", "Theme", value.ToString(), true); }
        }

        /// <summary>
        /// Seeds every default with overwrite off, so calling it on each start fills in missing
        /// values and leaves the user's existing settings alone.
        /// </summary>
        public static void CreateKeys()
        {
            CreateSharedKeys();
            CreateAbideValues();
        }

        public static void CreateAbideValues()
        {
            //Abide inits   
            SetKey("Abide", "AddOns", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Abide\AddOns"), false);
            SetKey("Abide", "Themes", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Abide\Themes"), false);

            //CE Inits
            SetKey(@"Xbox\HaloCE\Abide", "TagViewType", "TagType", false);
            
            
            //H2 Inits
            SetKey(@"Xbox\Halo2\Abide", "TagViewType", "TagType", false);

            //H2B Inits
            SetKey(@"Xbox\Halo2 Beta\Abide", "TagViewType", "TagType", false);

            //H3 Inits
            SetKey(@"Xbox 360\Halo3\Abide", "TagViewType", "TagType", false);

            //H3B Inits
            SetKey(@"Xbox 360\Halo3 Beta\Abide", "TagViewType", "TagType", false);

            //HR Inits
            SetKey(@"Xbox 360\Halo Reach\Abide", "TagViewType", "TagType", false);
            // Reach path placeholders are seeded here too. With overwrite off, CreateSharedKeys
            // writing Reach Plugins again leaves the first value in place.
            SetKey(@"Xbox 360\Halo Reach\Paths", "Plugins", "Not Set", false);
            SetKey(@"Xbox 360\Halo Reach\Paths", "TagLists", "Not Set", false);
            SetKey(@"Xbox 360\Halo Reach\Paths", "StringLists", "Not Set", false);

            // Written in lowercase to match what the UseTagViewIcons setter stores.
            SetKey(@"Xbox\Halo2\Abide", "UseTVIcons", "true", false);
            SetKey(@"Xbox\Halo2\Abide", "Theme", "Default", false);
        }

        /// <summary>
        /// With Overwrite true, this resets each value to its default and discards the user's
        /// choices; with false it behaves like the parameterless overload.
        /// </summary>
        public static void CreateAbideValues(bool Overwrite)
        {
            //Abide inits   
            SetKey("Abide", "AddOns", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Abide\AddOns"), Overwrite);
            SetKey("Abide", "Themes", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Abide\Themes"), Overwrite);

            //CE Inits
            SetKey(@"Xbox\HaloCE\Abide", "TagViewType", "TagType", Overwrite);
            
            
            //H2 Inits
            SetKey(@"Xbox\Halo2\Abide", "TagViewType", "TagType", Overwrite);

            //H2B Inits
            SetKey(@"Xbox\Halo2 Beta\Abide", "TagViewType", "TagType", Overwrite);

            //H3 Inits
            SetKey(@"Xbox 360\Halo3\Abide", "TagViewType", "TagType", Overwrite);

            //H3B Inits
            SetKey(@"Xbox 360\Halo3 Beta\Abide", "TagViewType", "TagType", Overwrite);

            //HR Inits
            SetKey(@"Xbox 360\Halo Reach\Abide", "TagViewType", "TagType", Overwrite);
            SetKey(@"Xbox 360\Halo Reach\Paths", "Plugins", "Not Set", Overwrite);
            SetKey(@"Xbox 360\Halo Reach\Paths", "TagLists", "Not Set", Overwrite);
            SetKey(@"Xbox 360\Halo Reach\Paths", "StringLists", "Not Set", Overwrite);

            SetKey(@"Xbox\Halo2\Abide", "UseTVIcons", "true", Overwrite);
            SetKey(@"Xbox\Halo2\Abide", "Theme", "Default", Overwrite);
        }

        public static void CreateSharedKeys()
        {
            // Makes sure all six Recent Files keys and both debug ip values exist before the path
            // placeholders are seeded; "Not Set" marks a path the user has not chosen yet.
            CreateRecentMapsKey();
            CreateDebugIpValue();

            //CE Paths
            SetKey(@"Xbox\HaloCE\Paths", "Plugins", "Not Set", false);
            SetKey(@"Xbox\HaloCE\Paths", "Maps", "Not Set", false);
            SetKey(@"Xbox\HaloCE\Paths", "CleanMaps", "Not Set", false);

            //Halo 2 Paths
            SetKey(@"Xbox\Halo2\Paths", "Plugins", "Not Set", false);
            SetKey(@"Xbox\Halo2\Paths", "MainMenu", "Not Set", false);
            SetKey(@"Xbox\Halo2\Paths", "Shared", "Not Set", false);
            SetKey(@"Xbox\Halo2\Paths", "SPShared", "Not Set", false);

            //Halo 2 Beta Paths
            SetKey(@"Xbox\Halo2 Beta\Paths", "Plugins", "Not Set", false);
            SetKey(@"Xbox\Halo2 Beta\Paths", "MainMenu", "Not Set", false);
            SetKey(@"Xbox\Halo2 Beta\Paths", "Shared", "Not Set", false);

            //Halo 3 Paths
            SetKey(@"Xbox 360\Halo3\Paths", "Plugins", "Not Set", false);
            SetKey(@"Xbox 360\Halo3\Paths", "MainMenu", "Not Set", false);
            SetKey(@"Xbox 360\Halo3\Paths", "Shared", "Not Set", false);
            SetKey(@"Xbox 360\Halo3\Paths", "SPShared", "Not Set", false);

            //Halo 3 Beta Paths
            SetKey(@"Xbox 360\Halo3 Beta\Paths", "Plugins", "Not Set", false);
            SetKey(@"Xbox 360\Halo3 Beta\Paths", "MainMenu", "Not Set", false);
            SetKey(@"Xbox 360\Halo3 Beta\Paths", "Shared", "Not Set", false);
            SetKey(@"Xbox 360\Halo3 Beta\Paths", "SPShared", "Not Set", false);

            //Halo Reach Paths
            SetKey(@"Xbox 360\Halo Reach\Paths", "Plugins", "Not Set", false);
        }

        public static void CreateSharedKeys(bool Overwrite)
        {
            // Overwrite applies only to the path values. CreateRecentMapsKey and
            // CreateDebugIpValue take no flag, so this overload never resets the recent-file lists
            // or the debug ips.
            CreateRecentMapsKey();
            CreateDebugIpValue();

            //CE Paths
            SetKey(@"Xbox\HaloCE\Paths", "Plugins", "Not Set", Overwrite);
            SetKey(@"Xbox\HaloCE\Paths", "Maps", "Not Set", Overwrite);
            SetKey(@"Xbox\HaloCE\Paths", "CleanMaps", "Not Set", Overwrite);

            //Halo 2 Paths
            SetKey(@"Xbox\Halo2\Paths", "Plugins", "Not Set", Overwrite);
            SetKey(@"Xbox\Halo2\Paths", "MainMenu", "Not Set", Overwrite);
            SetKey(@"Xbox\Halo2\Paths", "Shared", "Not Set", Overwrite);
            SetKey(@"Xbox\Halo2\Paths", "SPShared", "Not Set", Overwrite);

            //Halo 2 Beta Paths
            SetKey(@"Xbox\Halo2 Beta\Paths", "Plugins", "Not Set", Overwrite);
            SetKey(@"Xbox\Halo2 Beta\Paths", "MainMenu", "Not Set", Overwrite);
            SetKey(@"Xbox\Halo2 Beta\Paths", "Shared", "Not Set", Overwrite);

            //Halo 3 Paths
            SetKey(@"Xbox 360\Halo3\Paths", "Plugins", "Not Set", Overwrite);
            SetKey(@"Xbox 360\Halo3\Paths", "MainMenu", "Not Set", Overwrite);
            SetKey(@"Xbox 360\Halo3\Paths", "Shared", "Not Set", Overwrite);
            SetKey(@"Xbox 360\Halo3\Paths", "SPShared", "Not Set", Overwrite);

            //Halo 3 Beta Paths
            SetKey(@"Xbox 360\Halo3 Beta\Paths", "Plugins", "Not Set", Overwrite);
            SetKey(@"Xbox 360\Halo3 Beta\Paths", "MainMenu", "Not Set", Overwrite);
            SetKey(@"Xbox 360\Halo3 Beta\Paths", "Shared", "Not Set", Overwrite);
            SetKey(@"Xbox 360\Halo3 Beta\Paths", "SPShared", "Not Set", Overwrite);

            //Halo Reach Paths
            SetKey(@"Xbox 360\Halo Reach\Paths", "Plugins", "Not Set", Overwrite);
        }

        private static void CreateRecentMapsKey()
        {
            // CreateSubKey opens an existing key rather than clearing it, so existing recent-file
            // entries survive; each returned handle is closed at once.
            RegistryKey sw = Registry.CurrentUser.OpenSubKey("Software", true);
            sw.CreateSubKey(@"Xbox\HaloCE\Recent Files").Close();
            sw.CreateSubKey(@"Xbox\Halo2\Recent Files").Close();
            sw.CreateSubKey(@"Xbox\Halo2 Beta\Recent Files").Close();
            sw.CreateSubKey(@"Xbox 360\Halo3\Recent Files").Close();
            sw.CreateSubKey(@"Xbox 360\Halo3 Beta\Recent Files").Close();
            sw.CreateSubKey(@"Xbox 360\Halo Reach\Recent Files").Close();
            sw.Close();
        }

        public static void CreateDebugIpValue()
        {
            // Seeds "<Auto>" for the Xbox key and a separate default for the Xbox 360 key; with
            // overwrite off, values already set are kept.
            SetKey("Xbox", "Debug Ip", "<Auto>", false);
            SetKey("Xbox 360", "Debug Ip", "0.0.0.0", false);
        }

        /// <summary>
        /// Changes whether or not a value should display on the options form's property grid.
        /// </summary>
        public static void ChangeVisibleValue(string ValueName, bool Value)
        {
            // The bool is passed as an object, so the registry stores its ToString text ("True" or
            // "False") rather than the lowercase form UseTagViewIcons writes; readers of these
            // values should compare without regard to case.
            SetKey(@"Xbox\Halo2\Abide\Visible Values", ValueName, Value, true);

            if (VisibleValueChanged != null)
                VisibleValueChanged(ValueName, null);
        }

        #region Key Methods

        /// <summary>
        /// Returns the raw registry object, or null when the value name is absent. Reading has a
        /// side effect: Software is opened for writing and a missing subkey is created empty, so
        /// even a read needs write access to HKCU\Software.
        /// </summary>
        public static object GetKey(string key, string valuename)
        {
            object value = null;
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey("Software", true);
            RegistryKey skey = rkey.OpenSubKey(key, true);

            if (skey == null)
                skey = rkey.CreateSubKey(key);

            // GetValue returns null for a missing name instead of throwing; the string properties
            // call ToString on this result, which is why their values must be seeded or set first.
            value = skey.GetValue(valuename);

            // The child key is closed before its parent, and both are closed on every call.
            skey.Close();
            rkey.Close();
            
            return value;
        }

        /// <summary>
        /// Sets a value in the registry.
        /// </summary>
        /// <param name="key">Sets the path to the registry key, example: example\example2.</param>
        /// <param name="valuename">Defines the name of the value.</param>
        /// <param name="value">The new value to place in the key.</param>
        /// <param name="overwrite">Forces the data to be overwritten, or let's the method do so based on data already held in the key.</param>
        public static void SetKey(string key, string valuename, object value, bool overwrite)
        {
            //The registry key which will always be in the HKEY_CURRENT_USER when this code is realized
            RegistryKey rekey = Registry.CurrentUser.CreateSubKey("Software", RegistryKeyPermissionCheck.Default);

            //The child key which is located either directly in the selected key or in the childs of that key.
            RegistryKey chkey = rekey.CreateSubKey(key, RegistryKeyPermissionCheck.Default);

            // CreateSubKey above already opens or creates the key, so this repeats the same
            // request only if that call returned null.
            if (chkey == null)
                chkey = rekey.CreateSubKey(key);

            //Get all of the value names
            string[] valueNames = chkey.GetValueNames();

            //If the key contains the value we name, we need to edit the value, otherwise we need to make the value.
            if (valueNames.Contains(valuename))
            {
                //Does the user want to overwrite the value regardless?
                if (overwrite)
                {
                    chkey.SetValue(valuename, value);
                }
            }
            // valueNames was captured before any write, so a value written in the branch above is
            // still absent from it and this branch does not run again; the two checks act as
            // if/else. Example: when "Theme" exists and overwrite is false, neither branch writes
            // and the stored theme is kept.
            if(!valueNames.Contains(valuename))
            {
                chkey.SetValue(valuename, value);
            }

            // Both handles are released here, so nothing stays open between SetKey calls.
            chkey.Close();
            rekey.Close();
        }

        #endregion
    }
}
