/*
 * Sets a device's communication path, either to the local PLC or to a target given by address,
 * name or IP/DNS, then optionally stores login credentials and finally runs certificate handling.
 * Execute packs the entries into an UpdateCommRequest for
 * DeviceCommunicationService.UpdateDeviceCommunication. It passes the returned path to
 * CertificateHandling.HandleCertificate. Credentials go either to one device through
 * OnlineManagerHelper.SetSpecificUsernameAndPassword or to the defaults. ValidateConfiguration
 * follows the same entry order but collects messages instead of throwing. The CFG_ constants are
 * shared by both methods and the description array.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{
	/// <summary>
	/// Test action to set the communication path of a device or connector
	/// </summary>
	internal static class TestActionSetCommunicationPath
	{
		/// <summary>Configuration entry identifier for the target network address.</summary>
		public const string CFG_TARGET_ADDRESS="TargetAddress";
		/// <summary>Configuration entry identifier for the target name.</summary>
		public const string CFG_TARGET_NAME="TargetName";
		/// <summary>Configuration entry identifier for local plc flag.</summary>
		public const string CFG_LOCAL_PLC="LocalPlc";
		/// <summary>Configuration entry identifier for IP address or DNS name of target</summary>
		public const string CFG_TARGET_IPORDNS="TargetIpOrDns";
		/// <summary>Configuration entry identifier for instance number.</summary>
		public const string CFG_INSTANCE_NUMBER="InstanceNumber";
		/// <summary>Configuration entry identifier for certificate handling flags.</summary>
		public const string CFG_CERTIFICATE_HANDLING="CertificateHandling";

		/// <summary>Test action verb</summary>
		public const string VERB="SetCommunicationPath";

		/// <summary>
		/// Test action main method
		/// </summary>
		/// <param name="action">Test action for verifing.</param>
		/// <param name="inputArgs">Input arguments of the test case.</param>
		/// <param name="outputArgs">The defined result values of the test action.</param>
		/// <param name="context">The execution context.</param>
		public static void Execute(ITestAction action,ITestCaseInputArguments inputArgs,ITestCaseOutputArguments outputArgs,IExecutionContext context){
			string deviceName=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"DeviceName",true,inputArgs);
			string gatewayName=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"GatewayName",true,inputArgs);
			bool localPlc=APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action,CFG_LOCAL_PLC,inputArgs);
			string deviceId=APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action,"DeviceID",inputArgs);
			string deviceType=APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action,"DeviceType",inputArgs);
			string targetAddress=null;
			string targetName=null;
			string targetIpDns=null;
			// Target entries are tried in order: TargetAddress, then TargetName if no address,
			// then TargetIpOrDns whenever targetName is still null. So with an address set,
			// TargetName is skipped but TargetIpOrDns is still read. Only a found TargetName stops
			// the IP/DNS lookup.
			if(!localPlc){
				// local plc cannot be set with network address
				targetAddress=APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action,CFG_TARGET_ADDRESS,inputArgs);
				if(targetAddress==null){
					targetName=APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action,CFG_TARGET_NAME,inputArgs);
				}
				if(targetName==null){
					targetIpDns=APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action,CFG_TARGET_IPORDNS,inputArgs);
				}
				// Not a local PLC and none of the three target entries given means the path cannot
				// be set, so the action stops as a precondition failure.
				if((targetIpDns==null)&&(targetAddress==null)&&(targetName==null)){
					throw new TestPreconditionsException(Strings.Error_NoLocalPLCTargetAddressOrTargetNameSpecified);
				}
			}
			int instanceNumber=0;
			// The instance number is read only for a local PLC or a named target; for an address
			// or IP/DNS target the request carries 0.
			if(localPlc||(targetName!=null)){
				// instance number handling: only needed for local plc or target name
				instanceNumber=APEnvironment.TestConfigurationHelper.GetOptionalIntParameterValue(action,CFG_INSTANCE_NUMBER,true,true,inputArgs);
			}
			// Certificate handling is read for every run, whatever the target kind, and wrapped in
			// a CertificateHandling value used after the path update.
			CertificateHandling certificateHandling=new CertificateHandling(APEnvironment.TestConfigurationHelper.GetOptionalIntParameterValue(action,CFG_CERTIFICATE_HANDLING,true));
			bool useCredentials=false;
			string loginCredentialsScope="";
			string loginUsername="";
			string loginPassword="";
			// Credential entries are read only when UseCredentials exists in the configuration.
			// Otherwise useCredentials stays false and the strings stay empty. Scope and username
			// use useCredentials as their flag, while the password always uses false.
			if(action.Configuration.Contains("UseCredentials")){
				useCredentials=APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action,"UseCredentials",inputArgs);
				loginCredentialsScope=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"LoginCredentialsScope",useCredentials,inputArgs);
				loginUsername=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"LoginUsername",useCredentials,inputArgs);
				loginPassword=APEnvironment.TestConfigurationHelper.GetStringParameterValue(action,"LoginPassword",false,inputArgs);
			}

			try{
				// The returned path is kept for the certificate step at the end of this block.
				string returnPath=DeviceCommunicationService.UpdateDeviceCommunication(
					new DeviceCommunicationService.UpdateCommRequest(
						deviceName,gatewayName,targetName,targetAddress,targetIpDns,deviceId,deviceType,instanceNumber,localPlc));
				if(useCredentials){
					//configure the device specific login credentials
					bool specific;
					// The scope is compared case-insensitively with the invariant culture, so
					// "device" selects the device-specific branch. Any other text throws an error
					// tied to the LoginCredentialsScope entry, after the communication path has
					// already been updated.
					if(loginCredentialsScope.Equals("Default",StringComparison.InvariantCultureIgnoreCase)){
						specific=false;
					}else if(loginCredentialsScope.Equals("Device",StringComparison.InvariantCultureIgnoreCase)){
						specific=true;
					}else{
						throw new TestActionConfigurationEntryException("Invalid scope type: "+loginCredentialsScope,"LoginCredentialsScope");
					}//if
					if(specific){
						// For the device scope the device is looked up again by deviceName. It
						// must exist and pass ObjectValidators.IsDeviceObject before credentials
						// are set on it.
						var dev=TestActionBase.GetMetaStubFromPath(deviceName);
						if(dev==null){
							throw new TestFailedException(string.Format(Strings.Error_DeviceNotExists,deviceName));
						}
						if(!ObjectValidators.IsDeviceObject(dev)){
							throw new TestFailedException(string.Format(Strings.Error_0IsNoDeviceObject,deviceName));
						}
						OnlineManagerHelper.SetSpecificUsernameAndPassword(context,dev,loginUsername,loginPassword);
					}else{
						// For the Default scope the credentials are set without a device
						// reference.
						OnlineManagerHelper.SetDefaultUsernameAndPassword(context,loginUsername,loginPassword);
					}
				}//if use credentials

				//do certificate handling just after setting the communication path
				CertificateHandling.HandleCertificate(deviceName,returnPath,certificateHandling,context);
			}
			catch(TestExecutionException){
				// Uses a bare throw so TestExecutionException instances keep their original stack
				// trace and are not wrapped.
				throw;
			}
			catch(Exception excp){
				// Other failures, including ones from the service call or certificate handling,
				// become a test failure prefixed with Error_FailedToSetCommunicationPath.
				throw new TestFailedException(Strings.Error_FailedToSetCommunicationPath+excp.Message,excp);
			}
		}

		/// <summary>
		/// Validate the configuration of test action.
		/// </summary>
		/// <param name="action">The target test action to be validated.</param>
		/// <returns>A message collection that describes the validation result. Empty when validation pass.</returns>
		internal static ICollection<IMessage> ValidateConfiguration(ITestAction action){
			// Each check reuses the same msg out variable and adds it only when that check reports
			// a problem, so several errors can be returned together.
			ITestConfigurationHelper2 helper=APEnvironment.TestConfigurationHelper;
			var retMessages=new List<IMessage>();

			IConfigurationMessage msg;

			if(!helper.ValidateStringParameterValue(action,"DeviceName",true,out msg)){
				retMessages.Add(msg);
			}
			if(!helper.ValidateStringParameterValue(action,"GatewayName",true,out msg)){
				retMessages.Add(msg);
			}
			bool localPlc=false;
			bool useTargetAddress=false;
			bool useTargetName=false;
			// If LocalPlc itself fails validation, its message is added at the else branch and no
			// target entry is checked.
			if(helper.ValidateBoolParameterValue(action,CFG_LOCAL_PLC,out localPlc,out msg)){
				if(localPlc){
					// instance number handling: only needed for local plc
					if(action.Configuration.Contains(CFG_INSTANCE_NUMBER)){
						if(!helper.ValidateIntParameterValue(action,CFG_INSTANCE_NUMBER,true,true,out msg)){
							retMessages.Add(msg);
						}
					}
				}else{
					// A non-empty TargetAddress sets useTargetAddress, and then neither TargetName
					// nor TargetIpOrDns is checked.
					if(helper.ValidateOptionalNonEmptyStringParameterValue(action,CFG_TARGET_ADDRESS,out useTargetAddress,out msg)){
						if(!(useTargetAddress)){
							if(helper.ValidateOptionalNonEmptyStringParameterValue(action,CFG_TARGET_NAME,out useTargetName,out msg)){
								// instance number handling: only needed for target name
								if(action.Configuration.Contains(CFG_INSTANCE_NUMBER)){
									if(!helper.ValidateIntParameterValue(action,CFG_INSTANCE_NUMBER,true,true,out msg)){
										retMessages.Add(msg);
									}
								}
							}
							// With neither an address nor a name, TargetIpOrDns is validated with
							// the true flag, matching Execute's requirement that some target be
							// given.
							if(!(useTargetName)){
								if(!helper.ValidateStringParameterValue(action,CFG_TARGET_IPORDNS,true,out msg)){
									retMessages.Add(msg);
								}
							}
						}
					}else{
						retMessages.Add(msg);
					}
				}
			}else{
				retMessages.Add(msg);
			}
			if(action.Configuration.Contains("UseCredentials")){
				bool useCredentials;
				// The credential checks run only when the UseCredentials entry exists, mirroring
				// Execute.
				if(!helper.ValidateBoolParameterValue(action,"UseCredentials",out useCredentials,out msg)){
					retMessages.Add(msg);
				}
				if(useCredentials){
					string scope;
					if(helper.ValidateStringParameterValue(action,"LoginCredentialsScope",true,out scope,out msg)){
						// A scope containing any character of Utilities.BRACKETS is treated as
						// dynamic content and not checked here. Execute checks the resolved value
						// at run time instead.
						if(scope.IndexOfAny(Utilities.BRACKETS)==-1){ // skip dynamic content
							if(!((scope.Equals("Device",StringComparison.InvariantCultureIgnoreCase))
							     ||(scope.Equals("Default",StringComparison.InvariantCultureIgnoreCase)))){
								// Accepts only Device or Default, compared case-insensitively,
								// which is the same rule Execute applies.
								retMessages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
									Severity.Error,
									string.Format("Invalid scope type: "+scope),
									"LoginCredentialsScope",
									scope));
							}
						}//no dynamic content
					}else{
						retMessages.Add(msg);
					}
					if(!helper.ValidateStringParameterValue(action,"LoginUsername",true,out msg)){
						retMessages.Add(msg);
					}
					// The password is validated with false, matching how Execute reads it.
					if(!helper.ValidateStringParameterValue(action,"LoginPassword",false,out msg)){
						retMessages.Add(msg);
					}
				}
			}
			// An empty list means the configuration passed.
			return retMessages;
		}

		/// <summary>
		/// The descriptions of the available configuration entries.
		/// </summary>
		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions=new ITestConfigurationEntryDescription[]
			{
				APEnvironment.TestConfigurationFactory.CreateDescription("DeviceName",Strings.Description_CFG_DEVICE_NAME),
				APEnvironment.TestConfigurationFactory.CreateDescription("GatewayName",Strings.Description_CFG_GATEWAY_NAME),
				APEnvironment.TestConfigurationFactory.CreateDescription(CFG_TARGET_ADDRESS,Strings.Description_CFG_TARGET_ADDRESS),
				APEnvironment.TestConfigurationFactory.CreateDescription(CFG_TARGET_NAME,Strings.Description_CFG_TARGET_NAME),
				APEnvironment.TestConfigurationFactory.CreateDescription(CFG_LOCAL_PLC,Strings.Description_CFG_LOCAL_PLC),
				APEnvironment.TestConfigurationFactory.CreateDescription(CFG_INSTANCE_NUMBER,Strings.Description_CFG_INSTANCE_NUMBER),
				APEnvironment.TestConfigurationFactory.CreateDescription("UseCredentials",Strings.Description_CFG_CREDENTIALS_SUBPPAGE_USE),
				APEnvironment.TestConfigurationFactory.CreateDescription("LoginCredentialsScope",Strings.Description_CFG_LOGIN_CREDENTIALS_SCOPE),
				APEnvironment.TestConfigurationFactory.CreateDescription("LoginUsername",Strings.Description_CFG_LOGIN_USERNAME),
				APEnvironment.TestConfigurationFactory.CreateDescription("LoginPassword",Strings.Description_CFG_LOGIN_PASSWORD),
				APEnvironment.TestConfigurationFactory.CreateDescription(CFG_CERTIFICATE_HANDLING,Strings.Description_CFG_CERTIFICATE_HANDLING)
			};
	}
}
