namespace PELTELOR.ElreVia.Store
{
	/// <summary>
	/// Which store the view opens. The values are the item indexes of the location box on the
	/// option page.
	/// </summary>
	internal enum StoreLocation
	{
		International = 0,
		NorthAmerica = 1
	}
}
