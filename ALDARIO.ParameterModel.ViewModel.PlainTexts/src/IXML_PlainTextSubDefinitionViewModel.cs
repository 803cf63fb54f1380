// Missing vendor code (ALDARIO.ParameterModel.ViewModel.PlainTexts), written for part 111: one entry of a plain-text table.
namespace ALDARIO.ParameterModel.ViewModel.PlainTexts
{
    /// <summary>
    /// One value of a plain-text table with its name in up to eight languages; Name1 is the
    /// fallback when a language has no name of its own.
    /// </summary>
    public interface IXML_PlainTextSubDefinitionViewModel
    {
        int Value { get; }
        string LocalizedName { get; }
        string Name1 { get; }
        string Name2 { get; }
        string Name3 { get; }
        string Name4 { get; }
        string Name5 { get; }
        string Name6 { get; }
        string Name7 { get; }
        string Name8 { get; }
    }
}
