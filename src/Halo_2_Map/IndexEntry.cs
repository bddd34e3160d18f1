using System;

namespace Abide_AddOn_API.Halo_2_Map
{
    /// <summary>
    /// Represents a tag entry in the index.
    /// 
    /// For information about the structure visit:
    /// http://hce.halomaps.org/index.php?title=Map_File_Header_(Xbox)
    /// </summary>
    public class IndexEntry
    {
        private string tagName;

        private char[] tag;
        private int id;
        private int virtualOffset;
        private int size;
        /// <summary>
        /// Never assigned here, so it always reads zero.
        /// </summary>
        private int zero;
        private int offset;

        /// <summary>
        /// Returns the name (relative path) of the tag.
        /// </summary>
        public string FileName { get { return tagName; } }

        /// <summary>
        /// Returns the tag class of the tag.
        /// </summary>
        public string Class { get { return new string(tag).Replace(" ", string.Empty); } }

        /// <summary>
        /// Returns the tag offset in the map as seen by the plugIn editor.
        /// </summary>
        public int Offset { get { return offset; } }
        
        /// <summary>
        /// Returns the tag offset on the Xbox as a virtual address.
        /// </summary>
        public int VirtualOffset { get { return virtualOffset; } }
        
        /// <summary>
        /// Returns the ID of the tag.
        /// </summary>
        public int Ident { get { return id; } }
       
        /// <summary>
        /// Returns the size of the tag inside the map.
        /// </summary>
        public int Size { get { return size; } }

        /// <summary>
        /// Creates an insance of the IndexEntry class.
        /// </summary>
        /// <param name="objEntry">A OBJECT_ENTRY struct containing information about the entry.</param>
        /// <param name="secondaryMagic">The secondaryMagic value of the map.</param>
        /// <param name="fileName">The name of the tag.</param>
        public IndexEntry(OBJECT_ENTRY objEntry, int secondaryMagic, string fileName)
        {
            tagName = fileName;
            // The stored tag class is four characters in reverse order, so the reversed copy reads
            // in the order Class returns; Class then drops spaces, so a padded class comes back
            // shorter than four characters.
            tag = new[]
                {
                    objEntry.tag[3],
                    objEntry.tag[2],
                    objEntry.tag[1],
                    objEntry.tag[0]
                };

            // The raw value is kept alongside the converted one so callers can still address the
            // tag on the Xbox.
            virtualOffset = objEntry.offset;
            // Converts the stored virtual address into a file offset by subtracting the map's
            // secondary magic; for example, 0x80001000 with a magic of 0x80000000 gives 0x1000.
            offset = objEntry.offset - secondaryMagic;
            id = objEntry.id;
            size = objEntry.metaLength;
        }

    }
}
