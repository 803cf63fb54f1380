/*
 * Enumerates three floating-point register names as the integers 0, 1 and 2.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
	///<summary>floating point register.</summary> 
	public enum FPURegister : int
	{
		Fd = 0,
		Fn = 1,
		Fm = 2
	}
}
