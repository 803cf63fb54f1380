/*
 * Supplies the caption, description and icons that describe a diff view, and builds a new DiffView
 * on each Create call. The large icon reuses the small icon resource, so both sizes show the same
 * image.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Views;
using System.Drawing;
using PELTELOR.ElreVia.Core.Messaging;
using PELTELOR.ElreVia.ProjectCompare.Properties;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}")]
	public class DiffViewFactory : IViewFactory
	{
		#region IViewFactory Members

		public string Name
		{
			get { return Resources.DiffViewCaption; }
		}

		public string Description
		{
			get { return Resources.DiffViewDescription; }
		}

		public Icon SmallIcon
		{
			get
			{
				return Resources.DiffViewSmallIcon;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public IView Create()
		{
			return new DiffView();
		}

		#endregion
	}
}
