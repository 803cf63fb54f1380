/*
 * Declares plain data holders that group cached file types and device-description strings, first
 * by namespace and then by language. Every field is public and starts as an empty string or an
 * empty list rather than null.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	//FileTypes
	class FileTypeNameSpace
	{
		public string stNameSpace = string.Empty;
		public LList<FileTypeLanguageList> languages = new LList<FileTypeLanguageList>();
	}
	
	class FileTypeLanguageList
	{
		public LList<DeviceCacheClass.FileType> filelist = new LList<DeviceCacheClass.FileType>();
		public string stLanguage = string.Empty;
	}
	
	class DescriptionDevicesStrings
	{
		public string stNamespace = string.Empty;
		public LList<DescriptionDevicesStringsLanguage> liLanguages = new LList<DescriptionDevicesStringsLanguage>();
	}
	
	class DescriptionDevicesStringsLanguage
	{
		public string stLanguage = string.Empty;
		public LList<DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguageString> liLanguageStrings = new LList<DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguageString>();
	}

}
