/*
 * Static helpers that connect script-engine objects with the Subversion integration. They resolve
 * SVN object ids from script objects, projects and deleted-object wrappers, and rebuild script
 * objects from ids. They also turn script-supplied revision values, such as slices, pairs, single
 * numbers and dates, into revision ranges. Each service property reads
 * APEnvironment.SvnIntegrationOrNull again on every access. Only the reporter and the lazy
 * revision constants are kept once created. Collections handed back to scripts are Python tuples
 * built by the script engine.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
  internal static class Common
  {
    #region Constants

    internal const string IGNORE_ON_COMMIT = "ignore-on-commit";

    /// <summary>
    /// UrlIsDataFileUrl compares this with the last URL segment using ordinal, case-sensitive
    /// Equals.
    /// </summary>
    internal const string DATAFILENAME = "svnobj";

    #endregion

    #region Konstantenfelder

    /// <summary>
    /// Lazy defers the CommonServices lookup until the first Value read instead of type
    /// initialization. ToSvnRevision uses this one for -1, and TryParseSlice uses it for an open
    /// slice end.
    /// </summary>
    internal static readonly Lazy<ISvnRevision> S_HEAD_REVISION = new Lazy<ISvnRevision>(
      () => CommonServices.CreateRevision(SvnRevisionType.Head));

    internal static readonly Lazy<ISvnRevision> S_BASE_REVISION = new Lazy<ISvnRevision>(
      () => CommonServices.CreateRevision(SvnRevisionType.Base));

    internal static readonly Lazy<ISvnRevision> S_WORKING_REVISION = new Lazy<ISvnRevision>(
      () => CommonServices.CreateRevision(SvnRevisionType.Working));

    /// <summary>
    /// Default start of a slice with no start value.
    /// </summary>
    internal static readonly Lazy<ISvnRevision> S_ZERO_REVISION = new Lazy<ISvnRevision>(
      () => CommonServices.CreateRevision(0L));

    #endregion

    #region Felder

    /// <summary>
    /// Bericht-Objekt.
    /// </summary>
    private static ISvnReporter _reporter;

    #endregion

    #region Eigenschaften

    /// <summary>
    /// Bericht-Objekt.
    /// </summary>
    internal static ISvnReporter Reporter
    {
      get
      {
        // The reporter is created on first access and the same instance is reused afterwards.
        if (_reporter == null)
        {
          _reporter =
            APEnvironment.SvnIntegrationOrNull.UIServices.CreateSvnMessageViewReporter(Resources.ScriptSvnOperation);
        }
        return _reporter;
      }
    }

    internal static ISvnStatusCache StatusCache
    {
      get { return APEnvironment.SvnIntegrationOrNull.StatusCache; }
    }

    internal static ISvnProjectServices17 ProjectServices
    {
      // A direct cast, so a ProjectServices implementation lacking ISvnProjectServices17 throws
      // InvalidCastException here.
      get { return (ISvnProjectServices17)APEnvironment.SvnIntegrationOrNull.ProjectServices; }
    }

    internal static ISvnCommonServices CommonServices
    {
      get { return APEnvironment.SvnIntegrationOrNull.CommonServices; }
    }

    internal static ISvnRemoteServices RemoteServices
    {
      get { return APEnvironment.SvnIntegrationOrNull.RemoteServices; }
    }

    #endregion

    #region Methoden

    /// <summary>
    /// Liefert den Knoten für ein skript-Objekt.
    /// </summary>
    /// <param name="obj">Skript-Objekt.</param>
    /// <returns>Knoten.</returns>
    internal static IPSNode GetNode(IScriptObject obj)
    {
      // The project structure is looked up by the object's handle, then the node by the object's
      // guid.
      return APEnvironment.ObjectMgr.GetProjectStructure(obj.handle)
        .FindNode(obj.guid, true);
    }

    internal static Guid GuidForType(Type type)
    {
      return TypeGuidAttribute.FromType(type).Guid;
    }

    internal static ISvnRevision ConvertRevision(DateTime revision)
    {
      return CommonServices.CreateRevision(revision);
    }

    internal static ISvnRevision ConvertRevision(long revision)
    {
      return CommonServices.CreateRevision(revision);
    }

    /// <summary>
    /// Unlike S_HEAD_REVISION, each get creates a new revision object.
    /// </summary>
    internal static ISvnRevision HeadRevision { get { return CommonServices.CreateRevision(SvnRevisionType.Head); } }
    internal static ISvnRevision NoneRevision { get { return CommonServices.CreateRevision(SvnRevisionType.None); } }

    internal static ISvnObjectId GetObjectId(object candidate)
    {
      if (candidate == null)
      {
        throw new ArgumentNullException("candidate");
      }

      // For script objects, extensions are scanned in order. The first one that is an
      // SvnScriptObjectExtender whose svn is an ObjectInVersionedProject, or is itself an
      // ObjectInVersionedProject, supplies the id.
      IExtendedObject<IScriptObject> obj = candidate as IExtendedObject<IScriptObject>;
      if (obj != null)
      {
        foreach (object ext in obj.Extensions)
        {
          SvnScriptObjectExtender extender = ext as SvnScriptObjectExtender;
          if (extender != null)
          {
            ObjectInVersionedProject o = extender.svn as ObjectInVersionedProject;
            if (o != null)
            {
              return o.ObjectId;
            }
          }

          ObjectInVersionedProject vo = ext as ObjectInVersionedProject;
          if (vo != null)
          {
            return vo.ObjectId;
          }
        }
      }
      else
      {
        var scriptProject = candidate as IExtendedObject<ScriptEngine.BasicFunctionality.IScriptProject>;
        if (scriptProject != null)
        {
          // A project maps to an id for its handle with an empty guid, the same shape
          // CreateAllObjectIds uses as its root.
          return APEnvironment.SvnIntegrationOrNull.CommonServices.CreateObjectId(scriptProject.BaseObject.handle, Guid.Empty);
        }

        var deletedObject = candidate as IExtendedObject<IDeletedScriptObject>;
        if (deletedObject != null)
        {
          DeletedScriptObject o = deletedObject.BaseObject as DeletedScriptObject;
          if (o != null)
          {
            DeletedVersionedObject deletedVersionedObject = o.svn as DeletedVersionedObject;
            if (deletedVersionedObject != null)
            {
              return deletedVersionedObject.ObjectId;
            }
          }
        }
      }
      // Reached for unsupported types and for script or deleted objects without matching SVN data.
      throw new ArgumentException(candidate.ToString());
    }

    internal static ICollection<ISvnObjectId> GetObjectIds(IEnumerable<object> objects)
    {
      // ToList forces evaluation, so one unresolvable element throws ArgumentException and no
      // partial list is returned.
      return objects.Select(GetObjectId).ToList();
    }

    internal static bool IsEmpty<T>(IEnumerable<T> objects)
    {
      // Only the first element is requested, so lazy or unbounded sequences are not walked; the
      // enumerator is disposed.
      using (IEnumerator<T> enumerator = objects.GetEnumerator())
      {
        return !enumerator.MoveNext();
      }
    }

    internal static IEnumerable<ISvnObjectId> CreateAllObjectIds(IScriptProject scriptProject)
    {
      int h = scriptProject.handle;
      ISvnObjectId id = CommonServices.CreateObjectId(h, new Guid());

      // Status is queried from the project root id with infinite depth. Each status entry
      // contributes its object id.
      IList<ISvnStatusInfo> status = ProjectServices.GetStatus(id, true, SvnDepth.Infinity, false, (IEnumerable<string>)null, (ISvnReporter)null);
      // The list is already fetched, but the ids are projected lazily, each time the result is
      // enumerated.
      IEnumerable<ISvnObjectId> savedObjects = status.Select(s => s.ObjectInfo.ObjectId);
      return savedObjects;
    }

    internal static object CreateObject(ISvnObjectId id, IScriptProject project)
    {
      var objectInfo = APEnvironment.SvnIntegrationOrNull.CommonServices.GetObjectInfo(id);
      var node = objectInfo.Node;
      // Deleted nodes cannot be created as live script objects, so they are wrapped in
      // DeletedScriptObject and its extender is returned.
      if (node is ISvnDeletedPSNode)
      {
        IDeletedScriptObject o = new DeletedScriptObject((ISvnDeletedPSNode)node, project);
        return ((IBaseObject<IDeletedScriptObject>)o).Extender;
      }

      return APEnvironment.ScriptDriverProjects.CreateScriptObject(project.Extender, node.ObjectGuid);
    }

    internal static IList<object> CreateObjects(IEnumerable<ISvnObjectId> ids)
    {
      if (ids == null)
      {
        // Null input shares the cached empty tuple.
        return S_EMPTY;
      }

      ScriptEngine.BasicFunctionality.IScriptProject project = null;
      IList<object> result;
      if (ids is ICollection<ISvnObjectId>)
      {
        // A known count allows presizing the list. An empty non-collection sequence instead yields
        // a new empty tuple.
        int count = (ids as ICollection<ISvnObjectId>).Count;
        if (count == 0)
        {
          return S_EMPTY;
        }
        result = new List<object>(count);
      }
      else
      {
        result = new List<object>();
      }
      foreach (ISvnObjectId id in ids)
      {
        // The project is resolved from the first id only, and every later id is built against that
        // same project.
        if (project == null)
        {
          ISvnObjectInfo objectInfo = APEnvironment.SvnIntegrationOrNull.CommonServices.GetObjectInfo(id);
          project = APEnvironment.ScriptDriverProjects.CreateScriptProject(objectInfo.ProjectHandle).BaseObject;
        }
        result.Add(CreateObject(id, project));
      }
      return APEnvironment.ScriptEngine.CreatePythonTuple(result);
    }

    internal static object CreateObject(ISvnObjectId id)
    {
      // Unlike CreateObjects, the project is resolved anew for each call.
      var objectInfo = APEnvironment.SvnIntegrationOrNull.CommonServices.GetObjectInfo(id);
      var project = APEnvironment.ScriptDriverProjects.CreateScriptProject(objectInfo.ProjectHandle).BaseObject;
      return CreateObject(id, project);
    }

    internal static IEnumerable<ISvnRevisionRange> ParseRevisionRanges(IEnumerable sequence)
    {
      // Lazily evaluated; elements that parse to null are dropped without error.
      foreach (object revisions in sequence)
      {
        ISvnRevisionRange revisionRange = ParseRevisionRange(revisions);
        if (revisionRange != null)
        {
          yield return revisionRange;
        }
      }
    }

    internal static ISvnRevisionRange ParseRevisionRange(object revisions)
    {
      if (revisions == null)
      {
        return null;
      }
      ISvnRevisionRange revisionRange;
      // Order matters: slice first, then a two-element sequence, then a single value. For example
      // [5, 10] gives 5..10, 7 gives 7..7 and -1 gives HEAD..HEAD.
      if (TryParseSlice(revisions, out revisionRange))
      {
        return revisionRange;
      }

      // Strings are excluded because a string enumerates as chars; it goes to ToSvnRevision
      // instead.
      if (revisions is IEnumerable && !(revisions is string))
      {
        try
        {
          IEnumerator enumerator = (revisions as IEnumerable).GetEnumerator();
          if (enumerator.MoveNext())
          {
            ISvnRevision firstRevision = ToSvnRevision(enumerator.Current);
            if (firstRevision != null && enumerator.MoveNext())
            {
              ISvnRevision secondRevision = ToSvnRevision(enumerator.Current);
              // Exactly two non-null revisions are required. Sequences of other lengths fall
              // through to the single-value conversion below.
              if (secondRevision != null && !enumerator.MoveNext())
              {
                return CommonServices.CreateRevisionRange(firstRevision, secondRevision);
              }
            }
          }
        }
        catch {}
      }

      // This path is outside the try, so a value Convert.ToInt64 cannot convert throws to the
      // caller.
      ISvnRevision revision = ToSvnRevision(revisions);
      if (revision == null)
      {
        return null;
      }
      return CommonServices.CreateRevisionRange(revision, revision);
    }

    internal static bool TryParseSlice(object revisions, out ISvnRevisionRange revisionRange)
    {
      object start, end, step;
      // Missing bounds default to revision 0 and HEAD; the step value is not used. For example, a
      // slice with only end 20 gives 0..20.
      if (APEnvironment.ScriptEngine.ParseSlice(revisions, out start, out end, out step))
      {
        ISvnRevision firstRevision = ToSvnRevision(start, S_ZERO_REVISION.Value);
        ISvnRevision secondRevision = ToSvnRevision(end, S_HEAD_REVISION.Value);
        revisionRange = CommonServices.CreateRevisionRange(firstRevision, secondRevision);
        return true;
      }
      revisionRange = null;
      return false;
    }

    internal static ISvnRevision ToSvnRevision(object revision, ISvnRevision defaultValue = null)
    {
      if (revision == null)
      {
        return defaultValue;
      }
      if (revision is DateTime)
      {
        return CommonServices.CreateRevision((DateTime)revision);
      }
      // Convert.ToInt64 accepts numeric types and numeric strings such as "42".
      long revNumber = Convert.ToInt64(revision);
      // -1 is the script-side way of asking for HEAD.
      if (revNumber == -1)
      {
        return S_HEAD_REVISION.Value;
      }
      return CommonServices.CreateRevision(revNumber);
    }

    internal static bool UrlIsDataFileUrl(Uri url)
    {
      // URLs carrying a query or fragment never count as data-file URLs.
      if (url == null || !string.IsNullOrEmpty(url.Query) || !string.IsNullOrEmpty(url.Fragment))
      {
        return false;
      }

      string[] segments = url.Segments;
      if (segments.Length == 0)
      {
        return false;
      }

      // Uri.Segments keeps trailing slashes, so ".../repo/svnobj" matches but ".../svnobj/" does
      // not.
      return DATAFILENAME.Equals(segments[segments.Length - 1]);
    }

    #endregion

    #region Felder
    /// <summary>
    /// Static fields initialize in textual order, so this tuple is built during type initialization
    /// after the lazy fields. That requires APEnvironment.ScriptEngine to be available then.
    /// </summary>
    private static IList<object> S_EMPTY = (IList<object>)APEnvironment.ScriptEngine.CreatePythonTuple(new object[0]);
    #endregion
  }
}
