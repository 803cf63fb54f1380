// Missing vendor code (ALDARIO.Combivis.Options.ParameterSearch), written for part 091: the options of the parameter search (part 091 implements them).
namespace ALDARIO.Combivis.Options.ParameterSearch
{
    /// <summary>Where the parameter search looks.</summary>
    public enum ParameterSearchRange
    {
        PROJECT_ALL = 0,
        CurrentView = 1,
        SelectedItem = 2,
        All = PROJECT_ALL,
    }

    public interface IParameterSearchOptions
    {
        int SearchOptions { get; set; }
        string SearchStringsXMLSerialized { get; set; }
        ParameterSearchRange SearchRange { get; set; }
        bool ParameterNameSearchFieldActive { get; set; }
        bool IDTextSearchFieldActive { get; set; }
        bool AddressSearchFieldActive { get; set; }
    }
}
