// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A test script that can save itself.</summary>
    [ReleasedInterface]
    public interface ITestScript2 : ITestScript
    {
        /// <summary>False for a script read from a repository; a copy to modify comes from GetTestScriptToModify.</summary>
        bool IsModifyable { get; set; }
        System.Xml.XmlDocument Save();
    }
}
