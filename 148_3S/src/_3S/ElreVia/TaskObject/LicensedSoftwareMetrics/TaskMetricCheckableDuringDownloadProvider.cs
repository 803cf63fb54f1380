/*
 * Supplies the task count of an application as a licensed-software metric that can be checked
 * during download. A singleton store maps each application guid to a TaskLicensedSoftwareMetric.
 * CollectTasksOfApplication fills an entry by resetting it and recounting the task objects under
 * the application's first task configuration, and AddTaskToApplication and
 * RemoveTaskFromApplication keep it current as tasks change. The provider reads the count from the
 * store. When that lookup throws, for example because the application has no entry yet, it returns
 * product code -1 with Int32.MaxValue as the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskObject.LicensedSoftwareMetrics
{
	[TypeGuidAttribute("{3CD147C4-5EFD-4FE6-A7D2-1C22469152EE}")]
	public class TaskMetricCheckableDuringDownloadProvider : PELTELOR.ElreVia.Core.Online.OnlineManager.ILicensedSoftwareMetricCheckableDuringDownloadProvider
	{
		internal const int c_WibuProductCode = 5000;
		internal const int c_InvalidId = -1;
		internal const int c_ConversionFactor = 1;

		/// <summary>
		/// iProjectHandle is not used; the count comes only from the store entry for gdApp, paired
		/// with the fixed product code.
		/// </summary>
		public ILicensedSoftwareMetricCheckableDuringDownload GetMetricForApplication(int iProjectHandle, Guid gdApp)
		{
			try
			{
				int nTasksInApp = TaskMetricStorage.Instance.TaskNumberOfApplication(gdApp);

				return new TaskNumberCheckableDuringDownload(c_WibuProductCode, nTasksInApp);
			}
			catch
			{
				// Any exception lands here, including KeyNotFoundException from
				// TaskNumberOfApplication when gdApp was never added to the store.
				return new TaskNumberCheckableDuringDownload(c_InvalidId, Int32.MaxValue);
			}
		}
	}


	/// <summary>
	/// Immutable pair of product code and value. The int task count is widened to long, and
	/// ConversionFactor always returns the shared constant 1.
	/// </summary>
	public class TaskNumberCheckableDuringDownload : ILicensedSoftwareMetricCheckableDuringDownload
	{
		public TaskNumberCheckableDuringDownload(int id, int taskNum)
		{
			ProductCode = id;
			Value = taskNum;
		}

		public int ProductCode { get; }

		public long Value { get; }

		public uint ConversionFactor
		{
			get
			{
				return TaskMetricCheckableDuringDownloadProvider.c_ConversionFactor;
			}
		}
	}


	class TaskMetricStorage
	{
		public static TaskMetricStorage Instance { get; } = new TaskMetricStorage();

		// private constructor for singleton pattern
		private TaskMetricStorage() { }

		/// <summary>
		/// Holds one metric per application guid. ConsiderApplication creates entries, and no code
		/// here removes an entry.
		/// </summary>
		readonly Dictionary<Guid, TaskLicensedSoftwareMetric> _htApplications = new Dictionary<Guid, TaskLicensedSoftwareMetric>();

		internal IEnumerable<KeyValuePair<Guid, TaskLicensedSoftwareMetric>> AllApplicationMetrics
		{
			get
			{
				return _htApplications;
			}
		}
		// delete all tasks from the opened application and recollect them
		internal void CollectTasksOfApplication(int projectHandle, Guid gdApplication)
		{
			// Registers the application before any early return, so it has an entry even without a
			// task configuration. In that case the existing entry is left as it was and is not
			// reset.
			ConsiderApplication(gdApplication);

			IMetaObjectStub metaTaskCfg = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(projectHandle, typeof(PELTELOR.ElreVia.TaskConfig.ITaskConfigObject), gdApplication).FirstOrDefault();
			if(null == metaTaskCfg)
				return;


			TaskLicensedSoftwareMetric tlsmApplication;
			if(!_htApplications.TryGetValue(gdApplication, out tlsmApplication))
				return;

			// Clears the previous collection first, so recollecting the same application does not
			// count its tasks twice.
			tlsmApplication.Reset();
			bool bIsExcluded = false;
			foreach (var matsTask in APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(projectHandle, typeof(PELTELOR.ElreVia.TaskConfig.ITaskObject), metaTaskCfg.ObjectGuid))
			{				
				// Only the return value of IsExcludedFromBuild decides this; the ref flag is
				// passed but never read afterwards. Implicit tasks are skipped as well.
				if (!APEnvironment.ProjectLanguageModel.IsExcludedFromBuild(projectHandle, matsTask.ObjectGuid, ref bIsExcluded) && !IsImplicitTask(matsTask))
					tlsmApplication.AddTask(matsTask.ObjectGuid);
			}
		}

		/// <summary>
		/// A stub whose object cannot be read as ITaskObject counts as implicit and is therefore
		/// left out. A task that implements only ITaskObject and not ITaskObject2 counts as
		/// explicit.
		/// </summary>
		static bool IsImplicitTask(IMetaObjectStub mosTask)
		{
			var taskObj = APEnvironment.ObjectMgr.GetObjectToRead(mosTask.ProjectHandle, mosTask.ObjectGuid)?.Object as PELTELOR.ElreVia.TaskConfig.ITaskObject;
			if (null == taskObj)
				return true;

			var task2 = taskObj as PELTELOR.ElreVia.TaskConfig.ITaskObject2;
			if(null != task2 && task2.Implicit)
				return true;

			return false;
		}

		// get count of tasks in an application
		internal int TaskNumberOfApplication(Guid gdApp)
		{
			// The indexer throws KeyNotFoundException for an unknown gdApp, and
			// GetMetricForApplication relies on catching that.
			return _htApplications[gdApp].TaskNumber;
		}

		// add task
		internal void AddTaskToApplication(Guid gdObject, Guid gdApplication)
		{
			ConsiderApplication(gdApplication);

			TaskLicensedSoftwareMetric t;
			if (_htApplications.TryGetValue(gdApplication, out t))
				t.AddTask(gdObject);
		}

		// remove task
		internal bool RemoveTaskFromApplication(Guid gdObject)
		{
			// The task guid is searched across all applications, and it is removed from the first
			// one that contains it.
			var app = _htApplications.Values.FirstOrDefault((tlsmInst) => { return tlsmInst.ContainsTask(gdObject); });
			if (null != app)
			{
				app.RemoveTask(gdObject);
				return true;
			}

			return false; // no app holds this object
		}


		/// <summary>
		/// Idempotent: an existing entry and its tasks are kept untouched.
		/// </summary>
		private void ConsiderApplication(Guid gdApp)
		{
			if (!_htApplications.ContainsKey(gdApp))
				_htApplications[gdApp] = new TaskLicensedSoftwareMetric();
		}

	}
}
