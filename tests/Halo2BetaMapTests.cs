/*
 * Writes a beta map to a temporary file with MapWriter and loads it. It compares the header text,
 * both string tables, each index entry and both tag trees with what was written, then checks that
 * Dispose closes the file.
 */
using Abide_AddOn_API.Halo_2_Beta_Map;
using System;
using System.IO;
using Xunit;

namespace Abide_AddOn_API.Tests
{
    public class Halo2BetaMapTests
    {
        [Fact]
        public void LoadsAMapAndShowsItsTagsByClassAndByFolder()
        {
            string path = Path.GetTempFileName();
            MapWriter.WriteHalo2Beta(path);
            var map = new Halo2BetaMap(path);
            try
            {
                Assert.Equal(MapWriter.MapName, map.MapName);
                Assert.Equal(MapWriter.Build, map.Build);
                Assert.Equal(MapWriter.Strings, map.StringIDs);
                Assert.Equal(MapWriter.Strings, map.String128s);

                Assert.Equal(5, map.IndexEntries.Length);
                for (int k = 0; k < 5; k++)
                {
                    var entry = map.IndexEntries[k];
                    // The beta entry keeps the class as stored, trailing space included.
                    Assert.Equal(MapWriter.Classes[k], entry.Class);
                    Assert.Equal(MapWriter.Names[k], entry.FileName);
                    Assert.Equal(MapWriter.Id(k), entry.Ident);
                    // MapWriter puts 0x100 bytes of meta per tag right after the index, so entry 2
                    // starts 0x200 past the index's end.
                    Assert.Equal(map.IndexOffset + map.IndexSize + 0x100 * k, entry.Offset);
                }

                Assert.Equal(MapWriter.ClassTree, MapWriter.Outline(map.GetTreeViewTagTypes()));
                Assert.Equal(MapWriter.FolderTree("sky ", "fog "), MapWriter.Outline(map.GetTreeViewFolder()));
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
