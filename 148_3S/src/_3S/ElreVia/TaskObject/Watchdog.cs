/*
 * Persistent watchdog settings for a task: an enable flag, a time stored as text with its unit,
 * and a sensitivity stored as text. Time and unit live in a nested IECTime object, which is
 * serialized and deep-copied together with the watchdog. The Time and TimeUnit properties of
 * Watchdog read and write through that object. None of the strings is parsed or checked here.
 */
namespace PELTELOR.ElreVia.TaskObject
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TaskConfig;

	#region class IECTime
	[TypeGuidAttribute("{68E48988-4399-454b-AE43-E500B779C242}")]
	[StorageVersion(V3_3_0_0.Version)]
	public class IECTime: GenericObject2
	{
		#region members

		#region serialized
		[StorageVersion(V3_3_0_0.Version)]
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		[DefaultSerializationAttribute( "Time" )]
		protected string _time = "";

		/// <summary>
		/// A new IECTime starts with an empty time and the unit "ms".
		/// </summary>
		[StorageVersion(V3_3_0_0.Version)]
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		[DefaultSerializationAttribute( "Unit" )]
		protected string _timeUnit = "ms";
		#endregion
		#endregion

		#region properties
		public string Time 
		{ 
			get { return _time; }
			set { _time = value; }
		}
		public string Unit
		{
			get { return _timeUnit; }
			set { _timeUnit = value; }
		}
		#endregion
	}
	#endregion

	#region class Watchdog
	[TypeGuidAttribute("{97C20FCF-2C50-4dbb-8FAA-06FF4F1E4275}")]
	[StorageVersion(V3_3_0_0.Version)]
	public class Watchdog : GenericObject2, IWatchdog
	{
		#region members

		#region serialized
		[StorageVersion(V3_3_0_0.Version)]
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		[DefaultSerializationAttribute( "Enabled" )]
		private bool _bEnabled;

		/// <summary>
		/// Created along with each Watchdog, so Time and TimeUnit have an object to pass through
		/// to.
		/// </summary>
		[StorageVersion(V3_3_0_0.Version)]
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		[DefaultSerializationAttribute( "Time" )]
		private IECTime _time = new IECTime();

		/// <summary>
		/// Stored as free text with an empty default. Nothing here checks that it is a number.
		/// </summary>
		[StorageVersion(V3_3_0_0.Version)]
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		[DefaultSerializationAttribute( "Sensitivity" )]
		private string _sensitivity = "";
		#endregion
		#endregion

		#region Properties
		/// <summary>
		/// Disable/enable watchdog setting
		/// </summary>
		public bool Enabled
		{
			get { return _bEnabled; }
			set { _bEnabled = value; }
		}
		/// <summary>
		/// IEC time for watchdog
		/// </summary>
		public string Time 
		{ 
			get { return _time.Time; }
			set { _time.Time = value; }
		}
		/// <summary>
		/// time unit: ms, us, ns
		/// </summary>
		public string TimeUnit
		{
			get { return _time.Unit; }
			set { _time.Unit = value; }
		}
		
		/// <summary>
		/// Number of missed cycles
		/// </summary>
		public string Sensitivity
		{
			get { return _sensitivity; }
			set { _sensitivity = value; }
		}
		#endregion
	}
	#endregion
}
