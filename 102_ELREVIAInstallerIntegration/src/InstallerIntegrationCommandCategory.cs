/*
 * Command category whose Guid, which the install command reports as its category, is read by
 * reflection from the class's own TypeGuid attribute on every access.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
    [TypeGuid("{AE51151D-D84C-4079-9995-5E22B45DE180}")]
    public class InstallerIntegrationCommandCategory : ICommandCategory
    {
        public static Guid Guid => typeof(InstallerIntegrationCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false).OfType<TypeGuidAttribute>().First().Guid;

        public string Text => Strings.InstallerIntegrationCommandCategory_Text;

        public string Description => Strings.InstallerIntegrationCommandCategory_Description;
    }
}
