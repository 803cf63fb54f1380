/*
 * Defines a persistent POU entry with id, name and comment, and a list of such entries that
 * belongs to a task. The list's Task setter pushes the task into every entry held at that moment.
 * Entries added afterwards get it only when Task is set again. Clone copies each entry through
 * ICloneable and then sets Task, so the copies point at the same task as the original list.
 */
namespace PELTELOR.ElreVia.TaskObject
{
	using System;
	using System.Collections;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	using PELTELOR.ElreVia.Core.ProjectLanguageModel;
	
	#region class PouObject
	[TypeGuidAttribute("{F194D1EF-7376-42ce-A729-4A5485A97A46}")]
	[StorageVersion(V3_3_0_0.Version)]
	public class PouObject : GenericObject2, IPouObject
	{
		/// <summary>
		/// Starts at -1 and is deep-copied on duplication. Unlike name and comment, it carries no
		/// serialization attribute.
		/// </summary>
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		private long _lId = -1;

		[StorageVersion(V3_3_0_0.Version)]
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		[DefaultSerializationAttribute( "Name" )]
		private string _stName;
		public PouObject()
		{	
			this._stName = string.Empty;
			this._stComment	= string.Empty;
		}
		public long Id
		{
			get { return _lId; }
			set { _lId = value; }
		}
		public string Name
		{
			get { return _stName; }
			set { _stName = value; }
		}

		[StorageVersion(V3_3_0_0.Version)]
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		[DefaultSerializationAttribute( "Comment" )]
		private string _stComment;
		public string Comment 
		{
			get { return _stComment; } 
			set { _stComment = value; }
		}

		/// <summary>
		/// Write-only back reference, set by PouObjectList.Task. It has no serialization or
		/// duplication attribute.
		/// </summary>
		TaskObject _task = null;
		public TaskObject Task
		{
			set { _task = value; }
		}
	}
	#endregion

	#region class PouObjectList
	[TypeGuidAttribute("{33F568BB-4A2C-48cb-A762-34CCA3066D03}")]
	[StorageVersion(V3_3_0_0.Version)]
	public class PouObjectList : CollectionBase, IPouObjectList
	{
		TaskObject _task = null;
		public TaskObject Task
		{
			get {return _task;}
			set 
			{
				_task = value;
				// The foreach casts each entry to PouObject, so an IPouObject of any other class
				// throws InvalidCastException here.
				foreach(PouObject pou in List)
				{
					pou.Task = value;
				}
			}
		}

		#region IPouObjectList interface
		public int Add(IPouObject pou)
		{
			return List.Add(pou);
		}
		public void Insert(int nIndex, IPouObject pou)
		{
			List.Insert(nIndex, pou);
		}
		public IPouObject this[int nIndex]
		{
			get
			{
				return (IPouObject)List[nIndex];
			}
			set
			{
				List[nIndex] = value;
			}
		}
		public void Remove(IPouObject pou)
		{
			List.Remove(pou);
		}
		#endregion

		public object Clone()
		{
			PouObjectList result = new PouObjectList();
			foreach (IPouObject pou in this)
			{
				// Each entry must implement ICloneable, or the cast throws InvalidCastException.
				result.Add( (IPouObject)((ICloneable)pou).Clone() );
			}
			// Task is set after all copies are added, so the setter reaches every copied entry.
			result.Task = this._task; // task ref
			return result;
		}
	}
	#endregion
}
