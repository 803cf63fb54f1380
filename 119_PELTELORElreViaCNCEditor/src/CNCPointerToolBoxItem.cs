namespace PELTELOR.ElreVia.CNCEditor
{
	using System;

	using PELTELOR.ElreVia.ToolBox;
	using PELTELOR.ElreVia.CNCFBInstance;

	public sealed class CNCPointerToolBoxItem : IToolBoxItem
	{
		public string Bitmap
		{
			get
			{
				// "fileName:index:hotspotX:hotspotY"
				// file and index must be the SAME string as in ContainerApplication/Serializer/ToolBoxItemIdentifiers.cs
				return "cncAdd.dll:-1:0:0";
			}
		}
		public string Name
		{
			get
			{
				return Strings.PAINT_POINTER;
			}
		}
	}

	public sealed class CNCLineToolBoxItem : IToolBoxItem
	{
		private string m_suffix;

		public CNCLineToolBoxItem(string suffix)
		{
			m_suffix = suffix;
		}
		public string Bitmap
		{
			get
			{
				// "fileName:index:hotspotX:hotspotY"
				// file and index must be the SAME string as in ContainerApplication/Serializer/ToolBoxItemIdentifiers.cs
				return String.Format("cncAdd.dll:-1:{0}:{1}", 0, 10);
			}
		}

		public string Name
		{
			get
			{
				if(m_suffix == "_I")
					return Strings.PAINT_LINERA;
				return Strings.PAINT_LINEA;
			}
		}
	}

	public sealed class CNCCircleCToolBoxItem : IToolBoxItem
	{
		private string m_suffix;

		public CNCCircleCToolBoxItem(string suffix)
		{
			m_suffix = suffix;
		}
		public string Bitmap
		{
			get
			{
				// "fileName:index:hotspotX:hotspotY"
				// file and index must be the SAME string as in ContainerApplication/Serializer/ToolBoxItemIdentifiers.cs
				return String.Format("cncAdd.dll:-1:{0}:{1}", 10, 10);
			}
		}

		public string Name
		{
			get
			{
				if(m_suffix == "_I")
					return Strings.PAINT_CIRCLECRA;
				return Strings.PAINT_CIRCLECA;
			}
		}
	}

	public sealed class CNCCircleCCToolBoxItem : IToolBoxItem
	{
		private string m_suffix;

		public CNCCircleCCToolBoxItem(string suffix)
		{
			m_suffix = suffix;
		}
		public string Bitmap
		{
			get
			{
				// "fileName:index:hotspotX:hotspotY"
				// file and index must be the SAME string as in ContainerApplication/Serializer/ToolBoxItemIdentifiers.cs
				return String.Format("cncAdd.dll:-1:{0}:{1}", 20, 10);
			}
		}

		public string Name
		{
			get
			{
				if(m_suffix == "_I")
					return Strings.PAINT_CIRCLECCRA;
				return Strings.PAINT_CIRCLECCA;
			}
		}
	}

	public sealed class CNCSplineToolBoxItem : IToolBoxItem
	{
		private string m_suffix;

		public CNCSplineToolBoxItem(string suffix)
		{
			m_suffix = suffix;
		}
		public string Bitmap
		{
			get
			{
				// "fileName:index:hotspotX:hotspotY"
				// file and index must be the SAME string as in ContainerApplication/Serializer/ToolBoxItemIdentifiers.cs
				return String.Format("cncAdd.dll:-1:{0}:{1}", 30, 10);
			}
		}

		public string Name
		{
			get
			{
				if(m_suffix == "_I")
					return Strings.PAINT_SPLINERA;
				return Strings.PAINT_SPLINEA;
			}
		}
	}
}
