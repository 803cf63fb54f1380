using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.FdtCommunicationManager;


namespace PELTELOR.ElreVia.FdtIntegration
{
    ///<summary>
    ///Implementation of the IDtmCatalogManager interface, which ensures the DTM-devices in the device repository
    ///</summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{43FD7333-2690-46ef-BB9C-07D1F1CAEE83}" )]
    public class DtmCatalogHelper : IDtmCatalogManager, OEMFDTContainer.Runtime.Callbacks.ILogEventListener
    {
        ///<summary>
        ///Installs the dtms from the DtmCatalog to the DeviceRepository.
        ///</summary>
        public void InstallDtmsToDeviceRepository()
        {
            OEMFDTContainer.Runtime.IRuntimeFrame runtimeFrame = null;

            OEMFDTContainer.Runtime.UserInformation userInformation =  FdtHelper.CreateDefaultUserInfo(null);

            runtimeFrame = FdtIntegration.Singleton.RuntimeFrame;

            try
            {
                // This handler is passed in as the log listener. Its LogEvent overloads discard
                // every message.
                _catalog = runtimeFrame.GetDTMCatalog( OEMFDTContainer.Runtime.DataAccessModeEnum.ReadWriteMode, userInformation, this );

                _catalog.Events.Updated += new OEMFDTContainer.Runtime.DTMCatalogUpdatedEventHandler( OnCatalogUpdated );
                _catalog.Events.Progress += new OEMFDTContainer.Runtime.ProgressEventHandler( OnProgress );

                if( ( APEnvironment.Engine as IEngine ).Frame != null )	// only, when in IDE
                {
                    // The progress callback is created only when a frame exists. Every later use
                    // of it therefore checks for null.
                    _progressCallback = ( APEnvironment.Engine as IEngine ).StartLengthyOperation();
                    _progressCallback.NextTask( Strings.UpdatingDtmCatalog, -1, string.Empty );
                }

                // Update reports back through the Progress and Updated events. The catalog is
                // saved and disposed later, in OnCatalogUpdated.
                _catalog.Update();
            }
            catch	// ELREVIA-13185
            {
            }
        }

        private void OnProgress( object sender, OEMFDTContainer.Runtime.ProgressEventArgs args )
        {
            try
            {
                // args.Show is used to indicate, that the first task (downloading of catalog list) has been finished. ELREVIA-13173
                if ( args.Show && args.ProgressingType == OEMFDTContainer.Runtime.ProgressEventArgs.ProgressType.TypeUpdating )
                {
                    // The test of args.Show repeats the outer condition. The null check is what
                    // matters here.
                    if( _progressCallback != null && args.Show )
                    {
                        _progressCallback.TaskProgress( args.Progress.ToString() + "%" );
                    }
                    // This pumps the message queue so the UI stays responsive during the update.
                    Application.DoEvents();
                }
            }
            catch	// ELREVIA-13185
            {
            }
        }

        /// <summary>
        /// This runs once, when the catalog update has finished. The finally block always finishes
        /// the progress display and disposes the catalog, even when saving or devdesc creation
        /// throws.
        /// </summary>
        private void OnCatalogUpdated(object sender, string resultMessage )
        {
            try
            {
                _catalog.Save();

                // The handlers are removed by new delegate instances. This works because delegates
                // compare equal when they share the same target and method.
                _catalog.Events.Updated -= new OEMFDTContainer.Runtime.DTMCatalogUpdatedEventHandler( OnCatalogUpdated );
                _catalog.Events.Progress -= new OEMFDTContainer.Runtime.ProgressEventHandler( OnProgress );

                if ( _progressCallback != null )
                {
                    _progressCallback.TaskProgress( Strings.UpdatingDeviceRepository );
                }

                // Passing empty strings for both arguments asks for every DTM in the catalog.
                CreateDevdescs( _catalog.DTMInfoQuery( string.Empty, string.Empty ) );
            }
            finally
            {
                if ( _progressCallback != null )
                {
                    _progressCallback.Finish();
                }

                if ( _catalog != null )
                {
                    _catalog.Dispose();
                }

                // _bCleanUpNeeded is never set in this class, so it stays false.
                if ( _bCleanUpNeeded )
                {
                    FdtIntegration.Singleton.RuntimeFrame.DisposeRequest( true );   // close and clean up
                }
            }
        } // OnCatalogUpdated

        ///<summary>
        ///Create the devdec files for the DTMs
        ///</summary>
        /// <param name="infos">Array of DtmInfoEntries with information about DTMs which should be imported as devdesc files.</param>
        private void CreateDevdescs( OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry[] infos )
        {
            //Create a dictionary with the factories. The key is the FDT 1.2 bus category type uuid. The value is the factory.
            Dictionary<Guid, IFdtCreateDevDescFactory3> dictFactories = new Dictionary<Guid, IFdtCreateDevDescFactory3>();

            // special treatment of Generic Category (artificially introduced by ELREVIA developers):
            // -> all comm DTMs should be shown in the device repository
            IFdtCreateDevDescFactory3 genericCategory = null;

            // get all possible FDT factories and create the devdesc file
            foreach(IFdtCreateDevDescFactory3 factory in APEnvironment.CreateFdtCreateDevDescFactories())
            {
                try
                {                    
                    // Only one generic factory is kept. If several report FDTUUID_GENERIC, the
                    // last one wins.
                    if(factory.GetBusCategory == FdtConstants.FDTUUID_GENERIC)// special treatment for Generic Category
                    {
                        genericCategory = factory;
                    }
                    else
                    {
                        // Assigning by indexer means a later factory silently replaces an earlier
                        // one that has the same bus category.
                        dictFactories[factory.GetBusCategory] = factory;	
                    }
                }
                catch(Exception ex)
                {
                    // catch exception during call of factory get property
                    Guid factoryGuid = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(factory).Guid;
        			Debug.WriteLine(this.GetType().Name + " - Could not create factory: " + factoryGuid.ToString() + " (" + ex.Message + ")" );
                }
            }

            // Each device type of each DTM is offered to the factories separately, identified by
            // its index.
            foreach( OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry dtmEntry in infos )
            {
                // pre-select the factory by dtm info category field (e.g. generic comm DTM type, device type, etc.)
                for( int nDeviceIndex = 0; nDeviceIndex < dtmEntry.DeviceTypes.Length; nDeviceIndex++ )
                {
                    OEMFDTContainer.Runtime.DTMCatalogData.DeviceTypeInfoEntry deviceTypeInfoEntry = dtmEntry.DeviceTypes[nDeviceIndex];

                    // Device DTMs go only to the generic factory. Comm DTMs go to the matching
                    // primary factories and also to the generic one.
                    if ( deviceTypeInfoEntry.DTMType == Fdt.Dtm.DtmCategory.DeviceDtm ) // device DTMs
                    {
                        // generic factory:
                        if ( genericCategory != null )
                        {
                            try
                            {
                                // it does not matter whether this device factory is a secondary/primary one -- consider them equal on the receiving side
                                genericCategory.AddDtmToDeviceRepository( dtmEntry, nDeviceIndex, null );
                            }
                            catch
                            {
                            }
                        }
                    }
                    else // comm DTMs
                    {
                        // factories for alternative FieldbusTypes:
                        foreach ( IFdtCreateDevDescFactory3 factory in dictFactories.Values )
                        {
                            // The CANopen factory receives the protocols as a list of Guids
                            // wrapped in a DtmInformationExchange. Unlike the other branches,
                            // exceptions here are not caught and will end the whole loop.
                            if ( factory.GetBusCategory == FdtConstants.FDTUUID_CANOPEN && deviceTypeInfoEntry.RequiredProtocols != null )
                            {
                                // pack the protocols into a special interface for the hal util to easier compare it
                                IList<Guid> requiredProtocols = new List<Guid>();

                                foreach (OEMFDTContainer.Runtime.DTMCatalogData.ProtocolEntry ProtocolId in deviceTypeInfoEntry.RequiredProtocols)
                                {
                                    requiredProtocols.Add(ProtocolId.ProtocolId);
                                }

                                // Only primary factories add an entry. Partial support counts,
                                // because only NotSupported is rejected.
                                if ( factory.CheckRequiredProtocols( requiredProtocols ) != FdtProtocolSupport.NotSupported && factory.IsPrimaryFactory )
                                {
                                    DtmInformationExchange dtmInformationExchange = new DtmInformationExchange( dtmEntry, nDeviceIndex );
                                    factory.AddDtmToDeviceRepository( dtmInformationExchange, nDeviceIndex, null );
                                }
                            }
                            else if( factory.CheckRequiredProtocols( deviceTypeInfoEntry.RequiredProtocols ) != FdtProtocolSupport.NotSupported && factory.IsPrimaryFactory )
                            {
                                try
                                {
                                    factory.AddDtmToDeviceRepository( dtmEntry, nDeviceIndex, null );
                                }
                                catch
                                {
                                }
                            }
                        }

                        // generic factory:
                        if ( genericCategory != null )
                        {
                            // add ALL comm DTMs
                            try
                            {
                                // it does not matter whether this device factory is a secondary/primary one -- consider them equal on the receiving side
                                genericCategory.AddDtmToDeviceRepository( dtmEntry, nDeviceIndex, null );
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // The message queue is pumped once per DTM entry.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// The log and audit callbacks required by ILogEventListener are accepted here and
        /// discarded.
        /// </summary>
        public void LogEvent( OEMFDTContainer.Runtime.LogEventTypeEnum eventType, string eventSource, string message, string parameters )
        {
            // do nothing
        }

        public void LogEvent( OEMFDTContainer.Runtime.LogEventTypeEnum eventType, string eventSource, string message )
        {
            // do nothing
        }

        public void LogEvent( OEMFDTContainer.Runtime.LogEvent eventData )
        {
            // do nothing
        }

        public void NotifyAuditTrail( OEMFDTContainer.Runtime.Callbacks.AuditTrailEvent eventData )
        {
            // do nothing
        }   

        private IProgressCallback _progressCallback;
        private OEMFDTContainer.Runtime.IDTMCatalog _catalog;
        private bool _bCleanUpNeeded;

    } // DtmCatalogHelper

} // namespace PELTELOR.ElreVia.FdtIntegration
