namespace PELTELOR.ElreVia.Redundancy
{
	/// <summary>
    /// Describes the various tag ids of the redundancy service
	/// </summary>
	internal enum RedundancyServiceTagIds 
	{
        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingSession"/>
        /// </summary>
        TagSessionId = 16,    //Session-Id for Identification of response

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingIpAddressLocalFirstLink"/>
        /// </summary>
        TagIpAddressLocalFirstLink = 17,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingIpAddressPeerFirstLink"/>
        /// </summary>
        TagIpAddressPeerFirstLink = 18,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingPortFirstLink"/>
        /// </summary>
        TagPortFirstLink = 19,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingUseSecondLink"/>
        /// </summary>
        TagUseSecondLink = 20,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingIpAddressLocalSecondLink"/>
        /// </summary>
        TagIpAddressLocalSecondLink = 21,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingIpAddressPeerSecondLink"/>
        /// </summary>
        TagIpAddressPeerSecondLink = 22,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingPortSecondLink"/>
        /// </summary>
        TagPortSecondLink = 23,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingBootupWaitTime"/>
        /// </summary>
        TagBootupWaitTime = 24,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingTcpWaitTime"/>
        /// </summary>
        TagTcpWaitTime = 25,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingStandbyWaitTime"/>
        /// </summary>
        TagStandbyWaitTime = 26,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingLockTimeout"/>
        /// </summary>
        TagLockTimeout = 27,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingBootprojectName"/>
        /// </summary>
        TagBootprojectName = 28,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingRedundancyTaskName"/>
        /// </summary>
        TagRedundancyTaskName = 29,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingServiceWaitTime"/>
        /// </summary>
        TagServiceWaitTime = 30,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingService"/>
        /// </summary>
        TagService = 31,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingFieldbuses"/>
        /// </summary>
        TagFieldbuses = 32,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingEthercatNICSetting"/>
        /// </summary>
        TagEthercatNICSetting = 33,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingMacAddress"/>
        /// </summary>
        TagMacAddress = 34,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingEthercatNICSettingRedundancy"/>
        /// </summary>
        TagEthercatNICSettingRedundancy = 39,


        /// <summary>
        /// Id for <see cref="RedundancyMessageSetting"/>
        /// </summary>
        TagRdcysReply = 129,

        /// <summary>
        /// Id for <see cref="RedundancyRequestRedundancyConnectionSetting"/>
        /// </summary>
        TagRedundancyConnectionSettings = 130,

        /// <summary>
        /// Id for <see cref="RedundancyRequestCustomRedundancySetting"/>
        /// </summary>
        TagCustomRedundancySettings = 131,


        /// <summary>
        /// Id for <see cref="RedundancyReplyInfoSuccess"/>
        /// </summary>
        TagRdcySuccess = 42,

        /// <summary>
        /// Id for <see cref="RedundancyReplyInfoError"/>
        /// </summary>
        TagRdcyError = 43,

        /// <summary>
        /// Id for <see cref="RedundancyReplyInfoState"/>
        /// </summary>
        TagRdcyState = 44,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSettingSyncWaitTime"/>
        /// </summary>
        TagSyncWaitTime = 45,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSeamlessDownloadStartingResult"/>
        /// </summary>
        TagSeamlessDownloadStartingResult = 46,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSeamlessDownloadFinishingResult"/>
        /// </summary>
        TagSeamlessDownloadFinishingResult = 47,

        /// <summary>
        /// Id for <see cref="RedundancyRequestSeamlessDownloadSwitchedResult"/>
        /// </summary>
        TagSeamlessDownloadSwitchedResult = 48,
        // The names the service handler uses (written for this build: the same tags under the handler's names).
        TagCallerSessionId = TagSessionId,
        TagIpAddressPlc1FirstLink = TagIpAddressLocalFirstLink,
        TagIpAddressPlc2FirstLink = TagIpAddressPeerFirstLink,
        TagIpAddressPlc1SecondLink = TagIpAddressLocalSecondLink,
        TagIpAddressPlc2SecondLink = TagIpAddressPeerSecondLink,
        TagBootapplication = TagBootprojectName,
        TagTaskName = TagRedundancyTaskName,
        TagSynchService = TagService,
        TagUseEthernet = TagFieldbuses,
        TagMacAddressEthercat = TagEthercatNICSetting,
        TagMacAddressPlc1 = TagMacAddress,
        TagMacAddressEthercatRed = TagEthercatNICSettingRedundancy,
        TagCustomExtension = TagCustomRedundancySettings,
        TagServiceExecSuccess = TagRdcySuccess,
        TagServiceExecFailed = TagRdcyError,
        TagActualState = TagRdcyState,
        TagResultMask = TagRdcysReply,
        
	}
}
