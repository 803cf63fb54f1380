using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Many Guids appear twice, once as a string const for attributes and once as a Guid value for
    /// run-time lookup. Both copies must be changed together.
    /// </summary>
    public static class TypeGuidConstants
    {
        /// <summary>
        /// Only the device view also has a Guid form, GUID_DEV_STRUCT_VIEW_GUID. The POU view
        /// exists as a string only.
        /// </summary>
        public const string POU_STRUCT_VIEW_GUID = "{21AF5390-2942-461a-BF89-951AAF6999F1}";
        public const string DEV_STRUCT_VIEW_GUID = "{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}";
        /// <summary>
        /// This repeats the DEV_STRUCT_VIEW_GUID literal instead of parsing the const, so the two
        /// values can drift apart.
        /// </summary>
        public static readonly Guid GUID_DEV_STRUCT_VIEW_GUID = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        /// <summary>
        /// IDE 指令功能 - Paste
        /// </summary>
        public const string PASTE_COMMAND_GUID = "{73a7678b-2707-44f6-963b-8a4b3c05a331}";
        /// <summary>
        /// IDE 指令功能 - SelectAll
        /// </summary>
        public const string SELECTALL_COMMAND_GUID = "{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}";
        /// <summary>
        /// IDE 指令功能 - Copy
        /// </summary>
        public const string COPY_COMMAND_GUID = "{e76b8e0b-9247-41e7-93d5-80fe36af9449}";
        /// <summary>
        /// IDE 指令功能 - Cut
        /// </summary>
        public const string CUT_COMMAND_GUID = "{586fb001-60ca-4dd1-a2f9-f9319ee13c95}";
        /// <summary>
        /// IDE 指令功能 - Undo
        /// </summary>
        public const string UNDO_COMMAND_GUID = "{9ECCAF22-3293-4165-943E-88C2C40B4A58}";
        /// <summary>
        /// IDE 指令功能 - Redo
        /// </summary>
        public const string REDO_COMMAND_GUID = "{871B29A1-9E9F-47f9-A5CE-D56C40976743}";
        /// <summary>
        /// IDE 指令功能 - Delete
        /// </summary>
        public const string DELE_COMMAND_GUID = "{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}";
        /// <summary>
        /// IDE 指令功能 - Add folder
        /// </summary>
        public const string ADD_FOLDER_CMD_GUID = "{10DE7ED7-34FE-4ac3-97D1-97ED66E7874E}";
        /// <summary>
        /// IDE 指令功能 - Add device
        /// </summary>
        public const string ADD_DEVICE_CMD_GUID = "{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}";
        /// <summary>
        /// IDE 指令功能 - Plug device
        /// </summary>
        public const string PLUG_DEVICE_CMD_GUID = "{3c9bacd6-cc7d-4ae7-90a6-d35fe7685028}";
        /// <summary>
        /// IDE 指令功能 - Add object list
        /// </summary>
        public const string ADD_OBJECT_LIST_CMD_GUID = "{A960311A-5FD0-4db6-8368-BD1CAF82E967}";
        /// <summary>
        /// IDE 指令功能 - update device
        /// </summary>
        public const string UPDATE_DEVICE_CMD_GUID = "{361c88a2-559e-4893-9fc5-c2fc635dcbc4}";
        /// <summary>
        /// IDE 指令功能 - Import
        /// </summary>
        public const string IMPORT_CMD_GUID = "{10D76368-2418-4935-B52E-4EEA72CEDBE8}";
        /// <summary>
        /// IDE 指令功能 - Add Softmotion CIA 402
        /// </summary>
        public const string ADD_SOFTMOTION_CIA402 = "{A9B7850C-B309-4931-838A-BB8C928A2528}";
        /// <summary>
        /// IDE 指令功能 - Add Softmotion Light CIA 402
        /// </summary>
        public const string ADD_SOFTMOTIONLIGHT_CIA402 = "{6BACCA9E-B0E1-4D69-934E-6AB2767471FA}";
        /// <summary>
        /// IDE 指令功能 - Add script command
        /// </summary>
        public const string SCRIPT_CMD_GUID = "{974E36D0-D2ED-4dcc-9505-2E4F2FB9C70D}";
        /// <summary>
        /// IDE 指令功能 - Insert device
        /// </summary>
        public const string INSERT_DEVICE_CMD_GUID = "{99c26731-71f6-42cd-8184-434991a5bbc2}";

        /// <summary>
        /// These three are static readonly rather than const, so they cannot be used in attribute
        /// arguments.
        /// </summary>
        public static readonly string DISABLE_DEVICE_CMD_GUID = "{53bb412d-8007-4439-9af9-5708da68aa48}";
        public static readonly string LOGIN_ACTIVE_APPLICATION_GUID = "{c7a2dcea-d175-45b1-a85b-4d589bcdbcbe}";
        public static readonly string LOGIN_SELECTED_APPLICATION_GUID = "{d796bf41-64f2-400d-bff7-6ac496ba2ffc}";
        /// <summary>
        /// IDE 指令功能 - Read recipe
        /// </summary>
        public static readonly string READ_RECIPE_CMD_GUID = "{BFE30CA3-69E4-4181-809E-B2B584628B51}";

        /// <summary>
        /// IDE 指令功能 - Read and save recipe
        /// </summary>
        public static readonly string READ_SAVE_RECIPE_CMD_GUID = "{370D5925-EB68-4491-9822-74C6FC685BE4}";

        /// <summary>
        /// IDE 指令功能 - Write recipe
        /// </summary>
        public static readonly string WRITE_RECIPE_CMD_GUID = "{2C0EA133-3BF5-459c-A209-B227EA2D0675}";

        /// <summary>
        /// IDE 指令功能 - Load and write recipe
        /// </summary>
        public static readonly string LOAD_WRITE_RECIPE_CMD_GUID = "{8DAEE6AC-3DFF-452d-9601-C8F369702979}";

        /// <summary>
        /// Bin Archive Reader Guid
        /// </summary>
        public const string BIN_ARCHIVE_READER_GUID = "{FC219EFA-AD09-425e-9F61-DD7D291245D0}";

        /// <summary>
        /// Bin Archive Writer Guid
        /// </summary>
        public const string BIN_ARCHIVE_WRITER_GUID = "{09F6E846-4A4C-42b7-A18A-FC6B591081D8}";

        /// <summary>
        /// 掃描裝置 Guid
        /// </summary>
        public const string CMD_SCAN_FOR_DEVICE_GUID = "{73b2ca6f-8b4e-45cb-9533-eaa108aaf7f7}";

        /// <summary>
        /// 掃描裝置 Guid
        /// </summary>
        public static readonly Guid GUID_CMD_SCAN_FOR_DEVICE_GUID = new Guid("{73b2ca6f-8b4e-45cb-9533-eaa108aaf7f7}");

        /// <summary>
        /// Device Property GUID
        /// </summary>
        public const string DEVICE_PROPERTY_GUID = "{cdadfc2b-8598-4621-ad56-5b1df7db910f}";

        /// <summary>
        /// Device Property Guid
        /// </summary>
        public static readonly Guid GUID_DEVICE_PROPERTY = new Guid(DEVICE_PROPERTY_GUID);

        /// <summary>
        /// Device View Factory Guid
        /// </summary>
        public const string DEVICE_OBJECT_FACTORY_GUID = "{84d12aa5-3225-473b-9df6-18af40889bdf}";

        /// <summary>
        /// Device View Factory Guid
        /// </summary>
        public static readonly Guid GUID_DEVICE_OBJECT_FACTORY = new Guid(DEVICE_OBJECT_FACTORY_GUID);

        /// <summary>
        /// Compile MessageCategory GUID
        /// </summary>
        public const string COMPILE_MESSAGE_CATEGORY_GUID = "{97f48d64-a2a3-4856-b640-75c046e37ea9}";

        /// <summary>
        /// ELREVIA 裝置 Guid
        /// </summary>
        public const string ELREVIA_DEVICE_REPO_GUID = "{9790AD8B-5ECD-4840-8CCE-BE68AAF1D5E9}";

        /// <summary>
        /// ELREVIA 裝置 Guid
        /// </summary>
        public static readonly Guid GUID_ELREVIA_DEVICE_REPO_GUID = new Guid("{9790AD8B-5ECD-4840-8CCE-BE68AAF1D5E9}");

        /// <summary>
        /// Package管理 Guid
        /// </summary>
        public const string ELREVIA_PACKAGE_MANAGER_GUID = "{7d20f8e2-a557-47ff-abab-70d417887ac3}";

        /// <summary>
        /// Package管理 Guid
        /// </summary>
        public static readonly Guid GUID_ELREVIA_PACKAGE_MANAGER_GUID = new Guid("{7d20f8e2-a557-47ff-abab-70d417887ac3}");

        /// <summary>
        /// The string and Guid forms of the POU namespace repeat the same literal separately.
        /// </summary>
        public const string ELREVIA_POU_NAMESPACE_GUID = "{E5B60C93-5445-4e40-ADA9-CD9C005549B4}";
        public static readonly Guid GUID_ELREVIA_POU_NAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        /// <summary>
        /// Add Soft-Motion With CIA 402 Guid
        /// </summary>
        public const string ELREVIA_ADD_SOFTMOTION_CIA402_GUID = "{A9B7850C-B309-4931-838A-BB8C928A2528}";

        /// <summary>
        /// Add Soft-Motion With CIA 402 Guid
        /// </summary>
        public static readonly Guid GUID_ADD_SOFTMOTION_CIA402 = new Guid("{A9B7850C-B309-4931-838A-BB8C928A2528}");

        /// <summary>
        /// Add Soft_Motion Light With CIA 402 Guid
        /// </summary>
        public const string ELREVIA_ADD_SOFTMOTIONLIGHT_CIA402_GUID = "{6BACCA9E-B0E1-4D69-934E-6AB2767471FA}";

        /// <summary>
        /// Edit IOMapping Editor Command
        /// </summary>
        public const string ELREVIA_EDIT_IO_MAPPING_EDITOR_COMMAND_GUID = "{778BE21D-A863-415B-A19B-CB8C432980DB}";

        /// <summary>
        /// Add Soft_Motion Light With CIA 402 Guid
        /// </summary>
        public static readonly Guid GUID_ADD_SOFTMOTIONLIGHT_CIA402 = new Guid("{6BACCA9E-B0E1-4D69-934E-6AB2767471FA}");

        /// <summary>
        /// Edit IOMapping Editor Command
        /// </summary>
        public static readonly Guid GUID_EDIT_IO_MAPPING_EDITOR_COMMAND = new Guid("{778BE21D-A863-415B-A19B-CB8C432980DB}");

        /// <summary>
        /// Enable SoftMotion command
        /// </summary>
        public const string ELREVIA_ENALBE_SOFTMOTION_CMD_GUID = "{005EF395-B0C2-4BE1-85B0-7092652805F2}";

        /// <summary>
        /// Rename device on the active editor
        /// </summary>
        public const string ELREVIA_RENAME_ACTIVE_DEVICE_CMD_GUID = "{A101E9EA-181F-4f34-B417-59E36089BF09}";

        /// <summary>
        /// Rename device on the active editor
        /// </summary>
        public static readonly Guid GUID_ELREVIA_RENAME_ACTIVE_DEVICE_CMD_GUID = new Guid("{A101E9EA-181F-4f34-B417-59E36089BF09}");

        /// <summary>
        /// Read recipe
        /// </summary>
        public static readonly Guid GUID_READ_RECIPE = new Guid(READ_RECIPE_CMD_GUID);

        /// <summary>
        /// Read and save recipe
        /// </summary>
        public static readonly Guid GUID_READ_SAVE_RECIPE = new Guid(READ_SAVE_RECIPE_CMD_GUID);

        /// <summary>
        /// Write recipe
        /// </summary>
        public static readonly Guid GUID_WRITE_RECIPE = new Guid(WRITE_RECIPE_CMD_GUID);

        /// <summary>
        /// Load and write recipe
        /// </summary>
        public static readonly Guid GUID_LOAD_WRITE_RECIPE = new Guid(LOAD_WRITE_RECIPE_CMD_GUID);

        /// <summary>
        /// The _ORI fields identify ELREVIA standard commands. A customised command can return one
        /// of them from OriginalCommandGuid.
        /// </summary>
        public static readonly Guid GUID_CROSS_REF_ORI = new Guid("2D499D13-AF93-43b4-AFDA-E98349935B51");

        public static readonly Guid GUID_RENAME_ORI = new Guid("EEA6D3F9-7B35-4843-8D5B-911B5E6D2DAB");

        public static readonly Guid GUID_MULTIPLE_DOWNLOAD_ORI = new Guid("FE09B175-5F71-413a-B5ED-253520184B64");

        //elrevia標準的HW確出值儲存指令，依舊用原來的標準
        public static readonly Guid GUID_SAVE_ACTUAL_VALUES_ORI = new Guid("88B99E55-2D0D-4385-8329-104DA9403895");

        //elrevia標準的HW確出值恢復指令，依舊用原來的標準
        public static readonly Guid GUID_RESTORE_VALUES_ORI = new Guid("9FBE59CA-5228-4342-9118-B73CBB065EA4");

        /// <summary>
        /// add watch command
        /// </summary>
        public static readonly Guid ADD_WATCH_CMD_GUID = new Guid("{5728F0BB-F39A-4892-A23A-5EE1B76AE095}");

        /// <summary>
        /// Each Modbus Guid here matches the string const of the same name near the end of the
        /// class. Both copies must stay equal.
        /// </summary>
        public static readonly Guid GUID_MODBUS_CHANNEL_SERVICE_GUID = new Guid("{0B5A3BA5-109A-4169-B24B-8F1B62D1C68C}");

        public static readonly Guid GUID_MODBUS_INIT_CHANNEL_SERVICE_GUID = new Guid("{B7D65EE7-269B-4AEA-BC01-9090C5447FC6}");

        public static readonly Guid GUID_MODBUS_EXCHANGE_SERVICE_GUID = new Guid("{C41255AA-FCA5-4C80-ABB9-7A0A9A8911F9}");

        public static readonly Guid GUID_MODBUS_CHANNEL_REMOTE_DEVICE_REPO_GUID = new Guid("{5A9CEFEB-309F-4A98-B4B0-143794D0B40B}");

        /// <summary>
        /// These factory Guids repeat the string consts DEVICE_ID_FACTORY_TYPEGUID through
        /// PORT_FACTORY_TYPEGUID and UNDO_MANAGER_FACTORY_GUID defined further down.
        /// </summary>
        public static readonly Guid GUID_DEVICE_ID_FACTORY_TYPEGUID = new Guid("{F5282349-ABBD-4A9C-AB99-6112B7D0B0BB}");

        public static readonly Guid GUID_DEVICE_FACTORY_TYPEGUID = new Guid("{7FBF0198-F451-47CC-A9D0-E107E979CC61}");

        public static readonly Guid GUID_CONNNECTION_FACTORY_TYPEGUID = new Guid("{D2963D83-0D23-42BB-AEC0-DAD5B72F6591}");

        public static readonly Guid GUID_FIELDBUS_FACTORY_TYPEGUID = new Guid("{23A764E7-1660-4937-8417-476FAB6D0F65}");

        public static readonly Guid GUID_PORT_FACTORY_TYPEGUID = new Guid("{460BF4AD-3CB0-415D-B8B5-DA331B252371}");

        public static readonly Guid GUID_UNDO_MANAGER_FACTORY_TYPEGUID = new Guid("{277A6484-C14F-48FF-A993-34C80700E3BE}");

        /// <summary>
        /// HW Config Editor Guid ( 序列化、資料交換、事件訂閱使用)
        /// </summary>
        public const string HWCONFIG_EDITOR_FACTORY_GUID = "{267A8727-ABF5-4F8F-83DE-51D55EA13427}";
        /// <summary>
        /// This Guid form must stay equal to HWCONFIG_EDITOR_FACTORY_GUID above, because the value
        /// is used for serialization and event subscription.
        /// </summary>
        public static readonly Guid GUID_HWCONFIG_EDITOR_FACTORY_GUID = new Guid("{267A8727-ABF5-4F8F-83DE-51D55EA13427}");

        /// <summary>
        /// NW Config Editor Guid ( 序列化、資料交換、事件訂閱使用)
        /// </summary>
        public static readonly Guid GUID_NWCONFIG_EDITOR_FACTORY_GUID = new Guid("{34D34499-5D02-4844-97AA-2D47EC58776A}");

        /// <summary>
        /// NWFilter Editor Guid ( 序列化、資料交換、事件訂閱使用)
        /// </summary>
        public static readonly Guid GUID_NWFILTER_EDITOR_FACTORY_GUID = new Guid("{E9A0D14B-00BE-46CA-9BAD-FBCF31A19856}");

        /// <summary>
        /// This Guid is written without braces. Guid parsing accepts both forms, so the result is
        /// the same either way.
        /// </summary>
        public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");


        /// <summary>
        /// This Guid form matches EDIT_IO_MAPPING_FACTORY_GUID further down.
        /// </summary>
        public static readonly Guid GUID_EDIT_IO_MAPPING_FACTORY_GUID = new Guid("{4CCD2DFD-C0E5-4F0F-AFD2-FC63555F5672}");

        public const string CALLETIAFACTORY_GUID = "{0E27A15A-B16A-44B6-B1DC-A26165DECA7D}";
        /// <summary>
        /// Built from numeric parts rather than a string. The parts must spell the same value as
        /// CALLETIAFACTORY_GUID, which is 0x0e27a15a-b16a-44b6-b1dc-a26165deca7d.
        /// </summary>
        public static readonly Guid GUID_CALLETIAFACTORY = new Guid(0x0e27a15a, 0xb16a, 0x44b6, 0xb1, 0xdc, 0xa2, 0x61, 0x65, 0xde, 0xca, 0x7d);

        /// <summary>
        /// No string constant is declared for these two view factory Guids.
        /// </summary>
        public static readonly Guid GUID_GLOBALWATCHLISTVIEWFACTORY1 = new Guid("{2EFCE11C-EFB8-4282-B233-0644A415088D}");
        public static readonly Guid GUID_FORCELISTVIEWFACTORY = new Guid("{6DAF8F8C-0A99-4f30-B4BA-67D3819A8AD2}");

        /// <summary>
        /// Config manager TypeGUID
        /// </summary>
        public const string CONFIGURATION_MANAGER_TYPEGUID = "{98DF0D16-212D-434F-8B1B-6D5D7B1F2E0D}";
        /// <summary>
        /// Config manager TypeGUID
        /// </summary>
        public const string CONFIGURATION_MANAGER_FACTORY_TYPEGUID = "{2A56E8D6-B628-402A-ACE3-FE66572519E4}";

        /// <summary>
        /// device manager TypeGUID
        /// </summary>
        public const string DEVICE_MANAGER_TYPEGUID = "{E940B6F0-1799-4C79-8F67-A53A55775867}";
        /// <summary>
        /// device manager TypeGUID
        /// </summary>
        public const string DEVICE_MANAGER_FACTORY_TYPEGUID = "{C9BAA448-2FEF-49EE-A404-018452D21FD3}";

        /// <summary>
        /// event manager TypeGUID
        /// </summary>
        public const string EVENT_MANAGER_TYPEGUID = "{46794230-B5E9-422C-8179-842AB02AC8C9}";

        /// <summary>
        /// This is the factory Guid paired with EVENT_MANAGER_TYPEGUID.
        /// </summary>
        public const string EVENT_MANAGER_FACTORY_TYPEGUID = "{44E674A1-9CC5-4B80-AC6B-5276882C25B0}";

        public const string DIA_DEVICE_PROPERTY_FACTORY_GUID = "{849D5327-06A3-44D9-AECF-6AF9191D25A8}";

        public const string DIA_DEVICE_REPOSITORY_TYPEGUID = "{230DB40D-B567-4B1E-876A-D7420475B52E}";

        /// <summary>
        /// project tree manager TypeGUID
        /// </summary>
        public const string PROJECT_TREE_MANAGER_TYPEGUID = "{6CD43164-EB7A-477E-95E9-FDB6F2C72992}";
        /// <summary>
        /// project tree manager TypeGUID
        /// </summary>
        public const string PROJECT_TREE_MANAGER_FACTORY_TYPEGUID = "{243079FD-2C95-43CC-8DA1-F99B24E3EEB9}";

        /// <summary>
        /// EDITOR PUBLISHER
        /// </summary>
        public const string EDITOR_PUBLISHER_FACTORY_TYPEGUID = "{F6B10C6E-82F9-4C71-9C4E-710D36460945}";

        /// <summary>
        /// No Guid form is declared for this monitor factory Guid.
        /// </summary>
        public const string PARAMETER_SET_MONITOR_FACTORY_TYPE_GUID = "{2B587985-BC7F-4507-A9FF-58B76CFBE46D}";

        /// <summary>
        /// NW Config action factory TypeGuid
        /// </summary>
        public const string NWCONFIG_ACTION_FACTORY_TYPEGUID = "{218288ED-7B27-4B94-A933-5065C9E37983}";

        /// <summary>
        /// HW Config action factory TypeGuid
        /// </summary>
        public const string HWCONFIG_ACTION_FACTORY_TYPEGUID = "{6B47F3DD-C99A-4F37-868A-CFD34976BC9D}";

        /// <summary>
        /// Validator factory TypeGuid
        /// </summary>
        public const string VALIDATOR_FACTORY_TYPEGUID = "{ADD2F3F1-E90E-478D-98A3-ED5679186353}";

        /// <summary>
        /// This repeats GUID_UNDO_MANAGER_FACTORY_TYPEGUID in string form. Keep the two equal.
        /// </summary>
        public const string UNDO_MANAGER_FACTORY_GUID = "{277A6484-C14F-48FF-A993-34C80700E3BE}";

        public const string DEVICE_ID_FACTORY_TYPEGUID = "{F5282349-ABBD-4A9C-AB99-6112B7D0B0BB}";

        public const string DEVICE_FACTORY_TYPEGUID = "{7FBF0198-F451-47CC-A9D0-E107E979CC61}";

        public const string CONNNECTION_FACTORY_TYPEGUID = "{D2963D83-0D23-42BB-AEC0-DAD5B72F6591}";

        public const string FIELDBUS_FACTORY_TYPEGUID = "{23A764E7-1660-4937-8417-476FAB6D0F65}";

        public const string PORT_FACTORY_TYPEGUID = "{460BF4AD-3CB0-415D-B8B5-DA331B252371}";

        /// <summary>
        /// The string forms of the network editor Guids must match
        /// GUID_NWCONFIG_EDITOR_FACTORY_GUID and GUID_NWFILTER_EDITOR_FACTORY_GUID.
        /// </summary>
        public const string NWCONFIG_EDITOR_FACTORY_GUID = "{34D34499-5D02-4844-97AA-2D47EC58776A}";

        public const string NWFILTER_EDITOR_FACTORY_GUID = "{E9A0D14B-00BE-46CA-9BAD-FBCF31A19856}";


        /// <summary>
        /// The sync service typeguid
        /// </summary>
        public const string STATION_ID_PARAMS_SYNC_TYPEGUID = "{244EACC8-B876-40A2-9373-C8907A3375D4}";

        /// <summary>
        /// The sync service typeguid
        /// </summary>
        public const string STATION_ID_SYNC_WATCHER = "{1BD0D0F4-4E38-427C-B353-A45048706778}";

        /// <summary>
        /// Convert legacy archives to bin archive/project factory
        /// </summary>
        public const string ARCHIVES_CONVERTER_FACTORY_GUID = "{EEB5504C-C85D-4A60-A34A-0EE4F70D78E4}";

        /// <summary>
        /// message factory typeguid
        /// </summary>
        public const string MESSAGE_FACTORY_TYPEGUID = "{BE710C25-837A-48D3-94A9-FA9686939D9E}";

        /// <summary>
        /// log TypeGUID
        /// </summary>
        public const string LOG_MANAGER_TYPEGUID = "{6A687860-5B70-4669-B8ED-491A1F3F723B}";

        /// <summary>
        /// Log wrapper factory TypeGuid
        /// </summary>
        public const string LOG_WRAPPER_FACTORY_TYPEGUID = "{A9A2D375-ED6E-4394-B669-2EBAB0637C47}";

        /// <summary>
        /// Log wrapper TypeGuid
        /// </summary>
        public const string LOG_WRAPPER_TYPEGUID = "{DF8D8BF3-2843-45F2-A34A-7A0D353FB140}";

        /// <summary>
        /// Customized online service  GUID
        /// </summary>
        public const string CUSTOMIZED_ONLINE_SERVICE_TYPEGUID = "{5AD07DD3-23E0-49E3-B0B4-78078A7D2357}";

        /// <summary>
        /// HSIO SystemEventWatcher
        /// </summary>
        public const string HSIO_SYSTEM_EVENT_WATCHER = "{A770E239-D4C0-4071-BDA2-C895975DF9DB}";

        /// <summary>
        /// This must match GUID_EDIT_IO_MAPPING_FACTORY_GUID.
        /// </summary>
        public const string EDIT_IO_MAPPING_FACTORY_GUID = "{4CCD2DFD-C0E5-4F0F-AFD2-FC63555F5672}";

        /// <summary>
        /// Modbus 雙向Slave共用Channel Service
        /// </summary>
        public const string MODBUS_CHANNEL_SERVICE_GUID = "{0B5A3BA5-109A-4169-B24B-8F1B62D1C68C}";

        /// <summary>
        /// 初始化Modbus雙向Slave共用Channel
        /// </summary>
        public const string MODBUS_INIT_CHANNEL_SERVICE_GUID = "{B7D65EE7-269B-4AEA-BC01-9090C5447FC6}";

        /// <summary>
        /// Modbus 雙向Slave共用資料交換的共用服務
        /// </summary>
        public const string MODBUS_EXCHANGE_SERVICE_GUID = "{C41255AA-FCA5-4C80-ABB9-7A0A9A8911F9}";

        /// <summary>
        /// Modbus Slave Remote Device Repository
        /// </summary>
        public const string MODBUS_CHANNEL_REMOTE_DEVICE_REPO_GUID = "{5A9CEFEB-309F-4A98-B4B0-143794D0B40B}";
    }
}
