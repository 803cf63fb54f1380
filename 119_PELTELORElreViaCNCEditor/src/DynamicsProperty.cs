using System;
using System.Diagnostics;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Stored settings of the dynamics analysis.
	/// </summary>
	[TypeGuid("{02384D19-E63F-4420-916F-078CD43A073B}")]
	[StorageVersion("3.4.0.0")]
	public class DynamicsProperty : GenericObject2, IObjectProperty, System.ICloneable
	{
		/// <sum>Default constructor.</sum>
		public DynamicsProperty()
		{
			// Start and end 0 mean an empty interval until an analysis stores a real one.
			m_dStartTime = 0;
			m_dEndTime = 0;
			m_velMode = (int)IpoVelocityMode.Maximum;
			// 10000 microseconds matches the designer default of the cycle time field in the
			// dialog.
			m_lIpoTimeMikros = 10000;
			m_iAxis = 0;
			m_dJerkMax = 4000.0;
		}

		/// <sum>Guid of this class.</sum>
		public static Guid Guid
		{
			// Reads the GUID from the TypeGuid attribute, so it always matches the attribute and
			// cannot drift from a second copy.
			get
			{
				Type type = typeof(TypeGuidAttribute);
				Type klass = typeof(DynamicsProperty);
				object[] attribues = klass.GetCustomAttributes(type, false);
				TypeGuidAttribute attr = attribues[0] as TypeGuidAttribute;
				return attr.Guid;
			}
		}

		/// <sum>Gets and sets the start time of the analysis.</sum>
		public double StartTime
		{
			get { return m_dStartTime; }
			set { m_dStartTime = value; }
		}

		/// <sum>Gets and sets the end time of the analysis.</sum>
		public double EndTime
		{
			get { return m_dEndTime; }
			set { m_dEndTime = value; }
		}

		/// <sum>Gets and sets the velocity mode of the analysis.</sum>
		public IpoVelocityMode VelocityMode
		{
			// Stored as int for serialization; values outside the enum are cast through unchanged.
			get { return (IpoVelocityMode)m_velMode; }
			set { m_velMode = (int)value; }
		}

		/// <sum>Gets and sets the cycle time.</sum>
		public long IPOTimeMikros
		{
			get { return m_lIpoTimeMikros; }
			set { m_lIpoTimeMikros = value; }
		}

		/// <sum>Gets and sets the axis.</sum>
		public int Axis
		{
			get { return m_iAxis; }
			set
			{
				// This checks the old field value, not the incoming one, so a negative value gets
				// stored without the assert firing.
				Trace.Assert(m_iAxis >= 0);
				m_iAxis = value;
			}
		}

		/// <sum>Gets and sets the maximumjerk.</sum>
		public double JerkMax
		{
			get { return m_dJerkMax; }
			set { m_dJerkMax = value; }
		}

		#region Private
		/// <sum>Start time of the movement.</sum>
		[DefaultSerialization("StartTime")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.4.0.0")]
		private double m_dStartTime;

		/// <sum>End time of the movement.</sum>
		[DefaultSerialization("EndTime")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.4.0.0")]
		private double m_dEndTime;

		/// <sum>Velocity mode.</sum>
		[DefaultSerialization("VelocityMode")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.4.0.0")]
		private int m_velMode;

		/// <sum>Cycle time.</sum>
		[DefaultSerialization("IpoTimeMikros")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.4.0.0")]
		private long m_lIpoTimeMikros;

		/// <sum>Axis number.</sum>
		[DefaultSerialization("Axis")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.4.0.0")]
		private int m_iAxis;

		/// <sum>Maximum jerk.</sum>
		[DefaultSerialization("JerkMax")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.5.1.0")]
		[StorageDefaultValue(4000.0)]
		private double m_dJerkMax;
		#endregion
	}
}
