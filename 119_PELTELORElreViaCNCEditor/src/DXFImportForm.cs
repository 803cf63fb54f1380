/*
 * A dialog that lets the user choose which layers of a set of imported GElements to keep, set a
 * tolerance, and pick the plane shown in the preview panel. The constructor groups the elements
 * into layers by name, ignoring case, and lists each layer as a checked item. SelectedElems
 * rebuilds its result from the current check marks each time it is read. The radio buttons send
 * pairs of axis vectors to the preview panel. The tolerance is set through the up-down box, which
 * the designer caps at 1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.CNCEditor.dxf;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	public partial class DXFImportForm : Form
	{
		/// <summary>
		/// This sequence is enumerated again by GetLayerInfo and by every read of SelectedElems, so
		/// it must support repeated enumeration.
		/// </summary>
		private IEnumerable<GElement> m_elems;

		public DXFImportForm(IEnumerable<GElement> elems)
		{
			m_elems = elems;

			InitializeComponent();
			// Has to come after InitializeComponent, which creates m_paintPanel.
			m_paintPanel.Init(this);
			
			// This decimal constructor takes the low 32 bits 1 and scale 3, giving 0.001 for both
			// the starting value and the step.
			m_nudEpsilon.Value     = new decimal(1, 0, 0, false, 3);
			m_nudEpsilon.Increment = new decimal(1, 0, 0, false, 3);

            List<LayerInfo> l = GetLayerInfo(m_elems);
			m_clbLayers.BeginUpdate();
			foreach (LayerInfo info in l)
			{
				m_clbLayers.Items.Add(new LayerItem(info));
				m_clbLayers.SetItemChecked(m_clbLayers.Items.Count-1, true);
			}
			m_clbLayers.EndUpdate();
		}

		public double Epsilon
		{
			get { return (double)m_nudEpsilon.Value; }
		}

        public IEnumerable<GElement> SelectedElems
		{
            get { return FilterLayers(m_elems, SelectedLayers); }
		}

        public IEnumerable<GElement> AllElems
        {
            get { return m_elems; }
        }

        private List<string> SelectedLayers
		{
			get 
			{
                List<string> l = new List<string>();
				foreach (LayerItem item in m_clbLayers.CheckedItems)
				{
					l.Add(item.Info.Name);
				}
				return l;
			}
		}

        private static List<LayerInfo> GetLayerInfo(IEnumerable<GElement> elems)
		{
            List<LayerInfo> infos = new List<LayerInfo>();
			foreach (GElement el in elems)
			{
				// The first element of a layer only creates its entry, named as that element
				// spells it. Later elements whose names differ only in case increment NumElems on
				// the same entry.
				LayerInfo info = FindLayer(infos, el.LayerName);
				if (info == null)
					infos.Add(new LayerInfo(el.LayerName));
				else
					++info.NumElems;
			}
			return infos;
		}

		private static LayerInfo FindLayer(IEnumerable<LayerInfo> layers, string stName)
		{
			foreach (LayerInfo info in layers)
			{
				if (LayerEq(info.Name, stName))
					return info;
			}
			return null;
		}

        private static IEnumerable<GElement> FilterLayers(IEnumerable<GElement> elems, List<string> layers)
		{
			// An element is kept when any checked layer name equals its layer name, ignoring case.
			// With no layer checked, nothing matches.
			return Fun.Filter<GElement>(
				el => Fun.Exists<string>(layers, 
					st => LayerEq(st, el.LayerName)
					), 
				elems);
		}

		private static bool LayerEq(string stName1, string stName2)
		{
			return String.Compare(stName1, stName2, true) == 0;
		}

		private void m_clbLayers_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck is raised before the check state changes. Invalidate only queues a
			// repaint, so the repaint sees the new state.
			m_paintPanel.Invalidate();
		}

		/// <summary>
		/// The designer checks m_rbXY before subscribing this handler, so no SetCS call happens
		/// during construction.
		/// </summary>
		private void m_rbXY_CheckedChanged(object sender, EventArgs e)
		{
			m_paintPanel.SetCS(new Vector3(1, 0, 0), new Vector3(0, 1, 0));
		}

		private void m_rbZX_CheckedChanged(object sender, EventArgs e)
		{
			m_paintPanel.SetCS(new Vector3(0, 0, 1), new Vector3(1, 0, 0));
		}

		private void m_rbZY_CheckedChanged(object sender, EventArgs e)
		{
			m_paintPanel.SetCS(new Vector3(0, 0, 1), new Vector3(0, 1, 0));
		}
	}

	class LayerItem
	{
		public LayerItem(LayerInfo info)
		{
			m_info = info;
		}

		public LayerInfo Info
		{
			get { return m_info; }
		}

		public override string ToString()
		{
			// CheckedListBox shows this text for each item, for example "Cut (12 elements)".
			return String.Format("{0} ({1} elements)", m_info.Name, m_info.NumElems);
		}

		private LayerInfo m_info;
	}
}
#pragma warning restore 1591
