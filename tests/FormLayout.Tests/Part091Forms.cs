using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>091's parameter search view, made by its view factory as the frame opens it (the view listens to the
        /// frame's views, so the stand-in frame stands while it is made).</summary>
        static IEnumerable<Func<Control>> Forms091()
        {
            yield return () =>
            {
                IFrame frame = SystemInstances.Engine.Frame;
                SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
                try
                {
                    return ComponentManager.Singleton.CreateInstance<IViewFactory>(new Guid("{36A7EF2B-D534-43AC-8163-8D59FE51273F}")).Create().Control;
                }
                finally
                {
                    SystemInstances.Engine.Frame = frame;
                }
            };
        }
    }
}
