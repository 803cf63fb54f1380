/*
 * Creates object filters and relationships. The shared default filter is built once, through the
 * factory registered in AP, from a null exclude list, so it excludes no object type.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace DeviceService
{
    [TypeGuid("{184922c2-0520-4caa-a2ab-dbc4031b23ea}")]
    internal class ObjectConstraintsFactory : IObjectConstraintsFactory
    {
        public IObjectFilter DefaultFilterAnyObject { get { return LazyDefaultFilterAnyObject.Value; } }

        public IObjectFilter CreateFilter(IEnumerable<IObjectFactory> excludes)
        {
            return new ObjectFilter(excludes);
        }

        public IObjectRelationship CreateRelationship(IObjectFilter filter)
        {
            return new ObjectRelationship(filter);
        }

        private static readonly Lazy<IObjectFilter> LazyDefaultFilterAnyObject = new Lazy<IObjectFilter>(
            () => AP.ObjectConstraintsFactory.CreateFilter(null));
    }
}
