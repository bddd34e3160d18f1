/*
 * Loads a map file's header, extended header fields, index header, tag list, object table and
 * string tables, then builds the same class-grouped and folder-nested WinForms trees as
 * Halo2BetaMap. The constructor reads sequentially after two explicit seeks, so the order of its
 * reads fixes the layout it expects. Here the index header is eight Int32 values and each object
 * entry is a four-char tag plus three Int32 values. Paths come from a separate string table paired
 * by position, and the reader stays open in io until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Abide_AddOn_API.Halo_2_Map {
	public class Halo2Map : IDisposable {

		#region "Private Variables"
		IO.HaloIO io;
		MAP_HEADER mHeader;
		INDEX_TABLE_HEADER mIHeader;

		/// <summary>
		/// Three four-char tags per entry; the object table starts right after the last one.
		/// </summary>
		TAG_LIST_ENTRY[] tags;
		OBJECT_ENTRY[] objects;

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
		/// Appends each non-zero element and skips zeros wherever they occur, so fixed-size padding
		/// never shows.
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
		/// <summary>
		/// Same zero-skipping join as Origin, over the 256-char scenario path.
		/// </summary>
		public string ScenarioPath {
			get {
				string result = string.Empty;
				for (int k = 0; k < mHeader.scenarioPath.Length; k++) {
					if (mHeader.scenarioPath[k] != 0) {
						result += mHeader.scenarioPath[k];
					}
				}
				return result;
			}
		}

		public int FileCount {
			get { return mHeader.fileCount; }
		}
		public int FileTableSize {
			get { return mHeader.fileTableSize; }
		}
		public int FileTableOffset {
			get { return mHeader.fileTableOffset; }
		}
		public int FilesIndexOffset {
			get { return mHeader.filesIndex; }
		}

		public int Signature {
			get { return mHeader.signature; }
		}

		/// <summary>
		/// Subtracts the index header offset plus 32. For example, constant 0x1000 and offset 0x200
		/// give 0x1000 - 0x220 = 0xDE0.
		/// </summary>
		public int PrimaryMagic {
			get { return mIHeader.primaryMagicConstant - (mIHeader.indexHeaderOffset + 32); }
		}
		public int SecondaryMagic {
			// matgOffset is the first object's offset field and metaStart is indexOffset +
			// indexSize, so the result is how far that stored offset lies from the end of the
			// index.
			get { return mIHeader.matgOffset - mIHeader.metaStart; }
		}

		public int TagListCount {
			get { return mIHeader.tagListCount; }
		}
		public int ObjectIndexOffset {
			get { return mIHeader.objectIndexOffset; }
		}
		public int ScenarioID {
			get { return mIHeader.scenarioID; }
		}
		public int TagIDStart {
			get { return mIHeader.tagIDStart; }
		}
		public int ObjectCount {
			get { return mIHeader.objectCount; }
		}
		public int ObjectStart {
			get { return mIHeader.objectStart; }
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
		/// Leaves io and all arrays null. IO must be assigned before Dispose, and the tree methods
		/// need the arrays that only the file constructor fills.
		/// </summary>
		public Halo2Map() {

		}

		/// <summary>
		/// Loads the map file at FileLocation and keeps it open in IO until Dispose.
		/// </summary>
		public Halo2Map(string FileLocation) {
			fileLocation = FileLocation;
			io = new IO.HaloIO(FileLocation);

			// The extended fields follow this header directly in the stream, with two skipped
			// Int32 values among them, so this read order mirrors the file and cannot be
			// rearranged.
			mHeader = MAP_HEADER.Read(io);
			io.ReadInt32();
			mHeader.scenarioPath = io.ReadChars(256);
			io.ReadInt32();
			mHeader.fileCount = io.ReadInt32();
			mHeader.fileTableOffset = io.ReadInt32();
			mHeader.fileTableSize = io.ReadInt32();
			mHeader.filesIndex = io.ReadInt32();
			mHeader.signature = io.ReadInt32();

			// indexHeaderOffset and metaStart come from the map header before any index read,
			// because PrimaryMagic and SecondaryMagic depend on them.
			io.BaseStream.Position = mHeader.indexOffset;
			mIHeader.indexHeaderOffset = mHeader.indexOffset;
			mIHeader.metaStart = mHeader.indexOffset + mHeader.indexSize;
			mIHeader.primaryMagicConstant = io.ReadInt32();
			mIHeader.tagListCount = io.ReadInt32();
			mIHeader.objectIndexOffset = io.ReadInt32();
			mIHeader.scenarioID = io.ReadInt32();
			mIHeader.tagIDStart = io.ReadInt32();
			io.ReadInt32();
			mIHeader.objectCount = io.ReadInt32();
			// The eight Int32 reads from primaryMagicConstant to here make up the index header
			// that PrimaryMagic offsets by 32, and they leave the stream at the tag list.
			io.ReadInt32();

			tags = new TAG_LIST_ENTRY[mIHeader.tagListCount];
			for (int k = 0; k < tags.Length; k++) {
				tags[k].tag = io.ReadChars(4);
				tags[k].parentTag = io.ReadChars(4);
				tags[k].grandparentTag = io.ReadChars(4);
			}

			// The object entries follow the tag list; the first one is the matg tag.
			mIHeader.objectStart = (int)io.BaseStream.Position;
			objects = new OBJECT_ENTRY[mIHeader.objectCount];
			// Each object entry is four chars followed by id, offset and metaLength.
			for (int k = 0; k < objects.Length; k++) {
				objects[k].tag = io.ReadChars(4);
				objects[k].id = io.ReadInt32();
				objects[k].offset = io.ReadInt32();
				objects[k].metaLength = io.ReadInt32();
			}
			// objects[0] must exist; with an object count of zero this throws
			// IndexOutOfRangeException.
			mIHeader.matgOffset = objects[0].offset;

			// File names come from a string table of fileCount entries. The pairing below by index
			// needs fileCount to be at least objectCount, or fileList[k] throws
			// IndexOutOfRangeException.
			fileList = io.ReadStringTable(mHeader.filesIndex, mHeader.fileTableOffset, mHeader.fileCount);
			// Both tables use stringsCount, so StringIDs and String128s have equal length and
			// align by index.
			stringIDs = io.ReadStringTable(mHeader.stringTableIndexOffset, mHeader.stringTableOffset, mHeader.stringsCount);
			string128s = io.ReadString128Table(mHeader.strings128TableOffset, mHeader.stringsCount);

			indexEntries = new IndexEntry[objects.Length];
			for (int k = 0; k < indexEntries.Length; k++) {
				// fileList[k] names objects[k] by position alone. SecondaryMagic is ready because
				// matgOffset was set above.
				indexEntries[k] = new IndexEntry(objects[k], SecondaryMagic, fileList[k]);
			}
		}
		#endregion

		#region "Functions"
		/// <summary>
		/// Throws NullReferenceException when io was never set, as after the parameterless
		/// constructor.
		/// </summary>
		public void Dispose() {
			io.Dispose();
		}

		/// <summary>
		/// Groups entries by Class in first-seen order through the parallel resultNames list, with
		/// one leaf per entry whose Tag is its Ident. Group nodes keep a null Tag.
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
					node.Text = string.Format("[{0}] - {1}", entry.Class.Replace(" ", string.Empty), GetTypeDescription(entry.Class));
					result.Add(node);
					resultNames.Add(entry.Class);
				}

				node = new TreeNode(entry.FileName);
				HandleClassIcon(ref node, entry.Class);

				node.Tag = entry.Ident;
				// IndexOf on resultNames finds the group because names and group nodes are always
				// appended together.
				result[resultNames.IndexOf(entry.Class)].Nodes.Add(node);
			}

			return result.ToArray();
		}

		/// <summary>
		/// One-segment names become root leaves labeled name.class. Deeper paths reuse or create a
		/// root folder matched by exact Text and continue in LoopTreeViewFolder from segment 1.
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

					// The new folder takes image 1 and a null Tag, and gets this entry's remaining
					// segments before it joins result.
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
		/// Adds the leaf at the last path segment; otherwise it finds or creates the child folder
		/// for segment StartingPoint and recurses. For "a\b\c", the calls with 1 and 2 put b under
		/// a and then leaf c.class under b.
		/// </summary>
		private void LoopTreeViewFolder(TreeNode Parent, IndexEntry Entry, int StartingPoint) {
			TreeNode node = null;
			string[] fileSplit = Entry.FileName.Split('\\');
			bool created = true;
			int parent = 0;

			// Callers start at 1 only for paths of two or more segments, so StartingPoint never
			// passes the last index.
			if (fileSplit.Length - 1 == StartingPoint) {
				node = new TreeNode(string.Format("{0}.{1}", fileSplit[StartingPoint], Entry.Class));
				HandleClassIcon(ref node, Entry.Class);
				node.Tag = Entry.Ident;
				Parent.Nodes.Add(node);

				return;
			}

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
		/// Leaves only: image 1 is never set here, so containers stay visually distinct.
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
		/// Exact, case-sensitive match on Class, which has its spaces dropped, so "sky " is matched
		/// as "sky". mpdt, hud#, wphi and DECP are described in Halo2BetaMap but fall to the default
		/// here.
		/// </summary>
		private string GetTypeDescription(string Type) {
			string result = string.Empty;

			// The keys "sky" and "fog" have no trailing space, unlike Halo2BetaMap's table, so
			// they match only a class string without padding.
			switch (Type) {
				case "matg":
					result = "Match Globals";
					break;
				case "sncl":
					result = "Sound Classes";
					break;
				case "spk!":
					result = "Sound Dialoge";
					break;
				case "sky":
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
				case "fog":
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
				// Unknown classes get a placeholder label and one console line per distinct class,
				// since the group builder calls this only for new groups.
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
