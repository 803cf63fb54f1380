using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using ALDARIO.Combivis.Base.DeviceEditor;
using ALDARIO.Search.Interfaces;
using ALDARIO.Search.Tree;

namespace ALDARIO.Combivis.Base.ParameterSearch.Views
{
  /// <summary>
  /// helper class with static methods.
  /// </summary>
  public static class ParameterSearchViewHelper
  {
    #region Public methods

    /// <summary>
    /// retrieves an IEditor as ALDARIODeviceEditor.
    /// </summary>
    /// <param name="editor">IEditor instance.</param>
    /// <param name="aldarioDeviceEditor">Out param - ALDARIODeviceEditor instance.</param>
    /// <returns>T/F - Retrieved /Not retrieved.</returns>
    public static bool TryGetIEditorAsAldarioDeviceEditor(IEditor editor, out ALDARIODeviceEditor aldarioDeviceEditor)
    {
      // Cleared first so every false return leaves the out parameter null.
      aldarioDeviceEditor = null;

      if (editor is IEditorFrameBase)
      {
        IEditorPage editorPage = ((IEditorFrameBase)editor).GetActiveEditorPage();

        try
        {
          // Walks up two parent levels to a tab control and takes the first control of its first
          // tab. Any missing link or wrong type throws and is caught below as a false result.
          var control = (((System.Windows.Forms.Control)editorPage).Parent.Parent as System.Windows.Forms.TabControl).TabPages[0].Controls[0];

          if (control is ALDARIODeviceEditorPage)
          {
            ALDARIODeviceEditor aldarioDevice = ((ALDARIODeviceEditorPage)control).ALDARIODeviceEditor;

            if (aldarioDevice != null)
            {
              aldarioDeviceEditor = aldarioDevice;
              return true;
            }
          }
        }
        catch (System.Exception)
        {
          return false;
        }
      }
      return false;
    }

    /// <summary>
    /// format tree node path in short format (with spaces) or long format (with " - ").
    /// </summary>
    /// <param name="node">start node.</param>
    /// <param name="useLongFormat"><c>True</c>: long format, <c>false</c>: use short format.</param>
    /// <returns>formatted node path</returns>
    public static string FormatTreeNodeAsPath(ITreeNode node, bool useLongFormat)
    {
      string formattedSearchResult = string.Empty;

      if (node != null)
      {
        List<string> resultItems = new List<string>();

        // Parents come nearest first, so each caption is inserted at index 0 to read from root
        // down to the node.
        foreach (ITreeNode itreeNode in TreeHelper.GetAllParents(node, true))
        {
          if (itreeNode.IsCaptionVisible)
          {
            if (useLongFormat)
            {
              // insert at first position
              resultItems.Insert(0, itreeNode.Caption);
            }
            else
            {
              // insert at first position
              if (itreeNode.Equals(node))
              {
                resultItems.Insert(0, itreeNode.Caption);
              }
              else
              {
                // In the short format every visible ancestor becomes four spaces, so a node three
                // visible levels deep is indented by eight spaces before its caption.
                resultItems.Insert(0, "    ");
              }
            }
          }
        }

        // Hidden-caption nodes add nothing in either format, so they neither indent nor appear in
        // the path.
        if (useLongFormat)
        {
          // wanted format: ParamListEditor - Operator parameter - 00.2 Security parameter - Time-out function
          formattedSearchResult = string.Join(" - ", resultItems);
        }
        else
        {
          // short format: indented by spaces
          formattedSearchResult = string.Join("", resultItems);
        }
      }

      // A null node yields an empty string, never null.
      return formattedSearchResult;
    }

    #endregion // Public methods
  }
}
