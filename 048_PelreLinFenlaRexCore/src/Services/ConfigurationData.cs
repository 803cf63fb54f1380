/*
 * Holds the project's fieldbus list, device list and version string in memory and moves them to
 * and from an archive object reached through a project-structure node. Load opens the object
 * read-side, copies its product version and rebuilds both lists through the fieldbus and device
 * converters. Save opens it with true, converts the lists back into fieldbus, device, bridge and
 * port archives, assigns all four, then hands the object back to ObjectMgr with the success flag.
 * Clear resets everything so the next Load starts from empty.
 */
using PelreLin.FenlaRex.Core.Interface;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface.Archive;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PelreLin.FenlaRex.Core.View;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using PelreLin.FenlaRex.Core.ProjectArchive;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class ConfigurationData : IConfigurationData
    {
        private string _projectVersion = string.Empty;
        public System.Collections.Generic.List<IFieldbus> FieldbusList { get; private set; } = new System.Collections.Generic.List<IFieldbus>();
        public System.Collections.Generic.List<IDevice> DeviceList { get; private set; } = new System.Collections.Generic.List<IDevice>();

        public string ProjectVersion {
            set { _projectVersion = value; }
            get { return _projectVersion; }
        }
        public bool Load(IPSNode archiveNode)
        {
            // Opened with false, unlike Save which passes true before writing; a node whose object
            // is not an IDeltaArchiveObject makes Load return false and leaves the lists as they
            // were.
            var archive = archiveNode.GetObject(false) as IDeltaArchiveObject;
            if (archive == null)
            { return false; }          
            _projectVersion = archive.ProductVersion;


            //FieldbusConversion
            var fbConversion = new FieldbusArchivesConverter();
            // Assigns a new list instance rather than filling the old one, so a reference taken
            // from FieldbusList before Load keeps pointing at the previous list.
            FieldbusList = fbConversion.ConvertTo(
                              archive.FieldbusArchives);

            //DeviceConversion
            var dvConversion = new DeviceArchivesConverter();
            // Devices are rebuilt from the device, port and bridge archives together, with the
            // fieldbus archives passed in as well.
            DeviceList = dvConversion.ConvertTo(
                               archive.DeviceArchives,
                               archive.PortArchives,
                               archive.BridgeArchives,
                               archive.FieldbusArchives);       


            return true;
        }
        public bool Save(IPSNode archiveNode)
        {
            IDeltaArchiveObject archiveObject = null;
            try
            {
                // Either a null cast or any exception here, including ObjectAlreadyInUseException,
                // returns false before the lists are touched or anything needs releasing.
                archiveObject = archiveNode.GetObject(true) as IDeltaArchiveObject;
                if (archiveObject == null)
                { return false; }
            }
            catch (ObjectAlreadyInUseException) { return false; }
            catch (Exception) { return false; }

            // Stays false if any conversion or assignment throws; the exception is swallowed and
            // reported only through this flag.
            bool saveSucceed = false;
            try
            {
                //Fieldbus to Archive
                var fbConversion = new FieldbusArchivesConverter();
                var resultFBarchives = fbConversion.ConvertFrom(FieldbusList);

                //Device to Archive
                var dvConversion = new DeviceArchivesConverter();
                dvConversion.ConvertFrom(DeviceList,
                                         out System.Collections.Generic.List<IDeviceArchive> resultDVarchived,
                                         out System.Collections.Generic.List<IBridgeArchive> resultBGarchives,
                                         out System.Collections.Generic.List<IPortArchive> resultPTarchives);

                archiveObject.FieldbusArchives = resultFBarchives;
                archiveObject.DeviceArchives = resultDVarchived;
                archiveObject.BridgeArchives = resultBGarchives;
                archiveObject.PortArchives = resultPTarchives;
                saveSucceed = true;
            }

            catch (Exception) { }
            finally
            {
                // Runs whether or not the conversion threw, returning the opened object to
                // ObjectMgr together with saveSucceed.
                ObjectMgr.SetObject(archiveObject.MetaObject, saveSucceed, null);
            }
            return saveSucceed;
        }
        public void Clear()
        {
            _projectVersion = string.Empty;
            // Empties the existing lists in place, so references to them stay valid, unlike Load
            // which swaps in new lists.
            FieldbusList.Clear();
            DeviceList.Clear();
        }

    }

}
