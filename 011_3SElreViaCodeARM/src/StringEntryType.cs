using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
	/////////////////////////////////////////////////////////////////
	// StringEntry Types
	/////////////////////////////////////////////////////////////////
	internal enum StringEntryType: byte
	{
		/// <summary>
		/// Zero is the default, so an entry that was never assigned reads as Unknown.
		/// </summary>
		Unknown				= 0,					// unknown type
		Comment				= 1,					// simple text comment

		/// <summary>
		/// Error is kept distinct from Comment so that callers can tell the two kinds of entry
		/// apart.
		/// </summary>
		Error				= 2,					// error message
	}

}
