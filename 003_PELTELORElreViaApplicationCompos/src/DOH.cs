using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// This class provides defaults and helper functions related to hardware tree objects
    /// </summary>
    public static class DOH
    {
        // Constant defaults
        public const string DEVICE_FBDIAG = "CAADiagDeviceDefault";

        // Helper functions

        /// <summary>
        /// Enumerates all IO providers of a device and its connectors
        /// </summary>
        /// <param name="devObj">The device whose IO providers are enumerated</param>
        /// <returns>The IO provider of the device followed by those of its connectors</returns>
        public static IEnumerable<IIoProvider> GetAllIoProvidersOfDevice(IDeviceObject2 devObj)
        {
            // Index -1 yields the device itself before its connectors; connectors that are not
            // IConnector2 are skipped, and a null may be yielded when an object is not an
            // IIoProvider.
            for (int i = -1; i < devObj.Connectors.Count; i++)
            {
                IIoProvider ioProv;

                if (i == -1)
                {
                    ioProv = devObj as IIoProvider;
                }
                else
                {
                    IConnector2 devConn = devObj.Connectors[i] as IConnector2;
                    if (devConn == null)
                    {
                        continue;
                    }
                    ioProv = devConn as IIoProvider;
                }
                yield return ioProv;
            }
        }

        /// <summary>
        /// This function returns the name of one instance of the diagnosis function block for a given device.
        /// A diag fb is determined by querying the required libray list of the IO driver of the devive for specific fbs.
        /// </summary>
        /// <param name="devObj">Device for which the diag fb instance name is requested</param>
        /// <param name="args">Generator arguments</param>
        /// <param name="stFBName">Name of the found diag FB</param>
        /// <returns>The name of the diag fb instance, or null if none was found</returns>
        public static string TryToGetDiagInstance(IDeviceObject2 devObj, DDGArgs args, out string stFBName)
        {
            // Go through all IO Providers, could be main device and mutliple connectors

            string stReturn = null;
            stFBName = null;
            int iMaxInterface = 0;

            foreach (IIoProvider ioProv in GetAllIoProvidersOfDevice(devObj))
            {
                if (ioProv != null)
                {
                    IMetaObject driver = ioProv.GetMetaObject();
                    foreach (IRequiredLib reqLib in ioProv.DriverInfo.RequiredLibs)
                    {
                        foreach (object itemObj in reqLib.FbInstances)
                        {
                            // Get FB Info
                            IFbInstance3 fbInst = itemObj as IFbInstance3;
                            if (fbInst == null)
                            {
                                continue;
                            }

                            // Determine name of the diagnosis FB
                            string stFBElem = null;
                            string stFBType = null;

                            // An explicit diagnosis FB name wins; otherwise the first non-empty
                            // name from the FB factories is used, and without an instance variable
                            // the device name is used as the variable.
                            if (!string.IsNullOrEmpty(fbInst.FbNameDiag))
                            {
                                stFBType = fbInst.FbNameDiag;
                                stFBElem = fbInst.Instance.Variable;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(fbInst.Instance.Variable))
                                {
                                    stFBElem = fbInst.Instance.Variable;
                                    stFBType = null;
                                    try
                                    {
                                        foreach (IFbInstanceFactory fact in args.FBFactories)
                                        {
                                            string stFB = fact.FBInstanceDiagnosis(driver, ioProv, out ILibManItem libman);
                                            if (!string.IsNullOrEmpty(stFB))
                                            {
                                                stFBType = stFB;
                                                break;
                                            }
                                        }
                                    }
                                    catch { }
                                }
                                else
                                {
                                    stFBElem = devObj.MetaObject.Name;
                                    stFBType = null;
                                }
                            }

                            // Get the declaration of the diagnosis FB
                            IVariable v = null;

                            try
                            {
                                // Searches the GVL signatures of every pre-compile context and
                                // stops at the first that declares the variable.
                                foreach (ISignature sig in Fun.Join<ISignature>(Fun.Map<IPreCompileContext, IEnumerable<ISignature>>(
                                    pcc => ((IEnumerable<ISignature>)((ICompileContextCommon)pcc).GVLSignatures).AsEnumerable(),
                                    ((IEnumerable<IPreCompileContext>)APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false)).AsEnumerable())))
                                {
                                    if (sig is ISignature2)
                                    {
                                        v = args.PCU.FindVar(sig as ISignature2, stFBElem, out _);
                                        if (v != null)
                                            break;
                                    }
                                }
                            }
                            catch
                            {
                            }

                            // Check if declaration is conform to IBus or IDevice
                            if (v != null)
                            {
                                if (stFBType == null)
                                {
                                    string[] stParts = v.OriginalType.ToString().Split('.');
                                    // Only the last dot-separated part is kept, so a
                                    // namespace-qualified type compares with the plain FB name.
                                    stFBType = stParts[stParts.Length - 1];
                                }
                                // Check if declaration is conform to IBus or IDevice or IStack
                                int iCur = CheckInterfaces(args, stFBType);

                                // CheckInterfaces returns only 0 or 1 and iMaxInterface is never
                                // raised, so the last matching instance across all providers and
                                // libraries wins.
                                if (iCur > iMaxInterface && iCur != 0)
                                {
                                    // Check if variable name of the declaration has the same name as type
                                    string[] stParts = v.OriginalType.ToString().Split('.');
                                    // Accepted only when the declared type matches the FB type,
                                    // case-insensitively.
                                    if (GH.StrEqIC(stParts[stParts.Length - 1], stFBType))
                                    {
                                        stFBName = stFBType;
                                        stReturn = stFBElem;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return stReturn;
        }

        /// <summary>
        /// Checks if the declaration of a diagnosis FB is conform to IDevice, IBus or IStack.
        /// </summary>
        /// <param name="args">Generator or DDG arguments</param>
        /// <param name="stFBName">The FB name to check</param>
        /// <returns>0 = none, 1 = either IDevice, IBus or IStack</returns>
        public static int CheckInterfaces(DDGArgs args, string stFBName)
        {
            int iCheck = 0;

            IDecl decl = args.BufferedCI.FindDeclaration(args.ProjectHandle, args.AppGuid, stFBName);
            IDecl3 decl3 = decl as IDecl3;
            var bufferedCI5 = args.BufferedCI as ICompileInfo5;

            // The application-aware interface check is preferred when both extended interfaces are
            // present; otherwise the plain check is used. An unknown name gives 0.
            if (decl3 != null && bufferedCI5 != null)
            {
                if (args.ItfDevice != null && bufferedCI5.ImplementsInterface(decl3, args.ItfDevice, args.AppGuid))
                {
                    iCheck++;
                }
                else if (args.ItfBus != null && bufferedCI5.ImplementsInterface(decl3, args.ItfBus, args.AppGuid))
                {
                    iCheck++;
                }
                else if (args.ItfStack != null && bufferedCI5.ImplementsInterface(decl3, args.ItfStack, args.AppGuid))
                {
                    iCheck++;
                }
            }
            else if (decl != null)
            {
                if (args.ItfDevice != null && args.BufferedCI.ImplementsInterface(decl, args.ItfDevice))
                {
                    iCheck++;
                }
                else if (args.ItfBus != null && args.BufferedCI.ImplementsInterface(decl, args.ItfBus))
                {
                    iCheck++;
                }
                else if (args.ItfStack != null && args.BufferedCI.ImplementsInterface(decl, args.ItfStack))
                {
                    iCheck++;
                }
            }

            return iCheck;
        }
    }
}
