/*
 * Reads the redundancy settings of two controllers and carries out two switch commands on a single
 * controller. The read first finds two online devices. One comes from the device above the
 * redundancy object's PLC logic ancestor, the other from the device the redundancy object refers
 * to. ReadSettings then connects to each, reads PLC1 and then PLC2 asynchronously while keeping
 * the UI responsive, and merges the results into the project's redundancy object. PLC1 replaces
 * the settings wholesale, and PLC2 supplies only its own side. The switch commands connect one
 * device, start one asynchronous request, poll it to completion and report failure. Every path
 * brackets its work with a wait cursor, a progress display and a SharedConnect/SharedDisconnect
 * pair that uses the same token object.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Core.MessageStorage;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.RedundancyObject;

namespace PELTELOR.ElreVia.Redundancy
{
	/// <summary>	
	/// Command for reading settings and safe settings in project
	/// </summary>
	[TypeGuid("{60075872-EAAF-4A8A-81EA-FD6B07C92F3D}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_edt_redundancy_settings_common.htm")]
	public class ReadSettingsCommand : AbstractRedundancySettingsCommand
	{
		/// <summary>
		/// Tokens under which this command is reachable in batch mode.
		/// </summary>
		private static readonly string[] BATCH_CMD = new string[] { "redundancy", "readsettings" };
		
		#region ICommand implementation

		/// <summary>
		/// Returns the name of this command 
		/// </summary>
		public override string Name
		{
			get { return Properties.Resources.ReadSettingsCommandName; }
		}

		/// <summary>
		/// Returns the description of this command 
		/// </summary>
		public override string Description
		{
			get { return Properties.Resources.ReadSettingsCommandDescription; }
		}

		/// <summary>
		/// Command string for batch mode
		/// </summary>
		public override string[] BatchCommand
		{
			get { return ReadSettingsCommand.BATCH_CMD; }
		}

		/// <summary>
		/// Executes this command 
		/// </summary>
		/// <param name="guidObject">the object on which to execute this command</param>
		public override void Execute(Guid guidObject)
		{
			// Get object which invokes command 
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// Reads the object the command was invoked on in the primary project; the redundancy
			// object's own GUID is expected here.
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject); // guidObject = redundancyObject guid

			// The "as" cast yields null if the object is not a redundancy object; its
			// DeviceObjectGuid is read further down.
			IRedundancyObject redObject = metaObject.Object as IRedundancyObject;

			// Get plc device(s)
			_ = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid).Object;

			// Both devices start as null and stay null if their lookup fails; ReadSettings returns
			// at once when both are null.
			IOnlineDevice8 onlineDevicePlcParent = null;
			IOnlineDevice8 onlineDevicePlcRed = null;

			/// get the online device of parent device object ( PLC Logic -> PLC -> Device object)
			IMetaObjectStub parentDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
			// Climbs the parent chain from the redundancy object, one stub per step, until it
			// reaches the root (an empty parent GUID) or the first PLC logic ancestor, whose own
			// parent is taken as the controller device.
			while (parentDevice.ParentObjectGuid != Guid.Empty)
			{
				parentDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, parentDevice.ParentObjectGuid);
				if (typeof(IPlcLogicObject).IsAssignableFrom(parentDevice.ObjectType))
				{
					// If the PLC logic object's parent is not an IDeviceObject6, the walk stops
					// and PLC1 stays null.
					if(!(APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, parentDevice.ParentObjectGuid).Object is IDeviceObject6 deviceObject))
						break;
					onlineDevicePlcParent = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;
					break;
				}
			}

			// The second controller comes from the device GUID stored in the redundancy object;
			// checking existence first keeps a dangling reference from being read.
			if (APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, redObject.DeviceObjectGuid))
			{
				if (APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, redObject.DeviceObjectGuid).Object is IDeviceObject6 deviceObject)
				{
					onlineDevicePlcRed = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;
				}
			}

			// With a null page, ReadSettings loads and saves the redundancy object through the
			// object manager instead of through an editor page.
			ReadSettings(null, onlineDevicePlcParent, onlineDevicePlcRed, guidObject);
		}
        #endregion  

        /// <summary>
        /// Reads settings from up to two controllers and merges them into the redundancy object,
        /// taken from the page when one is given and otherwise loaded by GUID. A null device counts
        /// as a connection error and is reported, but the other device is still read.
        /// </summary>
        internal static void ReadSettings(RedundancySettingsPage page, IOnlineDevice8 onlineDevicePlc1, IOnlineDevice8 onlineDevicePlc2, Guid guidRedundancyObject)
		{
			// With no device there is nothing to connect to, so no cursor, progress or message is
			// shown.
			if (onlineDevicePlc1 == null && onlineDevicePlc2 == null)
				return;

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Get object which invokes command
            IMetaObject metaRedundancyObject = null;
			// An editor page supplies its own copy of the object; the same page is asked again
			// with true once a change has to be written.
			if (page != null)
            {
                metaRedundancyObject = page.GetMetaObject(false);
            }
			else
            {
                metaRedundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidRedundancyObject); // guidObject = redundancyObject guid
            }

			IRedundancyObject redObject = metaRedundancyObject.Object as IRedundancyObject;

			// Created only once a read starts, so the outer finally checks it for null before
			// finishing.
			IProgressCallback progress = null;
			
			// A fresh token object per device is passed to SharedConnect and the same instance
			// later to SharedDisconnect, tying the disconnect to this caller's connection.
			object sharedConnection1 = null;
			object sharedConnection2 = null;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// A missing device sets its error flag but leaves the message empty, so the report
				// further down shows only the generic text for that PLC.
				bool connectionErrorPlc1 = false;
				string errorMessagePlc1 = String.Empty;
				bool connectionErrorPlc2 = false;
				string errorMessagePlc2 = String.Empty;

				if (onlineDevicePlc1 != null) 
				{
					try
					{
						sharedConnection1 = new object();
						onlineDevicePlc1.SharedConnect(sharedConnection1);
					}
					catch (Exception ex)
					{
						connectionErrorPlc1 = true;
						errorMessagePlc1 = ex.Message;
					}

					// SharedConnect can return without throwing and still leave the device
					// unconnected; that case gets the not-connected text, while a thrown message
					// is kept as it is.
					if (!onlineDevicePlc1.IsConnected && !connectionErrorPlc1)
					{
						connectionErrorPlc1 = true;
						errorMessagePlc1 = Properties.Resources.ErrorNotConnected;
					}
				}
				else
				{
					connectionErrorPlc1 = true;
				}

				if (onlineDevicePlc2 != null) 
				{
					try
					{
						sharedConnection2 = new object();
						onlineDevicePlc2.SharedConnect(sharedConnection2);
					}
					catch (Exception ex)
					{
						connectionErrorPlc2 = true;
						errorMessagePlc2 = ex.Message;
					}

					if (!onlineDevicePlc2.IsConnected && !connectionErrorPlc2)
					{
						connectionErrorPlc2 = true;
						errorMessagePlc2 = Properties.Resources.ErrorNotConnected;
					}
				}
				else
				{
					connectionErrorPlc2 = true;
				}

				RedundancyServiceHandler redServiceHandlerPlc1 = null;
				IAsyncResult beginPlc1 = null;

				RedundancyServiceHandler redServiceHandlerPlc2 = null;
				IAsyncResult beginPlc2 = null;

				bool errorReadSettingsPlc1 = false;
				bool errorReadSettingsPlc2 = false;
				string errorSwitchOverPlc2 = string.Empty;
                // The read runs if at least one controller connected; a failed PLC is skipped
                // inside and reported afterwards.
                if (connectionErrorPlc1 == false || connectionErrorPlc2 == false)
				{
					// The two keys PLC1 reports are kept here so that PLC2's keys can be compared
					// with them; they stay empty if PLC1 was not read or its visu line is not TCP.
					string securityKeyPlc1FromPlc1 = string.Empty;
					string securityKeyPlc2FromPlc1 = string.Empty;

					try
					{
						// The progress cannot be aborted; each PLC advances it once, whether or
						// not that PLC is read.
						progress = APEnvironment.Engine.StartLengthyOperation();
						progress.Abortable = false;
						progress.NextTask(Properties.Resources.StateReadSettingsText, 3, String.Empty);

						if (connectionErrorPlc1 == false)
						{
							redServiceHandlerPlc1 = new RedundancyServiceHandler(onlineDevicePlc1);
							beginPlc1 = redServiceHandlerPlc1.BeginReadSettings(null, null);
						}

						// A null async result counts as completed, so a PLC that was skipped still
						// advances the progress exactly once.
						bool completedPlc1 = beginPlc1 == null || beginPlc1.IsCompleted;
						if (completedPlc1)
						{
							progress.TaskProgress(String.Empty);
						}

						// Polls every 100 ms and pumps window messages in between, so the UI stays
						// responsive; there is no timeout, and the loop waits until the read
						// completes.
						while (completedPlc1 == false)
						{
							completedPlc1 = beginPlc1.IsCompleted;
							if (completedPlc1)
							{
								progress.TaskProgress(String.Empty);
							}
							Application.DoEvents();
							System.Threading.Thread.Sleep(100);
						}

						// The handler is non-null only when PLC1 connected and its read was
						// started. Any exception from here on is swallowed and only marks PLC1's
						// read as failed.
						if (redServiceHandlerPlc1 != null)
						{
							try
							{
								IRedundancySettings settingsPlc1 = redServiceHandlerPlc1.EndReadSettings(beginPlc1);

								// TransmitSynchServices is copied from the project into the read
								// settings, so the project's value survives the replacement below
								// and never counts as a difference.
								if (settingsPlc1 is IRedundancySettings3 && redObject.Settings is IRedundancySettings3)
								{
									((IRedundancySettings3)settingsPlc1).TransmitSynchServices = ((IRedundancySettings3)redObject.Settings).TransmitSynchServices;
								}

								if (settingsPlc1 is IRedundancySettings6 && redObject.Settings is IRedundancySettings6)
								{
									IOnlineDevice23 onlineDevice2 = onlineDevicePlc1 as IOnlineDevice23;
									if(onlineDevice2?.RuntimeSystemVersion >= new Version(3, 5, 17, 0))
									{
										IRedundancySettings6 redundancySettings6 = settingsPlc1 as IRedundancySettings6;
										// The read settings may lack a visu part; one is created
										// from the project object so ReadStandardParams has
										// something to fill.
										if (redundancySettings6.VisuSettings == null)
											redundancySettings6.CreateVisuSettings(redObject);
										
										VisuRedundancy.IVisuRedundancySettings visuRedSettings = redundancySettings6.VisuSettings;
										VisuRedundancyServiceHandler visuRedServiceHandler = new VisuRedundancyServiceHandler(onlineDevice2);
										// Passed by ref, so the handler may replace the instance;
										// the line type checked next comes from this result.
										visuRedServiceHandler.ReadStandardParams(ref visuRedSettings);

										// Read the security keys and enable TLS if both are present
										if (visuRedSettings.LineType == VisuRedundancy.EVisuRedundancyLine.TCP)
										{
											if (redundancySettings6.VisuSettings.TCPSettings == null)
												redundancySettings6.VisuSettings.CreateVisuSettingsTCP();
											
											VisuRedundancy.IVisuRedundancySettingsTCP tCPSettingsPlc1 = redundancySettings6.VisuSettings.TCPSettings;
											// The true flag marks this as PLC1's read; both keys
											// come back as out values and are kept for the PLC2
											// comparison.
											visuRedServiceHandler.ReadTCPParams(ref tCPSettingsPlc1, out securityKeyPlc1FromPlc1, out securityKeyPlc2FromPlc1, true); // PLC1

											// TLS is switched on only when PLC1 returns both keys;
											// with one or none, UseTLS is left as read.
											if (String.IsNullOrEmpty(securityKeyPlc1FromPlc1) == false && String.IsNullOrEmpty(securityKeyPlc2FromPlc1) == false)
											{
												tCPSettingsPlc1.UseTLS = true;
											}
										}

										// The second switch-over IP address and port are taken
										// from the project rather than from PLC1, so they do not
										// cause a difference in IsEqual; the PLC2 branch updates
										// them from PLC2 itself.
										VisuRedundancy.IVisuRedundancySettingsTCP tcpSettingsRead = redundancySettings6.VisuSettings.TCPSettings;
										VisuRedundancy.IVisuRedundancySettingsTCP tcpSettingsCurrent = ((RedundancyObject.IRedundancySettings6)redObject.Settings).VisuSettings?.TCPSettings;
										if (tcpSettingsRead != null && tcpSettingsCurrent != null)
										{
											tcpSettingsRead.IpAddressSwitchOver2 = tcpSettingsCurrent.IpAddressSwitchOver2;

											tcpSettingsRead.PortSwitchOver2 = tcpSettingsCurrent.PortSwitchOver2;
										}
									}
								}

								// STORE INFOS IN CURRENTLY TO MODIFY REDUNDANCY OBJECT
								if (settingsPlc1.IsEqual(redObject.Settings) == false)
								{
									// The object is switched to a modifiable copy only once; after
									// that IsToModify stays true, and the PLC2 branches reuse the
									// same copy.
									if (metaRedundancyObject == null || !metaRedundancyObject.IsToModify)
									{
										if (page != null)
                                        {
                                            metaRedundancyObject = page.GetMetaObject(true);
                                        }
										else
                                        {
                                            // Without a page, a modifiable copy of the read object
                                            // is requested from the object manager.
                                            metaRedundancyObject = APEnvironment.ObjectMgr.GetObjectToModify(metaRedundancyObject);
                                        }

                                        // Re-read from the modifiable copy so that the following
                                        // write does not land on the read-only instance.
                                        redObject = metaRedundancyObject.Object as IRedundancyObject;
									}

									// A clone is stored, so the project object does not share its
									// instance with the settings object returned by the read.
									redObject.Settings = (IRedundancySettings)((ICloneable)settingsPlc1).Clone(); // convert to specific settings and clone
								}
							}
							catch
							{
								errorReadSettingsPlc1 = true;
							}
						}

						// PLC2 is read only after PLC1's result has been fully merged, so the two
						// reads run one after the other.
						if (connectionErrorPlc2 == false)
						{
							redServiceHandlerPlc2 = new RedundancyServiceHandler(onlineDevicePlc2);
							beginPlc2 = redServiceHandlerPlc2.BeginReadSettings(null, null);
						}

						bool completedPlc2 = beginPlc2 == null || beginPlc2.IsCompleted;
						if (completedPlc2)
						{
							progress.TaskProgress(String.Empty);
						}

						while (completedPlc2 == false)
						{
							completedPlc2 = beginPlc2.IsCompleted;
							if (completedPlc2)
							{
								progress.TaskProgress(String.Empty);
							}
							Application.DoEvents();
							System.Threading.Thread.Sleep(100);
						}

						if (redServiceHandlerPlc2 != null)
						{
							try
							{
								// PLC2 reports its own values in its Plc1 fields; below they are
								// mapped onto the project's Plc2 fields. For example, PLC2's
								// EthercatNICSettingPlc1 becomes the project's
								// EthercatNICSettingPlc2.
								IRedundancySettings settingsPlc2 = redServiceHandlerPlc2.EndReadSettings(beginPlc2) as IRedundancySettings2;

								// STORE INFOS IN CURRENTLY TO MODIFY REDUNDANCY OBJECT
								if (settingsPlc2.EthercatNICSettingPlc1 != redObject.Settings.EthercatNICSettingPlc2 || (settingsPlc2 is IRedundancySettings2 && redObject.Settings is IRedundancySettings2 && ((IRedundancySettings2)settingsPlc2).MacAddressPlc1 != ((IRedundancySettings2)redObject.Settings).MacAddressPlc2))
								{
									// Reached when PLC2's NIC setting, or its MAC address where
									// both sides support IRedundancySettings2, differs from the
									// project's PLC2 values.
									if (metaRedundancyObject == null || !metaRedundancyObject.IsToModify)
									{
										if (page != null)
                                        {
                                            metaRedundancyObject = page.GetMetaObject(true);
                                        }
										else
                                        {
                                            metaRedundancyObject = APEnvironment.ObjectMgr.GetObjectToModify(metaRedundancyObject);
                                        }

                                        redObject = metaRedundancyObject.Object as IRedundancyObject;
									}

									// The MAC address and, when both sides support
									// IRedundancySettings4, the redundancy NIC setting are mapped
									// from Plc1 to Plc2 in the same way.
									redObject.Settings.EthercatNICSettingPlc2 = settingsPlc2.EthercatNICSettingPlc1;
									if (settingsPlc2 is IRedundancySettings4 && redObject.Settings is IRedundancySettings4)
									{
										((IRedundancySettings4)redObject.Settings).EthercatNICSettingPlc2Redundancy = ((IRedundancySettings4)settingsPlc2).EthercatNICSettingPlc1Redundancy;
									}
									((IRedundancySettings2)redObject.Settings).MacAddressPlc2 = ((IRedundancySettings2)settingsPlc2).MacAddressPlc1;
								}

								// The same interface check and runtime-version check as for PLC1,
								// applied to PLC2's device.
								if (settingsPlc2 is IRedundancySettings6 && redObject.Settings is IRedundancySettings6)
								{
									IOnlineDevice23 onlineDevice2 = onlineDevicePlc2 as IOnlineDevice23;
									if (onlineDevice2?.RuntimeSystemVersion >= new Version(3, 5, 17, 0))
									{
										IRedundancySettings6 redundancySettings6 = settingsPlc2 as IRedundancySettings6;
										if (redundancySettings6.VisuSettings == null)
											redundancySettings6.CreateVisuSettings(redObject as IRedundancyObject);

										VisuRedundancy.IVisuRedundancySettings visuRedSettings = redundancySettings6.VisuSettings;
										VisuRedundancyServiceHandler visuRedServiceHandler = new VisuRedundancyServiceHandler(onlineDevice2);
										visuRedServiceHandler.ReadStandardParams(ref visuRedSettings);

										// Read the security keys and enable TLS if they match those read from PLC1
										if (visuRedSettings.LineType == VisuRedundancy.EVisuRedundancyLine.TCP)
										{
											string securityKeyPlc1 = string.Empty;
											string securityKeyPlc2 = string.Empty;

											if (redundancySettings6.VisuSettings.TCPSettings == null)
												redundancySettings6.VisuSettings.CreateVisuSettingsTCP();
																		
											VisuRedundancy.IVisuRedundancySettingsTCP tCPSettingsPlc2 = redundancySettings6.VisuSettings.TCPSettings;
											// The false flag marks PLC2's read; the keys it
											// returns are compared with those from PLC1.
											visuRedServiceHandler.ReadTCPParams(ref tCPSettingsPlc2, out securityKeyPlc1, out securityKeyPlc2, false); // PLC2

											// TLS is enabled for PLC2 only when both keys equal
											// PLC1's. A mismatch marks PLC2 as failed with the key
											// text, which is reported only if PLC2's connection
											// succeeded.
											if (String.Equals(securityKeyPlc1FromPlc1, securityKeyPlc1) && String.Equals(securityKeyPlc2FromPlc1, securityKeyPlc2))
											{
												tCPSettingsPlc2.UseTLS = true;
											}
											else
											{
												errorReadSettingsPlc2 = true;
												errorSwitchOverPlc2 = Properties.Resources.ErrorReadThumbs;
											}
										}

										VisuRedundancy.IVisuRedundancySettingsTCP tcpSettingsRead = redundancySettings6.VisuSettings.TCPSettings;
										VisuRedundancy.IVisuRedundancySettingsTCP tcpSettingsCurrent = (redObject.Settings as RedundancyObject.IRedundancySettings6).VisuSettings?.TCPSettings;

										// Here the direction is the reverse of PLC1's: PLC2's
										// switch-over address and port overwrite the project
										// values, and only when one of them differs.
										if (tcpSettingsCurrent != null && tcpSettingsRead != null)
										{
											if (tcpSettingsCurrent.IpAddressSwitchOver2 != tcpSettingsRead.IpAddressSwitchOver2 || tcpSettingsCurrent.PortSwitchOver2 != tcpSettingsRead.PortSwitchOver2)
											{
												if (metaRedundancyObject == null || !metaRedundancyObject.IsToModify)
												{
													if (page != null)
                                                    {
                                                        metaRedundancyObject = page.GetMetaObject(true);
                                                    }
													else
                                                    {
                                                        metaRedundancyObject = APEnvironment.ObjectMgr.GetObjectToModify(metaRedundancyObject);
                                                    }

                                                    redObject = metaRedundancyObject.Object as IRedundancyObject;
													// After switching to the modifiable copy, the
													// reference must point into that copy, or the write
													// would go to the read-only settings.
													tcpSettingsCurrent = (redObject.Settings as RedundancyObject.IRedundancySettings6).VisuSettings.TCPSettings;
												}

												if (tcpSettingsCurrent != null)
												{
													tcpSettingsCurrent.IpAddressSwitchOver2 = tcpSettingsRead.IpAddressSwitchOver2;
													tcpSettingsCurrent.PortSwitchOver2 = tcpSettingsRead.PortSwitchOver2;
												}
											}
										}
									}
								}
							}
							catch
							{
								errorReadSettingsPlc2 = true;
							}
						}
					}
					finally
					{
						// Runs even if a PLC read threw, so any change already merged is kept. A
						// page only reloads its view, while the non-page path commits the object
						// through SetObject.
						if (metaRedundancyObject != null && metaRedundancyObject.IsToModify)
						{
							if (page != null)
							{
								page.Reload();
							}
							else
							{
								APEnvironment.ObjectMgr.SetObject(metaRedundancyObject, true, null);
							}
						}
					}
				}

				// For each PLC a connection error takes precedence over a read error, and a detail
				// text is appended after a colon when one exists.
				if (connectionErrorPlc1)
				{
					if (String.IsNullOrWhiteSpace(errorMessagePlc1))
					{
						APEnvironment.MessageService.Error(Properties.Resources.ErrorReadSettingsPlc1, "ErrorReadSettingsPlc1");
					}
					else
					{
						APEnvironment.MessageService.Error(String.Format("{0}: {1}", Properties.Resources.ErrorReadSettingsPlc1, errorMessagePlc1), "ErrorReadSettingsPlc1");
					}
				}
				else if (errorReadSettingsPlc1)
				{
					APEnvironment.MessageService.Error(Properties.Resources.ErrorReadSettingsPlc1, "ErrorReadSettingsPlc1");
				}

				if (connectionErrorPlc2)
				{
					if (String.IsNullOrWhiteSpace(errorMessagePlc2))
					{
						APEnvironment.MessageService.Error(Properties.Resources.ErrorReadSettingsPlc2, "ErrorReadSettingsPlc2");
					}
					else
					{
						APEnvironment.MessageService.Error(String.Format("{0}: {1}", Properties.Resources.ErrorReadSettingsPlc2, errorMessagePlc2), "ErrorReadSettingsPlc2");
					}
				}
				else if (errorReadSettingsPlc2)
				{
					if (String.IsNullOrWhiteSpace(errorSwitchOverPlc2))
					{
						APEnvironment.MessageService.Error(Properties.Resources.ErrorReadSettingsPlc2, "ErrorReadSettingsPlc2");
					}
					else
					{
						APEnvironment.MessageService.Error(String.Format("{0}: {1}", Properties.Resources.ErrorReadSettingsPlc2, errorSwitchOverPlc2), "ErrorReadSettingsPlc2");
					}
				}
			}
			catch (Exception ex)
			{
				// Catches failures outside the per-PLC handlers, for example while starting the
				// progress, and shows them with the exception message.
				APEnvironment.MessageService.Error(String.Format(Properties.Resources.ErrorReadSettings, ex.Message), "ErrorReadSettings");
			}
			finally
			{
				// Disconnects only a device that is still connected, and ignores errors, so the
				// progress is always finished and the cursor reset.
				if(onlineDevicePlc1 != null && onlineDevicePlc1.IsConnected)
				{
					try
					{
						onlineDevicePlc1.SharedDisconnect(sharedConnection1);
					}
					catch
					{
					}
				}

				if (onlineDevicePlc2 != null && onlineDevicePlc2.IsConnected)
				{
					try
					{
						onlineDevicePlc2.SharedDisconnect(sharedConnection2);
					}
					catch
					{
					}
				}

				if (progress != null)
				{
					progress.Finish();
				}

				Cursor.Current = Cursors.Default;
			}
		}
    }


	/// <summary>	
	/// Command for switching the appmode from active to passive in redundancy project
	/// </summary>
	[TypeGuid("{F650DC12-DF2F-407A-BCA5-52C2AC549C40}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_using_redundancy.htm")]
	public class SwitchActiveToPassiveCommand : AbstractRedundancyCommand
	{
        private static readonly string[] BATCH_CMD = new string[] { "redundancy", "switchactivetopassive" };

        #region public static properties

        /// <summary>
        /// Reads the GUID from the class's TypeGuid attribute, so the value exists in one place
        /// only.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                return ((TypeGuidAttribute)typeof(SwitchActiveToPassiveCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #endregion

        #region ICommand members

        /// <summary>
        /// Returns the name of this command 
        /// </summary>
        public override string Name
        {
            get { return Properties.Resources.SwitchActiveToStandbyCommandName; }
        }

        /// <summary>
        /// Returns the description of this command 
        /// </summary>
        public override string Description
        {
            get { return Properties.Resources.SwitchActiveToStandbyCommandDescription; }
        }

        /// <summary>
        /// Command string for batch mode
        /// </summary>
        public override string[] BatchCommand
        {
            get { return SwitchActiveToPassiveCommand.BATCH_CMD; }
        }

        /// <summary>
        /// Executes this command 
        /// </summary>
        /// <param name="guidObject">the object on which to execute this command</param>
        public override void Execute(Guid guidObject)
        {
            // Get object which invokes command
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject);
            // Ends silently if the object is not a device or has no online device; there is no
            // message for either case.
            if(!(metaObject.Object is IDeviceObject device))
			{
                return;
            }

            IOnlineDevice8 onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid) as IOnlineDevice8;
			if (onlineDevice == null)
            {
                return;
            }

            SwitchActiveToPassive(onlineDevice);
		}

		#endregion

		/// <summary>
		/// Connects one controller, requests the switch from active to standby, waits for the
		/// answer and shows an error if it fails.
		/// </summary>
		internal static void SwitchActiveToPassive(IOnlineDevice8 onlineDevice)
		{
			IProgressCallback progress = null;
			object sharedConnection = null;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				try
				{
					sharedConnection = new object();
					onlineDevice.SharedConnect(sharedConnection);
				}
				catch (Exception ex)
				{
					// A connect failure returns at once; the finally still runs and disconnects
					// only if the device reports being connected.
					APEnvironment.MessageService.Error(String.Format("{0} {1}", Properties.Resources.ErrorSwitchActiveToStandby, ex.Message), "ErrorSwitchActiveToStandby");
					return;
				}

				if (!onlineDevice.IsConnected)
				{
					APEnvironment.MessageService.Error(String.Format("{0} {1}", Properties.Resources.ErrorSwitchActiveToStandby, Properties.Resources.ErrorNotConnected), "ErrorSwitchActiveToStandby");
					return;   
				}

				RedundancyServiceHandler redServiceHandler = new RedundancyServiceHandler(onlineDevice);
				// The request is started before the progress is shown; the progress only shows the
				// task text, and no step is advanced.
				IAsyncResult begin = redServiceHandler.BeginSwitchActiveToStandby(null, null);

				progress = APEnvironment.Engine.StartLengthyOperation();
				progress.Abortable = false;
				progress.NextTask(Properties.Resources.StateSwitchActiveToStandby, 2, String.Empty);

				// Waits without a timeout, pumping messages every 100 ms so the UI keeps
				// responding.
				while (begin.IsCompleted == false)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(100);
				}

				// A false result gets the plain error text; an exception from the request or its
				// end lands in the catch below with the same text.
				if (redServiceHandler.EndSwitchActiveToStandby(begin) == false)
				{
					APEnvironment.MessageService.Error(Properties.Resources.ErrorSwitchActiveToStandby, "ErrorSwitchActiveToStandby");
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Properties.Resources.ErrorSwitchActiveToStandby, "ErrorSwitchActiveToStandby");
			}
			finally
			{
				// The same cleanup as in ReadSettings: disconnect with the same token, ignoring
				// errors, then finish the progress and reset the cursor.
				if (onlineDevice != null && onlineDevice.IsConnected)
				{
					try
					{
						onlineDevice.SharedDisconnect(sharedConnection);
					}
					catch
					{
					}
				}

				if (progress != null)
				{
					progress.Finish();
				}

				Cursor.Current = Cursors.Default;
			}
		}
	}

	/// <summary>	
	/// Command for switching the appmode from passive to simulation in redundancy project
	/// </summary>
	[TypeGuid("{942F2075-E08C-4DE6-B652-04964787131F}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_using_redundancy.htm")]
	public class SwitchPassiveToSimulationCommand : AbstractRedundancyCommand
	{
        private static readonly string[] BATCH_CMD = new string[] { "redundancy", "switchpassivetosimulation" };

        #region public static properties

        public static Guid TypeGuid
        {
            get
            {
                // Taken from the class attribute in the same way as for the active-to-passive
                // command.
                return ((TypeGuidAttribute)typeof(SwitchPassiveToSimulationCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #endregion

        #region ICommand members

        /// <summary>
        /// Returns the name of this command 
        /// </summary>
        public override string Name
        {
            get { return Properties.Resources.SwitchPassiveToSimulationCommandName; }
        }

        /// <summary>
        /// Returns the description of this command 
        /// </summary>
        public override string Description
        {
            get { return Properties.Resources.SwitchPassiveToSimulationCommandDescription; }
        }

        /// <summary>
        /// Command string for batch mode
        /// </summary>
        public override string[] BatchCommand
        {
            get { return SwitchPassiveToSimulationCommand.BATCH_CMD; }
        }

        /// <summary>
        /// Executes this command 
        /// </summary>
        /// <param name="guidObject">the object on which to execute this command</param>
        public override void Execute(Guid guidObject)
        {
            // Get object which invokes command
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject);
            // As before, a non-device object or a missing online device ends the command without a
            // message.
            if(!(metaObject.Object is IDeviceObject device))
			{
                return;
            }

            IOnlineDevice8 onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid) as IOnlineDevice8;
			if (onlineDevice == null)
            {
                return;
            }

            SwitchPassiveToSimulation(onlineDevice);
		}

		#endregion	

		/// <summary>
		/// Same sequence as the active-to-standby switch, but it sends the passive-to-simulation
		/// request and uses that command's error texts.
		/// </summary>
		internal static void SwitchPassiveToSimulation(IOnlineDevice8 onlineDevice)
		{
			IProgressCallback progress = null;
			object sharedConnection = null;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				try
				{
					sharedConnection = new object();
					onlineDevice.SharedConnect(sharedConnection);
				}
				catch (Exception ex)
				{
					// The exception text follows the command's error text after a space; the
					// method then returns, and only the finally runs.
					APEnvironment.MessageService.Error(String.Format("{0} {1}", Properties.Resources.ErrorSwitchPassiveToSimulation, ex.Message), "ErrorSwitchPassiveToSimulation");
					return;
				}
			
				if (!onlineDevice.IsConnected)
				{
					APEnvironment.MessageService.Error(String.Format("{0} {1}", Properties.Resources.ErrorSwitchPassiveToSimulation, Properties.Resources.ErrorNotConnected), "ErrorSwitchPassiveToSimulation");
					return;   
				}

				RedundancyServiceHandler redServiceHandler = new RedundancyServiceHandler(onlineDevice);
				// Started before the progress display; completion is detected only by polling
				// IsCompleted.
				IAsyncResult begin = redServiceHandler.BeginSwitchPassiveToSimulation(null, null);

				progress = APEnvironment.Engine.StartLengthyOperation();
				progress.Abortable = false;
				progress.NextTask(Properties.Resources.StateSwitchActiveToSimulation, 2, String.Empty);

				while (begin.IsCompleted == false)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(100);
				}

				// A false result and a thrown exception both end in the same error message, so the
				// two cannot be told apart in the message view.
				if (redServiceHandler.EndSwitchPassiveToSimulation(begin) == false)
				{
					APEnvironment.MessageService.Error(Properties.Resources.ErrorSwitchPassiveToSimulation, "ErrorSwitchPassiveToSimulation");
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Properties.Resources.ErrorSwitchPassiveToSimulation, "ErrorSwitchPassiveToSimulation");
			}
			finally
			{
				// The device is disconnected only if still connected, so a failed connect does not
				// disconnect, and errors are ignored so that the cursor is always reset.
				if (onlineDevice != null && onlineDevice.IsConnected)
				{
					try
					{
						onlineDevice.SharedDisconnect(sharedConnection);
					}
					catch
					{
					}
				}

				if (progress != null)
				{
					progress.Finish();
				}

				Cursor.Current = Cursors.Default;
			}
		}
	}
}
