namespace CodeBase.DeviceBinding
{
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Represents a device whose parameters are bound to properties.
	/// </summary>
	public interface IDeviceBinding
	{
		/// <summary>
		/// Gets the meta object of the bound device.
		/// </summary>
		IMetaObject MetaObject { get; }

		/// <summary>
		/// Binds the instance to a device meta object.
		/// </summary>
		/// <param name="metaObject">The device meta object.</param>
		void SetDeviceBinding(IMetaObject metaObject);
	}
}
