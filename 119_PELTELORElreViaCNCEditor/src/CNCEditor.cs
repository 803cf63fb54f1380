using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
    #region CNCEditor

    /**
	 * Implementation of the editor containing
	 * both the source file (text) editor and path editor.
	 **/
    [TypeGuid("{454FC9D8-99BF-4b49-B5FF-5C7E9D473F2B}")]
    public class CNCEditor : UserControl, ICNCEditorI, ICNCEditor, IEditorView, IView, IEditor, IEditorBasedFindReplace, IPropertyViewModelProvider, IGenericInterfaceExtensionProvider, IViewHasMovableSplitter
    {
        /// <summary>
        /// Builds the splitter first, then the path view and the property-view plumbing. The source
        /// sub-editor is created later, in Reload, so m_srcEditor stays null until then.
        /// </summary>
        public CNCEditor()
        {
            InitializeComponent();

            // The path view receives this editor, so its queries (queues, selection, paint flags)
            // reach back into this instance.
            m_pathEditor = new PathView(this);

            m_bShowPreprocessedPath = false;
            m_queuePreprocessed = null;
            m_timer = null;

            // The property view refreshes after a 250 ms delay. A queue change then repaints the
            // path view first, and the slower property calculation follows.
            m_propTimer = new System.Windows.Forms.Timer();
            m_propTimer.Interval = PROP_REFRESH_INTERVAL_MS;
            m_propTimer.Tick += OnPropertyRefresh;

            m_bPaintGrid = true;
            m_bPaintPoints = true;
            m_bPaintIPO = false;

            // register as object monitor
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);

            m_propFactory = APEnvironment.CreatePropertyViewNodeItemFactory();
            // The property view is opened once by its fixed view guid and kept for the lifetime of
            // the editor.
            m_propView = (IPropertyView)APEnvironment.Engine.Frame.OpenView(GUID_PROPVIEW, (string)null);
            m_properties = null;

        } // CNCEditor()

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing a freshly created delegate works because delegate equality compares
                // target and method, so it matches the one added in the constructor.
                APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
                m_propTimer.Dispose();
                if (m_timer != null)
                {
                    m_timer.Dispose();
                }
                if (m_srcEditor != null)
                {
                    // The sub-editor was subscribed in Reload. Unhooking it here stops queue
                    // changes from calling a disposed editor.
                    m_srcEditor.QueueChanged -= new NewQueue(OnQueueChange);
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// true, if two editors are for the same object
        /// </summary>
        public override bool Equals(object obj)
        {
            // NOTE: don't compare GetHashCode, since it might not be implemented in
            // derived classes

            CNCEditor other = obj as CNCEditor;
            // Two editors are equal when they show the same project object, whatever their UI
            // state. This lets the framework find an open editor for an object.
            return other != null
                && _nProjectHandle == other._nProjectHandle
                && _objectGuid == other._objectGuid;
        }

        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal editors always hash alike.
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }
        
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CNCEditor));
            this.m_splitter = new PELTELOR.ElreVia.Controls.Controls.SplitContainerEx();
            this.m_splitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitter
            // 
            this.m_splitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.m_splitter, "m_splitter");
            this.m_splitter.Name = "m_splitter";
            this.m_splitter.TabStop = false;
            this.Controls.Add(m_splitter);
            resources.ApplyResources(this, "$this");
            this.Name = "CNCEditor";
            this.m_splitter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region MovableSplitter

        /// <summary>Returns the location of the splitter in the panes.</summary>
        public MovableSplitterPosition MovableSplitterPosition
        {
            // Panel1 holds the source editor and Panel2 the path view (see Initialize). A
            // minimized panel is reported as the splitter position.
            get
            {
                if (m_splitter.Panel1Minimized)
                    return MovableSplitterPosition.Panel1;
                else if (m_splitter.Panel2Minimized)
                    return MovableSplitterPosition.Panel2;
                else
                    return MovableSplitterPosition.Restored;
            }

            set
            {
                // Values outside the three cases are ignored and leave the splitter unchanged.
                switch (value)
                {
                    case MovableSplitterPosition.Panel1:
                        m_splitter.MinimizePanel1();
                        break;

                    case MovableSplitterPosition.Panel2:
                        m_splitter.MinimizePanel2();
                        break;

                    case MovableSplitterPosition.Restored:
                        m_splitter.RestorePanels();
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Called by the framework when control is created and available for initialization
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Settings are stored per object guid. When nothing is stored (null), the splitter
            // keeps its designer layout.
            SplitterSettings splitterSettings = UserProjectOptions.GetSplitterSettings(_objectGuid);
            if (splitterSettings != null)
            {
                // The ratio is stored relative to the height, so a stored 0.4 at a height of 500
                // gives a splitter distance of 200. A height of 0 is skipped, since it would force
                // the distance to 0.
                if (Height != 0)
                    m_splitter.SplitterDistance = (int)System.Math.Round(splitterSettings.RestoredRatio * Height);
                // The minimize flags are applied after the distance, so the restored distance is
                // kept for when the panel is restored again.
                if (splitterSettings.Panel1Minimized)
                    m_splitter.MinimizePanel1();
                if (splitterSettings.Panel2Minimized)
                    m_splitter.MinimizePanel2();
            }
        }

        /// <summary>
        /// Called when the window handle is to be destroyed
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // store view settings
            UserProjectOptions.SetSplitterSettings(_objectGuid, new SplitterSettings(m_splitter.RestoredSplitterRatio, m_splitter.Panel1Minimized, m_splitter.Panel2Minimized));
            // Settings are saved while the handle and child controls still exist, before base
            // handling tears them down.
            UserProjectOptions.SetViewSettings(_objectGuid, m_pathEditor.GetViewSettings());
            base.OnHandleDestroyed(e);
        } // OnHandleDestroyed

        /// <summary>
        /// Check if change of an IECNCSettings object is our business
        /// </summary>
        void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // The sender is assumed to be the object manager. Any other sender would make this
            // cast throw.
            IObjectManager objMgr = (IObjectManager)sender;
            IMetaObjectStub moStub = objMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Only changes to settings objects matter here. Edits to the program itself arrive
            // through the sub-editor's QueueChanged event.
            if (typeof(ICNCSettings).IsAssignableFrom(moStub.ObjectType))
            {
                // A settings object applies to every program under the same parent. A change to it
                // reprocesses this program's queue.
                if (moStub.ParentObjectGuid == GetObjectToRead().ParentObjectGuid) // Same Pou path
                {
                    // NOTE: One might react differently on the modified object here - 
                    // By now all changes to the CNCSettings trigger the processing as 
                    // we don't know what parameters really matter
                    OnQueueChange(GetOrigQueue());
                }
            }
        }


#region Interface Implementations

        /// <summary>
        /// Fill UI Components from data of the NC Program
        /// </summary>
        public void Initialize()
		{
            // Does nothing until Reload has created the source editor. Both panels are cleared, so
            // calling this again replaces the children rather than adding more.
            if (m_srcEditor != null)
            {
                // Layout is suspended while the children are swapped, then forced once so the
                // docked controls fill their panels straight away.
                m_splitter.Panel1.SuspendLayout();
                m_splitter.Panel2.SuspendLayout();
                m_splitter.Panel1.Controls.Clear();
                m_splitter.Panel2.Controls.Clear();

                m_srcEditor.Control.Dock = DockStyle.Fill;
                m_splitter.Panel1.Controls.Add(m_srcEditor.Control);
                m_pathEditor.Control.Dock = DockStyle.Fill;
                m_splitter.Panel2.Controls.Add(m_pathEditor.Control);

                m_splitter.Panel1.ResumeLayout(false);
                m_splitter.Panel2.ResumeLayout(false);

                m_splitter.Panel1.PerformLayout();
                m_splitter.Panel2.PerformLayout();

                PerformLayout();
            }
		} // Initialize()


        /// <summary>
        /// Notification when the underlying NC program has changed
        /// </summary>
        public void OnQueueChange(List<IGeoInfo> queue)
        {
            // A queue change first validates, then optionally preprocesses, then repaints, and
            // finally schedules the property refresh.
            IMetaObject moCNCProgram = GetObjectToRead();
            ICNCProgramSource cncProgSource = GetCNCProgram(false).SourceObject;
            ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(moCNCProgram);

            // Output-queue compile mode combined with IEC variables is only logged as an error.
            // Processing continues.
            if (prop.CompileMode == CNCCompileMode.SMC_OUT_QUEUE
                && cncProgSource.UsedIECVariables.Count > 0)
            {
                Logging.Error(Strings.CNCED_VarsAndOutQueueError, moCNCProgram.ObjectGuid,
                    moCNCProgram.ProjectHandle, -1, 0, MessageCatCNC.Inst);
            }

            // The preprocessors are run on the original queue each time. The result is cached for
            // GetPreprocessedQueue and DimensionXYZ.
            if (ShowPreprocessedPath)
            {
                ICNCSettings settings = Settings;
                IEnumerable<IFBConfigData> config = settings.PathPreprocessors;
                System.Diagnostics.Trace.Assert(config != null);
                try
                {
                    IFBAccess access = settings.Access;
                    // The simulation starts from the program's own queue size and start position,
                    // so a change to those properties changes the preprocessed path.
                    IEnumerable<IGeoInfo> tmpQueue = FBSim.Run(access, config, prop.QueueSize, new PosInfo(prop.StartPosition), queue);
                    m_queuePreprocessed = new List<IGeoInfo>(tmpQueue);
                }
                catch (FBException e)
                {
                    // On a preprocessor error the message is shown and the preprocessed view is
                    // switched off, so later changes do not keep failing.
                    string s = Strings.CNCED_TitleErrorPreproc + " : " + e.Message;
                    APEnvironment.Engine.MessageService.Error(s);
                    // reset button
                    m_bShowPreprocessedPath = false;
                    m_queuePreprocessed = null;
                }
            }
            else
            {
                // we don't need it actually, but might need it later when we show it
                m_queuePreprocessed = null;
            }

            // Update PathView and CNCSourceEditor
            UpdateView();

            // A tick already pending is not restarted. A burst of changes therefore triggers only
            // one property refresh.
            if (!m_propTimer.Enabled)
                m_propTimer.Start();
        }

        /// <summary>
        /// Update all subscribed subviews
        /// </summary>
        public void UpdateView()
        {
            m_pathEditor.Control.Invalidate();
        } // UpdateView()

        public ICNCObjectI GetCNCProgram(bool bToModify)
        {
            // Passing true may check the object out for writing. Passing false uses the cached
            // read-only object.
            IMetaObject mo = bToModify ? GetObjectToModify() : GetObjectToRead();
            return (mo != null) ? (ICNCObjectI)mo.Object : null;
        }

        public ICNCObject GetCNCObject(bool bToModify)
        {
            return GetCNCProgram(bToModify);
        }

        /// <summary>
        /// Check if current editor supports ASCII representation
        /// </summary>
        public bool HasASCIIRepresentation()
        {
            return SubEditor.HasASCIIRepresentation();
        }

        /// <summary>
        /// The NC source defines the StartPosition
        /// </summary>
        public string ASCIIRepresentation
        {
            // Gets or sets the ASCII representation of the contents
            get {
                // Sync pushes pending text edits into the object first, so the returned text is
                // current.
                SubEditor.Sync();
                return SubEditor.ASCIIRepresentation;
            }
            set {
                SubEditor.ASCIIRepresentation = value;
            }
        } // ASCIIRepresentation

        /// <summary>
        /// current selection
        /// </summary>
        public ICNCEditorSelection Selection
        {
            get { return m_selection; }
            set
            {
                // Reference equality is checked first. An equal but distinct selection still
                // replaces the stored one, yet it triggers no path repaint or property update. The
                // source editor is notified either way.
                if (m_selection != value) 
                {
                    if (!SelEq(m_selection, value))
                    {
                        m_selection = value;
                        m_pathEditor.SelectionChanged();
                        UpdatePropertyView();
                    }

                    else
                        m_selection = value;

                    // The source editor is called even when the new selection is null. This
                    // requires Reload to have created m_srcEditor.
                    m_srcEditor.SelectionChanged(m_selection);
                }
            }
        } // Selection

        private bool SelEq(ICNCEditorSelection s1, ICNCEditorSelection s2)
        {
            // Two nulls are equal. A handle-point index is compared only for HPOINT selections,
            // since other types keep -1.
            return (s1 == null && s2 == null) 
                || (s1 != null && s2 != null && s1.LineNumber == s2.LineNumber && s1.Type == s2.Type
                && (s1.Type != SelType.HPOINT || s1.HPointIndex == s2.HPointIndex));
        }

        public ICNCSubEditor SubEditor
        {
            get { return m_srcEditor; }
        } // SourceEditor

        public bool ShowPreprocessedPath
        {
            get { return m_bShowPreprocessedPath; }
            set
            {
                // Setting the flag reprocesses immediately. Assigning the same value again still
                // reruns the preprocessors.
                m_bShowPreprocessedPath = value;

                // update path and source editor accordingly
                OnQueueChange(GetOrigQueue());
            }
        } // ShowPreprocessedPath

        public List<IGeoInfo> GetOrigQueue()
        {
            return GetCNCProgram(false).SourceObject.Queue;
        }

        public List<IGeoInfo> GetPreprocessedQueue()
        {
            return m_queuePreprocessed;
        }


        private BBox DimensionXYZ(IEnumerable<IGeoInfo> queue)
        {
            // Folds the per-element boxes into one box, starting from an empty BBox. An empty
            // queue yields that empty box.
            BBox res = Fun.Foldl<IGeoInfo, BBox>(queue,
                (BBox bb, IGeoInfo gi) => bb + gi.GetDimensionXYZ(), new BBox());
            return res;

        } // DimensionXYZ(queue)

        /// <summary>
        /// Sum of bounding boxes of all active queues
        /// </summary>
        public BBox DimensionXYZ()
        {
            BBox res = DimensionXYZ(GetOrigQueue());

            // The preprocessed path can extend beyond the original, so its box is added when it is
            // shown.
            if (ShowPreprocessedPath && GetPreprocessedQueue() != null)
                res += DimensionXYZ(GetPreprocessedQueue());

            return res;
        } // DimensionXYZ()

        /**
		 * @return The axis, looking at the drawing in a right angle
		 **/
		public Vector3 ViewAxis
		{
			get { return m_pathEditor.ViewAxis; }
		} // ViewAxis


        /// <summary>
        /// Coordinates of the mouse position.
        /// NULL, if outside of PathView.
        /// </summary>
        public Vector3? MouseCoordinates
        {
            get { return m_pathEditor.MouseCoordinates; }
        } // MouseCoordinates

        /// <summary>
        /// Paint grid. Lines are labeled every tenth line
        /// </summary>
        public bool PaintGrid
		{
			get { return m_bPaintGrid; }
			set
			{
				if (value != m_bPaintGrid) {
					m_bPaintGrid = value;
                    UpdateView();
				}
			}
		} // PaintGrid

        /// <summary>
        /// Paint little squares for displayed geo-info points
        /// </summary>
        public bool PaintPoints
		{
			get { return m_bPaintPoints; }
			set
			{
				if (value != m_bPaintPoints) {
					m_bPaintPoints = value;
                    UpdateView();
				}
			}
		} // PaintPoints


        /// <summary>
        /// Set the axes of the path view.
        /// See description of ITrans for rules regardins Vectors a, b, and c
        /// </summary>
        public void ResetView(Vector3 vX, Vector3 vY)
        {
            m_pathEditor.ResetView(vX, vY);
        } // ResetView

        
        /// <summary>
        /// Set or reset flag of step suppression (IPO off, non-linear motion between points) for the entire program
        /// </summary>
        public bool StepSuppression
        {
            get
            {
                // The getter reads the property object of the read-only meta object. The setter
                // checks the object out for modification.
                return CNCProperty.GetCNCPropertyToRead(GetObjectToRead()).StepSuppression;
            }
            set
            {
                IMetaObject mo = GetObjectToModify();
                if (mo != null)
                {
                    CNCProperty prop = CNCProperty.GetCNCPropertyToModify(mo);

                    // The queue is rebuilt only on a real change, because suppression changes the
                    // generated motion.
                    if (value != prop.StepSuppression)
                    {
                        prop.StepSuppression = value;

                        ICNCObjectI cncProgram = GetCNCProgram(true);
                        if (cncProgram != null)
                        {
                            ICNCProgramSource source = cncProgram.SourceObject;
                            // The queue is invalidated first, so that Queue then returns the path
                            // regenerated under the new setting.
                            source.InvalidateQueue();
                            OnQueueChange(source.Queue);
                        }
                    }
                }
            }
        } // StepSuppression

        public ICNCSettings Settings
        {
            get { return GetCNCProgram(false).Settings; }
        }

        /// <summary>
        /// Select an NC program line.
        /// Notifies all sub-editors.
        /// </summary>
        /// <param name="iLineNumber">Line number of line to be selected. Negative numbers indicate empty selection</param>
        public void SelectObject(int iLineNumber)
        {
            CNCEditorSelection selection = null;
            // A negative line number clears the selection.
            if (iLineNumber >= 0)
                selection = new CNCEditorSelection(iLineNumber, SelType.OBJECT, SelSource.SUBEDITOR);
            Selection = selection;
        } // SelectObject(int)


        /// <summary>
        /// Scroll path window - Global setting shared with draw view
        /// </summary>
        public bool ScrollPathView
        {
            // Scrolling is never reported in perspective projection, whatever the stored user
            // option says.
            get { return UserOptions.ScrollPathView && ProjMode != ProjectionMode.Perspective; }
            set { UserOptions.ScrollPathView = value; }
        }

        /// <summary>
        /// Enable/Disable showing IPO path in editor
        /// </summary>
        public bool ShowIpo
        {
            get { return m_bPaintIPO; }
            set
            {
                if (value != m_bPaintIPO)
                {
                    m_bPaintIPO = value;
                    UpdateView();
                }
            }
        }


        /// <summary>
        /// Specify the kind of projection (from 3D to 2D) for viewing purposes
        /// </summary>
        public ProjectionMode ProjMode
        {
            get { return m_pathEditor.ProjMode; }
            set { m_pathEditor.ProjMode = value; }
        }

#endregion

#region ICNCEditor Members

        /// <summary>
        /// ProjectHandle of the editor's object
        /// </summary>
        public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}


        /// <summary>
        /// Guid of the editor's object
        /// </summary>
        public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}


		/// <summary>
		/// Sets the currently edited project object
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{			
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
            // Dropping the cached meta object makes the next access fetch the new object.
            _metaObject = null;

            // check open mode and existence of compile errors
            if (!OpenAllowed())
                throw new ArgumentException(Strings.ErrorCheckOpenCNCEditor);
		}


        private bool OpenAllowed()
        {
            IMetaObject mo = GetObjectToRead();
            if (mo == null)
                return false;

            // An object without a parent has no relationships to check.
            if (mo.ParentObjectGuid == Guid.Empty)
                return true;

            IObject self = mo.Object;
            IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, mo.ParentObjectGuid);
            // Opening is allowed only when the relationship check returns zero.
            return self.CheckRelationships(parent.Object, new IObject[] {}) == 0;
        }

		/// <summary>
		/// Reloads the contents from the project object
		/// </summary>
		public void Reload()
		{			
			// Drops the cache so that the reload reads the object's current state.
			if (_metaObject != null)
				_metaObject = null;

            // The selection is cleared first, because its line numbers may not match the reloaded
            // content.
            Selection = null;

            ICNCObjectI cncProgram = GetCNCProgram(false);
            ICNCProgramSource cncProgSource = cncProgram.SourceObject;

            // A new sub-editor is created only on the first load or when the source type changed.
            // Otherwise the existing one just reloads its content.
            if (m_srcEditor == null || m_srcEditor.SourceType.Name != cncProgSource.SourceType.Name)
            {
                bool bResetView = true;
                if (m_srcEditor != null)
                {
                    m_srcEditor.QueueChanged -= new NewQueue(OnQueueChange);
                    m_srcEditor.Control.Dispose();
                    // Only the first load resets the view. Replacing an editor keeps the user's
                    // current view.
                    bResetView = false;
                }

                m_srcEditor = cncProgSource.CreateSubEditor(this);
                m_srcEditor.QueueChanged += new NewQueue(OnQueueChange);

                Initialize(); // we only have one source editor, no need to re-initialize after change of editor

                if (bResetView)
                {
                    if (m_timer == null)
                    {
                        m_timer = new System.Windows.Forms.Timer();
                    }
                    // A 1 ms timer defers the view reset to the message loop, after the path view
                    // control has been created and laid out.
                    m_timer.Interval = 1;
                    m_timer.Tick += OnResetView;
                    m_timer.Start();
                }
            }

            m_srcEditor.ReloadContent();
            
            UpdateView();
		}

        /// <summary>
        /// Set user defined or default view.
        /// Called AFTER construction of view control 
        /// to ensure that model is displayed correctly.
        /// </summary>
        private void OnResetView(object sender, EventArgs e)
        {
            Timer tm = (Timer)sender;
            tm.Stop();
            // A one-shot action: the handler stops the timer and detaches itself, so it runs only
            // once per reset request.
            tm.Tick -= OnResetView;

            ViewSettings settings = UserProjectOptions.GetViewSettings(_objectGuid);
            // With no stored settings, the default view looks along the Z axis, with X to the
            // right and Y upward.
            if (settings == null)
                ResetView(new Vector3(1,0,0), new Vector3(0,1,0));
            else
                m_pathEditor.RestoreView(settings);
        } // OnResetView


		/// <summary>
		/// Synchronizes the editor contents with the project object and optionally commits the changes
		/// </summary>
		public void Save(bool bCommit) 
		{
			try 
			{
				// Only an object checked out for modification is written back. A read-only cache
				// is simply dropped.
				if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject)) 
				{
					// explicit sync because parent editor might not be
					// saved otherwise
					SubEditor.Sync();
					APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
				}
			}
			finally 
			{
				// The cache is cleared even if the save fails, so the next access reloads from the
				// manager.
				_metaObject = null;
			}
		}

        /// <summary>
        /// Returns the readonly project object
        /// </summary>
        public IMetaObject GetObjectToRead()
		{
			// With project handle -1, meaning no object has been set yet, this returns null.
			if (_metaObject == null && _nProjectHandle != -1)
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

			return _metaObject;
		}

        /// <summary>
        /// Returns the writable project object
        /// </summary>
        public IMetaObject GetObjectToModify()
		{
			try 
			{
				if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject)) 
				{
					return _metaObject;
				}
				else 
				{
					// Replaces a read-only cached object with a writable one. Any exception from
					// the manager becomes a null return.
					_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
					return _metaObject;
				}
			} 
            catch(Exception) 
			{
				return null;
			}
		}

#endregion

#region IEditor Members

		/// <summary>
		/// Returns the IEditor interface of this editor
		/// </summary>
		public IEditor Editor
		{
			get { return this; }
		}

        /// <summary>
        /// Does nothing currently.
        /// Mark a position range
        /// </summary>
        /// <param name="tag">Editor-defined tag object</param>
        public void Mark(long nPosition, int nLength, object tag) { }


        /// <summary>
        /// Does nothing currently.
        /// Delete all markings with the given tag
        /// </summary>
        /// <param name="tag">Editor-defined tag object</param>
        public void UnmarkAll(object tag) { }


		/// <summary>
		/// Set the selection in the editor
		/// </summary>
		public void Select(long lPosition, int nLength)
		{
            SubEditor.Select(lPosition, nLength);
		} // Select


		/// <summary>
		/// Get the current selection
		/// </summary>
		public void GetSelection(out long lPosition, out int nLength)
		{
            SubEditor.GetSelection(out lPosition, out nLength);
		}


		/// <summary>
		/// Compare two positions.
		/// </summary>
		/// <param name="nPosition1">First position</param>
		/// <param name="nPosition2">Second position</param>
		/// <returns>-1 if nPosition1 is before nPosition2,0 if they are equal and 1 if nPosition2 is after nPosition2</returns>
		public int ComparePositions(long nPosition1, long nPosition2) 
		{
			return SubEditor.ComparePositions(nPosition1, nPosition2);
		} // ComparePositions

		#endregion

		#region IStandardCommandHandler Members

		/// <summary>
		/// Returns true if a framework standard command can be executed by the context
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid) 
		{
            // Undo and redo always go to the source editor. Other commands reach it only when it
            // has focus. Otherwise only Delete is offered, and only with a selection.
            if (SubEditor.Control.ContainsFocus 
                || commandGuid == Guids.EditUndo || commandGuid == Guids.EditRedo)
            {
                return SubEditor.CanExecuteStandardCommand(commandGuid);
            }
            else
            {
                return commandGuid == Guids.EditDelete && Selection != null;
            }
		} // CanExecuteStandardCommand


		/// <summary>
		/// Executes a framework standard command
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid) 
		{
			if (SubEditor.Control.ContainsFocus 
                || commandGuid == Guids.EditUndo || commandGuid == Guids.EditRedo) 
            {
			    SubEditor.ExecuteStandardCommand(commandGuid);
                return;
            }
			if (commandGuid == Guids.EditDelete && Selection != null) 
            {
                // With the path view focused, Delete removes the whole program line of the
                // selected element.
                SubEditor.DeleteLine(Selection.LineNumber);
            }
        } // ExecuteStandardCommand


		#endregion

		#region IViewReference Members

		/// <summary>
		/// Returns the underlying Windows Control for the view
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Returns the windows control array of panes that can be selected using the context menu
		/// </summary>
		public Control[] Panes
		{
			get { 
				// Only visible panes are offered. Panel1 minimized leaves just the path view.
				if (m_splitter.Panel1Minimized) 
					return new Control[] { m_pathEditor.Control };
	            if (m_splitter.Panel2Minimized) 
					return new Control[] { m_srcEditor.Control };
				return new Control[] { m_srcEditor.Control, m_pathEditor.Control }; 
			}
		}


		/// <summary>
		/// Returns the caption of the view
		/// </summary>
		/// <remarks>
		/// If the view is dockable, this property determines the caption of the window
		/// </remarks>
		public string Caption
		{
			get { return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid); }
		} // Caption


        /// <summary>
        /// Unlias Caption.
        /// </summary>
        /// <remarks>
        /// See Caption.
        /// </remarks>
        public string Description
        {
            get { return Caption; }
        } // Description


		/// <summary>
		/// Returns the small icon of the view
		/// </summary>
		/// <remarks>
		/// If the view is dockable, this propery determines the view tab icon
		/// </remarks>
		public Icon SmallIcon
		{
			get { return GetCNCProgram(false).SourceObject.SourceType.SmallIcon; }
		}


		/// <summary>
		/// Returns the large icon of the view
		/// </summary>
		/// <remarks>
		/// If the view is dockable, this propery determines the large view window icon
		/// </remarks>
		public Icon LargeIcon
		{
			get { return GetCNCProgram(false).SourceObject.SourceType.LargeIcon; }
		}


		/// <summary>
		/// Returns the default docking position of the view
		/// </summary>
		/// <remarks>
		/// If the view is dockable, this propery determines the default
		/// docking positions
		/// </remarks>
		public DockingPosition DefaultDockingPosition
		{
            get { return DockingPosition.Document; }
		}


		/// <summary>
		/// Returns the possible docking positions of the view
		/// </summary>
		/// <remarks>
		/// If the view is dockable, this propery determines the 
		/// possible docking positions
		/// </remarks>
		public DockingPosition PossibleDockingPositions
		{
            get { return DockingPosition.Document; }
		}

		#endregion

		#region IUndoFilter Members

		/// <summary>
		/// Checks, wether an undoable replace would undo or redo a segment of othe source code.
		/// </summary>
		/// <param name="nPosition">Start position of the code to Replace</param>
		/// <param name="nLength">Length of the code to replace.</param>
		/// <param name="stReplacement">The string wich replaces the original code.</param>
		/// <returns>The result, if a replace operation is an undo or redo operation.</returns>
		public bool UndoableReplace(long nPosition, int nLength, string stReplacement) 
		{
			return SubEditor.UndoableReplace(nPosition, nLength, stReplacement);
		}


		#endregion

#region IPropertyViewModelProvider Members

		/// <summary>
		/// Returns the name of the property provider
		/// </summary>
		public string ProviderName
		{
			get
			{
				return null;
			}
		}


		/// <summary>
		/// Note: Empty -> Use default comparer. Can't sort tree without this setting.
		/// </summary>
		public IPropertyViewComparer PropertyComparer
		{
			get { return null; }
		}


		/// <summary>
		/// Returns the filter object to be used with properties
		/// </summary>
		public IPropertyViewFilter PropertyFilter
		{
			get
			{
				return null;
			}
		}


		/// <summary>
		/// Provider of this property view must send this event if the model has been changed
		/// due to properties.
		/// </summary>
		public event PropertyViewModelEventHandler ChangedProperties;

		private void PropertiesChanged(PropertyViewModelEventArgs e)
		{
			if (ChangedProperties != null)
				ChangedProperties(this, e);
		} // PropertiesChanged


		#endregion

		#region IPropertyViewNodeProvider Members

        /// <summary>
        /// Create root note from selection.
        /// </summary>
        public IPropertyViewNode[] PropertyRootNodes
        {
            get { return CreatePropNode(); }
        }

        private IPropertyViewNode[] CreatePropNode()
        {
            IPropertyViewNode root = null;
            // Properties are shown only when the selected line maps to exactly one path element.
            // Otherwise an empty array is returned.
            if (Selection != null)
            {
                List<IGeoInfo> queue = GetOrigQueue();
                ICNCProgramSource cncProgramSource = GetCNCProgram(false).SourceObject;

                List<int> liObjs = cncProgramSource.GetObjectsOfLine(Selection.LineNumber);
                if (liObjs.Count == 1)
                {
                    // The object indices of a line index the original queue, never the
                    // preprocessed one.
                    IGeoInfo gi = queue[liObjs[0]];
                    // The property tree is created once and then updated in place, so the view
                    // keeps its node objects.
                    if (m_properties == null)
                        m_properties = new GIProperties(m_propFactory, gi);

                    else
                        m_properties.Update(m_propFactory, gi);

                    root = m_properties.Root;
                }
            }
            return (root != null) ? new IPropertyViewNode[] { root } : new IPropertyViewNode[] { };
        }
        
        private void UpdatePropertyView()
        {
            // Only views that implement IPropertyViewEx2 are cleared first. Others are just asked
            // to update.
            IPropertyViewEx2 propViewEx = m_propView as IPropertyViewEx2;
            if (propViewEx != null)
            {
                // removes any display of values from the viewer (even from the last selected object).
                propViewEx.ChangeSelection(new IPropertyViewNode[] { });       
            }

            // will refresh the display and see if there are values displayed in the viewer (from the last selection).
            m_propView.UpdateModel();   
        } // UpdatePropertyView

        /// <summary>
        /// Calculation might be slow, postpone it a little while, but not till the pathview window
        /// is already repainted.
        /// </summary>
        private void OnPropertyRefresh(object sender, EventArgs e)
        {
            UpdatePropertyView();
            // The timer is stopped after the refresh, which makes it a one-shot delay for each
            // start.
            m_propTimer.Stop();
        } // OnPropertyRefresh

        #endregion

		#region IGenericInterfaceExtensionProvider Members

		/// <summary>
		/// The method raises an event, which must have registered in an interface with RegisterEventData(...)
		/// </summary>
		/// <param name="stEvent">Name of the event. Is registered in RegisterEventData(...)</param>
		/// <param name="eventData">Data of the event.</param>
		public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData) 
		{
			throw new NotSupportedException();
		}


		/// <summary>
		/// Attach a callback to an event whith the name stEvent.
		/// </summary>
		/// <param name="stEvent">Name of the event to wich the method will be attached.</param>
		/// <param name="callback">Callback method, wich will be attached.</param>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback) 
		{
			throw new NotSupportedException();
		}


		/// <summary>
		/// Remove the calback stEvent from the event with the name callback of the global data
		/// stored in the settings-objekt.
		/// </summary>
		/// <param name="stEvent">Name of the event from wich the callback method will be removed.</param>
		/// <param name="callback">SChnittstellendef, die entfernt wird.</param>
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback) 
		{
			throw new NotSupportedException();
		}


		/// <summary>
		/// Get an indicator wether a function with a specified name exists.
		/// </summary>
		/// <param name="stFunction">Name of the function.</param>
		/// <returns>Indicates wether the function exists.</returns>
		public bool IsFunctionAvailable(string stFunction) 
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			
			switch(stFunction)
			{
					// This is the only supported function name, and the match is case-sensitive.
					case "GetExpansionType": 
					return true;
			}
			
			return false;
		}


		/// <summary>
		/// Calls a generic function by a tag. Returns null, if the function didn't exsit or an error occured during the function.
		/// </summary>
		/// <param name="stFunction">Name of the Function, which will be called.</param>
		/// <param name="functionData">Data which will be transferred to the function.</param>
		/// <returns>The returned data of the function or null</returns>
		public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData) 
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");

			// Unknown function names still return an empty "Output" document rather than null.
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.AppendChild(doc.CreateElement("Output"));

			switch(stFunction)
			{
					case "GetExpansionType": 
					doc.DocumentElement.InnerText = System.Xml.XmlConvert.ToString(EXPAND_AS_BEFORE);
					break;
			}
			return doc;
		}


		#endregion

#region Private Data
        private static readonly Guid GUID_PROPVIEW = new Guid("{458169A4-3ABD-4340-AB70-8B75496D76AA}");
        private const int PROP_REFRESH_INTERVAL_MS = 250;
        private const int EXPAND_AS_BEFORE = 2; // enum value for expand as before, see property view function description	

        private Guid _objectGuid = Guid.Empty;		// Guid of edited object
		private int _nProjectHandle = -1;			// Project handle of the edited object
		private IMetaObject _metaObject;			// Currently edited object

        private System.ComponentModel.Container components = null;

        private ICNCSubEditor m_srcEditor;
        private PathView m_pathEditor;
        private ICNCEditorSelection m_selection;
        private bool m_bShowPreprocessedPath;
        private List<IGeoInfo> m_queuePreprocessed;

        private System.Windows.Forms.Timer m_timer;

        private System.Windows.Forms.Timer m_propTimer;
        private IPropertyView m_propView;
        private GIProperties m_properties;
        private IPropertyViewNodeItemFactory m_propFactory;

        private bool m_bPaintGrid;
        private bool m_bPaintPoints;
        private bool m_bPaintIPO;
        private PELTELOR.ElreVia.Controls.Controls.SplitContainerEx m_splitter;
#endregion
    } // CNCEditor
#endregion
} // namespace PELTELOR.ElreVia.CNCEditor
