using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{
	/// <summary>
	/// Test action to set a device parameter in an online device.
	/// </summary>
	internal static class TestActionUpdateOnlineDeviceParameter
	{
		/// <summary>Test action verb</summary>
		public const string VERB="UpdateOnlineDeviceParameter";
		/// <summary>
		/// Test action main method
		/// </summary>
		/// <param name="action">Test action for verifing.</param>
		/// <param name="inputArgs">Input arguments of the test case.</param>
		/// <param name="outputArgs">The defined result values of the test action.</param>
		/// <param name="context">The execution context.</param>
		public static void Execute(ITestAction action,ITestCaseInputArguments inputArgs,ITestCaseOutputArguments outputArgs,IExecutionContext context){
			string devicePath=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"DevicePath",true,inputArgs);
			bool isDeviceParameter=APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action,"IsDeviceParameter",inputArgs);
			int connectorId=0;
			if(!isDeviceParameter){
				//only needed for connector parameters
				connectorId=APEnvironment.TestConfigurationHelper.GetIntParameterValue(action,"ConnectorID",false,inputArgs);
			}
			string paramId=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"ParamID",true,inputArgs);
			string subele=APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action,"SubElementID",inputArgs);
			string val=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"Value",true,inputArgs);

			try{
				// False is passed because nothing is written back to the offline object; the value
				// goes to the running controller.
				IObject devOrCon=TestActionBase.GetDeviceOrConnectorFromPath(devicePath,false);
				if(devOrCon!=null){
					// The online reference is made from the offline data element, so the device
					// and parameter must exist in the project.
					IOnlineVarRef onlVarRef=TestActionBase.CreateOnlineRef(TestActionBase.GetDataElement(devOrCon,paramId,subele,connectorId,isDeviceParameter)) ;
					IConverterFromIEC conv=APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					if(conv==null){
						throw new TestFailedException(Strings.Error_ConversionOfValueNotPossible);
					}
					try{
						object dataValue;
						TypeClass dataType;
						conv.GetLiteralValue(val,out dataValue,out dataType);
						// Setting a prepared value only stages the write; nothing reaches the
						// controller until WriteVariables is called.
						onlVarRef.PreparedValue=dataValue;
						// The write goes to the active application of the primary project, so that
						// application must be online.
						Guid application=APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
						var onlApp=APEnvironment.OnlineMgr.GetApplication(application);
						// All prepared references of the application are written together,
						// including any staged elsewhere and not yet written.
						onlApp.WriteVariables(onlApp.PreparedVarRefs);
					}catch(Exception excp){
						// Conversion, missing application and write failures are all reported with
						// the underlying message only.
						throw new TestFailedException(excp.Message);
					}
				}else{
					throw new TestFailedException(Strings.Error_DeviceNotExists,devicePath);
				}
			}
			catch(TestExecutionException testExc)
			{
				throw testExc;
			}
			catch(Exception excp)
			{
				throw new TestFailedException(Strings.Error_FailedToUpdateTheDeviceParameter+excp.Message,excp);
			}
		}

		/// <summary>
		/// Validate the configuration of test action.
		/// </summary>
		/// <param name="action">The target test action to be validated.</param>
		/// <returns>A message collection that describes the validation result. Empty when validation pass.</returns>
		internal static ICollection<IMessage> ValidateConfiguration(ITestAction action){
			ITestConfigurationHelper2 helper=APEnvironment.TestConfigurationHelper;
			ICollection<IMessage> retMessages=TestActionBase.ValidateDeviceParametersFromConfig(action);

			IConfigurationMessage msg;

			// As with the offline update, a missing Value passes validation but fails at run time.
			if(!(helper.ValidateOptionalNonEmptyStringParameterValue(action,"Value",out msg))){
				retMessages.Add(msg);
			}
			return retMessages;
		}

		/// <summary>
		/// The descriptions of the available configuration entries.
		/// </summary>
		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions=new ITestConfigurationEntryDescription[]
			{
				APEnvironment.TestConfigurationFactory.CreateDescription("DevicePath",Strings.Description_CFG_DEVICE_PATH),
				APEnvironment.TestConfigurationFactory.CreateDescription("IsDeviceParameter",Strings.Description_CFG_IS_DEVICE_PARAMETER),
				APEnvironment.TestConfigurationFactory.CreateDescription("ParamID",Strings.Description_CFG_PARAMETER_ID),
				APEnvironment.TestConfigurationFactory.CreateDescription("SubElementID",Strings.Description_CFG_SUBELEMENT_ID),
				APEnvironment.TestConfigurationFactory.CreateDescription("ConnectorID",Strings.Description_CFG_CONNECTOR_ID),
				APEnvironment.TestConfigurationFactory.CreateDescription("Value",Strings.Description_CFG_PARAMETER_VALUE)
			};
	}
}
