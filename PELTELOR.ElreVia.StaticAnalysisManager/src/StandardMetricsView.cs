// Written for this build: part of 089's own code that was not shipped (the view of the standard metrics).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    /// <summary>Lists the standard metrics of the last build: one row per object and metric.</summary>
    public class StandardMetricsView : UserControl, IView
    {
        private readonly ListView _list = new ListView();

        public StandardMetricsView()
        {
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.Columns.Add("Object", 260);
            _list.Columns.Add("Metric", 260);
            _list.Columns.Add("Value", 120);
            Controls.Add(_list);
        }

        public void Clear()
        {
            _list.Items.Clear();
        }

        /// <summary>Shows the results (by signature, then by metric guid); the global scope of the application is where they were computed.</summary>
        public void Refill(Dictionary<ISignature, Dictionary<Guid, IMetricResult>> results, IScope globalScope)
        {
            if (results == null)
                throw new ArgumentNullException("results");
            _list.BeginUpdate();
            try
            {
                _list.Items.Clear();
                foreach (KeyValuePair<ISignature, Dictionary<Guid, IMetricResult>> signature in results)
                {
                    foreach (KeyValuePair<Guid, IMetricResult> metric in signature.Value)
                        _list.Items.Add(new ListViewItem(new string[] { signature.Key.ObjectGuid.ToString("B"), metric.Key.ToString("B"), Convert.ToString(metric.Value) }));
                }
            }
            finally
            {
                _list.EndUpdate();
            }
        }
    }
}
