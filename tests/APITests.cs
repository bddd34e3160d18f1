/*
 * Checks API against two test doubles. TestHost answers each command from its fields, records the
 * keys GetPlugin asks for and throws on any other command. TestAddOn records each notification in
 * call order. H2Entry and H2BEntry build entries with the class reversed, as the index stores it,
 * and pass 0x100 to the IndexEntry constructor; the offset test shows that value being taken off
 * the meta address.
 */
using Abide_AddOn_API.Halo_2_Map;
using Abide_AddOn_API.Meta;
using System;
using System.Collections.Generic;
using Xunit;
using YeloDebug;

namespace Abide_AddOn_API.Tests
{
    /// <summary>
    /// The host editor's part: answers the commands that API sends.
    /// </summary>
    class TestHost : IAddOnHost
    {
        public object Map;
        public DebugXbox Xbox = new DebugXbox();
        public IndexEntry Current;
        public HaloPlugin Plugin = new HaloPlugin();
        public List<string> PluginKeys = new List<string>();

        public object SendCommand(string Command, IAddOn AddOn, params object[] Arguments)
        {
            switch (Command)
            {
                case "GetMap": return Map;
                case "GetDebugXbox": return Xbox;
                case "GetCurrentIndexEntry": return Current;
                case "GetCurrentPlugin": return Plugin;
                case "GetPlugin": PluginKeys.Add((string)Arguments[0]); return Plugin;
            }
            // Throwing instead of returning null makes a test fail if API sends a command the host
            // does not know.
            throw new ArgumentException(Command);
        }
    }

    /// <summary>
    /// An add-on's part: keeps what API tells it.
    /// </summary>
    class TestAddOn : IAddOn
    {
        public MapVersion HaloMapVersion { get; set; }
        public List<EventArgs> Changes = new List<EventArgs>();

        public void OnTagChanged(TagChangedEventArgs e) { Changes.Add(e); }
        public void OnXboxChanged(XboxChangedEventArgs e) { Changes.Add(e); }
    }

    public class APITests
    {
        internal static Halo_2_Map.IndexEntry H2Entry(string tagClass, int metaAddress)
        {
            char[] tag = tagClass.ToCharArray();
            Array.Reverse(tag);
            return new Halo_2_Map.IndexEntry(new OBJECT_ENTRY { tag = tag, offset = metaAddress }, 0x100, "tag");
        }

        internal static Halo_2_Beta_Map.IndexEntry H2BEntry(string tagClass, int metaAddress)
        {
            char[] tag = tagClass.ToCharArray();
            Array.Reverse(tag);
            return new Halo_2_Beta_Map.IndexEntry(new Halo_2_Beta_Map.OBJECT_ENTRY
            {
                tag = tag, parentTag = tag, grandparentTag = tag, metaOffset = metaAddress
            }, 0x100, "tag");
        }

        [Fact]
        public void ConstructorTakesTheMapOfTheAddOnsVersionAndTheXboxWithoutNotifying()
        {
            // A Halo_2 add-on gets the map in H2Map and null in H2BMap and takes the host's Xbox.
            // Construction itself raises no notification.
            var h2 = new Halo2Map();
            var host = new TestHost { Map = h2 };
            var addOn = new TestAddOn { HaloMapVersion = MapVersion.Halo_2 };
            var api = new API(host, addOn);
            Assert.Same(h2, api.H2Map);
            Assert.Null(api.H2BMap);
            Assert.Same(host.Xbox, api.DebugXbox);
            Assert.Empty(addOn.Changes);

            // The same host, now holding a beta map, gives H2BMap to a Halo_2b add-on.
            var beta = new Halo_2_Beta_Map.Halo2BetaMap();
            host.Map = beta;
            api = new API(host, new TestAddOn { HaloMapVersion = MapVersion.Halo_2b });
            Assert.Same(beta, api.H2BMap);
            Assert.Null(api.H2Map);
        }

        [Fact]
        public void BothGetPluginOverloadsSendTheSameKey()
        {
            var host = new TestHost();
            // TestAddOn's version defaults to Halo_2, the first enum member; the host has no map
            // here.
            var api = new API(host, new TestAddOn());

            Assert.Same(host.Plugin, api.GetPlugin(new IndexEntry { H2B_Entry = H2BEntry("<fx>", 0) }));
            api.GetPlugin("<fx>");
            api.GetPlugin(new IndexEntry { H2B_Entry = H2BEntry("sky ", 0) });
            api.GetPlugin("sky ");
            // Both overloads send the same key: "<fx>" comes through as "_fx_" and "sky " as
            // "sky", whether given as an entry or as a string.
            Assert.Equal(new[] { "_fx_", "_fx_", "sky", "sky" }, host.PluginKeys);
        }

        [Fact]
        public void SelectedEntryAndPluginAreTheHostsAnswers()
        {
            var host = new TestHost { Current = new IndexEntry { H2_Entry = H2Entry("bitm", 0x1100) } };
            var api = new API(host, new TestAddOn());

            // Both come straight from the host's answers to GetCurrentIndexEntry and
            // GetCurrentPlugin.
            Assert.Same(host.Current.H2_Entry, api.SelectedIndexEntry.H2_Entry);
            Assert.Same(host.Plugin, api.SelectedPlugin);
        }

        [Fact]
        public void ChangeTagAndTheXboxSetterNotifyTheAddOn()
        {
            var addOn = new TestAddOn();
            var api = new API(new TestHost(), addOn);
            var tag = new IndexEntry { H2_Entry = H2Entry("bitm", 0x1100) };
            var xbox = new DebugXbox();

            api.ChangeTag(tag);
            api.DebugXbox = xbox;

            // Each call notifies once, in call order, and the setter also stores the Xbox for the
            // getter.
            Assert.Equal(2, addOn.Changes.Count);
            Assert.Same(tag.H2_Entry, ((TagChangedEventArgs)addOn.Changes[0]).TagEntry.H2_Entry);
            Assert.Same(xbox, ((XboxChangedEventArgs)addOn.Changes[1]).XboxEntry);
            Assert.Same(xbox, api.DebugXbox);
        }

        [Fact]
        public void IndexEntryReadsTheHalo2EntryFirstAndThrowsWithNone()
        {
            // With both entries set, the Halo 2 one wins: Class is "bitm" and Offset is 0x1100
            // less 0x100, which is 0x1000.
            var both = new IndexEntry { H2_Entry = H2Entry("bitm", 0x1100), H2B_Entry = H2BEntry("sky ", 0x1200) };
            Assert.Equal("bitm", both.Class);
            Assert.Equal(0x1000, both.Offset);

            var beta = new IndexEntry { H2B_Entry = H2BEntry("sky ", 0x1200) };
            // The beta class keeps its trailing space, unlike the plugin key, and 0x1200 less
            // 0x100 gives 0x1100.
            Assert.Equal("sky ", beta.Class);
            Assert.Equal(0x1100, beta.Offset);

            // With no entry set, both properties throw NotImplementedException.
            Assert.Throws<NotImplementedException>(() => new IndexEntry().Class);
            Assert.Throws<NotImplementedException>(() => new IndexEntry().Offset);
        }
    }
}
