namespace ALDARIO.Combivis.Base.ParameterSearch.Views
{
  /// <summary>
  /// Pairs an arbitrary value with the text a list control shows for it; the value may be null for
  /// marker entries.
  /// </summary>
  public class ListItem
  {
    #region Private attributes

    private object _value;

    private string _caption = string.Empty;

    #endregion // Private attributes

    #region Constructors

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="value">Actual item value.</param>
    /// <param name="caption">Item caption.</param>
    public ListItem(object value, string caption)
    {
      _value = value;
      _caption = caption;
    }

    #endregion // Constructors

    #region Public properties

    /// <summary>
    /// Actual item value.
    /// </summary>
    public object Value
    {
      get
      {
        return _value;
      }
    }

    /// <summary>
    /// Item caption.
    /// </summary>
    public string Caption
    {
      get
      {
        return _caption;
      }

      set
      {
        _caption = value;
      }
    }

    #endregion // Public properties

    #region Overriden methods
    /// <summary>
    /// get the string representation.
    /// </summary>
    public override string ToString()
    {
      // List controls use ToString for display, so the caption is what the user sees.
      return _caption;
    }
    #endregion // Overriden methods
  }
}
