/*
 * Supplies the PROFINET topology model to the topology editor and writes connections drawn there
 * back into the PROFINET configuration. GetModel stores the root's project handle and controller
 * guid, builds the TopologyModel and marks every node with this provider. GetPNConfig later uses
 * those stored values to find the live configuration. UpdateConnection and DeleteConnection parse
 * the station name and port number out of the connector URIs. They then find the matching port of
 * the source device and change its peer settings inside a compound undo action.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ELREVIA.TopologyEditor;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.TopologyEditor.Connectors;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ResourceManager;
using PELTELOR.ElreVia.Core.Logging;

namespace PELTELOR.ElreVia.ProfinetIO.TopologyEditor
{
	[TypeGuid("{347E143C-8C14-4E88-9C64-941C399975D8}")]
	class ProfinetModelProvider : ITopologyModelProvider, ITopologyUpdateable
	{
		int projectHandle;
		Guid controllerGuid;

		public ProfinetModelProvider()
		{
			this.DefaultLayer = new ProfinetLayer();
		}

		public TopologyMatch CheckTopologySupport(IMetaObject root)
		{
			// Every root, including null, is reported as a good match.
			return TopologyMatch.Good;
		}

		public string DisplayName
		{
			get { return "PROFINET_NEU"; }
		}

		public ITopologyModel GetModel(IMetaObject root, TopologyOrigin origin)
		{
			ITopologyModel model;
			if (root != null)
			{
				this.projectHandle = root.ProjectHandle;
				this.controllerGuid = root.ObjectGuid;

				model = new TopologyModel(root.ProjectHandle, root.ObjectGuid, origin);
			}
			else
			{
				// controllerGuid is left unchanged, because a handle of -1 makes GetPNConfig
				// ignore it.
				this.projectHandle = -1;
				model = new TopologyModel(-1, Guid.Empty, origin);
			}

			// add ProfiNet specific providers for topology items
			foreach (ITopologyNode node in model.Nodes)
			{
				node.ModelProvider = this;
			}

			return model;
		}

		public ITopologyLayer DefaultLayer { get; private set; }

		public IList<ITopologyLayer> OptionalLayers => null;

		public IDictionary<ITopologyEditor, ITopologyEditorInfo> EditorRootDictionary => null;

		public void ResumeUpdates(ITopologyEditor editor, ITopologyEditorInfo editorInfo)
		{
		}

		public void SuspendUpdates(ITopologyEditor editor)
		{
		}

		public void UpdateConnection(ITopologyConnection connection)
		{
			var pnUtil = new TopologyConfigUtil();
			PNIOConfig pnConfig = GetPNConfig();
			if (connection.SourceConnectorUri != null && connection.SourceConnectorUri.Length >= 8
				&& connection.DestConnectorUri != null && connection.DestConnectorUri.Length >= 8)
			{
				// The last 8 characters form the connector part and the single character before
				// them is dropped, so for a URI of 12 characters the station name is its first 3
				// characters.
				string sourceStationName = connection.SourceConnectorUri.Substring(
					0, connection.SourceConnectorUri.Length - 9);
				string sourceStationType = connection.SourceConnectorUri.Substring(
					connection.SourceConnectorUri.Length - 8);
				ushort sourceId = 0;

				string destStationName = connection.DestConnectorUri.Substring(
					0, connection.DestConnectorUri.Length - 9);
				string destStationType = connection.DestConnectorUri.Substring(
					connection.DestConnectorUri.Length - 8);
				ushort destId = 0;

				// The port number is the text after the fifth character of the connector part, and
				// if either side fails to parse, nothing is changed.
				if (ushort.TryParse(sourceStationType.Substring(5), out sourceId)
					&& ushort.TryParse(destStationType.Substring(5), out destId))
				{
					// pnConfig may be null, since GetPNConfig can return null.
					var pnSourceDev = pnConfig?.FindDevice(sourceStationName);
					if (pnSourceDev != null)
					{
						// Each PDev that holds the source port gets its own compound undo action,
						// opened on the primary project's undo manager.
						foreach (var pdev in pnSourceDev.pdevs)
						{
							var pdevPort = pdev.ports.Find((p) => p.PortNr == sourceId);
							if (pdevPort != null)
							{
								var undoManager = APEnvironment.ObjectMgr.GetUndoManager(PrimaryProjectHandle);
								undoManager.BeginCompoundAction("PN TopoEditor-Update");
								try
								{
									// A line delay of 600 is passed only when both the source and
									// destination devices are IRT; otherwise null is passed.
									uint? lineDelay = null;
									if (pnSourceDev.IsIRT)
									{
										var pnDestDev = pnConfig.FindDevice(destStationName);
										if (pnDestDev != null && pnDestDev.IsIRT )
										{
											lineDelay = 600;
										}
									}

									pnUtil.UpdatePeerPortConfig(pnConfig, pnSourceDev, pdevPort,
										destStationName, destId, lineDelay);
								}
								catch
								{

								}
								finally
								{
									// Ending in finally keeps the compound action balanced even
									// when the update throws, since the catch discards the
									// exception.
									undoManager.EndCompoundAction();
								}

							}
						}
					}
				}
			}
		}

		public void DeleteConnection(ITopologyConnection connection)
		{
			var pnUtil = new TopologyConfigUtil();
			PNIOConfig pnConfig = GetPNConfig();
			if (connection.SourceConnectorUri != null && connection.SourceConnectorUri.Length >= 8)
			{
				string sourceStationName = connection.SourceConnectorUri.Substring(
					0, connection.SourceConnectorUri.Length - 9);
				string sourceStationType = connection.SourceConnectorUri.Substring(
					connection.SourceConnectorUri.Length - 8);
				ushort sourceId = 0;

				if (ushort.TryParse(sourceStationType.Substring(5), out sourceId))
				{
					var pnSourceDev = pnConfig?.FindDevice(sourceStationName);
					if (pnSourceDev != null)
					{
						foreach (var pdev in pnSourceDev.pdevs)
						{
							var pdevPort = pdev.ports.Find((p) => p.PortNr == sourceId);
							if (pdevPort != null)
							{
								var undoManager = APEnvironment.ObjectMgr.GetUndoManager(PrimaryProjectHandle);
								undoManager.BeginCompoundAction("PN TopoEditor-Update");
								try
								{
									// Only the source port's peer entry is removed, and the
									// destination URI is never read.
									pnUtil.DeletePeerPortConfig(pnConfig, pnSourceDev, pdevPort);
								}
								catch
								{

								}
								finally
								{
									undoManager.EndCompoundAction();
								}
							}
						}
					}
				}
			}
		}

		internal int PrimaryProjectHandle
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
		}

		/// <summary>
		/// Looks up the configuration by the handle and guid stored in GetModel when the handle is
		/// not negative. A handle of -1, set when GetModel got no root, falls back to the first
		/// configuration in the controller's PNConfigs enumeration, or null when there is none.
		/// </summary>
		internal PNIOConfig GetPNConfig()
		{
			// we operate on actual config instead of frozen copy
			if (projectHandle >= 0)
			{
				return APEnvironment.ConfigController.FindPNConfigByDevice(projectHandle, controllerGuid);
			}
			else
			{
				// find first controller
				if (APEnvironment.ConfigController.PNConfigs.Count > 0)
				{
					foreach (var pnConfig in APEnvironment.ConfigController.PNConfigs)
					{
						return pnConfig.Value;
					}
				}
			}

			return null;
		}
	}
}
