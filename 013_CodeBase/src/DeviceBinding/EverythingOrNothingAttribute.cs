using System;


namespace CodeBase.DeviceBinding
{
	/// <summary>This is just a marker attribute, e.g. if you want to extend the storage logic to get either everything or nothing stored.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class EverythingOrNothingAttribute : Attribute
	{
	}
}
