namespace CodeBase.DeviceBinding
{
	/// <summary>
	/// Instruct how to save a device.
	/// </summary>
	public enum SaveMode : int
	{
		/// <summary>
		/// Saves through the object manager without using an open editor.
		/// </summary>
		UseObjectManager,

		TryUseEditor,

		TryUseEditorSave
	}
}
