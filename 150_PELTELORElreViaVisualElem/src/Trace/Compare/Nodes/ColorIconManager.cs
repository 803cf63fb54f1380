/*
 * Creates square icons filled with one colour and outlined in black, and caches them by colour and
 * size. A Windows Forms timer started in the constructor clears the static cache every 5000 ms,
 * after which icons are rebuilt on the next request. Callers reach the instance through Singleton,
 * which creates it on first use.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
	public class ColorIconManager
	{
		private static ColorIconManager s_singleton;

		internal ColorIconManager()
		{
			if (null != s_singleton)
				throw new InvalidOperationException("This constructor is for internal use only. Please use the ColorIconManager.Singleton property instead.");

			_tmClearCache = new Timer();
			_tmClearCache.Interval = 5000;
			_tmClearCache.Tick += new EventHandler(OnClearIconCache);
			_tmClearCache.Start();
		}

		private void OnClearIconCache(object sender,EventArgs e)
		{
			// Entries are removed but the icons are not disposed here.
			_htIconCache.Clear();
		}

		public static ColorIconManager Singleton
		{
			get
			{
				if (null == s_singleton)
				{
					s_singleton = new ColorIconManager();
				}
				return s_singleton;
			}
		}

		static Icon MakeCompletelyFilledIcon(Color color,int iSize)
		{
			Icon ret=null;
			using (Bitmap bm = new Bitmap(iSize, iSize))
			{
				using(System.Drawing.Graphics gfx = Graphics.FromImage(bm))
				{
					gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					using (Brush b = new SolidBrush(color))
					{
						gfx.FillRectangle(b, 0, 0, iSize, iSize);
					}
					using (Pen p = new Pen(Color.Black))
					{
						// Subtracting one keeps the right and bottom outline edges inside the
						// bitmap; for size 16 the rectangle spans pixels 0 through 15.
						gfx.DrawRectangle(p, 0, 0, iSize - 1, iSize - 1);
					}
					gfx.Flush();
				}
				// GetHicon creates an unmanaged icon handle; the clone below no longer depends on
				// it, so the handle can be destroyed and the temporary icon disposed.
				System.IntPtr hIcon = bm.GetHicon();
				if (System.IntPtr.Zero != hIcon)
				{
					Icon tmpIcon = Icon.FromHandle(hIcon);
					ret=(Icon)tmpIcon.Clone();
					User32.DestroyIcon(hIcon);
					tmpIcon.Dispose();
				}
			}
			// Null when no icon handle could be obtained.
			return ret;
		}

		public Icon GetIconFromColor(Color color,int iSize)
		{
			// The key joins the colour's string form with the size, so the same colour at sizes 16
			// and 32 gets two separate entries.
			string sKey = color + "_" + iSize;
			if (!_htIconCache.ContainsKey(sKey))
			{
				Icon newIcon = MakeCompletelyFilledIcon(color, iSize);
				_htIconCache.Add(sKey, newIcon);
			}
			return _htIconCache[sKey] as Icon;
		}

		private static Hashtable _htIconCache = new Hashtable();
		private static Timer _tmClearCache;
	}
}
