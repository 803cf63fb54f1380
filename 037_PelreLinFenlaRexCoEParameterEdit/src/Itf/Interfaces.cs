using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Xml;

namespace PelreLin.FenlaRex.CoEParameterEditor.Itf
{
    /// <summary>
    /// Special categories use zero or negative ids. Root and Module sit far below -1 to -3, so the
    /// two ranges never meet.
    /// </summary>
    public enum CategoryID
    {
        /// <summary>id for miscellaneous items which not belong to a special category</summary>
        Miscellaneous = 0,
        /// <summary>Hidden (because protected) or existing child categories of the category are omitted</summary>
        Hidden = -1,
        /// <summary>"Favorites" including Default and User</summary>
        Favorites = -2,
        /// <summary>"All parameters" category</summary>
        AllParameters = -3,
        Root = Int32.MinValue,
        Module = -2000000000 // special category for all objects belonging to modules
    }

    /// <summary>
    /// The TypeGuid attribute gives this enum a fixed identity on the platform, and changing it
    /// gives the enum a different one.
    /// </summary>
    [TypeGuid( "{D0E4A63D-90D8-4FAC-AC70-C523A917B298}" )]
    public enum CoEParametersModelCategory
    {
        Invalid = 0,
        Normal = 1,
        W3 = 2,
        /// <summary>
        /// With no explicit value, MX300 takes 3, one above W3. Inserting a member before it would
        /// shift that value.
        /// </summary>
        MX300
    }

    public interface IBaseODManager
    {
        /// <summary>除了根節點的每個參數，Key是對應OD的Index</summary>
        IDictionary<UInt32, IODTreeItemObject> ODItemObjects { get; }

        /// <summary>取得指定OD Index的參數項目</summary>
        /// <param name="index">OD Index</param>
        /// <param name="subIndex">OD SubIndex</param>
        /// <returns>參數項目，找不到時傳回null</returns>
        IODTreeItemObject FindItemObject( UInt32 index, UInt16 subIndex );

        bool Load( IDeviceObject deviceObject, int connectorId );
    }

    public interface IODManagerFactory
    {
        IBaseODManager Create();
    }

    public interface ICategoryName
    {
        int LcId { get; }
        string Name { get; }
    }

    public interface ICategoryTreeItem
    {
        int Id { get; }
        string Name { get; }
        bool IsModuleCategory { get; }
    }

    public interface ICoEOnlineReadService
    {
        void InitService( Guid masterGuid, Guid slaveGuid, UInt16 SlaveAddress );
        /// <summary>
        /// odObject is passed by ref, so a read may replace the caller's object, and abortCode must
        /// be assigned on every return.
        /// </summary>
        bool TryReadOnlineValue( ref IODItemObject odObject, IProgressCallback2 progressCallback, out string abortCode );
        bool CloseService();
        bool Running { get; }
    }

    public interface ICoEOnlineServiceFactory
    {
        ICoEOnlineService Create();
    }

    public interface ICoEParametersModelFilter
    {
        CoEParametersModelCategory Category { get; }
        bool ParameterIndexIsCustomized( UInt32 index );
        bool ParameterIsShown( IDeviceObject devObj, IODItem item );
        /// <summary>
        /// Decides visibility from a raw index, subindex and logic number instead of from an
        /// IODItem.
        /// </summary>
        bool ParameterIshown( UInt32 index, UInt16 subIndex, int logicNumber );
        /// <summary>
        /// The slot increments here match IEsiParser.SlotIndexIncrement and SlotPdoIncrement, and
        /// the per-item values on IODItem.
        /// </summary>
        UInt32 GetParameterIndex( PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, UInt32 slotIndex, UInt32 slotIndexIncrement, UInt32 slotPdoIncrement, UInt32 index );
        UInt16 GetParameterSubIndex( PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, UInt32 slotIndex, UInt32 index, UInt16 subIndex );
    }

    public interface ICoEParametersModelFilterFactory
    {
        /// <summary>
        /// Three lookups of the same filter: by category, by device type and ID, or by device
        /// object.
        /// </summary>
        ICoEParametersModelFilter GetCoEParametersModel( CoEParametersModelCategory category );
        ICoEParametersModelFilter GetCoEParametersModel( int deviceType, string deviceID );
        ICoEParametersModelFilter GetCoEParametersModel( PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj );
    }

    public interface IEsiParser
    {
        /// <summary>
        /// The overloads without a file path leave the choice of file to the implementation. The
        /// module overloads also take a coupler object.
        /// </summary>
        bool Open( PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, string filePath );
        bool Open( PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject );
        bool Open( IDeviceObject moduleObject, IDeviceObject couplerObject, string filePath );
        bool Open( IDeviceObject moduleObject, IDeviceObject couplerObject );
        IList<IODItem> GetObjectDirectory( PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, IODCategory rootCategory );
        IList<IODItem> GetObjectDirectory( PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, IODCategory rootCategory, string filePath );
        XmlElement[] VendorSpecificInfo { get; }
        UInt32 VendorId { get; }
        UInt32 ProductCode { get; }
        UInt32 RevisionNo { get; }

        /// <summary>get or set the physics of the SyncUnit. If Key is "ANY", Value must be list of physics e.g. "YB YC YD"</summary>
        string Physics { get; set; }
        UInt32 SlotIndexIncrement { get; }
        UInt32 SlotPdoIncrement { get; }
    }

    public interface IODCategory
    {
        int Id { get; set; }
        int ParentId { get; set; }
        ICategoryName[] Names { get; }
        IList<IODCategory> SubCategories { get; }
        /// <summary>Returns true if the category belongs to modules (because there can be modules with the same categories as couplers)</summary>
        bool IsModuleCategory { get; }
    }

    public interface IODItem
    {
        /// <summary>
        /// Index has a setter while SubIndex does not, so the index can be reassigned after
        /// parsing. DefaultIndex keeps a separate value.
        /// </summary>
        UInt32 Index { get; set; }
        UInt16 SubIndex { get; }
        UInt32 Size { get; }
        String Name { get; }
        String DataType { get; }
        String MinValue { get; }
        String MaxValue { get; }
        String DefaultValue { get; }
        String Flags { get; }
        String Comment { get; }
        IList<int> CategoryIdList { get; }
        bool IsMappable { get; }
        bool IsWritable { get; }
        bool DependsOnSlot { get; set; }
        bool DependsOnSlotGroup { get; }
        IDictionary<int, String> EnumTexts { get; }
        IList<IODItem> SubItems { get; }

        /// <summary>DeviceObject that contains the item</summary>
        Guid DeviceObjectGuid { get; set; }
        /// <summary>SlotIndexIncrement of the device that contains the item</summary>
        UInt32 SlotIndexIncrement { get; set; }
        /// <summary>SlotPdoIncrement of the device that contains the item</summary>
        UInt32 SlotPdoIncrement { get; set; }
        /// <summary>Default Index of the item (P100-00 => 1000)</summary>
        UInt32 DefaultIndex { get; set; }
        int ConnectorId { get; set; }
    }

    /// <summary>
    /// Value and CurrentValue are separate settable strings. IsToSave is read-only, so callers
    /// cannot set it through this interface.
    /// </summary>
    public interface IODItemObject
    {
        IODItem Item { get; }
        String Value { get; set; }
        String CurrentValue { get; set; }
        bool IsToSave { get; }
    }

    public interface IODTreeItemObject : IODItemObject
    {
        IList<IODTreeItemObject> SubItemObjects { get; }
    }
}
