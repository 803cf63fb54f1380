/*
 * Registers the backup-restore settings as an exportable option under the application root. Its
 * path is the single OptionsHelper sub-key and its name is a resource string.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using System.Collections.Generic;

[assembly: TypeDefinition(typeof(PelreLin.FenlaRex.ParamBackupRestore.ExportableOption))]
[assembly: ImplementsInterface(typeof(PelreLin.FenlaRex.ParamBackupRestore.ExportableOption), typeof(IExportableOption))]
namespace PelreLin.FenlaRex.ParamBackupRestore
{
    [TypeGuid("{5EF0FEF7-C77B-4EBA-8972-CAC538BD12C4}")]
    public class ExportableOption : IExportableOption
    {
        private static readonly string[] PATH = new string[] { OptionsHelper.SUB_KEY_IDENTIFIER };

        public ExportableOption()
        {
            // Every construction calls OptionsHelper.CreateDefaultValue before the option is read.
            OptionsHelper.CreateDefaultValue();
        }

        public string Name
        {
            get { return Resources.OPTION_EDITOR_NAME; }
        }

        public IEnumerable<string> Path
        {
            get { return PATH; }
        }

        public OptionRoot Root
        {
            get { return OptionRoot.Application; }
        }
    }
}
