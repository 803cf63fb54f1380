/*
 * Connector editor for KNX devices, built around a single communication object page. The frame and
 * connector id must be set before calling Reload. Reload reads the connector's parameters into a
 * new KnxConfiguration, then creates the page and reloads it, passing along the id, the frame and
 * this editor. Pages and Save both use that page, so each needs Reload to have run first.
 * HideGenericEditor is always true.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    class KNXEditor : IConnectorEditor
    {
        
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get {return _ParentFrame; }
            set {_ParentFrame = value;}
        }
        public int ConnectorId
        {
            get {return _ConnectorId; }
            set {_ConnectorId =value;}
        }
        public bool HideGenericEditor
        {
            get { return true; }
        }
        IConnectorEditorFrame _ParentFrame;
	    int _ConnectorId;
        
        
        CommunicationObjectPage _commpage;
        
        /// <summary>
        /// Returns a new one-element array on each call. Before the first Reload, that element is
        /// null.
        /// </summary>
        public IEditorPage[] Pages
        {
            get 
            {
                List<IEditorPage> pages = new List<IEditorPage>();
                pages.Add(_commpage);
                IEditorPage[] pagearr = new IEditorPage[pages.Count];
                pages.CopyTo(pagearr);
                return pagearr;
            }
        }

        KnxConfiguration _config = new KnxConfiguration();
        internal KnxConfiguration Config { get { return _config; } }

        #region IBaseDeviceEditor Members
        
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public void Reload()
        {
            // Passing false is forwarded unchanged to the frame's GetConnector call, and its
            // meaning is not shown in this code.
            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            // Objects are added to a fresh configuration each time, so calling Reload twice does not
            // add the same channel numbers again.
            _config = new KnxConfiguration();
            _config.LoadConfiguration(con);
             
            _commpage = new CommunicationObjectPage();
            
            // The id, the editor and the frame must be set before _commpage.Reload, because that
            // page works from the values given here.
            _commpage.ConnectorId = _ConnectorId;
            _commpage.Editor = this;
            _commpage.ConnectorEditorFrame = _ParentFrame;
            _commpage.Reload();
        }

        public void Save(bool bCommit)
        {
            _commpage.Save(bCommit);
        }

        #endregion
        
    }
}
