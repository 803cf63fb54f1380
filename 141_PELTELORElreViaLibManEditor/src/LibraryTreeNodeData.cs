/*
 * Immutable snapshot made by LibraryTreeNode.GetNodeData: the library info plus derived flags for
 * system library, parameter list and certificate problems. The name renderer uses it to pick icon
 * and colour, and tooltips and sorting read it too. A new instance is created for each query.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
	class LibraryTreeNodeData
	{
		public LibraryInfo Info
		{
			get;
			private set;
		}
		public bool SystemLibrary
		{
			get;
			private set;
		}
		public bool HasParameterList
		{
			get;
			private set;
		}
		internal bool HasUntrustedSelfSignedCertificate
		{
			get;
			private set;
		}
		internal bool HasExpiredCertificate
		{
			get;
			private set;
		}
		internal bool HasExpiredTSACertificate
		{
			get;
			private set;
		}

		public LibraryTreeNodeData(LibraryInfo info, bool systemLibrary, bool bHasParameterList,
			bool bHasUntrustedSelfSignedCertificate, bool bHasExpiredCertificate, bool bHasExpiredTSACertificate)
		{
			Info = info;
			SystemLibrary = systemLibrary;
			HasParameterList = bHasParameterList;
			HasUntrustedSelfSignedCertificate = bHasUntrustedSelfSignedCertificate;
			HasExpiredCertificate = bHasExpiredCertificate;
			HasExpiredTSACertificate = bHasExpiredTSACertificate;
		}
	}
}
