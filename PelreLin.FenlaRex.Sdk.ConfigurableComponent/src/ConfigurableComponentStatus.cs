// Missing vendor code (PelreLin.FenlaRex.Sdk.ConfigurableComponent), written for part 056: the outcome of a
// configuration item's access to its parameter. Values are this build's: Ok is 0, warnings rank below errors (the
// callers compare statuses by size), and the parse failures are flags combined with InternalError. (058's and 046's names added.)
using System;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    [Flags]
    public enum ConfigurableComponentStatus
    {
        Ok = 0,
        COMPONENT_OK = Ok,
        // 058's parameter provider names success so
        SUCCESS = Ok,

        // detail flags of an internal error
        ParseValueFailed = 0x1,
        ParsingFailed = 0x2,

        // warnings
        Undefined = 0x10,
        // the device object of a (logical function) item is missing: a warning (it doesn't fail its parent's load), the
        // item can't be enabled
        ChildComponetNotExist = 0x20,
        // the text read from the device is no value of the item's type (058's ConfigurableComponent<T>): a warning, as
        // it doesn't fail the parent's load
        COMPONENT_WARNING_BADCONFIGURATION = 0x40,
        COMPONENT_WARNING = 0x100,
        COMPONENT_WARNING_ABNORMITIES = 0x101,

        // errors
        Error = 0x1000,
        NotFound = 0x2000,
        InvalidArguments = 0x4000,
        IllegalAccess = 0x8000,
        // the item's settings are in use by a program and may not be changed (056's interrupt names it)
        CFCFault = 0x10000,
        COMPONENT_ERROR_BADCONFIGURATION = 0x20000,
        InternalError = 0x100000,

        // the names 058's parameter provider gives its outcomes (errors)
        FAILED = Error,
        PARAMETER_NOT_FOUND = NotFound,
        INVALID_PARAMETER_ID = InvalidArguments,
        // no device object to read or write
        DEVICE_NOT_CONNECTED = 0x200000,
        // the device object is opened for change elsewhere
        NOT_READY = 0x400000,

        // the names 046's parameter providers give their outcomes
        ConfigurableComponentStatusSuccess = Ok,
        // the parameter has no such text (range, description, name): a warning
        ConfigurableComponentStatusNoResult = Undefined,
        // the provider stands for no parameter (id or connector -1): a warning
        ConfigurableComponentStatusNotApplicable = 0x80,
        ConfigurableComponentStatusNotFound = NotFound,
        ConfigurableComponentStatusOperationFailed = Error,
        ConfigurableComponentStatusDeviceBusy = NOT_READY,
    }
}
