/*
 * Writes a Halo 2 map to a temporary file with MapWriter and loads it. It compares the header,
 * scenario path, string tables, index layout, entries and tag trees with what was written, then
 * checks that Dispose closes the file.
 */
using Abide_AddOn_API.Halo_2_Map;
using System;
using System.IO;
using Xunit;

namespace Abide_AddOn_API.Tests
{
    public class Halo2MapTests
    {
        [Fact]
        public void LoadsAMapAndShowsItsTagsByClassAndByFolder()
        {
            string path = Path.GetTempFileName();
            MapWriter.WriteHalo2(path);
            var map = new Halo2Map(path);
            try
            {
                Assert.Equal(MapWriter.MapName, map.MapName);
                Assert.Equal(MapWriter.Build, map.Build);
                Assert.Equal(MapWriter.Scenario, map.ScenarioPath);
                Assert.Equal(MapWriter.Strings, map.StringIDs);
                Assert.Equal(MapWriter.Strings, map.String128s);
                // Objects start after the 32-byte index header and 12 bytes for each of the four
                // distinct classes: 0x800 + 32 + 48 = 0x850.
                Assert.Equal(map.IndexOffset + 32 + 12 * 4, map.ObjectStart);
                // ObjectIndexOffset is a memory address; subtracting PrimaryMagic turns it into
                // that file offset.
                Assert.Equal(map.ObjectStart, map.ObjectIndexOffset - map.PrimaryMagic);

                Assert.Equal(5, map.IndexEntries.Length);
                for (int k = 0; k < 5; k++)
                {
                    var entry = map.IndexEntries[k];
                    // Unlike the beta, the Halo 2 entry trims the class, so "sky " reads "sky".
                    Assert.Equal(MapWriter.Classes[k].Trim(), entry.Class);
                    Assert.Equal(MapWriter.Names[k], entry.FileName);
                    Assert.Equal(MapWriter.Id(k), entry.Ident);
                    Assert.Equal(map.IndexOffset + map.IndexSize + 0x100 * k, entry.Offset);
                }

                Assert.Equal(MapWriter.ClassTree, MapWriter.Outline(map.GetTreeViewTagTypes()));
                Assert.Equal(MapWriter.FolderTree("sky", "fog"), MapWriter.Outline(map.GetTreeViewFolder()));
            }
            finally
            {
                map.Dispose();
                File.Delete(path);
            }
            Assert.Throws<ObjectDisposedException>(() => map.IO.ReadInt32());
        }
    }
}
