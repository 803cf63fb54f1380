namespace CodeBase.DeviceBinding.Verifiers
{
	using PELTELOR.ElreVia.Core.Messages;

	/// <summary>
	/// A check result; IsDeniedSave marks messages that block saving the project.
	/// </summary>
	public interface IVerifyMessage
	{
		/// <summary>
		/// Gets the full message.
		/// </summary>
		string FullMessage { get; }

		/// <summary>
		/// Gets the short message.
		/// </summary>
		string ShortMessage { get; }

		/// <summary>
		/// Gets the severity to be reported.
		/// </summary>
		Severity Severity { get; }

		/// <summary>
		/// Gets a indication if this message will denied saving of project.
		/// </summary>
		bool IsDeniedSave { get; }
	}
}
