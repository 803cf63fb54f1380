using System;

namespace Hadron
{
	/// <summary>
	/// Limits and identifiers shared by the redundancy configuration. All members are compile-time
	/// constants, so every use site in the same build carries these exact values.
	/// </summary>
	public static class RedundantMemoryCommon
	{
		/// <summary>
		/// Parameter id of the events queue. Its value is 2^31 + 27 (0x8000001B), so it needs Int64
		/// and does not fit in a signed 32-bit int. The CPU parameter ids in CpuCommon sit in the
		/// same range above 2^31.
		/// </summary>
		public const Int64 EventsQueueId = 2147483675;
		/// <summary>
		/// Subelement names are matched as exact strings, so case and spelling must stay as they
		/// are.
		/// </summary>
		public const string EventsQueueSizeSubelementName = "EventsQueueSize";
		/// <summary>
		/// Read together with EventsQueueSizeSubelementName under the same EventsQueueId parameter.
		/// </summary>
		public const string EventsQueueCountSubelementName = "EventsQueueCount";

		/// <summary>
		/// CPU Redundancy Connector Module Type.
		/// </summary>
		public const int CpuRedundancyConnectorModuleType = 49168;

		/// <summary>
		/// Default maximum redundancy overhead.
		/// </summary>
		public const int DefaultOffsetMaximumRedundancyOverhead = 14;

		/// <summary>
		/// Default maximum size allowed for redundancy variable.
		/// </summary>
		public const int DefaultRedundancyVariableMaximumSize = 786432;

		/// <summary>
		/// Keyword for temporary variable declaration.
		/// </summary>
		public const String TemporaryVariableDeclaration = "VAR_TEMP";

		/// <summary>
		/// Default value for t-byte maximum redundancy overhead.
		/// </summary>
		public const decimal DefaultTByteMaximumRedundancy = 6327/100000000m;
	}
}
