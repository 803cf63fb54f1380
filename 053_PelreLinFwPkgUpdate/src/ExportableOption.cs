/*
 * Registers the user-level option subtree for export. Its single path segment is the same sub-key
 * string that OptionsHelper opens under the user root.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FwPkg.Update
{
	[TypeGuid("{090D8AC2-0BF4-4735-8F91-9D9F123EF6CB}")]
	public class ExportableOption : IExportableOption
	{
		static readonly string[] PATH = new string[] { "{62C2B379-E929-4996-9C4B-7D101CEAD32B}" };
		public ExportableOption() { }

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
			get { return OptionRoot.User; }
		}
	}
}
