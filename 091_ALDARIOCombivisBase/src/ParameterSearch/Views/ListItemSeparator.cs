/*
 * List entry holding a null value; its caption, and so its ToString text, is the fixed dash string
 * below, set once at construction.
 */
namespace ALDARIO.Combivis.Base.ParameterSearch.Views
{
  public class ListItemSeparator : ListItem
  {
    #region Constants

    private const string SEPARATOR_STRING = "----------";

    #endregion // Constants

    #region Constructors

    /// <summary>
    /// The constructor.
    /// </summary>
    public ListItemSeparator()
      : base(null, SEPARATOR_STRING)
    {
    }

    #endregion // Constructors
  }
}
