/*
 * Names five severity levels, from All down to Informations.
 */
namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	internal enum LoggerSeverity
	{
		All,
		Exceptions,
		Errors,
		Warnings,
		Informations
	}
}
