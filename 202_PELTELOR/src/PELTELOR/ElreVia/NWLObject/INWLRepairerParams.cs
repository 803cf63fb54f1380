using System;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.NWLObject
{
    public enum GuessAction
	{
		LeaveAsIs,
		ClearModifier,
        TransferRight
	}

	/// <summary>
	/// Describes the format of the parameters for the implicit format check repair operations.
	/// </summary>
    [Flags]
    public enum RepairerParams
    {
        None = 0,
        TransferFromRValueToAssignment = 0x01,
        TransferFromInputToBoxInput = 0x02,
        /// <summary>
        /// Equals TransferFromRValueToAssignment | TransferFromInputToBoxInput (0x01 | 0x02), so a
        /// check for either flag also matches this value.
        /// </summary>
        ClearTopLevelAssignmentModifier = 0x03,
        AddTransitionAssignment = 0x04
    }

	/// <summary>
    /// Enumerates the kinds of messages. Be aware of switch-cases or
    /// code relying on order in the numbers.
    /// </summary>
	public enum MessageType   {Information, Warning, Error, CriticalError, Assertion}

	[SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
	internal enum KindOfPOU
	{
		Program,
		FunctionBlock,
		Function
	};
}
