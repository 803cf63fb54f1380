// Written for this build: the factory of the memory view (not shipped with the part), found by the host by its type guid.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.MemoryView
{
    [TypeGuid("{3B7E5C20-8F41-4D6A-9E25-C61A0D4B7F93}")]
    public class MemoryViewFactory : IViewFactory
    {
        public static readonly Guid TypeGuid = new Guid("{3B7E5C20-8F41-4D6A-9E25-C61A0D4B7F93}");

        public string Name
        {
            get { return Strings.MemoryViewCaption; }
        }

        public string Description
        {
            get { return Strings.MemoryViewDescription; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public IView Create()
        {
            return new MemoryView();
        }
    }
}
