/*
 * Runs an editor tab with two tree views and a property box, used to build a server → logical
 * device → logical node → data object → data attribute model. tvAuswahlTreeView holds the model
 * being built, and tvKonfigTreeView offers choices for whichever model node is selected. Selecting
 * a model node shows its lProperties and refills the choice tree from the CXML61850Description
 * catalogue. Double-click, the right button or a drag from the choice tree copies an item into the
 * selected model node through User_CopyNode and CreateNewNode, then renumbers instances. Delete,
 * Backspace or the left button removes the selected node unless a data set entry references it or
 * its option forbids removal. Property edits carry renames into the CGlobal.glDataSet entries and
 * GOOSE mappings and raise events; InitMainTab must run first to hook the property box and create
 * the root server.
 */
using System.Collections.Generic;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	public class uiTabMain  : System.Windows.Forms.UserControl
	{
		#region UI ELEMENTE
			/// <summary>
			/// Container for the image list and tooltip; Dispose releases it.
			/// </summary>
			private System.ComponentModel.IContainer components;
			/// <summary>
			/// Shows the lProperties of the selected model node; InitMainTab subscribes its
			/// PropertyChanged event.
			/// </summary>
			private PropertyBox pbFormMain_Properties;
			private Splitter splitterProperty;
			private Splitter splitterTreeView;
			private ToolTip ttTooltip;
			/// <summary>
			/// Panel that hosts the model tree.
			/// </summary>
			public System.Windows.Forms.Panel plTopRight;
		#endregion
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		#region TREEVIEW
			public TreeView tvAuswahlTreeView;
			/// <summary>
			/// Images are keyed 0 to 6 in InitializeComponent; index 6 is used for the functional
			/// constraint group nodes built in CreateMainNodeAttributes.
			/// </summary>
			private System.Windows.Forms.ImageList ilTreeNode;
		#endregion
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		#region KONFIG
			public System.Windows.Forms.TreeView tvKonfigTreeView;
		#endregion
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		#region Global
			private bool _bLoading;
			/// <summary>
			/// Level of the model node last selected; User_CopyNode acts only when this equals the
			/// level of gtnCurrentAuswahlNodeR.
			/// </summary>
			private int gnCurrentKonfigTreeLevel;
			/// <summary>
			/// Model node last selected; it is the target for copies, removals and property edits.
			/// </summary>
			private TreeNode gtnCurrentAuswahlNodeR;
			/// <summary>
			/// Choice node last selected; it is the source for double-click and the right button,
			/// and the template for new data objects. It is set to null when the choice tree is
			/// cleared for an attribute that has an FC.
			/// </summary>
			private TreeNode gtnCurrentKonfigNodeL;
		#endregion
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		#region Globale Variablen
			CServer gclsServer = new CServer();
			/// <summary>
			/// Scratch instances; CreateNewNode replaces them with new objects on each copy, so the
			/// node added to the tree is whatever instance is current at that moment.
			/// </summary>
			ClogicalDevice gclslogicalDevice = new ClogicalDevice();
			ClogicalNode gclslogicalNode = new ClogicalNode();
			CdataObject gclsdataObject = new CdataObject();
			CdataAttribute gclsdataAttribute = new CdataAttribute();
		#endregion
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		#region FUNKTIONEN UND EVENTS	
	//-------------------------------------------------------------------------
			public uiTabMain()
			{       
				// The flag stays set while controls are built, so no change made during setup
				// marks the project as changed.
				_bLoading = true;
				InitializeComponent();
				_bLoading = false;
			}
	//-------------------------------------------------------------------------
			#region NEW
					public delegate void TreeNodeSelectedEventHandler(TreeNode tnSelectedNode);
					/// <summary>
					/// Raised after a selection in either tree, with the selected node.
					/// </summary>
					public event TreeNodeSelectedEventHandler TreeNodeSelected;
					public delegate void DeviceNameChangedEventHandler(string sOldName, string sNewName);
					/// <summary>
					/// Carries the old and the new logical device name.
					/// </summary>
					public event DeviceNameChangedEventHandler DeviceNameChanged;
					public delegate void ServerNameChangedEventHandler(TreeNode tnSelectedNode);
					/// <summary>
					/// Carries the server node after its name was edited.
					/// </summary>
					public event ServerNameChangedEventHandler ServerNameChanged;
					//-------------------------------------------------------------------------
					//-------------------------------------------------------------------------
		private void AuswahlTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Level and node are stored before the type dispatch, so they are set even when a cast
			// below throws.
			gnCurrentKonfigTreeLevel = e.Node.Level;
			gtnCurrentAuswahlNodeR = e.Node;

			// Nodes are TreeNode subclasses, and the runtime type name decides what is shown and
			// how the choice tree is filled.
			Type t = e.Node.GetType();

			try
			{
				// Under a server, the choice tree offers a single placeholder logical device
				// labelled "LogicalDevice".
				if (t.Name == "CServer")
				{
					CServer cServer = (CServer)gtnCurrentAuswahlNodeR;
					pbFormMain_Properties.ShowProperties(cServer.lProperties, gtnCurrentAuswahlNodeR);
					tvKonfigTreeView.Nodes.Clear();
					ClogicalDevice clsLDevice = new ClogicalDevice();
					clsLDevice.Text = "LogicalDevice";
					tvKonfigTreeView.Nodes.Add(clsLDevice);
				}
				else if (t.Name == "ClogicalDevice")
				{
					// Under a logical device, the choice tree lists catalogue logical nodes
					// grouped by Group.
					ClogicalDevice cDevice = (ClogicalDevice)gtnCurrentAuswahlNodeR;
					pbFormMain_Properties.ShowProperties(cDevice.lProperties, gtnCurrentAuswahlNodeR);
					CreateChoose_LogicalNode(ref tvKonfigTreeView);
				}
				else if (t.Name == "ClogicalNode")
				{
					// Under a logical node, the choice tree lists the data objects defined for
					// that logical node class, looked up by sName.
					ClogicalNode cNode = (ClogicalNode)gtnCurrentAuswahlNodeR;
					pbFormMain_Properties.ShowProperties(cNode.lProperties, gtnCurrentAuswahlNodeR);
					CreateChoose_DataObjects(ref tvKonfigTreeView, cNode.sName);
				}
				else if (t.Name == "CdataObject")
				{
					// Under a data object, the choice tree lists the attributes of its common data
					// class, taken from sCDC.
					CdataObject cDaObj = (CdataObject)gtnCurrentAuswahlNodeR;
					pbFormMain_Properties.ShowProperties(cDaObj.lProperties, gtnCurrentAuswahlNodeR);
					CXML61850Description.CdesCommonDataClass cCDC = CXML61850Description.GetCDC(cDaObj.sCDC);
					CreateMainNode(ref tvKonfigTreeView, cCDC);
				}
				else if (t.Name == "CdataAttribute")
				{
					CdataAttribute cDaAtt = (CdataAttribute)gtnCurrentAuswahlNodeR;
					pbFormMain_Properties.ShowProperties(cDaAtt.lProperties, gtnCurrentAuswahlNodeR);
					// An attribute with an empty FC is structured, and its sType names a CDC whose
					// attributes are offered. An attribute with an FC is a leaf, so the choice
					// tree stays empty and double-click does nothing.
					if (cDaAtt.sFC == "")
					{
						CXML61850Description.CdesCommonDataClass cCDC = CXML61850Description.GetCDC(cDaAtt.sType);
						CreateMainNode(ref tvKonfigTreeView, cCDC);
					}
					else
					{
						tvKonfigTreeView.Nodes.Clear();
						gtnCurrentKonfigNodeL = null;
					}
				}
				// Exceptions are swallowed by the empty catch, so when a cast or lookup throws
				// this event is not raised.
				if (TreeNodeSelected != null)
				{
					this.TreeNodeSelected(e.Node);
				}
			}
			catch (System.Exception)
			{
			}
		}

	//-------------------------------------------------------------------------
			public void InitMainTab()
			{
				try
				{
					// Suppresses the project-changed flag while the root server is created.
					_bLoading = true;
					// The handler is added again on every call to this method.
					this.pbFormMain_Properties.PropertyChanged += new PropertyBox.PropertyChangedEventHandler(this.pbFormMain_Properties_PropertyChanged);
					this.gclsServer = new CServer();
					// The server name defaults to the sServerName property's default value; if
					// there is no such property, "Server" is used.
					CiecClassProperty cProperty = this.gclsServer.lProperties.Find(x => x.gtyXMLSave.sName == "sServerName");
					if (cProperty != null)
					{
						this.gclsServer.Text = cProperty.gtyValue.sDefault;
						this.gclsServer.sName = cProperty.gtyValue.sDefault;
					}
					else
					{
						this.gclsServer.Text = "Server";
						this.gclsServer.sName = "Server";
					}
					tvAuswahlTreeView.Nodes.Clear();
					tvAuswahlTreeView.Nodes.Add(this.gclsServer);
					// Selecting the root raises AfterSelect, which fills the property box and the
					// choice tree.
					tvAuswahlTreeView.SelectedNode = tvAuswahlTreeView.Nodes[0];
				}
				catch
				{
				
				}
				finally
				{
					// The finally block clears the flag even when setup fails.
					_bLoading = false;
				}
			}
	//-------------------------------------------------------------------------
			#endregion
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
			#region TabMain (TreeView)
		public void SelectConfigNode()
		{
			// Node 0 of the model tree must be a CServer. The properties are shown against the
			// last selected node, and the root is then selected again.
			CServer cServer = (CServer)this.tvAuswahlTreeView.Nodes[0];
			if (cServer.lProperties != null)
			{
				this.pbFormMain_Properties.ShowProperties(cServer.lProperties, this.gtnCurrentAuswahlNodeR);
			}
			this.tvAuswahlTreeView.SelectedNode = this.tvAuswahlTreeView.Nodes[0];
		}
		private void AuswahlTreeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Wired to the choice tree's ItemDrag. Only a left-button drag starts, and the dragged
			// node itself is the drag data.
			if (e.Button == MouseButtons.Left)
			{
				this.DoDragDrop(e.Item, DragDropEffects.Copy | DragDropEffects.Move);
			}
		}

		private void AuswahlTreeView_DragEnter(object sender, DragEventArgs e)
		{
			// Move is allowed only when the data is a TreeNode, CdataAttribute or CdataObject
			// format; any other data gets None and cannot be dropped.
			if (e.Data.GetDataPresent(typeof(TreeNode)) | e.Data.GetDataPresent(typeof(CdataAttribute)) | e.Data.GetDataPresent(typeof(CdataObject)))
			{
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Wired to the model tree's DragEnter, and applies the same format test as the choice
		/// tree's handler.
		/// </summary>
		private void KonfigTreeView_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(TreeNode)) | e.Data.GetDataPresent(typeof(CdataAttribute)) | e.Data.GetDataPresent(typeof(CdataObject)))
			{
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}
		
		/// <summary>
		/// Wired to the model tree's DragDrop. The dragged node is taken from the first matching
		/// format.
		/// </summary>
		private void KonfigTreeView_DragDrop(object sender, DragEventArgs e)
		{
			// If no format matches, the source stays an empty TreeNode.
			TreeNode tnDropNode = new TreeNode();
			if (e.Data.GetDataPresent(typeof(TreeNode)))
			{
				tnDropNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
			}
			else if (e.Data.GetDataPresent(typeof(CdataAttribute)))
			{
				tnDropNode = e.Data.GetData(typeof(CdataAttribute)) as TreeNode;
			}
			else if (e.Data.GetDataPresent(typeof(CdataObject)))
			{
				tnDropNode = e.Data.GetData(typeof(CdataObject)) as TreeNode;
			}
			else if (e.Data.GetDataPresent(typeof(ClogicalDevice)))
			{
				tnDropNode = e.Data.GetData(typeof(ClogicalDevice)) as TreeNode;
			}
			else if (e.Data.GetDataPresent(typeof(ClogicalNode)))
			{
				tnDropNode = e.Data.GetData(typeof(ClogicalNode)) as TreeNode;
			}

			// Punkt erzeugen
			Point p = tvAuswahlTreeView.PointToClient(new Point(e.X, e.Y));
			// The screen drop point is converted to model tree coordinates to find the node under
			// the cursor.
			TreeNode tnCurrent = this.tvAuswahlTreeView.GetNodeAt(p);
			// The drop is used only when the node under the cursor has the same Text as the node
			// already selected. Dropping on empty space or on another node does nothing.
			if (tnCurrent == null || gtnCurrentAuswahlNodeR.Text != tnCurrent.Text)
				return;

			this.gtnCurrentAuswahlNodeR = tnCurrent;
			User_CopyNode(tnDropNode);
		}

		private void User_CopyNode(TreeNode sourceNode)
		{
			// Any copy attempt marks the project changed, except while loading.
			if (!_bLoading)
			{
				CGlobal.ProjectChanged = true;
			}
		
			// The target must be the selected node at its recorded level; otherwise nothing is
			// added.
			if (gtnCurrentAuswahlNodeR != null && gnCurrentKonfigTreeLevel == gtnCurrentAuswahlNodeR.Level)
			{
				string sCurentType = gtnCurrentAuswahlNodeR.GetType().Name;
				// For data object or attribute targets, CheckNewDataObject rejects sources that
				// are not attributes and names that already exist.
				if (sCurentType == "CdataObject" | sCurentType == "CdataAttribute") // Wenn ein Object hinzugefuegt werden soll
				{
					if (!CheckNewDataObject(sourceNode))
						return;
				}
				else if (sCurentType == "ClogicalDevice")
				{
					// A logical device rejects a source whose Text equals that of an existing
					// child.
					foreach (TreeNode tnLN in this.gtnCurrentAuswahlNodeR.Nodes)
					{
						if (tnLN.Text == sourceNode.Text)
						{
							return;
						}
					}
				}
				else if (sCurentType == "CServer")
				{
					// A server holds at most one logical device; once it has a child, later copies
					// are ignored.
					if (gtnCurrentAuswahlNodeR.Nodes.Count >= 1)
						return;
				}
				else if (sCurentType == "ClogicalNode")
				{
					foreach (TreeNode tnDO in gtnCurrentAuswahlNodeR.Nodes)
					{
						if (((CdataObject)gtnCurrentKonfigNodeL).sOption == "M")
							return;
					}
				}
				// Top-level choice nodes under a device are group nodes. They are ignored when the
				// target is at level 1, so only their logical node leaves get copied.
				if (sourceNode.Level == 0 & gtnCurrentAuswahlNodeR.Level == 1)
				{
					return;
				}
				// CreateNewNode returns the node it added last, or null when nothing was added.
				object oNewNode = CreateNewNode(gtnCurrentAuswahlNodeR, sourceNode);
				if (oNewNode != null)
				{
					// A new logical node gets the lowest free instance number before the tree is
					// refreshed.
					if (oNewNode.GetType() == typeof(ClogicalNode))
						this.AddLogicalNode_CreateIndex((ClogicalNode)oNewNode);

					ClogicalDevice cNewNodeLD = oNewNode as ClogicalDevice;
					if (cNewNodeLD != null)
					{
						// A new device raises DeviceNameChanged with its own name as both the old
						// and the new name.
						this.DeviceNameChanged(cNewNodeLD.sName, cNewNodeLD.sName);
					}
				}

				// After a data object is added to a logical node, duplicate names are renumbered
				// and the children are re-sorted by nSortIx.
				if (sCurentType != "ClogicalDevice" & sCurentType != "CServer")
				{
					if (sCurentType == "ClogicalNode")
					{
						CheckDOInstanzen();
						SortDOinLogicalNode();
					}
				}
				this.tvAuswahlTreeView.Invalidate();
				this.gtnCurrentAuswahlNodeR.Expand();
			}
		}

		/// <summary>
		/// Dispatches on the type of gtnCurrentAuswahlNodeR; every caller passes that same node as
		/// ZielNode.
		/// </summary>
		private object CreateNewNode(TreeNode ZielNode, TreeNode DropNode)
		{
			object oRetNode = null;
			string s = this.gtnCurrentAuswahlNodeR.GetType().Name;
			if (s == "CServer")
			{
				// The new device takes the dropped node's Text as both label and sName, and also
				// as the value of the first entry in lProperties.
				this.gclslogicalDevice = new ClogicalDevice();
				this.gclslogicalDevice.Text = DropNode.Text;
				this.gclslogicalDevice.sName = DropNode.Text;
				if (this.gclslogicalDevice.lProperties != null)
				{
					this.gclslogicalDevice.lProperties[0].gtyValue.sValue = DropNode.Text;
				}
				ZielNode.Nodes.Add(this.gclslogicalDevice);
				// Every new device is created with LLN0 and LPHD1. LPHD gets instance 1 and its
				// sLNIndex property is set to "1".
				this.gclslogicalNode = new ClogicalNode();
				this.gclslogicalNode.SetNewLogicalNode("LLN0", true);
				this.gclslogicalDevice.Nodes.Add(this.gclslogicalNode);
				this.gclslogicalNode = new ClogicalNode();
				this.gclslogicalNode.SetNewLogicalNode("LPHD", true);
				CiecClassProperty cProperty = this.gclslogicalNode.lProperties.Find(x => x.gtyXMLSave.sName == "sLNIndex");
				if (cProperty != null)
				{
					cProperty.gtyValue.sValue = "1";
				}
				this.gclslogicalNode.nInstanz = 1;
				this.gclslogicalNode.Text = this.gclslogicalNode.sName + "1";
				this.gclslogicalDevice.Nodes.Add(this.gclslogicalNode);
				oRetNode = this.gclslogicalDevice;
			}
			else if (s == "ClogicalDevice")
			{
				// Only leaf choice nodes are copied; group nodes have children and produce no new
				// node.
				if (DropNode.Nodes.Count == 0)
				{
					ClogicalNode cNewNode = (ClogicalNode)DropNode;
					this.gclslogicalNode = new ClogicalNode();
					// The label is built from sName rather than Text, so the "{FullName}" suffix
					// shown in the choice tree is dropped.
					this.gclslogicalNode.Text = cNewNode.sName;
					this.gclslogicalNode.sName = cNewNode.sName;
					ZielNode.Nodes.Add(this.gclslogicalNode);
					// SetNewLogicalNode runs after the node is added to the device.
					this.gclslogicalNode.SetNewLogicalNode();
					oRetNode = this.gclslogicalNode;
				}
			}
			else if (s == "ClogicalNode")
			{
				// The new data object is built from gtnCurrentKonfigNodeL, not from DropNode;
				// level-1 sources are ignored.
				if (DropNode.Level == 1)
					return null;

				this.gclsdataObject = new CdataObject();
				this.gclsdataObject.SetNewDataObject(this.gtnCurrentKonfigNodeL);
				ZielNode.Nodes.Add(this.gclsdataObject);
				oRetNode = this.gclsdataObject;
			}
			else if (s == "CdataObject" | s == "CdataAttribute")
			{
				try
				{
					// A level-1 source is handled through its parent group and a level-0 source as
					// itself; other levels leave an empty TreeNode.
					TreeNode tnNode = new TreeNode();
					if (DropNode.Level == 1)
					{
						tnNode = DropNode.Parent;
					}
					else if (DropNode.Level == 0)
					{
						tnNode = DropNode;
					}
					if (tnNode != null)
					{
						CdataAttribute cAttribute = (CdataAttribute)tnNode;
						// A named top-level attribute with an empty FC is copied as a single
						// attribute. In every other case each child of tnNode is copied unless its
						// name is already present.
						if (cAttribute.sFC == "" & DropNode.Level == 0 & cAttribute.sName != null)
						{
							this.gclsdataAttribute = new CdataAttribute();
							this.gclsdataAttribute.SetNewAttribute(
								cAttribute.sName, 
								cAttribute.sFC,
								cAttribute.sType, 
								cAttribute.sAltType, 
								cAttribute.sOption, 
								cAttribute.nValueAccess,
								cAttribute.sTrgOpt,
								cAttribute.sAccess,
								cAttribute.xAltTypeEnable,
								cAttribute.sIntValue);

							
							ZielNode.Nodes.Add(this.gclsdataAttribute);
							oRetNode = this.gclsdataAttribute;
						}
						else
						{
							foreach (TreeNode tnAttribute in tnNode.Nodes)
							{
								bool bFound = false;
								foreach (object tnToCheck in ZielNode.Nodes)
								{
									// Names are compared through I61850Object.sName, so a child
									// already in the target is skipped. Example: an FC group with
									// stVal, q and t dropped on a node that already has q adds
									// only stVal and t.
									if (((I61850Object)tnToCheck).sName == ((I61850Object)tnAttribute).sName)
									{
										bFound = true;
										break;
									}
								}

								if (!bFound)
								{
									CdataAttribute cCopyAttribute = (CdataAttribute)tnAttribute;
									this.gclsdataAttribute = new CdataAttribute();
									// The Text is first set to the FC in parentheses followed by
									// the source Text, for example "(ST)stVal", before
									// SetNewAttribute runs.
									this.gclsdataAttribute.Text = "(" + cCopyAttribute.sFC + ")" + cCopyAttribute.Text;
									this.gclsdataAttribute.SetNewAttribute(
										cCopyAttribute.sName,
										cCopyAttribute.sFC,
										cCopyAttribute.sType,
										cCopyAttribute.sAltType,
										cCopyAttribute.sOption,
										cCopyAttribute.nValueAccess,
										cCopyAttribute.sTrgOpt,
										cCopyAttribute.sAccess,
										cCopyAttribute.xAltTypeEnable,
										cCopyAttribute.sIntValue);
									ZielNode.Nodes.Add(this.gclsdataAttribute);
									// Ends as the last attribute added, or null if every name was
									// already present.
									oRetNode = this.gclsdataAttribute;
								}
							}
						}
					}
				}
				catch
				{
				}
			}
			// A failed cast inside the try block is swallowed, so the result is whatever was set
			// before the failure.
			return oRetNode;
		}

		/// <summary>
		/// Counts up from 1 and takes the first instance number that no logical node with the same
		/// sName holds. The search runs in the first logical device visited and returns there.
		/// Example: XCBR1 and XCBR3 present gives instance 2 and the label prefix+"XCBR2".
		/// </summary>
		private void AddLogicalNode_CreateIndex(ClogicalNode cNewNode)
		{
			foreach(CServer serv in this.tvAuswahlTreeView.Nodes)
			{
				foreach (ClogicalDevice lDev in serv.Nodes)
				{
					List<ClogicalNode> refNodeList = new List<ClogicalNode>();

					foreach (ClogicalNode LN in lDev.Nodes)
					{
						if (LN.sName == cNewNode.sName)
						{
							refNodeList.Add(LN);
						}
					}
					{
						for (int nInstanz = 1; nInstanz < 65000; nInstanz++)
						{
							if (refNodeList.Find(x => x.nInstanz == nInstanz) == null)
							{
								cNewNode.nInstanz = nInstanz;
								int nLNIndex = cNewNode.nInstanz;
								cNewNode.Text = cNewNode.sPraefix + cNewNode.sName + nLNIndex.ToString();
								CiecClassProperty cProperty = cNewNode.lProperties.Find(x => x.gtyXMLSave.sName == "sLNIndex");
								if (cProperty != null)
								{
									cProperty.gtyValue.sValue = nLNIndex.ToString();
								}
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Works on the selected logical node, or on the parent of the selected node when the
		/// selection is not a logical node. Every child is cast to CdataObject.
		/// </summary>
		private void CheckDOInstanzen()
		{
			TreeNode tnLN;
			if (this.gtnCurrentAuswahlNodeR.GetType() == typeof(ClogicalNode))
			{
				tnLN = this.gtnCurrentAuswahlNodeR;
			}
			else
			{
				tnLN = this.gtnCurrentAuswahlNodeR.Parent;
			}
			List<CdataObject> lRefDOs = new List<CdataObject>();

			List<CdataObject> alAllDOs = new List<CdataObject>();
			foreach (CdataObject cDataObject in tnLN.Nodes)
			{
				alAllDOs.Add(cDataObject);
				// Mandatory objects never start a name group, and each name is collected once.
				if(cDataObject.sOption == "M")
					continue;
				if(lRefDOs.Find(x => x.sName == cDataObject.sName) != null)
					continue;					
				lRefDOs.Add(cDataObject);
			}
			
			// Within each collected name, the first object keeps its plain name and instance 0,
			// and later ones get the name plus 1, 2 and so on. Example: three "Ind" become Ind,
			// Ind1, Ind2.
			foreach (CdataObject cDataObject in lRefDOs)
			{
				int iCounter = 0;
				foreach (CdataObject cDataObj in alAllDOs.FindAll(x => x.sName == cDataObject.sName))
				{
					if(iCounter == 0)
					{
						cDataObj.sFullName = cDataObj.sName;
					}
					else
					{
						cDataObj.sFullName = cDataObj.sName + iCounter.ToString();
					}
					cDataObj.Text = cDataObj.sFullName;
					cDataObj.nInstanz = iCounter++;
				}
			}
			
			// Refreshes the extra text of the data objects under the selected logical node after
			// the renames.
			TreeNodeLNZusatztext();
		}

		/// <summary>
		/// Copies the children to an array, clears them, and adds them back ordered by nSortIx.
		/// OrderBy is stable, so equal keys keep their earlier order.
		/// </summary>
		private void SortDOinLogicalNode()
		{
			tvAuswahlTreeView.BeginUpdate();

			CdataObject cADataObject = new CdataObject();
			TreeNodeCollection tnNods = this.gtnCurrentAuswahlNodeR.Nodes;

			CdataObject[] cNode = new CdataObject[this.gtnCurrentAuswahlNodeR.Nodes.Count];
			this.gtnCurrentAuswahlNodeR.Nodes.CopyTo(cNode,0);
			this.gtnCurrentAuswahlNodeR.Nodes.Clear();

			try
			{
				foreach (CdataObject cSort in cNode.OrderBy(CdataObject => CdataObject.nSortIx))
				{
					this.gtnCurrentAuswahlNodeR.Nodes.Add(cSort);
				}
			}
			catch
			{
			}
			// EndUpdate runs even if re-adding throws, because the catch above swallows the
			// exception.
			tvAuswahlTreeView.EndUpdate();
		}
		//--------------------------------------------------------------------------
		//--------------------------------------------------------------------------
	#endregion
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
			#region TabKonfig (TreeView)
		//-----------------------------------
		private void tvKonfigTreeView_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Every type branch below ends with the same node as the source. Any other type, such
			// as CServer, leaves an empty TreeNode, which the checks in User_CopyNode then reject.
			if (this.gtnCurrentKonfigNodeL != null)
			{
				TreeNode TreeNodeSourceNode = new TreeNode();

				Type t = this.gtnCurrentKonfigNodeL.GetType();
				if (t.FullName == "System.Windows.Forms.TreeNode")
				{
					TreeNodeSourceNode = this.gtnCurrentKonfigNodeL;
				}
				else if (t.FullName == "PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.CdataAttribute")
				{
					TreeNodeSourceNode = (CdataAttribute)this.gtnCurrentKonfigNodeL;
				}
				else if (t.FullName == "PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.CdataObject")
				{
					TreeNodeSourceNode = (CdataObject)this.gtnCurrentKonfigNodeL;
				}
				else if (t.FullName == "PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.ClogicalDevice")
				{
					TreeNodeSourceNode = (ClogicalDevice)this.gtnCurrentKonfigNodeL;
				}
				else if (t.FullName == "PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.ClogicalNode")
				{
					TreeNodeSourceNode = (ClogicalNode)this.gtnCurrentKonfigNodeL;
				}

				User_CopyNode(TreeNodeSourceNode);
			}
		}
		//-----------------------------------
		private void tvKonfigTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Stores the choice selection, then sets SelectedImageIndex to the node's own
			// ImageIndex so the icon does not change on selection.
			Type t = e.Node.GetType();	
			this.gtnCurrentKonfigNodeL = e.Node;
			try
			{
				if (t.Name == "CServer")
				{
					CServer cServer = (CServer)e.Node;
					tvKonfigTreeView.SelectedImageIndex = cServer.ImageIndex;
				}
				else if (t.Name == "ClogicalDevice")
				{
					ClogicalDevice cDevice = (ClogicalDevice)e.Node;
					tvKonfigTreeView.SelectedImageIndex = cDevice.ImageIndex;
				}
				else if (t.Name == "ClogicalNode")
				{
					ClogicalNode cNode = (ClogicalNode)e.Node;
					tvKonfigTreeView.SelectedImageIndex = cNode.ImageIndex;
				}
				else if (t.Name == "CdataObject")
				{
					CdataObject cDaObj = (CdataObject)e.Node;
					tvKonfigTreeView.SelectedImageIndex = cDaObj.ImageIndex;
				}
				else if (t.Name == "CdataAttribute")
				{
					CdataAttribute cDaAtt = (CdataAttribute)e.Node;
					tvKonfigTreeView.SelectedImageIndex = cDaAtt.ImageIndex;
				}
			}
			catch
			{
			}
			// Raised after the image update, even if that update threw.
			if (TreeNodeSelected != null)
			{
				this.TreeNodeSelected(e.Node);
			}
		}
		//--------------------------------------------------------------------------
		//--------------------------------------------------------------------------
	#endregion
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
			private void AuswahlTreeView_KeyDown(object sender, KeyEventArgs e)
			{
				// Entfernen vor Auswahl
				if (e.KeyValue == 46 | e.KeyValue == 8)
				{
					// Key values 46 and 8 (Delete and Backspace) act like the left button and
					// remove the selected model node.
					this.btnKonfig_ToLeft_Click(null, null);
				}
			}
			/// <summary>
			/// Button that copies the selected choice node into the model tree.
			/// </summary>
			public System.Windows.Forms.Button btnKonfig_ToRight;

			//-------------------------------------------------------------------------
			//-------------------------------------------------------------------------
			private void btnKonfig_ToRight_Click(object sender, EventArgs e)
			{
				try
				{
					// Reuses the double-click handler; that handler ignores its arguments, so
					// passing nulls is enough.
					tvKonfigTreeView_MouseDoubleClick(null, null);
				}
				catch{}
			}
			//-------------------------------------------------------------------------
			//-------------------------------------------------------------------------
			public System.Windows.Forms.Button btnKonfig_ToLeft;
			/// <summary>
			/// Removes the selected model node. The server is never removed, and
			/// CheckObject_IfReferenced must pass first; it shows an error naming the data set when
			/// it does not.
			/// </summary>
			private void btnKonfig_ToLeft_Click(object sender, EventArgs e)
			{
				try
				{
					tvAuswahlTreeView.BeginUpdate();
					
					if (!_bLoading)
					{
						CGlobal.ProjectChanged = true;
					}

					if (gtnCurrentAuswahlNodeR.GetType().Name != "CServer" && CheckObject_IfReferenced(gtnCurrentAuswahlNodeR))
					{
						bool xDelObj = false;
						if (gtnCurrentAuswahlNodeR.GetType().Name == "ClogicalDevice")
						{
							// Logical devices are always removable; LLN0 and LPHD logical nodes
							// are kept.
							xDelObj = true;
						}
						else if (gtnCurrentAuswahlNodeR.GetType().Name == "ClogicalNode")
						{
							ClogicalNode cLogicalNode = (ClogicalNode)gtnCurrentAuswahlNodeR;
							xDelObj =  ((cLogicalNode.sName != "LLN0") & (cLogicalNode.sName != "LPHD"));
						}
						else if (gtnCurrentAuswahlNodeR.GetType().Name == "CdataObject")
						{
							CdataObject cDataObject = (CdataObject)gtnCurrentAuswahlNodeR;
							// Mandatory data objects ("M") are kept; for others the instances are
							// renumbered before removal.
							xDelObj = cDataObject.sOption != "M";
							if (xDelObj)
							{
								CheckDOInstanzen();
							}
						}
						else if (gtnCurrentAuswahlNodeR.GetType().Name == "CdataAttribute")
						{
							CdataAttribute cDataAttr = (CdataAttribute)gtnCurrentAuswahlNodeR;
							// Attributes with option "M" or "AC_NSG_M" are kept.
							xDelObj = (cDataAttr.sOption != "M" && cDataAttr.sOption != "AC_NSG_M" &&
									   (cDataAttr.sOption != "AC_CO_M" | cDataAttr.sOption != "AC_ST"));
							
							// Parent.Parent is a logical node when the attribute sits directly
							// under a data object. Under LLN0, attributes with option "AC_LN0_M"
							// are also kept.
							if (gtnCurrentAuswahlNodeR.Parent.Parent.GetType() == typeof(ClogicalNode))
							{
								if (((ClogicalNode)gtnCurrentAuswahlNodeR.Parent.Parent).sName == "LLN0")
								{
									if (cDataAttr.sOption == "AC_LN0_M")
									{
										xDelObj = false;
									}
								}
							}
						}
						if (xDelObj)
						{
							// Removes SelectedNode, which AfterSelect keeps equal to
							// gtnCurrentAuswahlNodeR.
							tvAuswahlTreeView.SelectedNode.Remove();
						}
						if (gtnCurrentAuswahlNodeR.GetType() == typeof(CdataObject) & xDelObj)
						{
							CheckDOInstanzen();
						}
					}
					tvAuswahlTreeView.EndUpdate();
				}
				catch{}
			}
			
			//-------------------------------------------------------------------------
			//-------------------------------------------------------------------------
			#region Add Zusatztext
				public void TreeViewZusatztext()
				{
					// Refreshes the extra text of every data object in the model, and of data
					// objects nested directly inside them; deeper levels are not visited.
					tvAuswahlTreeView.BeginUpdate();
					foreach (CServer cServer in tvAuswahlTreeView.Nodes)
					{
						foreach (ClogicalDevice cDevice in cServer.Nodes)
						{
							foreach (ClogicalNode cNode in cDevice.Nodes)
							{
								foreach (CdataObject cDaObj in cNode.Nodes)
								{
									cDaObj.GetZusatztext();
									foreach (TreeNode tnNode in cDaObj.Nodes)
									{
										if (tnNode.GetType().Name == "CdataObject")
										{
											CdataObject cDO = (CdataObject)tnNode;
											cDO.GetZusatztext();
										}
									}
								}
							}
						}
					}

					tvAuswahlTreeView.EndUpdate();
				}
				//--------------------------------------------------------------------------
				//--------------------------------------------------------------------------
				private void pbFormMain_Properties_PropertyChanged(object sender, EventArgs e, CiecClassProperty cRaiseProperty)
				{
					// Only edits made in a TextBox are handled; for other editors only the
					// enclosing data object's text is refreshed.
					TextBox cTextBox = null;
					if (sender.GetType().Name == "TextBox")
					{
						cTextBox = (TextBox)sender;
					}
					if (cTextBox != null)
					{
						if (cRaiseProperty.gtyXMLSave.sName == "sServerName")
						{
							// The server is renamed and ServerNameChanged is raised only when the
							// text really differs.
							if (!tvAuswahlTreeView.SelectedNode.Text.Equals(cTextBox.Text))
							{
								tvAuswahlTreeView.SelectedNode.Text = cTextBox.Text;
								CServer cServer = (CServer)tvAuswahlTreeView.SelectedNode;
								cServer.sName = cTextBox.Text;
								this.ServerNameChanged(tvAuswahlTreeView.SelectedNode);
							}
						}
						else if (cRaiseProperty.gtyXMLSave.sName == "sDeviceName")
						{
							// sName takes the property value, while data sets and the node label
							// take the TextBox text.
							ClogicalDevice cDevice = (ClogicalDevice)tvAuswahlTreeView.SelectedNode;
							cDevice.sName = cRaiseProperty.gtyValue.sValue;

							// The old name is read from the node Text before that Text is updated
							// at the end of this branch.
							string oldDevName = tvAuswahlTreeView.SelectedNode.Text;
							foreach (CdataSet cDataSet in CGlobal.glDataSet)
							{
								foreach (CdataSetEntry entry in cDataSet.gaDataSetEntries)
								{
									if (entry.sLogicalDeviceName == oldDevName)
									{
										entry.sLogicalDeviceName = cTextBox.Text;
										// String Replace changes every occurrence of the old name
										// in the reference. Example: "LD1" to "LD2" turns
										// "LD1/XCBR1.Pos" into "LD2/XCBR1.Pos".
										entry.sReferenceName = entry.sReferenceName.Replace(oldDevName, cTextBox.Text);
										entry.Text = entry.sReferenceName;
									}
								}
								foreach (IEC61850Class.GOOSE.CgooseBlock.CGooseSubsciberMappingAttr gsma in cDataSet.glGooseRxNameList)
								{
									if (gsma.ReferenceName != null)
									{
										gsma.ReferenceName = gsma.ReferenceName.Replace(oldDevName, cTextBox.Text);
									}
								}
							}
							//------
							if (DeviceNameChanged != null)
							{
								DeviceNameChanged(oldDevName, cTextBox.Text);
							}
							tvAuswahlTreeView.SelectedNode.Text = cTextBox.Text;
						}
						else if (cRaiseProperty.gtyXMLSave.sName == "sLNPraefix")
						{
							ClogicalNode cNNode = (ClogicalNode)tvAuswahlTreeView.SelectedNode;
							cNNode.sPraefix = cTextBox.Text;
							// LogicalNode_NameChanged reads the old name from the node Text, so it
							// must run before the Text is set on the next line. The new name is
							// prefix + sName + instance.
							LogicalNode_NameChanged(cNNode.sPraefix + cNNode.sName + System.Convert.ToString(cNNode.nInstanz));
							tvAuswahlTreeView.SelectedNode.Text = cNNode.sPraefix + cNNode.sName + System.Convert.ToString(cNNode.nInstanz);
						}
						else if (cRaiseProperty.gtyXMLSave.sName == "sLNIndex")
						{
							ClogicalNode cNNode = (ClogicalNode)tvAuswahlTreeView.SelectedNode;
							int nInstanz;
							// Text that is not a number gives instance 0, because TryParse sets
							// the out value to 0 on failure.
							int.TryParse(cTextBox.Text, out nInstanz);
							cNNode.nInstanz = nInstanz;
							LogicalNode_NameChanged(cNNode.sPraefix + cNNode.sName + System.Convert.ToString(cNNode.nInstanz));
							tvAuswahlTreeView.SelectedNode.Text = cNNode.sPraefix + cNNode.sName + System.Convert.ToString(cNNode.nInstanz);
						}
						//-------------------------
						if (this.gtnCurrentAuswahlNodeR.GetType().Name == "CdataAttribute")
						{
							CdataAttribute cDA = (CdataAttribute)this.gtnCurrentAuswahlNodeR;
							// For attributes whose first type attribute is "ARRAYIX", the edited
							// value becomes the new array length.
							if (cDA.aTypeAttributes != null && cDA.aTypeAttributes.Length > 0 && cDA.aTypeAttributes[0] == "ARRAYIX")
							{
								CGlobal.ChangeArrayLen(cRaiseProperty.gtyValue.sValue, cDA);
							}
						}
					}
					// Runs for every property change, so the enclosing data object's extra text
					// always reflects the edit.
					TreeNodeDOZusatztext();
				}

				//--------------------------------------------------------------------------
				//--------------------------------------------------------------------------
				private void LogicalNode_NameChanged(string sNewName)
				{
					// The selected node must be a logical node, and its current Text is taken as
					// the old name.
					ClogicalNode cNNode = (ClogicalNode)tvAuswahlTreeView.SelectedNode;
					string sOldName = tvAuswahlTreeView.SelectedNode.Text;
					foreach (CdataSet cDataSet in CGlobal.glDataSet)
					{
						foreach (CdataSetEntry entry in cDataSet.gaDataSetEntries)
						{
							// Matching entries get the new name in their reference and MMS
							// strings, along with the node's current prefix and instance.
							if (entry.sLogicalNodeName == sOldName)
							{
								entry.sLogicalNodeName = sNewName;
								entry.sReferenceName = entry.sReferenceName.Replace(sOldName, sNewName);
								entry.sMMSText = entry.sMMSText.Replace(sOldName, sNewName);
								entry.Text = entry.sReferenceName;
								entry.sLNPrefix = cNNode.sPraefix;
                                int nInstanz = cNNode.nInstanz;
								entry.sLNInstanz = nInstanz.ToString();
							}
						}
						foreach (IEC61850Class.GOOSE.CgooseBlock.CGooseSubsciberMappingAttr gsma in cDataSet.glGooseRxNameList)
						{
							if (gsma.ReferenceName != null)
							{
								// GOOSE receive mappings have every occurrence of the old name
								// replaced in their reference.
								gsma.ReferenceName = gsma.ReferenceName.Replace(sOldName, sNewName);
							}
						}
					}
				}
			//-------------------------------------------------------------------------
			//-------------------------------------------------------------------------
			//-------------------------
			//-------------------------
			void TreeNodeLNZusatztext()
			{
				tvAuswahlTreeView.BeginUpdate();

				// Acts only when a logical node is selected, refreshing the extra text of its
				// direct data object children.
				if (this.gtnCurrentAuswahlNodeR.GetType().Name == "ClogicalNode")
				{
					foreach (TreeNode tnNode in this.gtnCurrentAuswahlNodeR.Nodes)
					{
						if (tnNode.GetType().Name == "CdataObject")
						{
							CdataObject cDO = (CdataObject)tnNode;
							cDO.GetZusatztext();
						}
					}
				}

				tvAuswahlTreeView.EndUpdate();
			}
			//-------------------------
			//-------------------------
			void TreeNodeDOZusatztext()
			{
				tvAuswahlTreeView.BeginUpdate();
				
				// The data object found is the nearest ancestor of the selected node, not the node
				// itself.
				CdataObject cDataObject = FindNextDOinNode(this.gtnCurrentAuswahlNodeR);
				if(cDataObject != null)
					cDataObject.GetZusatztext();

				tvAuswahlTreeView.EndUpdate();
			}

			//-------------------------
			//-------------------------
			private CdataObject FindNextDOinNode(TreeNode tnMainNode)
			{
				// Walks up through the parents recursively. It returns the first CdataObject
				// ancestor, or null at the root. Example: attribute → data object → logical node
				// returns that data object.
				if (tnMainNode.Parent != null)
				{
					if (tnMainNode.Parent.GetType().Name == "CdataObject")
					{
						return (CdataObject)tnMainNode.Parent;
					}
					return FindNextDOinNode(tnMainNode.Parent);
				}
				return null;
			}
			//-------------------------
			//-------------------------
			void AddComboboxText(string[] aNewItems, ComboBox cbxCombobox)
			{
				// Adds each string not already in the combo box. Items are checked after each add,
				// so a repeated input string is also added only once.
				bool xNewItem;
				foreach (string s in aNewItems)
				{
					xNewItem = true;
					foreach (object oItem in cbxCombobox.Items)
					{
						// Doppelter
						if ((string)oItem == s)
						{
							xNewItem = false;
							break;
						}
					}
					if (xNewItem)
						cbxCombobox.Items.Add(s);
				}
			}
			//-------------------------
			//-------------------------
			void CreateChoose_LogicalNode(ref TreeView tvChoosereeView)
			{
				// Groups come from the catalogue filtered by the current edition, the current norm
				// and Enable.
				List<string> aGroups = new List<string>();
				tvChoosereeView.Nodes.Clear();
				tvChoosereeView.BeginUpdate();

				List<CXML61850Description.CdesLogicalNode> lLogsNodes = CXML61850Description.LogicalNodeList.FindAll(
					x => x.Edition == CGlobal.gsCurrentEdition &
						 x.Enable == true & x.Norm == CGlobal.gsCurrentNorm);
				// For IEC61850-7-4 edition E1, enabled IEC61400 logical nodes of that edition are
				// added as well.
				if (CGlobal.gsCurrentNorm == "IEC61850-7-4" && CGlobal.gsCurrentEdition == "E1")
				{
					lLogsNodes.AddRange(
						CXML61850Description.LogicalNodeList.FindAll(
							x => x.Edition == CGlobal.gsCurrentEdition &
								 x.Enable == true & x.Norm == "IEC61400"));
				}

				if (lLogsNodes != null)
				{
					foreach (CXML61850Description.CdesLogicalNode cLNode in lLogsNodes)
					{
						// Groups keep the order in which they are first met; each becomes a
						// top-level node holding its logical nodes.
						if (aGroups.Find(x => x == cLNode.Group) == null)
						{
							aGroups.Add(cLNode.Group);
						}
					}
					foreach (string sGroup in aGroups)
					{
						ClogicalNode cNode = new ClogicalNode();
						cNode.Text = sGroup;
						int nindex = tvChoosereeView.Nodes.Add(cNode);
						TreeNode tnNode = tvChoosereeView.Nodes[nindex];
						foreach (CXML61850Description.CdesLogicalNode cLNode in lLogsNodes.FindAll(x => x.Group == sGroup))
						{
							// LLN0 is never offered, because CreateNewNode already adds it to
							// every new device.
							if (cLNode.Name != "LLN0")
							{
								ClogicalNode cNodeL = new ClogicalNode();
								cNodeL.sName = cLNode.Name;
								// The label pads the name with spaces and appends the full name in
								// braces, while sName holds only the bare name.
								cNodeL.Text = cLNode.Name + "      {" + cLNode.FullName + "}";
								tnNode.Nodes.Add(cNodeL);
							}
						}
					}
				}
				// Sorts the tree once alphabetically, then turns Sorted off so nodes added later
				// are not sorted automatically.
				tvChoosereeView.Sort();
				tvChoosereeView.Sorted = false;
				tvChoosereeView.EndUpdate();
			}
			//-------------------------
			//-------------------------
			void CreateChoose_DataObjects(ref TreeView tvChoosereeView, string sLogicalNodeName)
			{
				List<string> AvailableCommonDataClass = new List<string>();
				tvChoosereeView.Nodes.Clear();
				tvChoosereeView.BeginUpdate();
				// An unknown logical node name leaves the choice tree empty.
				CXML61850Description.CdesLogicalNode cLDN = CXML61850Description.GetLogicalNode(sLogicalNodeName);
				if (cLDN != null)
				{
					foreach (CXML61850Description.CdesDataObject cDO in cLDN.DataObjects)
					{
						CdataObject cDataObj = new CdataObject();
						cDataObj.SetNewDataObject(sLogicalNodeName, cDO, false, true);
						tvChoosereeView.Nodes.Add(cDataObj);
					}
				}
				tvChoosereeView.EndUpdate();
			}
			//-------------------------
			//-------------------------
			private void CreateMainNode(ref TreeView TreeView, CXML61850Description.CdesCommonDataClass cCDC)
			{
				// The tree is cleared even when cCDC is null, which leaves it empty.
				TreeView.Nodes.Clear();
				if(cCDC == null)
				{
					return;
				}
				TreeView.BeginUpdate();
				CreateMainNodeAttributes(ref TreeView, cCDC);
				TreeView.EndUpdate();
			}
			//-------------------------
			//-------------------------
			private void CreateMainNodeAttributes(ref TreeView TreeView, CXML61850Description.CdesCommonDataClass cCDC)
			{
				// nIndex counts the FC groups that found a description; each tooltip goes to the
				// top-level node at that position.
				CdataAttribute newAttr;
				int nIndex = 0;
				bool xEnable;
				bool xAltTypeOption = false;
				foreach (CXML61850Description.CdesDataAttribute cDA in cCDC.Attributes)
				{
					// Attributes whose FC is exactly "SG|SE" are never offered.
					if (cDA.FC == "SG|SE")
						continue;

					newAttr = new CdataAttribute();
					newAttr.Text = cDA.Name;
					if (gtnCurrentAuswahlNodeR.GetType().Name == "CdataObject")
					{
						// The alternate-type flag comes from the selected data object; for other
						// selections it stays false.
						xAltTypeOption = ((CdataObject)gtnCurrentAuswahlNodeR).xAltTypeEnable;
					}

					newAttr.SetNewAttribute(cDA.Name, 
											cDA.FC, 
											cDA.AttributeType, 
											cDA.AttributeAltType,
											cDA.Option, 
											(int)cDA.ValueAccess, 
											cDA.TriggerOption, 
											cDA.AccessTypInfo, 
											xAltTypeOption,
											cDA.InitValue);
					xEnable = true;

					// One group node per FC text: an FC that already has a group is not added
					// again.
					foreach (TreeNode tnFC in TreeView.Nodes)
					{
						if (tnFC.Text == newAttr.sFC)
						{
							xEnable = false;
							break;
						}
					}

					if (xEnable)
					{
						CdataAttribute tNode = new CdataAttribute();
						tNode.Text = newAttr.sFC;
						tNode.SelectedImageIndex = 6;
						tNode.ImageIndex = 6;
						// For an empty FC a group node is built but not added.
						if(newAttr.sFC != "")
							TreeView.Nodes.Add(tNode);

						CXML61850Description.CdesFunctionalConstraint cFCDescription = CXML61850Description.GetFCDescription(newAttr.sFC);
						if (cFCDescription != null)
						{
							TreeView.Nodes[nIndex].ToolTipText = cFCDescription.Description;
							nIndex++;
						}
					}

					if(newAttr.sFC == "")
					{
						// Attributes without an FC sit at top level rather than in a group.
						TreeView.Nodes.Add(newAttr);
                    }
					else
					{
						foreach (TreeNode tnFC in TreeView.Nodes)
						{
							if (tnFC.Text == newAttr.sFC)
							{
								// Attributes with option "AC_LN0_EX" are left out when the
								// selected node's parent is a logical node other than LLN0.
								if (gtnCurrentAuswahlNodeR.Parent.GetType() == typeof(ClogicalNode))
								{
									if (((ClogicalNode)gtnCurrentAuswahlNodeR.Parent).sName != "LLN0")
									{
										if (newAttr.sOption == "AC_LN0_EX")
											break;
									}
								}
								tnFC.Nodes.Add(newAttr);
								break;
							}
						}
					}
					// The whole tree is expanded after each attribute is placed.
					TreeView.ExpandAll();
				}
			}
			/// <summary>
			/// True for mandatory objects, for "PICS_SUBST", or when the debug "select all DO"
			/// option is checked.
			/// </summary>
			private bool CheckConditionDO(string sOption)
			{
				// alle anzeigen
				if (sOption == "M"
					| CGlobal.gframeOptions.chbxfrmOptions_DebugSelectAllDO.Checked
					| sOption == "PICS_SUBST")
				{
					return true;
				}
				return false;
			}
			//-------------------------
			//-------------------------
			private bool CkeckConditionDA(string sOption)
			{
				// alle anzeigen
				if (sOption == "M"
					| sOption == "AC_NSG_M"
					| sOption == "AC_ST"
					| CGlobal.gframeOptions.chbxfrmOptions_DebugSelectAllDA.Checked )
				{
					return true;
				}
				return false;
			}
			//-------------------------
			//-------------------------
			private bool CheckNewDataObject(TreeNode tnSourceNode)
			{
				int i = 0;
	
				if (tnSourceNode.GetType().Name != "CdataAttribute")
				{
					return false;
				}
				CdataAttribute cDataAttrib = (CdataAttribute)tnSourceNode;

				// Rejects the source when its sName already exists among the target's children.
				foreach (CdataAttribute cDataAttribute in gtnCurrentAuswahlNodeR.Nodes)
				{
					if (cDataAttribute.sName == cDataAttrib.sName)
					{
						return false;
					}
				}

				// For a top-level choice selection with children, any child name already in the
				// target rejects the whole group. A child that is not an attribute reuses the
				// previous name.
				if (cDataAttrib.Nodes.Count > 0 & gtnCurrentKonfigNodeL.Level == 0)
				{
					string sAttrib = "";
					for(i = 0; i < cDataAttrib.Nodes.Count; i++)
					{
						if (cDataAttrib.Nodes[i].GetType().Name == "CdataAttribute")
						{
							sAttrib = ((CdataAttribute)cDataAttrib.Nodes[i]).sName;
						}
						foreach (object oAttrib in gtnCurrentAuswahlNodeR.Nodes)
						{
							if (((CdataAttribute)oAttrib).sName == sAttrib)
							{
								return false;
							}
						}
					}
				}
				// Rejects a source whose parent has a non-null sName.
				if (tnSourceNode.Parent != null)
				{
					if (((CdataAttribute)tnSourceNode.Parent).sName != null)
					{
						return false;
					}
				}
				return true;
			}
			//--------------------------------------------------------
			//--------------------------------------------------------
			private void GetNodes(List<TreeNode> lNodes, TreeNode tnNode)
			{
				// Collects the node and all its descendants in pre-order.
				lNodes.Add(tnNode);
				foreach (TreeNode tnSubNode in tnNode.Nodes)
				{
					GetNodes(lNodes, tnSubNode);
				}
			}
			//--------------------------------------------------------
			//--------------------------------------------------------
			private bool CheckObject_IfReferenced(TreeNode tnNode)
			{
				// Compares the full paths of the subtree with the source path of every data set
				// entry after FC segments are stripped. It returns false and shows an error for
				// each data set with a match.
				List<TreeNode> lFoundNodes = new List<TreeNode>();
				GetNodes(lFoundNodes, tnNode);

				bool bRetVal = true;
				// In the message template, "###1" is replaced with the node text and "###2" with
				// the data set name.
				string sRefError = CXMLPrgDescription.GetElementText("sMsg_DeleteNodeError").Replace("###1", tnNode.Text);

				foreach (CdataSet cDataSet in CGlobal.glDataSet)
				{
					foreach (CdataSetEntry cEntry in cDataSet.gaDataSetEntries)
					{
						string sSourNodePath = cEntry.tnSourceNodeRef.FullPath;
						// Each listed two-letter FC followed by a backslash is removed as plain
						// text. Example: "A\ST\B" becomes "A\B".
						sSourNodePath = sSourNodePath.Replace("US\\","").Replace("MS\\","").Replace("SE\\","").Replace("SV\\","").Replace("GS\\","");
						sSourNodePath = sSourNodePath.Replace("GO\\","").Replace("BR\\","").Replace("LG\\","").Replace("RP\\","").Replace("SG\\","")
							.Replace("SP\\","").Replace("DC\\","");
						sSourNodePath = sSourNodePath.Replace("CF\\","").Replace("CO\\","").Replace("ST\\","").Replace("MX\\","").Replace("OR\\","")
							.Replace("BL\\","").Replace("SR\\","");
						if (lFoundNodes.Find(x => x.FullPath == sSourNodePath) != null)
						{
							MessageBox.Show(sRefError.Replace("###2", cDataSet.sName), CXMLPrgDescription.GetElementText("sMsg_Error"),
											MessageBoxButtons.OK, MessageBoxIcon.Error);
							bRetVal = false;
							// The break leaves only the current data set's loop, so the remaining
							// data sets are still checked.
							break;
						}
					}
				}
				return bRetVal;
			}
			//--------------------------------------------------------
			//--------------------------------------------------------
			private void splitterTreeView_SplitterMoved(object sender, SplitterEventArgs e)
			{
				// Keeps both buttons 8 pixels to the right of the splitter's left edge.
				Point pA = this.btnKonfig_ToRight.Location;
				pA.X = this.splitterTreeView.Location.X + 8;
				this.btnKonfig_ToRight.Location = pA;
				pA = this.btnKonfig_ToLeft.Location;
				pA.X = this.splitterTreeView.Location.X + 8;
				this.btnKonfig_ToLeft.Location = pA;
			}
			
		#endregion
		//--------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// Disposes the component container only when disposing is true.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and wires the events. The model tree receives DragEnter, DragDrop,
		/// AfterSelect and KeyDown; the choice tree starts drags and handles double-click. The
		/// image list keys its seven images 0 to 6.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(uiTabMain));
			this.splitterProperty = new System.Windows.Forms.Splitter();
			this.tvAuswahlTreeView = new System.Windows.Forms.TreeView();
			this.ilTreeNode = new System.Windows.Forms.ImageList(this.components);
			this.btnKonfig_ToLeft = new System.Windows.Forms.Button();
			this.btnKonfig_ToRight = new System.Windows.Forms.Button();
			this.splitterTreeView = new System.Windows.Forms.Splitter();
			this.tvKonfigTreeView = new System.Windows.Forms.TreeView();
			this.ttTooltip = new System.Windows.Forms.ToolTip(this.components);
			this.plTopRight = new System.Windows.Forms.Panel();
			this.pbFormMain_Properties = new PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms.PropertyBox();
			this.plTopRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitterProperty
			// 
			resources.ApplyResources(this.splitterProperty, "splitterProperty");
			this.splitterProperty.Name = "splitterProperty";
			this.splitterProperty.TabStop = false;
			// 
			// tvAuswahlTreeView
			// 
			this.tvAuswahlTreeView.AllowDrop = true;
			resources.ApplyResources(this.tvAuswahlTreeView, "tvAuswahlTreeView");
			this.tvAuswahlTreeView.HideSelection = false;
			this.tvAuswahlTreeView.ImageList = this.ilTreeNode;
			this.tvAuswahlTreeView.Name = "tvAuswahlTreeView";
			this.tvAuswahlTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.AuswahlTreeView_AfterSelect);
			this.tvAuswahlTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.KonfigTreeView_DragDrop);
			this.tvAuswahlTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.KonfigTreeView_DragEnter);
			this.tvAuswahlTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AuswahlTreeView_KeyDown);
			// 
			// ilTreeNode
			// 
			this.ilTreeNode.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTreeNode.ImageStream")));
			this.ilTreeNode.TransparentColor = System.Drawing.Color.White;
			this.ilTreeNode.Images.SetKeyName(0, "Section_Server.bmp");
			this.ilTreeNode.Images.SetKeyName(1, "Section_LD.bmp");
			this.ilTreeNode.Images.SetKeyName(2, "Section_LN.bmp");
			this.ilTreeNode.Images.SetKeyName(3, "Section_DO.bmp");
			this.ilTreeNode.Images.SetKeyName(4, "Section_DA.bmp");
			this.ilTreeNode.Images.SetKeyName(5, "Section_DADO.bmp");
			this.ilTreeNode.Images.SetKeyName(6, "Section_FC.bmp");
			// 
			// btnKonfig_ToLeft
			// 
			resources.ApplyResources(this.btnKonfig_ToLeft, "btnKonfig_ToLeft");
			this.btnKonfig_ToLeft.Name = "btnKonfig_ToLeft";
			this.btnKonfig_ToLeft.UseVisualStyleBackColor = true;
			this.btnKonfig_ToLeft.Click += new System.EventHandler(this.btnKonfig_ToLeft_Click);
			// 
			// btnKonfig_ToRight
			// 
			resources.ApplyResources(this.btnKonfig_ToRight, "btnKonfig_ToRight");
			this.btnKonfig_ToRight.Name = "btnKonfig_ToRight";
			this.btnKonfig_ToRight.UseVisualStyleBackColor = true;
			this.btnKonfig_ToRight.Click += new System.EventHandler(this.btnKonfig_ToRight_Click);
			// 
			// splitterTreeView
			// 
			this.splitterTreeView.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.splitterTreeView, "splitterTreeView");
			this.splitterTreeView.Name = "splitterTreeView";
			this.splitterTreeView.TabStop = false;
			this.splitterTreeView.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterTreeView_SplitterMoved);
			// 
			// tvKonfigTreeView
			// 
			this.tvKonfigTreeView.AllowDrop = true;
			resources.ApplyResources(this.tvKonfigTreeView, "tvKonfigTreeView");
			this.tvKonfigTreeView.HideSelection = false;
			this.tvKonfigTreeView.ImageList = this.ilTreeNode;
			this.tvKonfigTreeView.Name = "tvKonfigTreeView";
			this.tvKonfigTreeView.ShowNodeToolTips = true;
			this.tvKonfigTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.AuswahlTreeView_ItemDrag);
			this.tvKonfigTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvKonfigTreeView_AfterSelect);
			this.tvKonfigTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.AuswahlTreeView_DragEnter);
			this.tvKonfigTreeView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tvKonfigTreeView_MouseDoubleClick);
			// 
			// ttTooltip
			// 
			this.ttTooltip.AutoPopDelay = 5000;
			this.ttTooltip.InitialDelay = 5;
			this.ttTooltip.ReshowDelay = 10;
			// 
			// plTopRight
			// 
			this.plTopRight.Controls.Add(this.tvAuswahlTreeView);
			resources.ApplyResources(this.plTopRight, "plTopRight");
			this.plTopRight.Name = "plTopRight";
			// 
			// pbFormMain_Properties
			// 
			resources.ApplyResources(this.pbFormMain_Properties, "pbFormMain_Properties");
			this.pbFormMain_Properties.BackColor = System.Drawing.SystemColors.Control;
			this.pbFormMain_Properties.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pbFormMain_Properties.Name = "pbFormMain_Properties";
			// 
			// uiTabMain
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pbFormMain_Properties);
			this.Controls.Add(this.splitterProperty);
			this.Controls.Add(this.btnKonfig_ToLeft);
			this.Controls.Add(this.btnKonfig_ToRight);
			this.Controls.Add(this.plTopRight);
			this.Controls.Add(this.splitterTreeView);
			this.Controls.Add(this.tvKonfigTreeView);
			this.Name = "uiTabMain";
			this.plTopRight.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}

	#endregion
}
