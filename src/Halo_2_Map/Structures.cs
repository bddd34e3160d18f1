namespace Abide_AddOn_API.Halo_2_Map {
	/// <summary>
	/// The 2048-byte map header. Halo2BetaMap keeps its header in it too, without the fields after
	/// mapName, which the beta does not have.
	/// </summary>
	public struct MAP_HEADER {
		public int version;
		public int fileSize;
		public int indexOffset;
		public int indexSize;
		public int metaSize;
		public int nonRawSize;
		public char[] mapOrigin;
		public char[] build;
		public int crazyOffset;
		public int crazySize;
		public int strings128TableOffset;
		public int stringsCount;
		public int stringTableSize;
		public int stringTableIndexOffset;
		public int stringTableOffset;
		public char[] mapName;
		public char[] scenarioPath;
		public int fileCount;
		public int fileTableOffset;
		public int fileTableSize;
		public int filesIndex;
		public int signature;

		/// <summary>
		/// Reads the fields that both map types keep at the same offsets, version to mapName, and
		/// leaves the reader right after mapName.
		/// </summary>
		internal static MAP_HEADER Read(IO.HaloIO io) {
			MAP_HEADER header = new MAP_HEADER();
			io.BaseStream.Position = 4;
			header.version = io.ReadInt32();
			header.fileSize = io.ReadInt32();
			io.ReadInt32();
			header.indexOffset = io.ReadInt32();
			header.indexSize = io.ReadInt32();
			header.metaSize = io.ReadInt32();
			header.nonRawSize = io.ReadInt32();
			header.mapOrigin = io.ReadChars(256);
			header.build = io.ReadChars(32);
			io.BaseStream.Position = 344;
			header.crazyOffset = io.ReadInt32();
			header.crazySize = io.ReadInt32();
			header.strings128TableOffset = io.ReadInt32();
			header.stringsCount = io.ReadInt32();
			header.stringTableSize = io.ReadInt32();
			header.stringTableIndexOffset = io.ReadInt32();
			header.stringTableOffset = io.ReadInt32();
			io.BaseStream.Position = 408;
			header.mapName = io.ReadChars(32);
			return header;
		}
	}

	/// <summary>
	/// The index header, with the offsets the loader works out from it.
	/// </summary>
	public struct INDEX_TABLE_HEADER {
		public int primaryMagicConstant;
		public int tagListCount;
		public int objectIndexOffset;
		public int scenarioID;
		public int tagIDStart;
		public int objectCount;
		public int indexHeaderOffset;
		public int metaStart;
		public int matgOffset;
		public int objectStart;
	}

	/// <summary>
	/// A tag class with its parent classes, each stored reversed.
	/// </summary>
	public struct TAG_LIST_ENTRY {
		public char[] tag;
		public char[] parentTag;
		public char[] grandparentTag;
	}

	/// <summary>
	/// A tag in the index. The class is stored reversed and offset is the meta address.
	/// </summary>
	public struct OBJECT_ENTRY {
		public char[] tag;
		public int id;
		public int offset;
		public int metaLength;
	}
}
