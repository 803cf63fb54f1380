/*
 * Shared string constants for the startup command code: directory and file names for the card
 * layout, including the ".scmd" names of encrypted files, and the INI key names written by
 * CreateIniConfigContent.
 */
using System;

namespace PelreLin.FenlaRex.StartupCommand
{
    public class Constants
    {
        /// <summary>
        /// The protected constructor keeps the class from being created except by a subclass;
        /// members are static.
        /// </summary>
        protected Constants() { }
        public static readonly string SD_ROOT_DIR_NAME = @"\PLC CARD";
        public static readonly string ZIP_FILE_NAME = @"\PLC CARD.zip";
        public static readonly string INI_DIRECTORY_PATH = @"\PLC CARD\StartupCmds\Command";
        public static readonly string INI_FILE_NAME = @"\PLCCmd.ini";
        public static readonly string INI_ENCRYPT_FILE_NAME = @"\PLCCmd.ini.scmd";
        /// <summary>
        /// Passed as the cipher argument to SimpleEncryptor.Encrypt when FirmwareUpdateVM writes
        /// its encrypted tar.
        /// </summary>
        public static readonly string CIPHER_TEXT = @"<CIPHER_KEY>";
        public static readonly string ARCHIVE_NAME = @"Archive.prj";
        public static readonly string ARCHIVE_ENCRYPT_NAME = @"Archive.prj.scmd";
        public static readonly string DEVICE_INFO_INI_FILE_NAME = @"\deviceinfo.ini.scmd";
        public static readonly string DEVICE_INFO_INI_FILE_DECRYPT_NAME = @"\deviceinfo.ini";
        public static readonly string SRC_PATH = "SrcPath";
        /// <summary>
        /// EXE_TIMES, KEEP, RETURN and ENCRYPT are the keys of the dictionary built in
        /// CreateIniConfigContent.
        /// </summary>
        public static readonly string EXE_TIMES = "exeTimes";
        public static readonly string KEEP = "Keep";
        public static readonly string RETURN = "Return";
        public static readonly string ENCRYPT = "encrypt";
        public static readonly string TYPE = "Type";
        public static readonly string ID = "Id";
        public static readonly string VERSION = "Version";
        public static readonly string STARTUP_COMMAND_SECTION_NAME = "StartupCmd";
        public static readonly string APPLICATION_KEY = "Application.";
    }
}
