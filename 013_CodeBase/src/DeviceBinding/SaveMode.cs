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

		TryUseEditorSave,

		// Added for this build (014 saves with them): writes into the open editor, which saves on demand; writes and saves
		// the open editor (as TryUseEditorSave), after the device grid changed its rows.
		SaveOnlyOnDemand,

		UpdateInstancePath,

		// Added for this build (213's parameter update saves with it): saved through the object manager, as UseObjectManager.
		Persistent
	}
}
