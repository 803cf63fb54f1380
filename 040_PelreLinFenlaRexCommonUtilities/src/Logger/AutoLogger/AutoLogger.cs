/*
 * Wraps objects in Castle DynamicProxy class proxies so that each intercepted call is logged
 * through log4net. AutoLoggerFactory holds one static generator and one static interceptor shared
 * by all proxies, and returns the given instance untouched while its static switch is off. For
 * each call, LoggerInterceptor asks the singleton AutoLoggerConfiguration for per-method flags. It
 * logs entry and arguments, runs the target, and logs any exception before rethrowing it. Last, in
 * a finally block, it logs exit, the return value and the arguments again.
 */
using Castle.DynamicProxy;
using System;
using System.Reflection;

namespace PelreLin.FenlaRex.CommonUtilities.Logger.AutoLogger
{
    public class AutoLoggerFactory
    {
        private static bool enabled = false;

        private static ProxyGenerator generator = new ProxyGenerator();

        private static IInterceptor loggerIntercept = new LoggerInterceptor();

        /// <summary>
        /// When the switch is on, Castle builds a subclass proxy of T, and only T's virtual members
        /// are routed to the interceptor.
        /// </summary>
        public static T MakeAutoLoggerEnabledInstance<T>(T t) where T : class
        {
            if(AutoLoggerFactory.enabled)
            {
                return AutoLoggerFactory.generator.CreateClassProxy<T>(AutoLoggerFactory.loggerIntercept);
            }
            return t;
        }
    }

    class LoggerInterceptor : IInterceptor
    {
        AutoLoggerConfiguration autoLoggerConfiguration = AutoLoggerConfiguration.GetAutoLoggerConfiguration();

        internal LoggerInterceptor() { }

        public void Intercept(IInvocation invocation)
        {
            string funcName = invocation.Method.Name;
            // A fresh FunctionConfiguration is built on every intercepted call.
            FunctionConfiguration configInfo = autoLoggerConfiguration.GetConfigurationByName(funcName);

            // log entry
            if(configInfo.LogEntry)
            {
                configInfo.logger.Debug(funcName + " Entry");
               
            }

            // log input
            if(configInfo.LogParamemters)
            {
                ParameterInfo[] paraInfos =  invocation.Method.GetParameters();
                object[] values = invocation.Arguments;
                for (int index = 0; index < values.Length; index ++ )
                {
                    // Parameter metadata and arguments are matched by position, so Add(2, 3) on
                    // Add(int a, int b) logs "a: 2" then "b: 3"; a null argument logs the name and
                    // ": " with nothing after it.
                    configInfo.logger.Debug(paraInfos[index].Name + ": " + values[index]?.ToString());
                }
            }
            
            try
            {
                // invoke
                invocation.Proceed();

            }
            catch (Exception e)
            {
                if (configInfo.LogExceptionInfo)
                {
                    configInfo.logger.Debug(e.ToString());
                }
                // The bare throw rethrows with the original stack trace, and the finally block
                // still logs exit afterwards.
                throw;
            }
            finally
            {
                // log exit
                if (configInfo.LogExit)
                {
                    configInfo.logger.Debug(funcName + " Exit");

                }

                // log return value
                if (configInfo.LogReturnValue && invocation.ReturnValue != null)
                {
                    // This is skipped when ReturnValue is null, as for void methods or when
                    // Proceed threw.
                    configInfo.logger.Debug("Returns " + (invocation.ReturnValue.ToString() as Object));
                }

                // log output value
                if (configInfo.LogOutputValues)
                {
                    // Arguments are read again after the call, so every parameter is logged twice,
                    // and ref or out parameters show their value after the call.
                    ParameterInfo[] paraInfos = invocation.Method.GetParameters();
                    object[] values = invocation.Arguments;
                    for (int index = 0; index < values.Length; index++)
                    {
                        configInfo.logger.Debug(paraInfos[index].Name + ": " + values[index]?.ToString());
                    }
                }
            }

            
        }
    }
}
