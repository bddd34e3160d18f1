/*
 * Builds map files byte by byte for the loader tests. Begin writes a zeroed header holding the
 * build and map name and leaves the writer at the index. Each format then writes its index,
 * WriteMeta records the index size and appends the meta, and End appends the string tables, their
 * offsets and the file size. Patch fills header fields out of order without moving the writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Abide_AddOn_API.Tests
{
    /// <summary>
    /// Writes small Halo 2 and Halo 2 Beta map files laid out as ../shared/MAP_FORMAT.md says:
    /// the header, the index at 0x800, the meta right after it, then the string tables.
    /// </summary>
    static class MapWriter
    {
        public const string MapName = "lone", Build = "02.09.27.09809", Scenario = @"scenarios\multi\lone\lone";
        public static readonly string[] Classes = { "matg", "sky ", "bitm", "bitm", "fog " };
        public static readonly string[] Names =
        {
            @"globals\globals", @"scenarios\skies\sky", @"scenarios\skies\bitmaps\clouds",
            @"scenarios\skies\bitmaps\stars", "lone"
        };
        public static readonly string[] Strings = { "default", "primary_trigger", "walk" };
        /// <summary>
        /// Addresses in the index are based on IndexAddress and MetaAddress, not file offsets; the
        /// tests expect the loader to map them to offsets at or after IndexOffset.
        /// </summary>
        const int IndexOffset = 0x800, IndexAddress = unchecked((int)0x80061000);

        /// <summary>
        /// Ids run 0xE1740000, 0xE1740001 and so on; the trees show them as node tags.
        /// </summary>
        public static int Id(int k) { return unchecked((int)0xE1740000) + k; }
        static int MetaAddress(int k) { return unchecked((int)0x80100000) + 0x100 * k; }

        public static void WriteHalo2(string path)
        {
            string[] tagClasses = Classes.Distinct().ToArray();
            using (BinaryWriter w = Begin(path))
            {
                // The 32-byte index header is seven ints and the reversed "tags" text. Its first
                // and third ints are the addresses of the tag list and the object list that
                // follow.
                w.Write(Ints(IndexAddress + 32, tagClasses.Length, IndexAddress + 32 + 12 * tagClasses.Length,
                    Id(1), Id(0), 0, Classes.Length));
                w.Write(Reversed("tags"));
                foreach (string tagClass in tagClasses)
                {
                    w.Write(Reversed(tagClass));
                    w.Write(Ints(-1, -1));
                }
                for (int k = 0; k < Classes.Length; k++)
                {
                    w.Write(Reversed(Classes[k]));
                    // Each 16-byte object entry holds the reversed class, the id, the meta address
                    // and a meta size of 0x100.
                    w.Write(Ints(Id(k), MetaAddress(k), 0x100));
                }
                WriteMeta(w);

                int fileTable;
                // Tag names go in a string table after the meta. The header gets their count,
                // table offset, table size and index offset.
                int filesIndex = WriteStrings(w, Names, out fileTable);
                Patch(w, 444, Text(Scenario, 256));
                Patch(w, 704, Ints(Names.Length, fileTable, (int)w.BaseStream.Position - fileTable, filesIndex));
                End(w);
            }
        }

        public static void WriteHalo2Beta(string path)
        {
            using (BinaryWriter w = Begin(path))
            {
                // The beta's 20-byte index header is four ints and the reversed "tags" text; its
                // first int is the address right after it.
                w.Write(Ints(IndexAddress + 20, Id(1), 0, Classes.Length));
                w.Write(Reversed("tags"));
                // Names follow the five 32-byte entries inside the index, so the first name is at
                // IndexAddress + 20 + 160. Each later name starts one past the previous name's
                // end.
                int name = IndexAddress + 20 + 32 * Classes.Length;
                for (int k = 0; k < Classes.Length; k++)
                {
                    w.Write(Reversed(Classes[k]));
                    w.Write(Ints(-1, -1, Id(k), name, MetaAddress(k), 0x100, 0));
                    name += Names[k].Length + 1;
                }
                foreach (string tagName in Names)
                    w.Write(Text(tagName, tagName.Length + 1));
                WriteMeta(w);
                End(w);
            }
        }

        /// <summary>
        /// The tree by class that both map types show, as Outline lists it.
        /// </summary>
        public static readonly string[] ClassTree =
        {
            "[matg] - Match Globals 1 ",
            @" globals\globals 2 E1740000",
            "[sky] - Sky 1 ",
            @" scenarios\skies\sky 2 E1740001",
            "[bitm] - Bitmap 1 ",
            @" scenarios\skies\bitmaps\clouds 3 E1740002",
            @" scenarios\skies\bitmaps\stars 3 E1740003",
            "[fog] - Cluster Fog 1 ",
            " lone 2 E1740004",
        };

        /// <summary>
        /// The tree by folder, as Outline lists it; the leaves end in the classes as the map's
        /// IndexEntry.Class gives them.
        /// </summary>
        public static string[] FolderTree(string sky, string fog)
        {
            return new[]
            {
                "globals 1 ",
                " globals.matg 2 E1740000",
                "scenarios 1 ",
                " skies 1 ",
                "  sky." + sky + " 2 E1740001",
                "  bitmaps 1 ",
                "   clouds.bitm 3 E1740002",
                "   stars.bitm 3 E1740003",
                "lone." + fog + " 2 E1740004",
            };
        }

        /// <summary>
        /// Lists a tree one node a line: depth, text, image index and Tag in hex.
        /// </summary>
        public static List<string> Outline(IEnumerable<TreeNode> nodes, string indent = "")
        {
            var lines = new List<string>();
            foreach (TreeNode node in nodes)
            {
                // A null Tag formats as nothing, which leaves the trailing space on class and
                // folder lines.
                lines.Add(string.Format("{0}{1} {2} {3:X}", indent, node.Text, node.ImageIndex, node.Tag));
                lines.AddRange(Outline(node.Nodes.Cast<TreeNode>(), indent + " "));
            }
            return lines;
        }

        /// <summary>
        /// The 0x800 zero bytes leave the writer at IndexOffset; the patches fill fields and return
        /// there.
        /// </summary>
        static BinaryWriter Begin(string path)
        {
            var w = new BinaryWriter(File.Create(path));
            w.Write(new byte[IndexOffset]);
            Patch(w, 0, Reversed("head"));
            Patch(w, 4, Ints(8));
            Patch(w, 288, Text(Build, 32));
            Patch(w, 408, Text(MapName, 32));
            Patch(w, 2044, Reversed("foot"));
            return w;
        }

        /// <summary>
        /// Ends the index where the writer stands and writes the tags' meta right after it.
        /// </summary>
        static void WriteMeta(BinaryWriter w)
        {
            // Index size runs from IndexOffset to the writer's position. That is 160 bytes for
            // Halo 2 (32 + 48 + 80), and more for the beta, whose names sit inside the index.
            Patch(w, 16, Ints(IndexOffset, (int)w.BaseStream.Position - IndexOffset, 0x100 * Classes.Length));
            w.Write(new byte[0x100 * Classes.Length]);
        }

        static void End(BinaryWriter w)
        {
            int stringTable;
            int stringIndex = WriteStrings(w, Strings, out stringTable);
            // The 128-byte table follows the string table at once, so its offset also bounds the
            // string table's size.
            int strings128 = (int)w.BaseStream.Position;
            foreach (string s in Strings)
                w.Write(Text(s, 128));
            Patch(w, 352, Ints(strings128, Strings.Length, strings128 - stringTable, stringIndex, stringTable));
            Patch(w, 8, Ints((int)w.BaseStream.Length));
        }

        /// <summary>
        /// Writes one offset per string, counted from the table start, then the strings
        /// zero-terminated; default, primary_trigger and walk get 0, 8 and 24. Returns where the
        /// offsets start and gives the table start through table.
        /// </summary>
        static int WriteStrings(BinaryWriter w, string[] strings, out int table)
        {
            int index = (int)w.BaseStream.Position, offset = 0;
            foreach (string s in strings)
            {
                w.Write(offset);
                offset += s.Length + 1;
            }
            table = (int)w.BaseStream.Position;
            foreach (string s in strings)
                w.Write(Text(s, s.Length + 1));
            return index;
        }

        /// <summary>
        /// Writes bytes at a fixed offset and puts the writer back, so appending continues where it
        /// left off.
        /// </summary>
        static void Patch(BinaryWriter w, int at, byte[] bytes)
        {
            long end = w.BaseStream.Position;
            w.BaseStream.Position = at;
            w.Write(bytes);
            w.BaseStream.Position = end;
        }

        static byte[] Ints(params int[] values) { return values.SelectMany(BitConverter.GetBytes).ToArray(); }

        /// <summary>
        /// Four bytes, reversed, so "sky " is written as " yks".
        /// </summary>
        static byte[] Reversed(string text) { return Text(new string(text.Reverse().ToArray()), 4); }

        /// <summary>
        /// ASCII, zero-padded to size; text longer than size throws.
        /// </summary>
        static byte[] Text(string text, int size)
        {
            var bytes = new byte[size];
            Encoding.ASCII.GetBytes(text, 0, text.Length, bytes, 0);
            return bytes;
        }
    }
}
