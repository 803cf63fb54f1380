/*
 * Pairs a project handle with an object GUID as a value-style identifier. Equals requires both
 * parts to match, and GetHashCode XORs their hashes, so equal ids hash alike and can serve as
 * keys. ToString asks the object manager for the object's full name.
 */
using System;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
  /// <summary>
  /// This class helps to identify objects.
  /// </summary>
  internal class ObjectId
  {
    private int _nProjectHandle;
    private Guid _objectGuid;

    public ObjectId(int nProjectHandle, Guid objectGuid)
    {
      _nProjectHandle = nProjectHandle;
      _objectGuid = objectGuid;
    }

    public int ProjectHandle
    {
      get
      {
        return _nProjectHandle;
      }
    }

    public Guid ObjectGuid
    {
      get
      {
        return _objectGuid;
      }
    }

    public override bool Equals(object obj)
    {
      // Two separate instances built from the same handle and GUID compare equal and give the same
      // hash.
      return obj != null &&
        obj is ObjectId &&
        ((ObjectId)obj).ProjectHandle == _nProjectHandle &&
        ((ObjectId)obj).ObjectGuid == _objectGuid;
    }

    public override int GetHashCode()
    {
      return _objectGuid.GetHashCode() ^ _nProjectHandle.GetHashCode();
    }

    public override string ToString()
    {
      return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
    }
  }
}
