/*
 * Extends the visual element creator contract with a Create overload that also takes an
 * available-hotkeys provider and a hotkeys configuration.
 */
#region using String
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
#endregion
namespace PELTELOR.ElreVia.VisualEditor
{
    public interface IVisualElementCreator2 : IVisualElementCreator
    {
        IVisualElem Create(String stElemIdentifer, Int32 nId, Int32 iProjectHandle, Guid gdOwningObject, Boolean bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig);
    }
}
