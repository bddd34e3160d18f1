/*
 * Reads a map file's header, index header, object table, tag paths and string tables into memory,
 * then builds WinForms trees over the resulting IndexEntry list. The constructor reads in a fixed
 * order. The index header fields must be set before PrimaryMagic locates each path, and the first
 * object must be read before SecondaryMagic is passed to every IndexEntry. The reader stays open
 * in io until Dispose. GetTreeViewTagTypes groups entries by class and GetTreeViewFolder nests
 * them by backslash-separated path. Both use HandleClassIcon for leaves and image 1 for container
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MAP_HEADER = Abide_AddOn_API.Halo_2_Map.MAP_HEADER;

namespace Abide_AddOn_API.Halo_2_Beta_Map {
    public class Halo2BetaMap : IDisposable {

        #region "Private Variables"
        /// <summary>
        /// Reader over the map file, created by the file constructor, replaceable through IO and
        /// closed by Dispose.
        /// </summary>
        IO.HaloIO io;
        MAP_HEADER mHeader;
        /// <summary>
        /// Filled field by field in the constructor from the map header, the index area and the
        /// first object entry. PrimaryMagic and SecondaryMagic are derived from it.
        /// </summary>
        INDEX_TABLE_HEADER mIHeader;

        /// <summary>
        /// Raw object entries in file order; element 0 supplies matgOffset.
        /// </summary>
        OBJECT_ENTRY[] objects;

        /// <summary>
        /// Built in the same order as objects and fileList, so index k in all three refers to the
        /// same tag.
        /// </summary>
        IndexEntry[] indexEntries;
        string[] fileList;
        string[] stringIDs;
        string[] string128s;

        string fileLocation;
        #endregion

        #region "Public Properties"
        public string FileLocation {
            get { return fileLocation; }
        }
        public IO.HaloIO IO {
            get { return io; }
            set { io = value; }
        }

        public int Version {
            get { return mHeader.version; }
        }
        public int FileSize {
            get { return mHeader.fileSize; }
        }

        public int IndexOffset {
            get { return mHeader.indexOffset; }
        }
        public int IndexSize {
            get { return mHeader.indexSize; }
        }
        public int MetaSize {
            get { return mHeader.metaSize; }
        }
        public int NonRawSize {
            get { return mHeader.nonRawSize; }
        }

        /// <summary>
        /// Appends every non-zero element and skips zeros wherever they occur rather than stopping
        /// at the first, so padding in the fixed-size field never reaches the result.
        /// </summary>
        public string Origin {
            get {
                string result = string.Empty;
                for (int k = 0; k < mHeader.mapOrigin.Length; k++) {
                    if (mHeader.mapOrigin[k] != 0) {
                        result += mHeader.mapOrigin[k];
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Same zero-skipping join as Origin.
        /// </summary>
        public string Build {
            get {
                string result = string.Empty;
                for (int k = 0; k < mHeader.build.Length; k++) {
                    if (mHeader.build[k] != 0) {
                        result += mHeader.build[k];
                    }
                }
                return result;
            }
        }

        public int Crazy {
            get { return mHeader.crazyOffset; }
        }
        public int CrazySize {
            get { return mHeader.crazySize; }
        }

        public int Strings128TableOffset {
            get { return mHeader.strings128TableOffset; }
        }

        public int StringsCount {
            get { return mHeader.stringsCount; }
        }
        public int StringTableSize {
            get { return mHeader.stringTableSize; }
        }
        public int StringTableIndexOffset {
            get { return mHeader.stringTableIndexOffset; }
        }
        public int StringTableOffset {
            get { return mHeader.stringTableOffset; }
        }

        public string MapName {
            get {
                string result = string.Empty;
                for (int k = 0; k < mHeader.mapName.Length; k++) {
                    if (mHeader.mapName[k] != 0) {
                        result += mHeader.mapName[k];
                    }
                }
                return result;
            }
        }

        public int PrimaryMagic {
            // The constructor's index header spans 20 bytes: a four-byte constant, eight skipped
            // bytes, the object count and one skipped Int32. So indexHeaderOffset + 20 is where
            // object entries begin. With constant 0x1000 and offset 0x200 this gives 0x1000 -
            // 0x214 = 0xDEC, which the constructor subtracts from each path offset before reading
            // that path.
            get { return mIHeader.primaryMagicConstant - (mIHeader.indexHeaderOffset + 20); }
        }
        public int SecondaryMagic {
            // metaStart is indexOffset + indexSize and matgOffset is the first object's meta
            // offset. For example, 0x5000 and 0x3000 give 0x2000, which IndexEntry subtracts from
            // every meta and path offset.
            get { return mIHeader.matgOffset - mIHeader.metaStart; }
        }
        public int ObjectCount {
            get { return mIHeader.objectCount; }
        }

        public IndexEntry[] IndexEntries {
            get { return indexEntries; }
        }
        public string[] StringIDs {
            get { return stringIDs; }
        }
        public string[] String128s {
            get { return string128s; }
        }
        #endregion

        #region "Constructors"
        /// <summary>
        /// Leaves io and every array null and the headers at their defaults. IO must be assigned
        /// before Dispose, and the tree methods need the arrays that only the file constructor
        /// fills.
        /// </summary>
        public Halo2BetaMap() { }

        /// <summary>
        /// Loads the map file at FileLocation and keeps it open in IO until Dispose.
        /// </summary>
        public Halo2BetaMap(string FileLocation) {
            fileLocation = FileLocation;
            io = new IO.HaloIO(FileLocation);

            // Every offset used below comes from this header, so it must be read first.
            mHeader = MAP_HEADER.Read(io);

            // indexHeaderOffset and metaStart are recorded before any index read because both
            // magic properties depend on them.
            io.BaseStream.Position = mHeader.indexOffset;
            mIHeader.indexHeaderOffset = mHeader.indexOffset;
            mIHeader.metaStart = mHeader.indexOffset + mHeader.indexSize;
            mIHeader.primaryMagicConstant = io.ReadInt32();
            // These eight bytes plus the discarded Int32 after the object count bring the header
            // to 20 bytes, the same 20 that PrimaryMagic adds.
            io.BaseStream.Position += 8;
            mIHeader.objectCount = io.ReadInt32();
            io.ReadInt32();

            // The object entries follow the index header; the first one is the matg tag.
            objects = new OBJECT_ENTRY[mIHeader.objectCount];
            // Each entry is three four-char tags followed by five Int32 values, the last one
            // discarded. The reads are sequential, so their order must match the file layout
            // exactly.
            for (int k = 0; k < objects.Length; k++) {
                objects[k].tag = io.ReadChars(4);
                objects[k].parentTag = io.ReadChars(4);
                objects[k].grandparentTag = io.ReadChars(4);
                objects[k].id = io.ReadInt32();
                objects[k].pathOffset = io.ReadInt32();
                objects[k].metaOffset = io.ReadInt32();
                objects[k].metaLength = io.ReadInt32();
                io.ReadInt32();
            }
            // Needs at least one object; with an object count of zero, objects[0] throws
            // IndexOutOfRangeException.
            mIHeader.matgOffset = objects[0].metaOffset;

            fileList = new string[objects.Length];
            for (int k = 0; k < fileList.Length; k++) {
                // Each path is read at its pointer minus PrimaryMagic. This loop must therefore
                // follow the lines that set indexHeaderOffset and primaryMagicConstant.
                fileList[k] = io.ReadZeroTerminatedString(objects[k].pathOffset - PrimaryMagic);
            }
            // Both tables are read with stringsCount, so StringIDs and String128s have equal
            // length and line up by index.
            stringIDs = io.ReadStringTable(mHeader.stringTableIndexOffset, mHeader.stringTableOffset, mHeader.stringsCount);
            string128s = io.ReadString128Table(mHeader.strings128TableOffset, mHeader.stringsCount);

            indexEntries = new IndexEntry[objects.Length];
            for (int k = 0; k < indexEntries.Length; k++) {
                // SecondaryMagic is evaluated on each pass from mIHeader, which is complete once
                // matgOffset is set. fileList[k] pairs with objects[k] purely by position.
                indexEntries[k] = new IndexEntry(objects[k], SecondaryMagic, fileList[k]);
            }
        }
        #endregion

        #region "Functions"
        /// <summary>
        /// If io was never set, as after the parameterless constructor, this throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose() {
            io.Dispose();
        }

        /// <summary>
        /// Builds one group node per distinct Class, in first-seen order, with one child per entry.
        /// resultNames runs parallel to result, so IndexOf on it finds the group. Classes x, y, x
        /// yield groups x and y, with two children under x. Both lookups are linear, so cost grows
        /// with entries times distinct classes.
        /// </summary>
        public TreeNode[] GetTreeViewTagTypes() {
            List<TreeNode> result = new List<TreeNode>();
            List<string> resultNames = new List<string>();
            TreeNode node = null;

            for (int k = 0; k < indexEntries.Length; k++) {
                IndexEntry entry = indexEntries[k];
                if (!resultNames.Contains(entry.Class)) {
                    node = new TreeNode();
                    node.ImageIndex = 1;
                    node.SelectedImageIndex = 1;
                    node.Tag = null;
                    // Spaces are removed only from the shown text; grouping and the description
                    // lookup use Class as it stands. A class "sky " is grouped and looked up as
                    // "sky " but shown as "[sky] - Sky".
                    node.Text = string.Format("[{0}] - {1}", entry.Class.Replace(" ", string.Empty), GetTypeDescription(entry.Class));
                    result.Add(node);
                    resultNames.Add(entry.Class);
                }

                node = new TreeNode(entry.FileName);
                HandleClassIcon(ref node, entry.Class);

                // Tag holds the entry's Ident so a chosen leaf maps back to its entry. Group nodes
                // keep a null Tag, which tells them apart from leaves.
                node.Tag = entry.Ident;
                result[resultNames.IndexOf(entry.Class)].Nodes.Add(node);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Splits each FileName on backslashes. A one-segment name becomes a root leaf labeled
        /// name.class. A longer name reuses or creates the root folder for its first segment and
        /// passes the remaining segments to LoopTreeViewFolder from segment 1. Root folders match
        /// on exact, case-sensitive Text, so names differing only in case get separate folders.
        /// </summary>
        public TreeNode[] GetTreeViewFolder() {
            List<TreeNode> result = new List<TreeNode>();
            TreeNode node = null;

            for (int k = 0; k < indexEntries.Length; k++) {
                IndexEntry entry = indexEntries[k];
                string[] fileSplit = entry.FileName.Split('\\');
                if (fileSplit.Length == 1) {
                    node = new TreeNode(string.Format("{0}.{1}", fileSplit[0], entry.Class));
                    HandleClassIcon(ref node, entry.Class);
                    node.Tag = entry.Ident;
                    result.Add(node);
                } else {
                    int parent = 0;
                    bool created = true;

                    for (int m = 0; m < result.Count; m++) {
                        if (result[m].Text == fileSplit[0]) {
                            parent = m;
                            created = false;
                            break;
                        }
                    }

                    // A new root folder takes image 1 and a null Tag like the class groups, and
                    // gets this entry's remaining segments before it joins result.
                    if (created) { // create new entry
                        node = new TreeNode(fileSplit[0]);
                        node.ImageIndex = 1;
                        node.SelectedImageIndex = 1;
                        node.Tag = null;

                        LoopTreeViewFolder(node, entry, 1);

                        result.Add(node);
                    } else {
                        node = result[parent];
                        LoopTreeViewFolder(node, entry, 1);
                        result[parent] = node;
                    }
                }
            }

            return result.ToArray();
        }
        /// <summary>
        /// Handles segment StartingPoint of Entry's path under Parent. At the last segment it adds
        /// the leaf; otherwise it finds or creates the child folder for that segment and recurses
        /// one segment deeper. For "a\b\c" of class bitm, the call with 1 puts folder b under a,
        /// and the call with 2 adds leaf "c.bitm" with image 3. Recursion depth is the segment
        /// count minus one.
        /// </summary>
        private void LoopTreeViewFolder(TreeNode Parent, IndexEntry Entry, int StartingPoint) {
            TreeNode node = null;
            string[] fileSplit = Entry.FileName.Split('\\');
            bool created = true;
            int parent = 0;

            // fileSplit.Length - 1 is the file name's index. GetTreeViewFolder starts at 1 only
            // for paths of two or more segments, so StartingPoint never passes it.
            if (fileSplit.Length - 1 == StartingPoint) {
                node = new TreeNode(string.Format("{0}.{1}", fileSplit[StartingPoint], Entry.Class));
                HandleClassIcon(ref node, Entry.Class);
                node.Tag = Entry.Ident;
                Parent.Nodes.Add(node);

                return;
            }

            // Only direct children are searched, so reuse happens per level: "a\b\x" and "a\b\y"
            // share folders a and b.
            for (int m = 0; m < Parent.Nodes.Count; m++) {
                if (Parent.Nodes[m].Text == fileSplit[StartingPoint]) {
                    created = false;
                    parent = m;
                    break;
                }
            }

            if (created) {
                node = new TreeNode(fileSplit[StartingPoint]);
                node.ImageIndex = 1;
                node.SelectedImageIndex = 1;
                node.Tag = null;

                LoopTreeViewFolder(node, Entry, StartingPoint + 1);

                Parent.Nodes.Add(node);
            } else {
                node = Parent.Nodes[parent];
                LoopTreeViewFolder(node, Entry, StartingPoint + 1);
                Parent.Nodes[parent] = node;

                return;
            }
        }

        /// <summary>
        /// Only leaves pass through here, and image 1 is never assigned, so leaves always look
        /// different from group and folder nodes.
        /// </summary>
        private void HandleClassIcon(ref TreeNode Node, string Class) {
            switch (Class) {
                case "bitm":
                    Node.ImageIndex = 3;
                    Node.SelectedImageIndex = 3;
                    break;
                case "snd!":
                    Node.ImageIndex = 4;
                    Node.SelectedImageIndex = 4;
                    break;
                case "sbsp":
                    Node.ImageIndex = 5;
                    Node.SelectedImageIndex = 5;
                    break;
                default:
                    Node.ImageIndex = 2;
                    Node.SelectedImageIndex = 2;
                    break;
            }
        }
        /// <summary>
        /// Maps a class to a display label by exact, case-sensitive match. The keys "sky " and "fog
        /// " carry a trailing space, so they match only a class that keeps its padding.
        /// </summary>
        private string GetTypeDescription(string Type) {
            string result = string.Empty;

            switch (Type) {
                case "mpdt":
                    result = "Multiplayer Default Tables";
                    break;
                case "hud#":
                    result = "HUD Number";
                    break;
                case "matg":
                    result = "Match Globals";
                    break;
                case "sncl":
                    result = "Sound Classes";
                    break;
                case "spk!":
                    result = "Sound Dialoge";
                    break;
                case "sky ":
                    result = "Sky";
                    break;
                case "scnr":
                    result = "Scenario";
                    break;
                case "mode":
                    result = "Model";
                    break;
                case "shad":
                    result = "Shader";
                    break;
                case "stem":
                    result = "Shader Templates";
                    break;
                case "spas":
                    result = "Shader Passes";
                    break;
                case "bitm":
                    result = "Bitmap";
                    break;
                case "vrtx":
                    result = "Vertex Shaders";
                    break;
                case "lens":
                    result = "Lense Flares";
                    break;
                case "scen":
                    result = "Scenery Objects";
                    break;
                case "hlmt":
                    result = "Object Properties";
                    break;
                case "jmad":
                    result = "JMS Animation Graph";
                    break;
                case "effe":
                    result = "Effect";
                    break;
                case "prt3":
                    result = "Particle";
                    break;
                case "pmov":
                    result = "Particle Physics";
                    break;
                case "lsnd":
                    result = "Looping Sound";
                    break;
                case "snd!":
                    result = "Sound";
                    break;
                case "coll":
                    result = "Collision Geometry";
                    break;
                case "phmo":
                    result = "Physics Model";
                    break;
                case "PRTM":
                    result = "Particle Model";
                    break;
                case "ssce":
                    result = "Sound Scenery";
                    break;
                case "ligh":
                    result = "Light Object";
                    break;
                case "itmc":
                    result = "Item Collections";
                    break;
                case "weap":
                    result = "Weapon";
                    break;
                case "foot":
                    result = "Material Effect";
                    break;
                case "deca":
                    result = "Decal";
                    break;
                case "jpt!":
                    result = "Damage Effect";
                    break;
                case "nhdt":
                    result = "New HUD Interface";
                    break;
                case "eqip":
                    result = "Equipment";
                    break;
                case "proj":
                    result = "Projectile";
                    break;
                case "wphi":
                    result = "Old HUD Interface";
                    break;
                case "cont":
                    result = "Contrail";
                    break;
                case "pphy":
                    result = "Point Physics";
                    break;
                case "MGS2":
                    result = "Light Volume";
                    break;
                case "vehc":
                    result = "Vehicle Collection";
                    break;
                case "vehi":
                    result = "Vehicle";
                    break;
                case "bloc":
                    result = "Obstacle";
                    break;
                case "trak":
                    result = "Camera";
                    break;
                case "ant!":
                    result = "Antenna";
                    break;
                case "snde":
                    result = "Environmental Sound";
                    break;
                case "DECP":
                    result = "Something...";
                    break;
                case "DECR":
                    result = "Decorator";
                    break;
                case "unic":
                    result = "Unicode String List";
                    break;
                case "mulg":
                    result = "Multiplayer Globals";
                    break;
                case "sfx+":
                    result = "Sound Effects";
                    break;
                case "<fx>":
                    result = "DSP Effects";
                    break;
                case "snmx":
                    result = "Sound Mix";
                    break;
                case "adlg":
                    result = "AI Dialoge";
                    break;
                case "colo":
                    result = "Color";
                    break;
                case "hudg":
                    result = "Display Globals";
                    break;
                case "wgtz":
                    result = "Widget Collections";
                    break;
                case "wigl":
                    result = "Widget Globals";
                    break;
                case "skin":
                    result = "UI Skin";
                    break;
                case "wgit":
                    result = "Widget";
                    break;
                case "bipd":
                    result = "Biped";
                    break;
                case "garb":
                    result = "Garbage";
                    break;
                case "udlg":
                    result = "Unit Dialog";
                    break;
                case "bsdt":
                    result = "Breakable Surface";
                    break;
                case "gldf":
                    result = "Global Lighting";
                    break;
                case "clwd":
                    result = "Blowing Cloth";
                    break;
                case "tdtl":
                    result = "Beam Trail";
                    break;
                case "char":
                    result = "Character";
                    break;
                case "styl":
                    result = "Situational AI Style";
                    break;
                case "crea":
                    result = "Creature";
                    break;
                case "weat":
                    result = "Weather";
                    break;
                case "mach":
                    result = "Machine";
                    break;
                case "mdlg":
                    result = "Level Specific Dialog";
                    break;
                case "egor":
                    result = "Screen FX";
                    break;
                case "ctrl":
                    result = "Control";
                    break;
                case "phys":
                    result = "Physics";
                    break;
                case "fog ":
                    result = "Cluster Fog";
                    break;
                case "fpch":
                    result = "Fog Patch";
                    break;
                case "goof":
                    result = "Goofy";
                    break;
                case "sily":
                    result = "Silly Goose";
                    break;
                case "ltmp":
                    result = "Lightmap";
                    break;
                case "sbsp":
                    result = "Structure Binary Separation Plane";
                    break;
                case "ugh!":
                    result = "Sound Diagnostic";
                    break;
                // Unmatched classes get a placeholder and a console line. GetTreeViewTagTypes
                // calls this only when a class is first seen, so each appears once per tree.
                default:
                    result = "<No Description Set>";
                    Console.WriteLine("Unknown Type: {0}", Type);
                    break;
            }

            return result;
        }
        #endregion
    }
}
