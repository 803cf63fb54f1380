/*
 * Holds a source position as a project handle, an object GUID, a combined position value and a
 * length, exposing them through ISourcePosition. Position and PositionOffset are the two parts
 * PositionHelper.SplitPosition extracts from the combined value. PositionCombination returns that
 * combined value unchanged.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Categories;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.InputAssistant.ContentProvider;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TextDocument;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.ToolWindow;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
	#region internal classes / structs
	internal class MySourcePosition : ISourcePosition
	{
		#region implementation
		/// <summary>
		/// The values are stored as given, without any checks.
		/// </summary>
		public MySourcePosition(int nProjectHandle, 
			Guid objectGuid, long nPosition, 
			short nLength)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_nPosition = nPosition;
			_nLength = nLength;
		}
		
		#endregion
		
		#region properties
		public short Length
		{
			get
			{
				return _nLength;
			}
		}

		public long Position
		{
			get
			{
				long lPos;
				short sOffs;
				
				// The combined value is split again on every read; nothing is cached.
				PositionHelper.SplitPosition(_nPosition, out lPos, out sOffs);
				return lPos;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		public short PositionOffset
		{
			get
			{
				long lPos;
				short sOffs;
				
				PositionHelper.SplitPosition(_nPosition, out lPos, out sOffs);
				return sOffs;
			}
		}
		
		public long PositionCombination
		{
			get
			{
				return _nPosition;
			}
		}

		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		#endregion
		
		#region privates
		private int _nProjectHandle;
		private Guid _objectGuid;
		private long _nPosition;
		private short _nLength;
		#endregion		
	}
	#endregion
}
