using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;



namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{356C1130-279E-4837-9448-58D375E73F42}"),
     SystemInterface("PELTELOR.ElreVia.Redundancy.IRedundancyChecker")]
    public class RedundancyChecker : IRedundancyChecker, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// The high bits mark the kind of error, and the low part carries the area index from
        /// CombinePosition.
        /// </summary>
        internal const long lErrorAreaPosition = 0x10000000;
        internal const long lErrorTaskPosition = 0x20000000;


        #region ISystemInstanceRequiresInitialization Members

        public void OnAllSystemInstancesAvailable()
        {
            // The handler is attached only once all system instances exist, so the language model
            // manager is ready by then.
            APEnvironment.LanguageModelMgr.BeforeCompile += LanguageModelMgr_BeforeCompile;
        }
        #endregion

        private void LanguageModelMgr_BeforeCompile( object sender, CompileEventArgs e )
        {
            // Any failure in the check is swallowed, so the check can never stop a build. It only
            // skips the remaining messages.
            try
            {
                CheckRedundancy( e );
            }
            catch
            {
            }
        }

        internal void CheckRedundancy( CompileEventArgs e )
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // get active PLC device
            IMetaObjectStub hostMeta = APEnvironment.DeviceMgr.GetPlcDevice( nProjectHandle, e.ApplicationGuid );

            // Every redundancy object in the project is visited, but only those under the PLC of
            // the application being built are checked.
            foreach ( Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects( nProjectHandle ) )
            {
                IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, objectGuid );

                if ( typeof( IRedundancyObject ).IsAssignableFrom( meta.ObjectType ) )
                {
                    IMetaObjectStub redundancyHostMeta = APEnvironment.DeviceMgr.GetPlcDevice( nProjectHandle, objectGuid );

                    // Skipping here keeps messages from other controllers untouched. Clearing only
                    // happens for the controller being checked.
                    if ( redundancyHostMeta == null || hostMeta == null || redundancyHostMeta.ObjectGuid != hostMeta.ObjectGuid )
                        continue;

                    ( APEnvironment.DeviceMgr as IDeviceManagerMessageStorage )?.ClearMessages( e.ApplicationGuid, redundancyHostMeta.ObjectGuid, objectGuid );

                    ILMPreCompileSet preCompileSet = APEnvironment.LMServiceProvider.PreCompileService.GetPreCompileSet( e.ApplicationGuid );

                    IRedundancyObject redundancy = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, objectGuid )?.Object as IRedundancyObject;
                    IDeviceObject5 obj = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, redundancyHostMeta.ObjectGuid )?.Object as IDeviceObject5;

                    if ( preCompileSet == null || redundancy == null || obj == null )
                        continue;

                    ITargetSettings deviceTargetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById( obj.DeviceIdentificationNoSimulation );

                    if ( deviceTargetSettings == null )
                        continue;

                    IMemorySettings3 ms = (IMemorySettings3)( preCompileSet as ILMPouSet ).MemorySettings;

                    bool bByteAddressing = LocalTargetSettings.ByteAddressing.GetBoolValue( deviceTargetSettings );
                    bool bBitWordAddressing = LocalTargetSettings.BitWordAddressing.GetBoolValue( deviceTargetSettings );
                    // The device setting takes priority when it is true. Otherwise the project
                    // memory settings decide.
                    if ( !bBitWordAddressing )
                        bBitWordAddressing = ms.BitWordAddressing;

                    // Check redundancy task
                    if ( !string.IsNullOrEmpty( redundancy?.Settings?.RedundancyTaskName ) )
                    {
                        // Tasks are found by name across the whole project. A task with that name
                        // under another PLC does not count.
                        Guid[] Objects = APEnvironment.ObjectMgr.GetAllObjects( nProjectHandle, redundancy.Settings.RedundancyTaskName );
                        bool bDoesNotExist = true;
                        if ( Objects.Length != 0 )
                        {
                            foreach ( Guid objGuidTask in Objects )
                            {
                                IMetaObjectStub taskMeta = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, objGuidTask );

                                if ( typeof( ITaskObject ).IsAssignableFrom( taskMeta.ObjectType ) )
                                {
                                    IMetaObjectStub taskDevice = APEnvironment.DeviceMgr.GetPlcDevice( nProjectHandle, objGuidTask );

                                    if ( taskDevice != null )
                                        if ( taskDevice.ObjectGuid == redundancyHostMeta.ObjectGuid )
                                        {
                                            bDoesNotExist = false;
                                        }
                                }
                            }
                        }
                        // The error is placed at the task position with offset 0, so it is kept
                        // apart from the area errors.
                        if ( bDoesNotExist == true )
                        {
                            RedundancyMessage message = new RedundancyMessage( String.Format( Redundancy.Properties.Resources.ErrorTaskDoesNotExist, redundancy.Settings.RedundancyTaskName ),
                                Severity.Error, objectGuid, PositionHelper.CombinePosition( lErrorTaskPosition, 0 ) );
                            ( APEnvironment.DeviceMgr as IDeviceManagerMessageStorage )?.AddMessage( e.ApplicationGuid, redundancyHostMeta.ObjectGuid, objectGuid, message );
                        }
                    }

                    // Areas that do not parse as a direct address are skipped silently and get no
                    // message.
                    foreach ( IRedundantArea area in redundancy.RedundantAreas )
                    {
                        IScanner scn = APEnvironment.LanguageModelMgr.CreateScanner( area.Start, false, false, false, false );
                        IParser2 expParser2 = APEnvironment.LanguageModelMgr.CreateParser( scn ) as IParser2;
                        IAddressExpression addressExpr = expParser2?.ParseExpression( ) as IAddressExpression;

                        if ( addressExpr == null )
                            continue;

                        // lStart is the end byte of the area, that is its size plus the start
                        // offset in bytes. For example, %MW10 with size 4 and word addressing
                        // gives 4 + 10*2 = 24.
                        long lStart = area.Size;

                        switch ( addressExpr.DirectAddress.Size )
                        {
                            case DirectVariableSize.Byte:
                                lStart += addressExpr.DirectAddress.Components[0];
                                break;
                            case DirectVariableSize.Word:
                                // With byte addressing the component is already a byte offset, so
                                // it is not scaled by the element width.
                                if ( bByteAddressing )
                                    lStart += addressExpr.DirectAddress.Components[0];
                                else
                                    lStart += addressExpr.DirectAddress.Components[0] * 2;
                                break;
                            case DirectVariableSize.DWord:
                                if ( bByteAddressing )
                                    lStart += addressExpr.DirectAddress.Components[0];
                                else
                                    lStart += addressExpr.DirectAddress.Components[0] * 4;
                                break;
                            case DirectVariableSize.LWord:
                                if ( bByteAddressing )
                                    lStart += addressExpr.DirectAddress.Components[0] ;
                                else
                                    lStart += addressExpr.DirectAddress.Components[0] * 8;
                                break;
                            // With bit-word addressing a bit address counts words, so the first
                            // component is scaled by 2.
                            case DirectVariableSize.Bit:
                                if ( bBitWordAddressing )
                                    lStart += addressExpr.DirectAddress.Components[0] * 2;
                                else
                                    lStart += addressExpr.DirectAddress.Components[0];
                                // The bit number is rounded up to whole bytes. For example, %IX3.5
                                // gives 3 + (5+7)/8 = 4.
                                if ( addressExpr.DirectAddress.Components.Length > 1 )
                                    lStart += ( addressExpr.DirectAddress.Components[1] + 7 ) / 8;
                                break;
                        }
                        // The end may equal the size limit exactly; only a value past the limit is
                        // reported.
                        switch ( addressExpr.DirectAddress.Location )
                        {
                            case DirectVariableLocation.Input:
                                if ( lStart > ms.InputDataSize )
                                    AddMessage( e.ApplicationGuid, redundancyHostMeta.ObjectGuid, objectGuid, area, redundancy.RedundantAreas.IndexOf( area ), ms.InputDataSize );
                                break;
                            case DirectVariableLocation.Output:
                                if ( lStart > ms.OutputDataSize )
                                    AddMessage( e.ApplicationGuid, redundancyHostMeta.ObjectGuid, objectGuid, area, redundancy.RedundantAreas.IndexOf( area ), ms.OutputDataSize );
                                break;
                            case DirectVariableLocation.Memory:
                                if ( lStart > ms.MemoryDataSize )
                                    AddMessage( e.ApplicationGuid, redundancyHostMeta.ObjectGuid, objectGuid, area, redundancy.RedundantAreas.IndexOf( area ), ms.MemoryDataSize );
                                break;
                        }
                    }
                }
            }

        }

        internal void AddMessage( Guid applicationGuid, Guid hostGuid, Guid objectGuid, IRedundantArea area, int nArea, long lLimit )
        {
            // The index is cast to short for the position, so an index above 32767 wraps around.
            RedundancyMessage message = new RedundancyMessage( String.Format( Redundancy.Properties.Resources.ErrorAreaOutsideLimits, area.Start, area.Size, lLimit ),
                Severity.Error, objectGuid, PositionHelper.CombinePosition( lErrorAreaPosition, (short)nArea ) );
            ( APEnvironment.DeviceMgr as IDeviceManagerMessageStorage )?.AddMessage( applicationGuid, hostGuid, objectGuid, message );
        }

    };

#if REDUNDANCY_MESSAGE_COPY // a copy: 219's RedundancyMessage is built (it has these constructors and this guid)
    [TypeGuid( "{011C3CCD-D8EA-417C-B217-5262DCD930B6}" )]
    public class RedundancyMessage : IMessage
    {
        private string _stMessage = null;
        private Severity _severity;
        private long _lPosition;
        /// <summary>
        /// Messages created with the parameterless constructor have no object Guid, no text and
        /// position 0.
        /// </summary>
        private Guid _objectGuid = Guid.Empty; // default value should be set to Zero Guid
        public RedundancyMessage( )
        {
        }

        public RedundancyMessage( string stMessage, Severity severity, Guid objectGuid, long lPosition )
        {
            _stMessage = stMessage;
            _severity = severity;
            _objectGuid = objectGuid;
            _lPosition = lPosition;
        }

        #region IMessage Members

        public int ProjectHandle
        {
            // The project handle is always -1, so the host locates the message through the object
            // Guid and position.
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public long Position
        {
            get { return _lPosition; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public string Text => _stMessage;

        public Severity Severity => _severity;

        #endregion
    }
#endif
}
