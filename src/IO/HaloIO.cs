using System.IO;

namespace Abide_AddOn_API.IO {
	/// <summary>
	/// Reads an open map file. The file stays open, shared for reading and writing, until the
	/// reader is disposed.
	/// </summary>
	public class HaloIO : BinaryReader {
		public HaloIO(string FileLocation)
			: base(new FileStream(FileLocation, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
		}
	}
}
