/*
 * Builds the category arrays that the input assistant and IntelliSense offer when alarm class
 * notification and deactivation entries are edited, and filters through callbacks which variables
 * each category accepts. GetCategories picks a set by the type of the object passed in, and the
 * static properties create new arrays and category objects on every read. The function block
 * instance filter needs the signature cache in _signatures. That cache is filled on the filter's
 * first callback and cleared by FunctionblockInstanceLaunchInputAssistant, so calling that method
 * before a new session makes the next callback rebuild it from the current precompiled signatures.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Properties;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.InputAssistant
{
	/// <summary>
	/// Provides categories for all language elements, that are available in the input assistant or the intellisense
	/// </summary>
	internal sealed class InputAssistantHelper : IInputAssistantCategoriesProvider
	{
		/// <summary>
		/// Precompiled signatures keyed by original name and compared case-insensitively; null
		/// until the first function block filter callback, and set back to null to force a rebuild.
		/// </summary>
		private Dictionary<string, ISignature> _signatures;

		#region IInputAssistantCategoriesProvider Members

		/// <summary>
		/// Call notifiables get the function block instance category and variable notifiables get
		/// the general right-value set; any other object, including null, yields null.
		/// </summary>
		public IInputAssistantCategory[] GetCategories(object distingguishingObject)
		{
			IInputAssistantCategory[] categories = null;
			if (distingguishingObject is ICallNotifiable)
			{
				categories = CallNotifiableFBInstanceCategory;
			}
			else if (distingguishingObject is IVariableNotifiable)
			{
				categories = GeneralExpressionRValueCategory;
			}
			return categories;
		}

		#endregion

		/// <summary>
		/// Two categories: variables filtered by the left-value callback, then POUs.
		/// </summary>
		internal static IInputAssistantCategory[] VariableNotifiableLValueCategory
		{
			get
			{
				IInputAssistantCategory[] result = new IInputAssistantCategory[2];
				IVariablesInputAssistantCategory variablesInputAssistantCategory = APEnvironment.CreateVariablesInputAssistantCategory();
				variablesInputAssistantCategory.CallbackVariable = new AcceptVariableEventHandler(OnVariableNotifiableLValueInputAssistantCallback);
				result[0] = variablesInputAssistantCategory;
				result[1] = APEnvironment.CreatePOUsInputAssistantCategory();
				return result;
			} // get
		} // VariableNotifiableLValueCategory

		/// <summary>
		/// Four categories in a fixed order: variables filtered by the right-value callback, POUs,
		/// ST keywords and conversion operators. Several other properties return this same set.
		/// </summary>
		internal static IInputAssistantCategory[] GeneralExpressionRValueCategory
		{
			get
			{
				IInputAssistantCategory[] result = new IInputAssistantCategory[4];
				IVariablesInputAssistantCategory variablesInputAssistantCategory = APEnvironment.CreateVariablesInputAssistantCategory();
				variablesInputAssistantCategory.CallbackVariable = new AcceptVariableEventHandler(OnVariableNotifiableRValueInputAssistantCallback);
				result[0] = variablesInputAssistantCategory;
				result[1] = APEnvironment.CreatePOUsInputAssistantCategory();
				result[2] = APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory();
				result[3] = APEnvironment.CreateConversionOperatorsInputAssistantCategory();
				return result;
			} // get
		} // GeneralExpressionRValueCategory

		/// <summary>
		/// Holds the same first four entries as GeneralExpressionRValueCategory, plus a fifth
		/// category bound to the given alarm class model.
		/// </summary>
		internal static IInputAssistantCategory[] GetVariableNotifiableRValueCategory(IAlarmClassObjectModel alarmClassObjectModel)
		{
			IInputAssistantCategory[] result = new IInputAssistantCategory[5];
			IVariablesInputAssistantCategory variablesInputAssistantCategory = APEnvironment.CreateVariablesInputAssistantCategory();
			variablesInputAssistantCategory.CallbackVariable = new AcceptVariableEventHandler(OnVariableNotifiableRValueInputAssistantCallback);
			result[0] = variablesInputAssistantCategory;
			result[1] = APEnvironment.CreatePOUsInputAssistantCategory();
			result[2] = APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory();
			result[3] = APEnvironment.CreateConversionOperatorsInputAssistantCategory();
			result[4] = new VariableNotifiableRValueCategory(alarmClassObjectModel);
			return result;
		} // GetVariableNotifiableRValueCategory

		internal static IInputAssistantCategory[] GetVariableNotifiableIntelliSenseCategory(IAlarmClassObjectModel alarmClassObjectModel)
		{
			return GetVariableNotifiableRValueCategory(alarmClassObjectModel);
		} // GetVariableNotifiableIntelliSenseCategory

		/// <summary>
		/// This property is an instance member rather than static because its callback reads the
		/// instance signature cache.
		/// </summary>
		internal IInputAssistantCategory[] CallNotifiableFBInstanceCategory
		{
			get
			{
				IInputAssistantCategory[] result = new IInputAssistantCategory[1];
				IVariablesInputAssistantCategory variablesInputAssistantCategory = APEnvironment.CreateVariablesInputAssistantCategory();
				variablesInputAssistantCategory.CallbackVariable = new AcceptVariableEventHandler(OnCallNotifiableFBInstanceInputAssistantCallback);
				result[0] = variablesInputAssistantCategory;
				return result;
			} // get
		} // CallNotifiableFBInstanceCategory

		internal static IInputAssistantCategory[] CallNotifiableFBInstanceIntelliSenseCategory
		{
			get
			{
				return GeneralExpressionRValueCategory;
			} // get
		} // CallNotifiableFBInstanceIntelliSenseCategory

		internal static IInputAssistantCategory[] DeactivationVariableCategory
		{
			get
			{
				IInputAssistantCategory[] result = new IInputAssistantCategory[1];
				IVariablesInputAssistantCategory variablesInputAssistantCategory = APEnvironment.CreateVariablesInputAssistantCategory();
				variablesInputAssistantCategory.CallbackVariable = new AcceptVariableEventHandler(OnDeactivationVariableInputAssistantCallback);
				result[0] = variablesInputAssistantCategory;
				return result;
			} // get
		} // DeactivationVariableCategory

		internal static IInputAssistantCategory[] DeactivationVariableIntelliSenseCategory
		{
			get
			{
				return GeneralExpressionRValueCategory;
			} // get
		} // DeactivationVariableIntelliSenseCategory

		internal static IInputAssistantCategory[] AdditionalParameterStructureAssignmentCategory
		{
			get
			{
				return GeneralExpressionRValueCategory;
			} // get
		} // AdditionalParameterStructureAssignmentCategory

		internal static IInputAssistantCategory[] AdditionalParameterStructureAssignmentIntelliSenseCategory
		{
			get
			{
				return GeneralExpressionRValueCategory;
			} // get
		} // AdditionalParameterStructureAssignmentIntelliSenseCategory

		/// <summary>
		/// Clearing the cache here means the first filter callback after this call reads all
		/// precompiled signatures again.
		/// </summary>
		internal void FunctionblockInstanceLaunchInputAssistant()
		{
			// reset check information
			_signatures = null;
		} // FunctionblockInstanceLaunchInputAssistant

		/// <summary>
		/// Left-value filter: it returns false for in-out variables, constant variables and
		/// variables with the property attribute, and true for all others.
		/// </summary>
		private static bool OnVariableNotifiableLValueInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			if ((variable.GetFlag(VarFlag.VAR_FLAG_INOUT) || variable.GetFlag(VarFlag.VAR_FLAG_CONSTANT)) ||
				variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				return false;
			}
			return true;
		} // OnVariableNotifiableLValueInputAssistantCallback

		/// <summary>
		/// Right-value filter: it works like the left-value filter, but constants pass; only in-out
		/// and property-attributed variables return false.
		/// </summary>
		private static bool OnVariableNotifiableRValueInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			if (variable.GetFlag(VarFlag.VAR_FLAG_INOUT) || variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				return false;
			}
			return true;
		} // OnVariableNotifiableRValueInputAssistantCallback

		/// <summary>
		/// Returns true only when the variable's type, or a type it extends, directly lists
		/// IAlarmNotifiable among its interfaces.
		/// </summary>
		private bool OnCallNotifiableFBInstanceInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			// fill signature list
			if (_signatures == null)
			{
				ISignature[] signs = APEnvironment.LanguageModelMgr.AllPrecompiledSignatures(true, true);
				// When original names are duplicated, the first signature is kept. A null
				// signature list leaves the cache empty, so every type lookup fails and the filter
				// returns false.
				_signatures = new Dictionary<string, ISignature>(StringComparer.OrdinalIgnoreCase);
				if (signs != null)
				{
					for (int i = 0; i < signs.Length; ++i)
					{
						if (!_signatures.ContainsKey(signs[i].OrgName))
						{
							_signatures.Add(signs[i].OrgName, signs[i]);
						}
					}
				}
			}

			if (variable.GetFlag(VarFlag.VAR_FLAG_INOUT) || variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				return false;
			}

			// we have to go down recursively in the FB hierarchy to search 
			// for the directly implemented IAlarmNotifiable interface
			IExpression interfaceNameExpression = null;
			// Example: FB_A extends FB_B, and only FB_B implements IAlarmNotifiable. This call
			// returns false but sets interfaceNameExpression to FB_B, the loop finds FB_B in the
			// cache, and the next call returns true.
			if (ImplementsIAlarmNotifiable(variable.Type.ToString(), out interfaceNameExpression))
			{
				return true;
			}
			ISignature signFBBase = null;
			if (interfaceNameExpression != null)
			{
				// Each pass moves interfaceNameExpression one level up the hierarchy. The walk
				// stops when a base name, reduced to its last dot fragment, is missing from the
				// cache, or when a type has no base.
				while (_signatures.TryGetValue(interfaceNameExpression.ToString().Substring(interfaceNameExpression.ToString().LastIndexOf('.') + 1), out signFBBase))
				{
					if (ImplementsIAlarmNotifiable(interfaceNameExpression.ToString(), out interfaceNameExpression))
					{
						return true;
					}

					if (interfaceNameExpression == null)
					{
						break;
					}
				}
			}

			return false;
		} // OnCallNotifiableFBInstanceInputAssistantCallback

		/// <summary>
		/// Accepts only variables of an elementary type; every other type class is rejected.
		/// </summary>
		private static bool OnDeactivationVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			return (variable.Type.Class == TypeClass.CLASS_ELEMENTARY);
		} // OnDeactivationVariableInputAssistantCallback

		/// <summary>
		/// The out parameter receives the type's base expression even when the result is false,
		/// which lets the caller keep walking up; it stays null when the type name is not in the
		/// cache.
		/// </summary>
		private bool ImplementsIAlarmNotifiable(string stType, out IExpression baseExpression)
		{
			baseExpression = null;
			ISignature sign = null;
			// strip visibility
			string[] fragments = stType.Split(new char[] { '.' });
			stType = fragments[fragments.Length - 1];
			if (!_signatures.TryGetValue(stType, out sign))
			{
				return false;
			}
			ISignature2 sign2 = sign as ISignature2;
			baseExpression = sign2.BaseExpression;
			// A type without interfaces returns false here, but baseExpression has already been
			// set for the caller.
			if ((sign2.InterfaceExpressions == null) || (sign2.InterfaceExpressions.Length == 0))
			{
				return false;
			}
			bool bResult = false;
			int i = 0;
			while (!bResult && i < sign2.InterfaceExpressions.Length)
			{
				// Interface names are also compared by their last fragment and case-insensitively,
				// so 'Lib.IALARMNOTIFIABLE' matches.
				string[] interfaceFragments = sign2.InterfaceExpressions[i].ToString().Split(new char[] { '.' });
				if ("IAlarmNotifiable".Equals(interfaceFragments[interfaceFragments.Length - 1], StringComparison.OrdinalIgnoreCase))
				{
					bResult = true;
				}
				else
				{
					++i;
				}
			}
			return bResult;
		} // ImplementsIAlarmNotifiable
	} // InputAssistantHelper
}
