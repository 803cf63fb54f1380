/*
 * Four time-span format choices, implicitly numbered zero to three.
 */
namespace PELTELOR.ElreVia.TestDriverSystem
{
	enum TimeSpanFormat
	{
		dotNetTimeSpan,
		IECTime,
		IECLTime,
		OwnFormat
	}
}
