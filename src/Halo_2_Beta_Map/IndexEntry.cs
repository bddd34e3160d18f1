/*
 * Holds one tag's name, class chars, id, size and offsets. It turns an object entry's raw meta and
 * path offsets into file offsets by subtracting the secondary magic, and keeps the raw values as
 * the virtual offsets.
 */
using System;

namespace Abide_AddOn_API.Halo_2_Beta_Map {
	public class IndexEntry {
		private string tagName;
		private char[] tag;
		private char[] parentTag;
		private char[] grandparentTag;

		private int virtualOffset;
		private int virtualPathOffset;
		private int pathOffset;
		private int offset;
		private int id;
		private int size;

		#region "Public Properties"
		public string FileName {
			get { return tagName; }
		}
		public string Class {
			get {
				string typeString = new string(tag);
				typeString.Replace(" ", string.Empty);
				return typeString;
			}
		}

		public int Offset {
			get {
				return offset;
			}
		}
		public int PathOffset {
			get {
				return pathOffset;
			}
		}

		public int VirtualOffset {
			get {
				return virtualOffset;
			}
		}
		public int VirtualPathOffset {
			get {
				return virtualPathOffset;
			}
		}

		public int Ident {
			get { return id; }
		}
		public int Size {
			get { return size; }
		}
		#endregion

		#region "Constructors"
		public IndexEntry(OBJECT_ENTRY objEntry, int secondaryMagic, string fileName) {
			tagName = fileName;

			// Each four-char tag has its characters reversed, so d, c, b, a becomes abcd. Every
			// objEntry tag must hold at least four chars.
			tag = new char[] { objEntry.tag[3], objEntry.tag[2], objEntry.tag[1], objEntry.tag[0] };
			parentTag = new char[] { objEntry.parentTag[3], objEntry.parentTag[2], objEntry.parentTag[1], objEntry.parentTag[0] };
			grandparentTag = new char[] { objEntry.grandparentTag[3], objEntry.grandparentTag[2], objEntry.grandparentTag[1], objEntry.grandparentTag[0] };

			virtualOffset = objEntry.metaOffset;
			// A raw 0x5100 with secondaryMagic 0x2000 gives Offset 0x3100; PathOffset is derived
			// the same way.
			offset = objEntry.metaOffset - secondaryMagic;

			virtualPathOffset = objEntry.pathOffset;
			pathOffset = objEntry.pathOffset - secondaryMagic;

			id = objEntry.id;
			size = objEntry.metaLength;
		}
		#endregion
	}
}
