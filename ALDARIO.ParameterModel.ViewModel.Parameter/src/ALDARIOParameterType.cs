// Missing vendor code (ALDARIO.ParameterModel.ViewModel.Parameter), written for parts 111 and 110: the stored width of a parameter.
namespace ALDARIO.ParameterModel.ViewModel.Parameter
{
    /// <summary>
    /// In the order of the prop1 type field (ALDARIOParameterConstants.prop1TypeParameter*).
    /// </summary>
    public enum ALDARIOParameterType
    {
        Byte = 0,
        Word = 1,
        Long = 2,
        Unknown = 3,

        // The spelling part 110 uses.
        BYTE = Byte,
        WORD = Word,

        // The spelling of part 091's list editor.
        UINT8 = Byte,
        UINT16 = Word,
    }
}
