namespace PELTELOR.ElreVia.CodeARM
{
	///<summary>Floating point units.</summary> 
	public enum FPUType : byte
	{
		/// <summary>
		/// The values are explicit so a stored or compared byte keeps its meaning if members are
		/// reordered.
		/// </summary>
		None=0,
		Single=1,
		Double=2
	}
}
