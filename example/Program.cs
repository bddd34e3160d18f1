/*
 * Opens the map file named by the first argument as a Halo 2 or Halo 2 beta map, chosen by the
 * second argument, and hands it to an API built from a Host and an AddOn. Main sets Host.Map
 * before building the API. Host answers each command from its own fields, and AddOn prints each
 * notification. Main prints the map's name, build, tag count and both tag trees. It then selects
 * the first tag, asks for its plugin, replaces the Xbox and disposes the map.
 */
using Abide_AddOn_API;
using Abide_AddOn_API.Meta;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using YeloDebug;

namespace Example
{
    /// <summary>
    /// The host editor's part: holds the open map and the selected tag, and answers the add-on.
    /// </summary>
    class Host : IAddOnHost
    {
        public IDisposable Map;
        public IndexEntry Current;
        DebugXbox xbox = new DebugXbox();
        Dictionary<string, HaloPlugin> plugins = new Dictionary<string, HaloPlugin>();

        /// <summary>
        /// Unknown commands return null. GetPlugin reads Arguments[0] as the key string, so a
        /// missing or non-string argument throws.
        /// </summary>
        public object SendCommand(string Command, IAddOn AddOn, params object[] Arguments)
        {
            switch (Command)
            {
                case "GetMap": return Map;
                case "GetDebugXbox": return xbox;
                case "GetCurrentIndexEntry": return Current;
                // The key is the selected entry's Class, so an entry with neither map's entry set
                // throws here.
                case "GetCurrentPlugin": return Plugin(Current.Class);
                case "GetPlugin":
                    Console.WriteLine("Host: plugin asked for \"{0}\"", Arguments[0]);
                    return Plugin((string)Arguments[0]);
            }
            return null;
        }

        /// <summary>
        /// Creates a plugin for a key on its first request and returns that same instance
        /// afterwards, so both plugin commands share one object per class.
        /// </summary>
        HaloPlugin Plugin(string key)
        {
            if (!plugins.ContainsKey(key))
                plugins[key] = new HaloPlugin();
            return plugins[key];
        }
    }

    /// <summary>
    /// An add-on's part: prints what the API tells it.
    /// </summary>
    class AddOn : IAddOn
    {
        public AddOn(MapVersion version) { HaloMapVersion = version; }

        public MapVersion HaloMapVersion { get; private set; }

        public void OnTagChanged(TagChangedEventArgs e)
        {
            Console.WriteLine("Add-on: tag changed to [{0}] at offset 0x{1:X}", e.TagEntry.Class, e.TagEntry.Offset);
        }

        public void OnXboxChanged(XboxChangedEventArgs e)
        {
            Console.WriteLine("Add-on: the Xbox changed");
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            // Enum.IsDefined with a string matches member names exactly, so "halo_2" or "0" is
            // rejected and Enum.Parse below cannot fail. Wrong usage returns exit code 1.
            if (args.Length != 2 || !Enum.IsDefined(typeof(MapVersion), args[1]))
            {
                Console.WriteLine("Usage: mono Example.exe <map file> <Halo_2|Halo_2b>");
                return 1;
            }

            var version = (MapVersion)Enum.Parse(typeof(MapVersion), args[1]);
            var host = new Host();
            if (version == MapVersion.Halo_2)
                host.Map = new Abide_AddOn_API.Halo_2_Map.Halo2Map(args[0]);
            else
                host.Map = new Abide_AddOn_API.Halo_2_Beta_Map.Halo2BetaMap(args[0]);
            var api = new API(host, new AddOn(version));

            // The API fills H2Map only for a Halo_2 add-on, so otherwise the beta map is in
            // H2BMap.
            if (api.H2Map != null)
            {
                Show(api.H2Map.MapName, api.H2Map.Build, api.H2Map.IndexEntries.Length,
                    api.H2Map.GetTreeViewTagTypes(), api.H2Map.GetTreeViewFolder());
                // Selects the first tag; a map with no index entries throws here.
                host.Current.H2_Entry = api.H2Map.IndexEntries[0];
            }
            else
            {
                Show(api.H2BMap.MapName, api.H2BMap.Build, api.H2BMap.IndexEntries.Length,
                    api.H2BMap.GetTreeViewTagTypes(), api.H2BMap.GetTreeViewFolder());
                host.Current.H2B_Entry = api.H2BMap.IndexEntries[0];
            }

            // ChangeTag makes the add-on print the tag, GetPlugin makes the host print the key it
            // is asked for, and the DebugXbox setter makes the add-on print the Xbox change.
            api.ChangeTag(host.Current);
            api.GetPlugin(host.Current);
            api.DebugXbox = new DebugXbox();
            host.Map.Dispose();
            return 0;
        }

        static void Show(string name, string build, int tagCount, TreeNode[] byClass, TreeNode[] byFolder)
        {
            Console.WriteLine("Map: {0}, build {1}, {2} tags", name, build, tagCount);
            Console.WriteLine("By class:");
            Print(byClass, 1);
            Console.WriteLine("By folder:");
            Print(byFolder, 1);
        }

        /// <summary>
        /// Walks the tree depth-first, indenting two spaces per level, so top nodes get two spaces
        /// and their children four. A non-generic IEnumerable lets both TreeNode arrays and
        /// TreeNodeCollection fit.
        /// </summary>
        static void Print(IEnumerable nodes, int depth)
        {
            foreach (TreeNode node in nodes)
            {
                Console.WriteLine(new string(' ', 2 * depth) + node.Text);
                Print(node.Nodes, depth + 1);
            }
        }
    }
}
