// Missing vendor code (ALDARIO.ParameterModel.ViewModel.Parameter), written for part 091's parameter-list editor: facts of a description the editor reads.
namespace ALDARIO.ParameterModel.ViewModel.Parameter
{
    public static class ParameterDescriptionExtensions
    {
        extension(IXML_ParameterBaseViewModel parameter)
        {
            /// <summary>The highest sub index: 0 for a plain variable; the descriptions of this build give no array length, so an array or structure may use the full byte.</summary>
            public int ArrayLengthOrStructSize
            {
                get { return parameter.CANopenType == CANopenType.VAR ? 0 : 255; }
            }

            /// <summary>Whether the parameter shows a password (its plain text is hidden): the descriptions mark it by the unit "PASS".</summary>
            public bool IsPASSdisplay
            {
                get { return string.Equals(parameter.Unit, "PASS", System.StringComparison.OrdinalIgnoreCase); }
            }
        }
    }
}
