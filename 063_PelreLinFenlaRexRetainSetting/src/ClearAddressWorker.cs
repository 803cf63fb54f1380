/*
 * Clears %M memory addresses from persistent or retain variable declarations in every application
 * under a node's root controller. Clear first asks the persistent GVL service to clear each
 * application. Only when that call returns false does it pass the compile context and then the
 * precompile context to ClearMemoryAddresses. For each signature, that method checks out the
 * object for modification and blanks each qualifying %M address. It then rewrites the declaration
 * and hands the object back to the object manager in a finally block.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension;
using System;
using System.Linq;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.RetainSetting
{
	public class ClearAddressWorker
	{
		private readonly Utilities _utilities = new Utilities();
		private readonly RetainSettingHelper _retainSettingHelper = new RetainSettingHelper();
		/// <summary>
		/// Virtual so a subclass can supply other Utilities or RetainSettingHelper instances; every
		/// use in this class goes through these properties.
		/// </summary>
		protected virtual Utilities Utilities { get { return _utilities; } }
		protected virtual RetainSettingHelper RetainSettingHelper { get { return _retainSettingHelper; } }
		private IPersistentGVLService _persistentService;
		private IPersistentGVLService PersistentService
		{
			get
			{
				// Created on first use and kept for the worker's lifetime; if creation returns
				// null, the next read tries again.
				if (_persistentService == null) _persistentService = APEnvironment.CreatePersistentGVLService();

				return _persistentService;
			}
		}

		/// <summary>
		/// The guid may be any node; it returns without doing anything when no root controller node
		/// or no application list is found.
		/// </summary>
		protected internal void Clear(Guid guid) 
		{
			var controllerId = APEnvironment.PSHelper.GetRootControllerGuid(guid);
			var rootController = APEnvironment.PSHelper.FindNode(controllerId);
			
			if (rootController == null) return;

			var applications = APEnvironment.PSHelper.GetAllChildren<IApplicationObject>(rootController);
			if (applications == null) return;

			foreach (var application in applications)
			{
				// A false result makes the worker fall back to editing declarations itself, in
				// both the compile and precompile contexts.
				if (!PersistentService.ClearAllAddress(application.ObjectGuid))
				{
					var contextXX = Utilities.LanguageModelMgr.GetCompileContext(application.ObjectGuid);
					if (contextXX != null)
					{
						ClearMemoryAddresses(contextXX);
					}

					var context = Utilities.LanguageModelMgr.GetPrecompileContext(application.ObjectGuid);
					if (context != null)
					{
						ClearMemoryAddresses(context);
					}
				}
			}
		}

		protected internal void ClearMemoryAddresses(ICompileContextCommon context)
		{
			if (context == null) return;

			var projectHandle = Utilities.ProjectHandle;

			// ToList copies the signatures first, so the loop does not enumerate the context's own
			// collection while objects are modified and saved.
			foreach (var sign in context.AllSignatures.Select(sign => sign).ToList())
			{
				IMetaObject metaObject = null;
				IVarDeclareObjectParser parser;
				IVariable2[] allVars;
				// Reset for each signature, so the flag passed to SetObject reflects only that
				// signature's object.
				bool isModified = false;

				try
				{
					// A continue inside try still runs finally; metaObject is still null here, so
					// nothing is saved.
					if (NeitherPersistentNorRetain(sign)) continue;

					if (!TryGetAllVariables(projectHandle, sign, out metaObject, out allVars, out parser)) continue;
					
					// Only non-blank addresses starting with %M in any case pass, e.g. "%MW10" or
					// "%mx0.1", but not "%IW2".
					foreach (var variable in Utilities.VarDeclareHelper.Parse(parser).Where(v=>!string.IsNullOrWhiteSpace(v.Address) && v.Address.StartsWith("%M", StringComparison.OrdinalIgnoreCase)))
					{
						// The non-short-circuit | makes ClearMAddress run for every variable even
						// after isModified is already true.
						isModified = isModified | ClearMAddress(sign, variable, allVars, parser);
					}
				}

				catch (InvalidObjectGuidException)
				{
					// Signatures whose object guid is invalid are skipped without logging.
					continue;
				}
				catch (Exception ex)
				{
					// Any other failure logs only the exception message and moves on to the next
					// signature.
					Utilities.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
					continue;
				}

				finally
				{
					// Runs after success, continue or an exception, so an object checked out for
					// modification is always handed back, even when nothing was cleared.
					if (metaObject != null && metaObject.IsToModify)
						Utilities.ObjectMgr.SetObject(metaObject, isModified, null);
				}
			}
		}

		/// <summary>
		/// 判斷簽章內的變數
		/// 沒有保持型與不可區域變數，就不是RETAIN設定工具關心
		/// </summary>
		/// <param name="sign"></param>
		/// <returns></returns>
		private bool NeitherPersistentNorRetain(ISignature sign)
		{
			return !RetainSettingHelper.ContainsPersistent(sign) && !RetainSettingHelper.HasRetains(sign);
		}

		private bool TryGetAllVariables(int projectHandle, ISignature sign,out IMetaObject metaObject ,out IVariable2[] allVars, out IVarDeclareObjectParser parser)
		{
			parser = null;
			allVars = null;
			// Assigned before any step that can return false, so the caller's finally can still
			// hand the object back.
			metaObject = Utilities.ObjectMgr.GetObjectToModify(projectHandle, sign.ObjectGuid);

			// If GetObjectToModify returns null, this line throws, and ClearMemoryAddresses logs
			// the exception and skips the signature.
			var varDecObj = Utilities.VarDeclareHelper.GetVarDeclObject(metaObject.Object);
			if (varDecObj == null) return false;

			parser = Utilities.VarDeclareHelper.CreateVarDeclareObjectParser(varDecObj, Utilities.LanguageModelMgr as ILanguageModelManager);			
			allVars = Utilities.LanguageModelMgr.GetAllVariables(sign as ISignature2);
			if (!allVars.Any()) return false;
			
			return true;
		}

		/// <summary>
		/// Returns true only when the address is non-blank, a language model variable of the same
		/// name exists, and the flags mark it persistent or retain.
		/// </summary>
		protected virtual bool ClearMAddress(ISignature sign, IDiaVarDeclaration variable, IVariable[] allVars, IVarDeclareObjectParser parser)
		{
			if (sign == null || variable == null) return false;

			IVariable varObj;
			if (string.IsNullOrWhiteSpace(variable.Address) ||
				!ContainVarName(allVars, variable.Name, out varObj))
			{
				return false;
			}

			if (!RetainSettingHelper.IsPersistentRetainVar(variable.Flags)) return false;
			// A name like "a, b" becomes ["a", "b"], and those names and the variable with an
			// empty address go to ReplaceDeclaration.
			string[] varNames = Array.ConvertAll(variable.Name.Split(','), str => str.Trim());
			variable.SetAddress(string.Empty);
			Utilities.VarDeclareHelper.ReplaceDeclaration(parser, varNames, variable);
			return true;
		}

		private bool ContainVarName(IVariable[] allVars, string varName,out IVariable varObj)
		{
			// Matching ignores case with invariant culture and takes the first hit, so "Counter"
			// matches a variable named "COUNTER".
			varObj = allVars.FirstOrDefault(v => v.Name.Equals(varName, StringComparison.InvariantCultureIgnoreCase));
			return varObj != null;
		}

	}
}
