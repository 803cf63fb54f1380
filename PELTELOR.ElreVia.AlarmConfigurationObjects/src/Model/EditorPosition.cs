// Written for this build: part of 101's own code that was not shipped (the positions of an alarm object editor).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// A place in an alarm object editor (e.g. of a message or a search hit). The lowest byte names a control or a
    /// field; a table cell (see <see cref="IEditorPositionCalculator2"/>) is coded above it, so both can be or-ed
    /// together. Some places have a second name.
    /// </summary>
    public enum EditorPosition : long
    {
        Undefined = 0,
        NONE = Undefined,
        Default = Undefined,

        // the alarm class editor
        POS_PRIORITY = 1,
        POS_ARCHIVING = 2,
        POS_ACKNOWLEDGEMENT = 3,
        POS_ACKNOWLEDGE_SEPARATELY = 4,
        POS_L_VALUE = 5,
        POS_R_VALUE = 6,
        POS_MESSAGE = 7,
        POS_EXECUTABLE = 8,
        POS_PARAMETER = 9,
        POS_FUNCTION_BLOCK_INSTANCE = 10,
        BASIC_TEXT_PRIORITY = POS_PRIORITY,
        BASIC_CHECKBOX_ARCHIVE = POS_ARCHIVING,
        ADVANCED_TABLE_NOTIFIABLE = POS_ACKNOWLEDGEMENT,
        ADVANCED_CHECKBOX_ACK_SEPARATELY = POS_ACKNOWLEDGE_SEPARATELY,
        VariableNotifiableLValue = POS_L_VALUE,
        VariableNotifiableRValue = POS_R_VALUE,
        FunctionblockInstance = POS_FUNCTION_BLOCK_INSTANCE,
        CallNotifiableFBInstance = POS_FUNCTION_BLOCK_INSTANCE,

        // the alarm group editor
        UndefinedSubObject = 20,
        Name = 21,
        StorageProvider = 22,
        Deactivation = 23,
        ExpressionDigitalObservation = 24,
        CompareWithDigitalObservation = 25,
        ExpressionUpperLimitObservation = 26,
        CompareWithUpperLimitObservation = 27,
        HysteresisUpperLimitObservation = 28,
        ExpressionLowerLimitObservation = 29,
        CompareWithLowerLimitObservation = 30,
        HysteresisLowerLimitObservation = 31,
        ExpressionOutOfAreaObservation = 32,
        LowerBoundOutOfAreaObservation = 33,
        UpperBoundOutOfAreaObservation = 34,
        HysteresisOutOfAreaObservation = 35,
        ExpressionForbiddenAreaObservation = 36,
        LowerBoundForbiddenAreaObservation = 37,
        UpperBoundForbiddenAreaObservation = 38,
        HysteresisForbiddenAreaObservation = 39,
        ExpressionChangeObservation = 40
    }
}
