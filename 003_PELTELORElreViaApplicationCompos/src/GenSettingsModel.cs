/*
 * Holds a GenSettings object for editing and announces changes to it through one event per
 * setting. The constructor scans the visualizations of the primary project once and sorts their
 * names into two lists: those accepted by the DDG check and those accepted only by the template
 * check. Initialize stores the settings and raises the events with the stored values so listeners
 * can show the current state. Each View method afterwards writes a value into the settings and
 * raises the matching event. Initialize must run before any View method or any read of
 * GeneratorSettings, because m_Settings stays null until then.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Composer;
using System.Drawing;
using PELTELOR.ElreVia.ApplicationComposer;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    internal class GenSettingsModel : IGenSettingsModel
    {
        /// <summary>
        /// Null until Initialize runs; every View method writes straight into it.
        /// </summary>
        private GenSettings m_Settings;
        /// <summary>
        /// Names of visualizations that failed the DDG check but passed the template check; filled
        /// only in the constructor.
        /// </summary>
        private IList<String> m_PossibleTemps;
        /// <summary>
        /// Names of visualizations that passed the DDG check; filled only in the constructor.
        /// </summary>
        private IList<String> m_PossibleDDGVisus;

        public GenSettingsModel()
        {
            m_PossibleTemps = new List<String>();
            m_PossibleDDGVisus = new List<String>();

            // -1 stands for no primary project; in that case the scan is skipped and both lists
            // stay empty.
            int prj = -1;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                prj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (prj > -1)
            {
                IEnumerable<Tuple<String, IVisualObject>> visus = VH.GetAvailableVisualizations(new DDGArgs(prj, Guid.Empty), prj, Guid.Empty);
                foreach (Tuple<String, IVisualObject> one in visus)
                {
                    // An empty result from a checker is taken as acceptance. The DDG check is
                    // tried first, so a visualization it accepts is never tested as a template.
                    // One that fails both checks goes into neither list. The list gets the tuple's
                    // string item, not the object.
                    if (Checker.CheckDDGVisu(one.Item2) == string.Empty)
                        m_PossibleDDGVisus.Add(one.Item1);
                    else if (Checker.CheckVisuTempObject("", one.Item2) == string.Empty)
                        m_PossibleTemps.Add(one.Item1);
                }
            }
        }

        public void Initialize(GenSettings settings)
        {
            m_Settings = settings;
            // Replays each stored value through its event so subscribers start in line with the
            // given settings.
            DDGVisuChanged(this, new EventArgsT<string>(m_Settings.DDGVisuTemp));
            
            if (PLCTempChanged != null)
                PLCTempChanged(this, new EventArgsT<string>(m_Settings.PLCTemp));
            
            if (BusTempChanged != null)
                BusTempChanged(this, new EventArgsT<string>(m_Settings.BusTemp));
            
            if (StackTempChanged != null)
                StackTempChanged(this, new EventArgsT<string>(m_Settings.StackTemp));

            if (ParentDevTempChanged != null)
                ParentDevTempChanged(this, new EventArgsT<string>(m_Settings.ParentDeviceTemp));

            if (ChildDevTempChanged != null)
                ChildDevTempChanged(this, new EventArgsT<string>(m_Settings.ChildDeviceTemp));

            if (DetailsTempChanged != null)
                DetailsTempChanged(this, new EventArgsT<string>(m_Settings.DetailsTemp));

            // The size is rebuilt from the two separate fields; for example, WidthVisu 800 and
            // HeightVisu 600 are sent as one Size(800, 600).
            VisuSizeChanged(this, new EventArgsT<Size>(new Size(m_Settings.WidthVisu, m_Settings.HeightVisu)));

            VisuSpacingChanged(this, new EventArgsT<int>(m_Settings.Spacing));
        }

        public event EventHandlerTT<string> DDGVisuChanged;
        public event EventHandlerTT<string> PLCTempChanged;
        public event EventHandlerTT<string> BusTempChanged;
        public event EventHandlerTT<string> StackTempChanged;
        public event EventHandlerTT<string> ParentDevTempChanged;
        public event EventHandlerTT<string> ChildDevTempChanged;
        public event EventHandlerTT<string> DetailsTempChanged;
        public event EventHandlerTT<System.Drawing.Size> VisuSizeChanged;
        public event EventHandlerTT<int> VisuSpacingChanged;

        #region IGenSettingsModel Members

        public IList<string> PossibleTemps
        {
            get { return m_PossibleTemps; }
        }

        public IList<string> PossibleDDGVisus
        {
            get { return m_PossibleDDGVisus; }
        }

        #endregion

        #region IGenSettingsModel Members

        /// <summary>
        /// Exposes the same object that the View methods write into; it is null before Initialize.
        /// </summary>
        public IGeneratorSettings GeneratorSettings
        {
            get { return m_Settings; }
        }

        /// <summary>
        /// Each View method follows the same pattern: store the value, then raise its event with
        /// the value read back from the settings, but only when the event has subscribers.
        /// </summary>
        public void ViewDDGVisu(string visuName)
        {
            m_Settings.DDGVisuTemp = visuName;
            if (DDGVisuChanged != null)
            {
                DDGVisuChanged(this, new EventArgsT<string>(m_Settings.DDGVisuTemp));
            }
        }

        public void ViewPLCTemp(string visuName)
        {
            m_Settings.PLCTemp = visuName;
            if (PLCTempChanged != null)
            {
                PLCTempChanged(this, new EventArgsT<string>(m_Settings.PLCTemp));
            }
        }

        public void ViewBusTemp(string visuName)
        {
            m_Settings.BusTemp = visuName;
            if (BusTempChanged != null)
            {
                BusTempChanged(this, new EventArgsT<string>(m_Settings.BusTemp));
            }
        }

        public void ViewStackTemp(string visuName)
        {
            m_Settings.StackTemp = visuName;
            if (StackTempChanged != null)
            {
                StackTempChanged(this, new EventArgsT<string>(m_Settings.StackTemp));
            }
        }

        public void ViewParentDevTemp(string visuName)
        {
            m_Settings.ParentDeviceTemp = visuName;
            if (ParentDevTempChanged != null)
            {
                ParentDevTempChanged(this, new EventArgsT<string>(m_Settings.ParentDeviceTemp));
            }
        }

        public void ViewChildDevTemp(string visuName)
        {
            m_Settings.ChildDeviceTemp = visuName;
            if (ChildDevTempChanged != null)
            {
                ChildDevTempChanged(this, new EventArgsT<string>(m_Settings.ChildDeviceTemp));
            }
        }
        public void ViewDetailsTemp(string visuName)
        {
            m_Settings.DetailsTemp = visuName;
            if (DetailsTempChanged != null)
            {
                DetailsTempChanged(this, new EventArgsT<string>(m_Settings.DetailsTemp));
            }
        }
        
        /// <summary>
        /// Splits the size into the width and height fields. Unlike the other View methods, the
        /// event carries the argument itself rather than a value read back from the settings.
        /// </summary>
        public void ViewVisuSize(Size siz)
        {
            m_Settings.WidthVisu = siz.Width;
            m_Settings.HeightVisu = siz.Height;
            if (VisuSizeChanged != null)
            {
                VisuSizeChanged(this, new EventArgsT<Size>(siz));
            }
        }

        public void ViewVisuSpacing(int space)
        {
            m_Settings.Spacing = space;
            if (VisuSpacingChanged != null)
            {
                VisuSpacingChanged(this, new EventArgsT<int>(m_Settings.Spacing));
            }
        }

        /// <summary>
        /// Unlike ViewVisuSize, this method and ViewVisuHeight store one dimension without raising
        /// VisuSizeChanged, so size listeners are not told of the change.
        /// </summary>
        public void ViewVisuWidth(int width)
        {
            m_Settings.WidthVisu = width;
        }

        public void ViewVisuHeight(int height)
        {
            m_Settings.HeightVisu = height;
        }

        #endregion
    }
}
