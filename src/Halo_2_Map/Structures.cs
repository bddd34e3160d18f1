namespace Abide_AddOn_API.Halo_2_Map {
	/// <summary>
	/// The 2048-byte map header.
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
