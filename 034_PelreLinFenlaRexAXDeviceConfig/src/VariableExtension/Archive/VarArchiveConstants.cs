/*
 * Holds the string constants for a variable archive's XML layout: the tag names for the root and
 * for each variable entry, the names used for each variable property, and a feature version
 * string.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.Archive
{
		class VarArchiveConstants
		{
				public const string XML_TAG_ROOT = "Variables";
				public const string XML_TAG_VAR = "Var";
				public const string VERSION = "Version";
				public const string FeatureVersion = "1.0.0";
				public const string NAME = "Name";
				public const string DATA_TYPE = "DataType";
				public const string SCOPE = "Scope";
				public const string FLAGS = "Flags";
				public const string INIT_VALUE = "InitValue";
				public const string ADDRESS = "Address";
				public const string COMMENT = "Comment";
				public const string ATTRIBUTES = "Attributes";
				public const string CURRENT_VALUE = "CurrentValue";
				public const string TEXT = "Text";
				public const string OBJ_TYPE = "ObjType";
		}
}
