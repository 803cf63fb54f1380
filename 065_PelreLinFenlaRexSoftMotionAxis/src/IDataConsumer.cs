/*
 * Declares a consumer that is initialized with editor pages, and a provider that checks ids and
 * returns values by id.
 */
using PELTELOR.ElreVia.DeviceEditor;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    interface IDataConsumer
    {
        void Init(IList<IEditorPage> pages);
    }

    interface IDataProvider
    {
        int IsSupported(string id);
        object GetValue(string id, object[] parameters);
    }
}
