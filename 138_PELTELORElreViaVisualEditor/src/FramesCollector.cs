/*
 * Builds the raw frame tree for the input assistant. CollectItems picks start visualizations and
 * creates one root for each, named by its path relative to the search context. If there is no
 * requesting object, or it has no parent, these are the top-level visualizations of every
 * application in the project; otherwise they are only those of the requesting object's parent
 * application. AddCalledVisualizationItems then recursively adds each frame element and the
 * visualizations it can show. It keeps only frames under which some frame lists more than one
 * visualization. Loaded visual objects are cached in _dict and reused throughout the recursion.
 */
using System;
using System.Diagnostics;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	public class FramesCollector
	{
		private Guid _gdObj = Guid.Empty;
		/// <summary>
		/// Parent guid of the requesting object, or Guid.Empty when there is none; passed to every
		/// path and lookup call.
		/// </summary>
		private Guid _gdOptSearchContext = Guid.Empty;
		private int _iProjHandle = 0;
		private bool _bLookInLibs = true;
		IVisualObjectSearchAlgorithms2 _algorithms;

		/// <summary>
		/// The stub lookup runs only for a non-empty guid.
		/// </summary>
		public FramesCollector(int iProjHandle, Guid gdRequestingObject)
		{
			_iProjHandle = iProjHandle;
			_gdObj = gdRequestingObject;

			if (_gdObj != Guid.Empty)
			{
				IMetaObjectStub mos = ((IObjectManager) APEnvironment.ObjectMgr).GetMetaObjectStub(_iProjHandle, _gdObj);
				_gdOptSearchContext = mos.ParentObjectGuid;
			}
			
			_algorithms = APEnvironment.CreateVisualizationAlgorithmHelper();
		}

		public FrameInputAssistantItem[] CollectItems()
		{
			// Roots whose visualization yields no kept frames are dropped: the next root
			// overwrites their slot, and only the first nCorrectItems slots are copied out.
			StartVisuItem[] sviArr = GetStartVisuItems();
			FrameInputAssistantItem[] arrItems = new FrameInputAssistantItem[sviArr.Length];
			int nCorrectItems = 0;
			for (int i = 0; i < sviArr.Length; i++)
			{
				IMetaObjectStub mos = sviArr[i].Visualization;
				
				arrItems[nCorrectItems] = new FrameInputAssistantItem(_algorithms.GetVisualizationPathWithContext(mos.ProjectHandle, mos.ObjectGuid, _iProjHandle, _gdOptSearchContext), null, false);
	
				AddCalledVisualizationItems(arrItems[nCorrectItems], mos);
				if (arrItems[nCorrectItems].ChildCount > 0)
				{
					nCorrectItems++;
				}
				
			}
			FrameInputAssistantItem[] arrRet = new FrameInputAssistantItem[nCorrectItems];
			for (int i = 0; i < nCorrectItems; i++)
			{
				arrRet[i] = arrItems[i];
			}
			return arrRet;
		}

		public bool LookInLibraries
		{
			get
			{
				return _bLookInLibs;
			}
			set
			{
				_bLookInLibs = value;
			}
		}

		#region Unterklasse StartVisuItem

		/// <summary>
		/// Pairs an application with one of its top-level visualizations; both constructor
		/// arguments must be non-null or ArgumentNullException is thrown.
		/// </summary>
		private class StartVisuItem
		{
			private IMetaObjectStub _mosApp = null;
			private IMetaObjectStub _mosVisu = null;
			
			public StartVisuItem(IMetaObjectStub mosApp, IMetaObjectStub mosVisu)
			{
				if (mosApp == null)
				{
					throw new ArgumentNullException("mosApp");
				}
				
				if (mosVisu == null)
				{
					throw new ArgumentNullException("mosVisu");
				}

				_mosApp = mosApp;
				_mosVisu = mosVisu;
			}
			
			public IMetaObjectStub Application
			{
				get
				{
					return _mosApp; 
				}
			}
			
			public IMetaObjectStub Visualization
			{
				get
				{
					return _mosVisu; 
				}
			}
		}

		#endregion

		private StartVisuItem[] GetStartVisuItems()
		{
			StartVisuItem[] sviArr = new StartVisuItem[0];
			
			// The empty-guid check short-circuits, so no stub is requested for Guid.Empty.
			if (_gdObj == Guid.Empty || ((IObjectManager) APEnvironment.ObjectMgr).GetMetaObjectStub(_iProjHandle, _gdObj).ParentObjectGuid == Guid.Empty)
			{
				// Dem Objekt _gdObj sind weder Startvisu noch Parent bekannt, bzw. _gdObj ist die Startvisu selbst.
				ArrayList tmpList = new ArrayList();
					
				IMetaObjectStub[] mosAllApps = CollectorUtils.GetAllProjectApplications(_iProjHandle);
				foreach (IMetaObjectStub mosApp in mosAllApps)
				{
					// TopLevelVisus dieser Application ermitteln
				 	IMetaObjectStub[] mosAllTopLevelVisus = CollectorUtils.GetAllToplevelVisualizations(mosApp.ProjectHandle, mosApp.ObjectGuid);
					foreach (IMetaObjectStub mosTopLevelVis in mosAllTopLevelVisus)
					{
						// Mögliche Start-Visualisierung gefunden
						tmpList.Add(new StartVisuItem(mosApp, mosTopLevelVis));
					}
				}
				sviArr = new StartVisuItem[tmpList.Count];
				tmpList.CopyTo(sviArr);
			}
			else
			{
				IMetaObjectStub mosApp = CollectorUtils.GetParentApplicationIf(_iProjHandle, _gdObj);
				if (mosApp == null)
				{
					// With no parent application found, an empty array is returned and
					// CollectItems yields no roots.
					return sviArr;
				}
				
				ArrayList tmpList = new ArrayList();
				IMetaObjectStub[] mosTopLevelVisus = CollectorUtils.GetAllToplevelVisualizations(mosApp.ProjectHandle, mosApp.ObjectGuid);
				foreach (IMetaObjectStub mosTopLevelVis in mosTopLevelVisus)
				{
					tmpList.Add(new StartVisuItem(mosApp, mosTopLevelVis));
				}
				sviArr = new StartVisuItem[tmpList.Count];
				tmpList.CopyTo(sviArr);
			}
			return sviArr;
		}

		private System.Collections.Generic.IEnumerable<IVisualElem> GetFramesFromVisualization(IMetaObjectStub mosVis)
		{
			// A missing key makes the Hashtable indexer return null, which counts as a cache miss.
			IVisualObject visObj = _dict[mosVis];
			if (visObj == null)
			{
				visObj = (IVisualObject) ((IObjectManager) APEnvironment.ObjectMgr).GetObjectToRead(mosVis.ProjectHandle, mosVis.ObjectGuid).Object;
				_dict[mosVis] = visObj;
			}
			Debug.Assert(visObj != null);

			System.Collections.Generic.List<IVisualElem> frames = new System.Collections.Generic.List<IVisualElem>();
			// Only elements flagged as frames are kept, in the order the element list gives them.
			foreach (IVisualElem visEl in Utilities.GetElementListFlatIfPossible(visObj))
			{
				if (visEl.IsFrame)
				{
					frames.Add(visEl);
				}
			}
            return frames;
		}
		
		/// <summary>
		/// Sets bResult to true if this node or any descendant is a frame with more than one child.
		/// It never resets the flag to false, so callers start from false.
		/// </summary>
		private void HasFrameWithMoreThanOneVisu(FrameInputAssistantItem parent, ref bool bResult)
		{
			if (parent.FrameNode)
			{
				if (parent.ChildCount > 1)
				{
					bResult = true;
				}
			}
			foreach (FrameInputAssistantItem child in parent.GetItems())
			{
				HasFrameWithMoreThanOneVisu(child, ref bResult);
			}
		}

		#region Unterklasse MosVisuDictionary
		/// <summary>
		/// Hashtable wrapper keyed by project handle and object guid. Different stub instances for
		/// the same object therefore share one entry.
		/// </summary>
		private class MosVisuDictionary
		{
			public IVisualObject this[IMetaObjectStub mos]
			{
				get { return _ht[new MosItem(mos)] as IVisualObject; }
				set { _ht[new MosItem(mos)] = value; }
			}

			private class MosItem
			{
				public MosItem(IMetaObjectStub mos)
				{
					if (mos == null)
					{
						throw new ArgumentNullException("mos");
					}
					_mos = mos;
				}

				public override bool Equals(object obj)
				{
					if (obj is MosItem)
					{
						MosItem other = (MosItem)obj;
						return other._mos.ProjectHandle == _mos.ProjectHandle && other._mos.ObjectGuid == _mos.ObjectGuid;
					}
					return false;
				}

				public override int GetHashCode()
				{
					// XOR of the two hashes, consistent with Equals comparing the same two values.
					return _mos.ObjectGuid.GetHashCode() ^ _mos.ProjectHandle.GetHashCode();
				}

				private IMetaObjectStub _mos;
			}

			private Hashtable _ht = new Hashtable();
		}

		private FramesCollector.MosVisuDictionary _dict = new FramesCollector.MosVisuDictionary();
		#endregion

		/// <summary>
		/// Each frame becomes a child named by its instance name, with one child per visualization
		/// it can show, filled recursively.
		/// </summary>
		private void AddCalledVisualizationItems(FrameInputAssistantItem parent, IMetaObjectStub mosVis)
		{
			System.Collections.Generic.List<FrameInputAssistantItem> items = new System.Collections.Generic.List<FrameInputAssistantItem>();
			System.Collections.Generic.IEnumerable<IVisualElem> frames = GetFramesFromVisualization(mosVis);

			foreach (IVisualElem frame in frames)
			{
				FrameInputAssistantItem child = new FrameInputAssistantItem(frame.InstanceName, parent, true);
				string[] visContained = frame.FrameInformation.ContainedVisualizations;
				Hashtable htVisNames = new Hashtable();
				System.Collections.Generic.List<FrameInputAssistantItem> childItems = new System.Collections.Generic.List<FrameInputAssistantItem>();
				foreach (string vis in visContained)
				{
					Guid visGuid;
					int iProjHandle;
					// Contained names that FindVisualization cannot resolve are skipped.
					if (_algorithms.FindVisualization(vis, _iProjHandle, _gdOptSearchContext, out iProjHandle, out visGuid))
					{
						IMetaObjectStub mos = ((IObjectManager) APEnvironment.ObjectMgr).GetMetaObjectStub(iProjHandle, visGuid);
						string stRealName = mos.Name;
						// Repeated names within one frame get a counter suffix: the first "X"
						// stays "X", the second becomes "X_1", the third "X_2".
						if (htVisNames.ContainsKey(stRealName))
						{
							htVisNames[stRealName] = (int)htVisNames[stRealName] + 1;
							stRealName = string.Format("{0}_{1}", stRealName, (int)htVisNames[stRealName]);
						}
						else
						{
							htVisNames[stRealName] = 0;
						}
						FrameInputAssistantItem visChild = new FrameInputAssistantItem(stRealName, child, false);
						childItems.Add(visChild);
						AddCalledVisualizationItems(visChild, mos);
					}
				}
				child.SetChildItems(childItems);
				bool bResult = false;
				// A frame whose subtree never lists two or more visualizations is left out of the
				// tree.
				HasFrameWithMoreThanOneVisu(child,ref bResult);
				if (bResult)
				{
					items.Add(child);
				}

			}
			// Replaces any children parent already had with the kept frames.
			parent.SetChildItems(items);
		}
	}
}
