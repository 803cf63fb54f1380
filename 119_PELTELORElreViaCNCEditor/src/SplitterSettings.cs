/*
 * Holds one splitter's state as a user option: the restored ratio and whether each panel is
 * minimized. The fields are filled only by the constructor and read back through getter-only
 * properties, while the attributes mark them for serialization.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCEditor
{
	// the values will be stored as user option
	
	[StorageVersion("3.5.2.0")]
	[TypeGuid ("{FAD76863-1D4F-4EB6-B3D0-A585B9589B22}")]
	public class SplitterSettings : GenericObject2
	{
		[StorageVersion("3.5.2.0")]
		[DefaultSerializationAttribute ("RestoredRatio")]
		[DefaultDuplicationAttribute(DuplicationMethod.AssignRef)]
		double m_dRestoredRatio;
		
		[StorageVersion("3.5.2.0")]
		[DefaultSerializationAttribute ("Panel1Minimized")]
		[DefaultDuplicationAttribute(DuplicationMethod.AssignRef)]
		bool m_bPanel1Minimized;
		
		[StorageVersion("3.5.2.0")]
		[DefaultSerializationAttribute ("Panel2Minimized")]
		[DefaultDuplicationAttribute(DuplicationMethod.AssignRef)]
		bool m_bPanel2Minimized;
		
		#region ctor
		/// <summary>
		/// Leaves the ratio at 0 and both minimized flags false.
		/// </summary>
		public SplitterSettings()
		{
		}
		
		/// <summary>
		/// Used by the option migration, which passes both flags as false.
		/// </summary>
		public SplitterSettings(double dRestoredRatio, bool bPanel1Minimized, bool bPanel2Minimized)
		{
			m_dRestoredRatio      = dRestoredRatio;
			m_bPanel1Minimized = bPanel1Minimized;
			m_bPanel2Minimized = bPanel2Minimized;
		}
		#endregion

		public double RestoredRatio
		{
			get { return m_dRestoredRatio; }
		}
		
		public bool Panel1Minimized
		{
			get { return m_bPanel1Minimized; }
		}
		
		public bool Panel2Minimized
		{
			get { return m_bPanel2Minimized; }
		}
	}
}
