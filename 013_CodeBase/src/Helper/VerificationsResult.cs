/*
 * NoError is the default zero value, followed by three failure kinds.
 */
namespace CodeBase.Helper
{
	public enum VerificationsResult
	{
		NoError,

		InvalidValue,

		OutOfRange,

		LengthExceeded
	}
}
