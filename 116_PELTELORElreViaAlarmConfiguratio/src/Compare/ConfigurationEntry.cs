/*
 * Numbers each alarm configuration setting the compare code can address, with explicit values so
 * that declaration order does not change them.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare
{
	#region Enums
	public enum ConfigurationEntry
	{
		Undefined	= 0,
		AlarmClassPriority	= 1,
		AlarmClassArchiving	= 2,
		AlarmClassAcknowledgeMethod	= 3,
		AlarmClassAcknowledgeSeparately	= 4,
		RelevantTransition	= 5,
		MessageNotifiableMessage	= 6,
		ExecuteNotifiableExecutable	= 7,
		ExecuteNotifiableParameters	= 8,
		VariableNotifiableLValue	= 9,
		VariableNotifiableRValue	= 10,
		CallNotifiableFBInstance	= 11,
		CallNotifiableAdditionalParameterAssigment = 12,		
		NotificationActionDeactivation	= 13,
		FontName	= 14,
		FontSize	= 15,
		FontStyle	= 16,		
		FontColor	= 17,
		BackgroundColor	= 18,
		BitmapID	= 19,
		Transparent	= 20,
		TransparentColor	= 21,
		AlarmGroupDeactivation	= 22,
		AlarmGroupAlarmStorage = 23,
		TextList	= 24,
		AlarmID	= 25,
		AlarmDeactivation	= 26,
		AlarmAlarmClass	= 27,
		MinPendingTime	= 28,
		/// <summary>
		/// Latch variables use the block 1000 to 1999, while the small numbers continue after this
		/// point with HigherPrioAlarm at 29. LatchVar2 is FirstLatchVariable + 1 = 1001.
		/// </summary>
		LatchVar1	= 1000,
        LatchVar2 = 1001,
		HigherPrioAlarm	= 29,
		DigitalExpression	= 30,
		DigitalComparison	= 31,
		DigitalExpressionToCompareWith	= 32,
		UpperLimitExpression	= 33,
		UpperLimitComparison	= 34,
		UpperLimitExpressionToCompareWith	= 35,
		UpperLimitHysteresis	= 36,
		LowerLimitExpression	= 37,
		LowerLimitComparison	= 38,
		LowerLimitExpressionToCompareWith	= 39,
		LowerLimitHysteresis	= 40,
		AreaExpression	= 41,
		AreaLowerBoundOperator	= 42,
		AreaLowerBoundExpression	= 43,
		AreaUpperBoundOperator	= 44,
		AreaUpperBoundExpression	= 45,
		AreaHysteresis	= 46,
		ChangeExpression	= 47,
		Subdirectory	= 48,
		MaxRowCount	= 49,
		MaxFileSize	= 50,
		MaxFileSizeUnit	= 51,
		/// <summary>
		/// Aliases with the same value as LatchVar1. Beyond the second latch variable only the
		/// upper bound is named, so values 1002 to 1998 have no member of their own.
		/// </summary>
		FirstLatchVariable = LatchVar1,
		LastLatchVariable = 1999,
		/// <summary>
		/// Messages take the block 2000 to 2999, with only its bounds named.
		/// </summary>
		FirstMessage		= 2000,
		LastMessage			= 2999
	};
	#endregion
}
