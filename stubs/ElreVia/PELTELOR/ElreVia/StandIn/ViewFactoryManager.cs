// Stand-in of the host (IDE core) type ViewFactoryManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The frame's view factories: the loaded editor view factories, asked in turn whether they accept an object type.</summary>
    internal class ViewFactoryManager : IViewFactoryManager
    {
        /// <summary>The view factory of that type guid, made by the component model; null when there is none.</summary>
        public IViewFactory GetViewFactory(Guid factoryGuid)
        {
            try
            {
                return ComponentManager.Singleton.CreateInstance(factoryGuid) as IViewFactory;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Guid[] GetEditorViewFactories(Type objectType, Type[] embeddedObjectTypes)
        {
            ComponentManager.Singleton.EnsurePlugInCache();
            var factories = new System.Collections.Generic.List<Guid>();
            foreach (Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IEditorViewFactory).FullName))
            {
                var factory = ComponentManager.Singleton.CreateInstance(typeGuid) as IEditorViewFactory;
                if (factory != null && factory.AcceptsObjectType(objectType, embeddedObjectTypes ?? new Type[0]))
                    factories.Add(typeGuid);
            }
            return factories.ToArray();
        }

        public IEditorViewFactory GetEditorViewFactory(Guid factoryGuid)
        {
            try
            {
                return ComponentManager.Singleton.CreateInstance(factoryGuid) as IEditorViewFactory;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Guid GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes)
        {
            ComponentManager.Singleton.EnsurePlugInCache();
            foreach (Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IEditorViewFactory).FullName))
            {
                var factory = ComponentManager.Singleton.CreateInstance(typeGuid) as IEditorViewFactory;
                if (factory != null && factory.AcceptsObjectType(objectType, embeddedObjectTypes ?? new Type[0]))
                    return typeGuid;
            }
            return Guid.Empty;
        }
    }
}
