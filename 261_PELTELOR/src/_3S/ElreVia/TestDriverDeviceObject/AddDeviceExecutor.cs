/*
 * Adds a device to the primary project as a test step. It parses the step's settings into an
 * AddDeviceModel, resolves a device description for the numeric type, ID, module and version, and
 * looks up the parent object by name. Inside one undo compound action it creates the device with
 * the device factory, or with the logical I/O factory under a logical parent. It then places the
 * device in one of three ways: as a plain child, at a named sibling's position, or in a numbered
 * slot through a plug command. TestExecutionException is rethrown as is; any other exception
 * becomes a TestFailedException carrying its message and the original as inner exception.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
	internal class AddDeviceExecutor : AbstractTestCaseExecutor
	{
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			try
			{
				AddDeviceModel model = new AddDeviceModel();
				TestConfigData testConfigData = new TestConfigData(action, inputArgs);
				testConfigData.Load(model);
				bool isLogical = false;
				int type = 0;
				// DeviceTypeText must parse as a number through ConvertIEC, so a bad type ends the
				// step before the project is touched.
				if (!ConvertIEC.TryParseNumeric(model.DeviceTypeText, out type))
					throw new TestFailedException(Res.ErrorDeviceTypeNotFound);

				// With NewestVersion set, a null version lets the lookup choose; after a hit the
				// version is replaced by the description's own, so the factory and plug command
				// always get a concrete version string.
				string version = (model.NewestVersion) ? null : model.DeviceVersion;
				bool deviceDesRisky, interpreterVersionNok, deviceDesNotExists, notInterpretable;
				// Only a null result counts as not found, and it leads to the outer else that
				// throws ErrorDeviceTypeNotFound.
				var devDes = Util.FindDeviceDescription(type, model.DeviceID, model.ModuleID, version, out deviceDesRisky, out interpreterVersionNok, out deviceDesNotExists, out notInterpretable);
				if (devDes != null)
				{
					version = devDes.DeviceIdentification.Version;
					IProject project = APEnvironment.Engine.Projects.PrimaryProject;
					Guid parentGuid = Guid.Empty;
					IMetaObjectStub mosParent = null;

					// The first GUID matching the parent name is used. A logical parent switches
					// creation to the logical factory, and a parent that is neither logical, a
					// device nor an explicit connector fails the step.
					if (!string.IsNullOrEmpty(model.Parent))
					{
						Guid[] guids = APEnvironment.TestExecutionHelper.GetGuidOfObjectsByName(project.Handle, model.Parent);
						if (guids == null || guids.Length == 0)
							throw new TestFailedException(string.Format(Res.ErrorDeviceNotExists, model.Parent));

						parentGuid = guids[0];
						mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, parentGuid);
						if (typeof(ILogicalObject).IsAssignableFrom(mosParent.ObjectType))
						{
							isLogical = true;
						}
						else if (!typeof(IDeviceObject).IsAssignableFrom(mosParent.ObjectType) &&
							!typeof(IExplicitConnector).IsAssignableFrom(mosParent.ObjectType))
						{
							throw new TestFailedException(string.Format(Res.ErrorDeviceNotExists, model.Parent));
						}
					}
					else if (model.Mode != AddMode.External)
					{
						// Insert and Plug both need mosParent, so without a parent only External
						// mode is allowed.
						throw new TestFailedException(Res.ErrorInvalidTestConfig);
					}

					// BeginCompoundAction is paired with EndCompoundAction in the finally below,
					// so the compound is closed even when creation or placement throws.
					IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(project.Handle);
					undoManager.BeginCompoundAction("TestDrvDeviceObject_AddDevice");
					try
					{

						IObjectFactory objFactory = null;
						if (!isLogical)
						{
							objFactory = APEnvironment.DeviceObjectFactory;
						}
						else
						{
							objFactory = APEnvironment.LogicalIODeviceFactory;
						}

						// Factory arguments are ordered type, ID, version; with a module ID the
						// array grows to four and the module goes last, e.g. type 4096 with module
						// "M1" gives {"4096", id, version, "M1"}.
						string[] param = new string[]{
						type.ToString(), //device type
						model.DeviceID, //id
						version};
						IDeviceObject objNew = null;
						if (string.IsNullOrEmpty(model.ModuleID))
						{
							objNew = (IDeviceObject)objFactory.Create(param);
						}
						else
						{
							Array.Resize(ref param, 4);
							param[3] = model.ModuleID;
							objNew = (IDeviceObject)objFactory.Create(param);
						}

						Guid newDevGuid = Guid.Empty;
						// External passes index -1 to AddObject, while Insert passes the position
						// found by GetChildIndex. Both then call ObjectCreated on the factory with
						// the new object's GUID.
						if (model.Mode == AddMode.External)
						{
							int index = -1;
							newDevGuid  = APEnvironment.ObjectMgr.AddObject(project.Handle, parentGuid, Guid.NewGuid(), objNew, model.DeviceName, index);
							objFactory.ObjectCreated(project.Handle, newDevGuid);
						}
						else if (model.Mode == AddMode.Insert && mosParent != null)
						{
							// A negative index means no device child with that name exists,
							// reported as ErrorChildDeviceNotFound.
							int posIndex = GetChildIndex(mosParent, model.InsertPos);
							if (posIndex < 0)
								throw new TestFailedException(string.Format(Res.ErrorChildDeviceNotFound, model.InsertPos));

							newDevGuid = APEnvironment.ObjectMgr.AddObject(project.Handle, parentGuid, Guid.NewGuid(), objNew, model.DeviceName, posIndex);
							objFactory.ObjectCreated(project.Handle, newDevGuid);
						}
						else if (model.Mode == AddMode.Plug && mosParent != null)//plug
						{
							// The plug command is taken from the command manager by its fixed GUID
							// and receives every argument as a string.
							IStandardCommand plugCommand = APEnvironment.Engine.CommandManager.GetCommand(new Guid("{3c9bacd6-cc7d-4ae7-90a6-d35fe7685028}")) as IStandardCommand;

							Guid parentPlug = Guid.Empty;
							Guid[] childSlots = mosParent.SubObjectGuids;
							int k = 0;
							// PlugPosText must parse to an index from 0 to
							// SubObjectGuids.Length-1. With three sub-objects, "2" selects
							// childSlots[2], while "3" or "-1" throws ErrorPlugPosNotExists.
							if (ConvertIEC.TryParseNumeric(model.PlugPosText, out k) && k < childSlots.Length && k >= 0)
							{
								parentPlug = childSlots[k];
							}
							else
							{
								throw new TestFailedException(string.Format(Res.ErrorPlugPosNotExists, model.PlugPosText));
							}

							// Plug arguments are project handle, slot GUID, type, ID and version,
							// then the optional module ID, with the device name always last.
							if (string.IsNullOrEmpty(model.ModuleID))
							{
								string[] plugParam = new string[]{project.Handle.ToString(), //project handle
							    parentPlug.ToString(), //parent guid
							    ((int)type).ToString(), //device type
							    model.DeviceID, //id
							    version, //version
							    model.DeviceName};	//name

								plugCommand.ExecuteBatch(plugParam);
							}
							else
							{
								string[] plugParam = new string[]{project.Handle.ToString(), //project handle
							    parentPlug.ToString(), //parent guid
							    ((int)type).ToString(), //device type
							    model.DeviceID, //id
							    version, //version
							    model.ModuleID, //module id
							    model.DeviceName}; //name

								plugCommand.ExecuteBatch(plugParam);
							}
						}
						else
						{
							//error: invalid test config
							throw new TestFailedException(Res.ErrorInvalidTestConfig);
						}
					}
					finally
					{
						undoManager.EndCompoundAction();
					}
				}
				else
				{
					//error: device not found
					throw new TestFailedException(Res.ErrorDeviceTypeNotFound);
				}
			}
			catch (TestExecutionException ex)
			{
				throw ex;
			}
			catch (Exception ex)
			{
				// Wrapping keeps the original exception as inner exception while the message shows
				// only its text.
				throw new TestFailedException(string.Format(Res.ErrorUnexpectedException, ex.Message), ex);
			}
		}

		/// <summary>
		/// Walks the parent's sub-objects in order, fetching each stub, and returns the index of
		/// the first one whose name matches and whose type implements IDeviceObject2. Same-named
		/// children of other types are skipped, and -1 means no match.
		/// </summary>
		private int GetChildIndex(IMetaObjectStub mosParent, string childName)
		{
			for (int i = 0; i < mosParent.SubObjectGuids.Length; i++)
			{
				IMetaObjectStub tmpmos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, mosParent.SubObjectGuids[i]);
				if (tmpmos.Name == childName)
				{
					if (typeof(IDeviceObject2).IsAssignableFrom(tmpmos.ObjectType))
					{
						return i;
					}
				}
			}
			return -1;
		}
	}
}
