// The result codes of the safety parameter view library, whose declaration was not shipped with the part: written for
// this build with only the code the part's callers name.
namespace PELTELOR.ElreVia.Safety.ParameterView
{
	/// <summary>
	/// Result of a call into the native parameter view library; sptrOSEXCEPTION when the call
	/// could not be made (library or entry point missing, marshalling failed).
	/// </summary>
	public enum SPTResult
	{
		sptrOSEXCEPTION
	}
}
