using System;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// Generic Object Check Information
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal struct Constant
    {
        /// <summary>
        /// Plain holder of three raw words; nothing here checks or interprets them.
        /// </summary>
        internal int BinaryVal;
        internal int ValueInfo;
        internal int LayoutInfo;
        internal Constant(int nVal, int nInf, int nLay)
        {
            BinaryVal = nVal;
            ValueInfo = nInf;
            LayoutInfo = nLay;
        }
    }

	/// <summary>
	/// represents the object info coded in ObjectHeader data
	/// </summary>
    [ConditionalActivateMessages("AP.Safety")]
	internal class ObjectMetaInfo : IObjectMetaInfo
	{
		string _stObjectname = String.Empty;
		SafetyObjectType _type = SafetyObjectType.MASK;
		SafetyUseage _usage = SafetyUseage.MASK;
		SafetyCodeLevel _level = SafetyCodeLevel.MASK;
		string _stObjectVersionString = String.Empty; //to be filled in from meta info string table
		string _stObjectComment = String.Empty; //to be filled in from meta info string table
		string _stCreatorDisplay = String.Empty; //to be filled in from meta info string table

		/* vers_op meta info bit layout
		 * X X X X
		 * Y Z ? ?
		 * 7 6 5 4
		 * X -> GeneralSafetyObjectType type
		 * Y -> SafetyUseage useage
		 * Z -> SafetyObject codeLevel
		 * '?' is set to 0 for backward compatibility
		 * */
		internal ObjectMetaInfo()
		{}

		/// <summary>
		/// Unpacks the property word: type from bits 16 to 23, usage from bits 12 to 15, code level
		/// from bits 8 to 11. For 0x00037200: type 3, usage 7, level 2.
		/// </summary>
		internal void SetObjectProperties(int nProperties)
		{
			// get cpu object type
			int nType;
			int nCodeLevel;
			int nUseage;
			nType = nProperties >> 16;
			// The shifts leave the higher bits in place, so the masks below are what isolate each
			// field.
			nUseage = nProperties >> 12;
			nCodeLevel = nProperties >> 8;
			// Values outside the enum are kept as plain numbers and later reported by
			// CheckUnknownCode rather than rejected here.
			_type = (SafetyObjectType) (nType & 255);
			_usage = (SafetyUseage) ((nUseage & 15)); 
			_level = (SafetyCodeLevel) ((nCodeLevel & 15));
		}

		//ObjectMetaInfo interface
		public string ObjectName 
		{
			get
			{
				string ret = _stObjectname;
				return ret;
			}
			set
			{
				_stObjectname = value;
			}
		}

		public string ObjectVersionString
		{
			get
			{
				string ret = _stObjectVersionString;
				return ret;
			}
			set
			{
				_stObjectVersionString = value;
			}
		}

		public string ObjectComment
		{
			get
			{
				string ret = _stObjectComment;
				return ret;
			}
			set
			{
				_stObjectComment = value;
			}
		}

		public string CreatorDisplay
		{
			get
			{
				string ret = _stCreatorDisplay;
				return ret;
			}
			set
			{
				_stCreatorDisplay = value;
			}
		}

		public SafetyObjectType Type
		{
			get
			{
				SafetyObjectType ret = _type;
				return ret;
			}
		}

		public SafetyUseage Useage
		{
			get
			{
				SafetyUseage ret = _usage;
				return ret;
			}
		}

		public SafetyCodeLevel Level
		{
			get
			{
				SafetyCodeLevel ret = _level;
				return ret;
			}
		}
	}
}
