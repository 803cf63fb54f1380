// Written for this build: part of 089's own code that was not shipped (the factory of the standard metrics view).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    /// <summary>Creates the standard metrics view; the frame opens it by this type guid.</summary>
    [TypeGuid("{6B0D93E2-41C7-4F58-A2E6-9C3B7D15F804}")]
    public class StandardMetricsViewFactory : IViewFactory
    {
        public static Guid TypeGuid
        {
            get { return ((TypeGuidAttribute)typeof(StandardMetricsViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        public IView Create()
        {
            return new StandardMetricsView();
        }
    }
}
