/*
 * Wraps common operations on the module structured view of the primary project. It finds nodes by
 * Guid, child index or name path, removes nodes, and copies nodes to a stream and pastes them
 * back. GetPathFromNode lists names from the root down, which is the order GetNodeFromPath reads
 * them in.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
  public static class MSESVH
  {

    /// <summary>
    /// Depth-first search. The break ends only the current level, so outer levels keep scanning
    /// their siblings, and a later match can replace ret if a Guid occurs more than once.
    /// </summary>
    private static void GetNodeFromGuidRecursive(Guid gdCmp, ISVNode[] isv, ref ISVNode ret)
    {
      foreach (ISVNode i in isv)
      {
        if (gdCmp == i.ObjectGuid)
        {
          ret = i;
          break;
        }
        else
          GetNodeFromGuidRecursive(gdCmp, i.Children, ref ret);
      }
      return;
    }

    public static ISVNode GetNodeFromGuid(Guid gdCmp, ISVNode[] isv)
    {
      // Stays null when no node matches.
      ISVNode ret = null;
      GetNodeFromGuidRecursive(gdCmp, isv, ref ret);
      return ret;
    }

    public static ISVNode GetChildByIndex(ISVNode nd, int idx)
    {
        // Compares each child's Index property, not its position in the Children array, and gives
        // null when none matches.
        return Fun.Find(ndChild => ndChild.Index == idx, nd.Children);
    }
    public static IStructuredView GetStructuredView()
    {
      return APEnvironment.ObjectMgr.GetStructuredView(Common.PrimaryProject().Handle, MSEH.GUID_MODULE_STRUCTURED_VIEW);
    }
    public static void RemoveNode(ISVNode nd, IStructuredView sv)
    {
      ISVNode[] isvn2 = new[] { nd };
      sv.Remove(isvn2);
    }
    public static Stream GetStreamForNode(ISVNode nd, IStructuredView sv)
    {
      return GetStreamForNodes(new [] { nd }, sv);
    }
    public static Stream GetStreamForNodes(ISVNode[] nodes, IStructuredView sv)
    {
      Stream strm = new MemoryStream();
      sv.CopyToStream(nodes, strm, true);
      // Rewound so the caller reads the copied data from the start; the caller owns the returned
      // stream.
      strm.Seek(0L, SeekOrigin.Begin);
      return strm;
    }
    public static void PasteFromStream(ISVNode ndTarget, Stream memStream, IStructuredView sv)
    {
      sv.PasteFromStream(ndTarget, memStream, null, null);
    }


    public static Utilities.DPath GetPathFromNode(ISVNode nd)
    {
      Utilities.DPath ret = new Utilities.DPath();
      while (nd != null)
      {
        ret += nd.Name;
        nd = nd.Parent;
      }
      // Names are collected from the node up to the root and then reversed: node C under B under A
      // gives A, B, C.
      return new Utilities.DPath(Fun.Reversed(ret.Components));
    }

    /// <summary>
    /// Matches names case-insensitively level by level. If a component is not found, the search
    /// stops and the result is null.
    /// </summary>
    public static ISVNode GetNodeFromPath(Utilities.DPath path, IStructuredView sv)
    {                
      ISVNode[] nodes = sv.Children;
      
      ISVNode node = null; 
      // An empty path never enters the loop, so the result is null.
      for (int i = 0; i < path.NumComponents;i++)
      {
        node = Fun.Find(tnd => MSEH.StrCmpIC(tnd.Name, path.Components[i]), nodes);
          if (node == null)
              break;
          nodes = node.Children;
      }
      return node;
    }


  } // MSESVH
} // PELTELOR.ElreVia.ComposerSequenceEditor
