/*
 * List entry holding a null value, captioned from the localized resources at construction, so
 * ToString shows that resource text.
 */
using ALDARIO.Combivis.Base.Properties;

namespace ALDARIO.Combivis.Base.ParameterSearch.Views
{
  public class ListItemCurrentPage : ListItem
  {
    #region Constructors

    /// <summary>
    /// The constructor.
    /// </summary>
    public ListItemCurrentPage()
      : base(null, Resources.rsAngleBracketsCurrentView)
    {
    }

    #endregion // Constructors
  }
}
