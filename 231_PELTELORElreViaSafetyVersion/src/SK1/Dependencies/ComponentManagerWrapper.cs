/*
 * Forwards type queries and instance creation to the component manager singleton, behind the
 * IComponentManagerWrapper interface. Each method passes its arguments unchanged to the singleton
 * itself, to its InstanceFactory or to its PlugInCache, and returns the result as is. No state is
 * kept beyond the single manager reference.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyVersion.SK1.Dependencies
{
   /// <summary>
   /// Tags the wrapper with the condition string "AP.Safety". The attribute itself only stores that
   /// string.
   /// </summary>
   [ConditionalActivateMessages("AP.Safety")]
   class ComponentManagerWrapper : IComponentManagerWrapper
   {
      /// <summary>
      /// Captured once when the class is initialised, so every call below goes through this same
      /// reference.
      /// </summary>
      private static readonly ComponentManager s_componentMgr = ComponentManager.Singleton;

      #region IComponentManagerWrapper Members

      public TypeInformation[] GetSystemTypes()
      {
         return s_componentMgr.GetSystemTypes();
      }

      public Type InstanceFactoryGetPlugInType(Guid typeGuid, VersionConstraint versionConstraint, bool bExecutable)
      {
         return s_componentMgr.InstanceFactory.GetPlugInType(typeGuid, versionConstraint, bExecutable);
      }

      public T InstanceFactoryCreateInstance<T>(Guid typeGuid, VersionConstraint versionConstraint)
      {
         return s_componentMgr.InstanceFactory.CreateInstance<T>(typeGuid, versionConstraint);
      }

      public T InstanceFactoryTryCreateInstance<T>(Guid typeGuid, VersionConstraint versionConstraint) where T : class
      {
         return s_componentMgr.InstanceFactory.TryCreateInstance<T>(typeGuid, versionConstraint);
      }

      public TypeInformation PlugInCacheGetTypeInformation(Guid typeGuid, VersionConstraint versionConstraint)
      {
         return s_componentMgr.PlugInCache.GetTypeInformation(typeGuid, versionConstraint);
      }

      /// <summary>
      /// Passes the interface type as a string rather than a GUID, together with the version
      /// constraint.
      /// </summary>
      public System.Collections.Generic.IEnumerable<Guid> PlugInCacheGetTypesFast(string stItfType, VersionConstraint versionConstraint)
      {
         return s_componentMgr.PlugInCache.GetTypesFast(stItfType, versionConstraint);
      }

      #endregion
   }
}
