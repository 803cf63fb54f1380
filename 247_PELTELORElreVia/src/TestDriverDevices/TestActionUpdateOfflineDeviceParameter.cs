using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{
	/// <summary>
	/// Test action to set a device parameter in an offline device
	/// </summary>
	internal static class TestActionUpdateOfflineDeviceParameter
	{
		/// <summary>Test action verb</summary>
		public const string VERB="UpdateOfflineDeviceParameter";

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
			// Value is required here because it is written; it must be an IEC literal that the
			// converter below can parse.
			string val=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"Value",true,inputArgs);

			// Declared outside the try so the finally block can store back the object even when
			// the update fails.
			IObject devOrCon=null;
			try{
				// True asks for the permanent object, whose changes must be saved by the finally
				// block.
				devOrCon=TestActionBase.GetDeviceOrConnectorFromPath(devicePath,true);
				if(devOrCon!=null){
					IDataElement2 dataEle=null;
					dataEle=TestActionBase.GetDataElement(devOrCon,paramId,subele,connectorId,isDeviceParameter);
					IConverterFromIEC conv=APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					if(conv==null){
						throw new TestFailedException(Strings.Error_ConversionOfValueNotPossible);
					}
					try{
						object dataValue;
						TypeClass dataType;
						conv.GetLiteralValue(val,out dataValue,out dataType);
						// The parsed literal is stored as its string form, so the element gets the
						// converted value and not the raw input text.
						dataEle.Value=dataValue.ToString();
					}catch(Exception excp){
						// Parse failures are reported with the converter's own message only.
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
			finally{
				// permanent data element is used, store back
				try{
					// Store-back runs on success and failure alike; its own errors are swallowed
					// so they cannot hide the test result.
					if(devOrCon!=null){
						APEnvironment.ObjectMgr.SetObject(devOrCon.MetaObject,true,null);
					}
				}
				catch(Exception){}
			}
		}

		/// <summary>
		/// Validate the configuration of test action.
		/// </summary>
		/// <param name="action">The target test action to be validated.</param>
		/// <returns>A message collection that describes the validation result. Empty when validation pass.</returns>
		internal static ICollection<IMessage> ValidateConfiguration(ITestAction action){
			ITestConfigurationHelper2 helper=APEnvironment.TestConfigurationHelper;
			// Shared device parameter checks come first; the Value check is added to the same
			// collection.
			ICollection<IMessage> retMessages=TestActionBase.ValidateDeviceParametersFromConfig(action);

			IConfigurationMessage msg;

			// An absent Value entry passes this check; Execute still fails at run time because it
			// requires Value.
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
