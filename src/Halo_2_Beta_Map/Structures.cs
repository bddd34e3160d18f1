namespace Abide_AddOn_API.Halo_2_Beta_Map {
    /// <summary>
    /// The index header, with the offsets the loader works out from it.
    /// </summary>
    public struct INDEX_TABLE_HEADER {
        public int primaryMagicConstant;
        public int objectCount;
        public int indexHeaderOffset;
        public int metaStart;
        public int matgOffset;
    }

    /// <summary>
    /// A tag in the index. The classes are stored reversed, pathOffset is the address of the
    /// tag's name and metaOffset the meta address.
    /// </summary>
    public struct OBJECT_ENTRY {
        public char[] tag;
        public char[] parentTag;
        public char[] grandparentTag;
        public int id;
        public int pathOffset;
        public int metaOffset;
        public int metaLength;
    }
}
