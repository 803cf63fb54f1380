namespace ALDARIO.Combivis.Base.ParameterList.ImExport
{
	/// <summary>
	/// Contains information for mapping in ImEx
	/// </summary>
	public class ImExportMappingInformation
	{
		/// <summary>
		/// Immutable pair filled only by the constructor; IsHandled exposes this flag under a
		/// different name.
		/// </summary>
		private bool _toBeHandled;
		/// <summary>
		/// Used as a node address when exporting and as a device reference when importing,
		/// depending on the direction.
		/// </summary>
		private int _mappedToAddress;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="toBeHandled"></param>
		/// <param name="mappedToAddress"></param>
		public ImExportMappingInformation(bool toBeHandled, int mappedToAddress)
		{
			_toBeHandled = toBeHandled;
			_mappedToAddress = mappedToAddress;
		}

		/// <summary>
		/// Flag if this mapping is to be handled
		/// </summary>
		public bool IsHandled
		{
			get { return _toBeHandled; }
		}

		/// <summary>
		/// Address this entry is mapped to
		/// </summary>
		public int MappedToAddress
		{
			get { return _mappedToAddress; }
		}
	}
}
