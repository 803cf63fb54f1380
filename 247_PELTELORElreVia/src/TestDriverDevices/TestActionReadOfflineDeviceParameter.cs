/*
 * Reads a parameter of a device or connector from the offline project object, optionally checks
 * its text against an expected value and optionally copies it into a test-case output variable.
 * Execute reads every configuration entry first, then resolves the path with
 * TestActionBase.GetDeviceOrConnectorFromPath and fetches the element with
 * TestActionBase.GetDataElement. Failures other than TestExecutionException are wrapped into a
 * TestFailedException. ConfigurationEntryDescriptions lists the entries this action accepts.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{
	/// <summary>
	/// Test action to read a device parameter value in an offline device
	/// </summary>
	internal static class TestActionReadOfflineDeviceParameter
	{
		/// <summary>Test action verb</summary>
		public const string VERB="ReadOfflineDeviceParameter";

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
			// Stays 0 for device parameters, but is still passed to GetDataElement together with
			// isDeviceParameter.
			int connectorId=0;
			if(!isDeviceParameter){
				//only needed for connector parameters
				connectorId=APEnvironment.TestConfigurationHelper.GetIntParameterValue(action,"ConnectorID",false,inputArgs);
			}
			string paramId=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"ParamID",true,inputArgs);
			string subele=APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action,"SubElementID",inputArgs);
			// Optional expected value; a null or empty Value skips the comparison.
			string val=APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action,"Value",inputArgs);
			// Unused
			APEnvironment.TestConfigurationHelper.GetIntParameterValue(action,"Timeout",true,true,inputArgs);
			string outputVarName=APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action,"OutputVar",inputArgs);

			try
			{
				// A path that resolves to nothing returns null and leads to the
				// Error_DeviceNotExists branch below.
				IObject devOrCon=TestActionBase.GetDeviceOrConnectorFromPath(devicePath,false);
				if(devOrCon!=null){
					IDataElement2 dataEle=null;
					dataEle=TestActionBase.GetDataElement(devOrCon,paramId,subele,connectorId,isDeviceParameter);
					if(!string.IsNullOrEmpty(val)){
						// Plain string inequality with no literal conversion, unlike the update
						// actions, so "1" and "01" count as a mismatch.
						if(dataEle.Value!=val){
							throw new TestFailedException(Strings.Error_ValueMismatch,dataEle.Value,val);
						}
					}
					if(!string.IsNullOrEmpty(outputVarName)){
						// The output variable receives the element's raw text, and only when
						// OutputVar is given.
						outputArgs[outputVarName].Value=dataEle.Value;
					}
				}else{
					throw new TestFailedException(string.Format(Strings.Error_DeviceNotExists,devicePath));
				}
			}
			catch(TestExecutionException testExc)
			{
				// Lets TestExecutionException instances pass on without being wrapped by the
				// general handler below.
				throw testExc;
			}
			catch(Exception excp)
			{
				// Any other exception becomes a test failure whose message is
				// Error_FailedToReadTheDeviceParameter followed by the original message, and the
				// original is kept as the inner exception.
				throw new TestFailedException(Strings.Error_FailedToReadTheDeviceParameter+excp.Message,excp);
			}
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
				APEnvironment.TestConfigurationFactory.CreateDescription("Value",Strings.Description_CFG_PARAMETER_VALUE),
				APEnvironment.TestConfigurationFactory.CreateDescription("Timeout",Strings.Description_CFG_TIMEOUT),
				APEnvironment.TestConfigurationFactory.CreateDescription("OutputVar",Strings.Description_CFG_OUTPUT_VAR)
			};
	}
}
