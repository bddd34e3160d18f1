using System.IO;
using System.Text;

namespace Abide_AddOn_API.IO {
	/// <summary>
	/// Reads an open map file, one byte a character. The file stays open, shared for reading and
	/// writing, until the reader is disposed.
	/// </summary>
	public class HaloIO : BinaryReader {
		public HaloIO(string FileLocation)
			: base(new FileStream(FileLocation, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.GetEncoding(28591)) {
		}

		/// <summary>
		/// Reads the zero-terminated string that starts at Offset.
		/// </summary>
		public string ReadZeroTerminatedString(int Offset) {
			BaseStream.Position = Offset;
			string result = string.Empty;
			for (char c = ReadChar(); c != 0; c = ReadChar()) {
				result += c;
			}
			return result;
		}

		/// <summary>
		/// Reads Count offsets at IndexOffset, each the start of a zero-terminated string counted
		/// from TableOffset.
		/// </summary>
		public string[] ReadStringTable(int IndexOffset, int TableOffset, int Count) {
			BaseStream.Position = IndexOffset;
			int[] offsets = new int[Count];
			for (int k = 0; k < Count; k++) {
				offsets[k] = ReadInt32();
			}

			string[] result = new string[Count];
			for (int k = 0; k < Count; k++) {
				result[k] = ReadZeroTerminatedString(TableOffset + offsets[k]);
			}
			return result;
		}

		/// <summary>
		/// Reads Count zero-padded strings of 128 bytes each, the first at Offset.
		/// </summary>
		public string[] ReadString128Table(int Offset, int Count) {
			string[] result = new string[Count];
			for (int k = 0; k < Count; k++) {
				result[k] = ReadZeroTerminatedString(Offset + k * 128);
			}
			return result;
		}
	}
}
