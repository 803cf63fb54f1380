using System;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.ScriptEngineStub.Tests
{
    /// <summary>
    /// Stands in for the host's script command (loaded as a plug-in when the launcher starts from
    /// the test bin/ folder). Its "script" file holds "&lt;cmd_id&gt; &lt;result&gt;"; running it
    /// hands the result back through the automation proxy, as a script does.
    /// </summary>
    [TypeGuid("{974E36D0-D2ED-4dcc-9505-2E4F2FB9C70D}")]
    public class TestScriptCommand : ICommand
    {
        public Guid Category => Guid.Empty;
        public string Name => "Script";
        public string Description => Name;
        public string ToolTipText => Name;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "test", "script" };
        public string[] CreateBatchArguments() => new string[0];
        public void AddedToUI() { }
        public void RemovedFromUI() { }

        public void ExecuteBatch(string[] arguments)
        {
            string[] script = File.ReadAllText(arguments[0]).Split(new[] { ' ' }, 2);
            var proxy = ComponentManager.Singleton.CreateInstance<IDiaAutomationProxy>(new Guid("{D3C7080E-5BD0-4CA0-B4C9-DCC639AD1171}"));
            proxy.add_result(script[0], script[1]);
        }
    }
}
