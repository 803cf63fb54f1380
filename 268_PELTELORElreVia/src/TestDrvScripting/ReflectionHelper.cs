namespace PELTELOR.ElreVia.TestDrvScripting
{
    using System;
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Execution;
    using System.Reflection;
    using System.IO;
	using System.Collections.Generic;
	using System.Collections;

    /// <summary>
    /// Helperclass to deal with unknown assemblies and types
    /// </summary>
	internal class ReflectionHelper
    {
		/// <summary>
		/// Dynamically loads assembly
		/// </summary>
		/// <param name="stPath">path of assembly</param>
		/// <param name="stAssembly">name of assembly</param>
		/// <returns>the loaded assembly</returns>
		internal static Assembly LoadAssembly(string stPath, string stAssembly)
		{
			try
			{
				// LoadFrom loads from the given file path, so the same assembly loaded twice from
				// different folders can appear as distinct assemblies.
				return Assembly.LoadFrom(Path.Combine(stPath, stAssembly));
			}
			catch (FileNotFoundException)
            {
                // A missing file is turned into a precondition failure that names both the
                // assembly and the folder.
                throw new TestPreconditionsException(string.Format(Strings.HELPER_ASSEMBLY_NOT_FOUND, stAssembly, stPath));
            }
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Dynamically creates instance by type and invokes a method with params
		/// </summary>
		/// <param name="assembly">loaded assembly</param>
        /// <param name="stType">type string</param>
		/// <param name="instance">instance of object</param>
        /// <param name="stMethod">name of method to invoke</param>
        /// <param name="args">argumentlist</param>
        /// <returns>returnvalue of result</returns>
		internal static object DynamicallyInvoke(Assembly assembly, string stType, object instance, string stMethod, object[] args)
        {
	        object returnValue = null;

			try {
				// Type lookup with throwOnError set throws TypeLoadException for an unknown name.
				MethodInfo methodInfo = GetMethodWithSignature(assembly.GetType(stType, true), stMethod, args);

				if (methodInfo == null)
				{
                    // args.ToString() gives the array type name, not the argument values.
                    throw new TestFailedException(string.Format(Strings.HELPER_METHOD_NOT_FOUND, stMethod, args.ToString()));
				}

				// A null instance invokes a static method; exceptions thrown by the target come
				// back wrapped by reflection.
				returnValue = methodInfo.Invoke(instance, args);

			} catch (TypeLoadException)
			{
				throw new TestFailedException(string.Format(Strings.HELPER_TYPE_NOT_FOUND, stType));
			}

            return returnValue;
        }

		/// <summary>
		/// Search information about a method and identify the correct overloaded one by signature
		/// </summary>
		/// <param name="type">type to investigate</param>
		/// <param name="stMethod">name of the method</param>
		/// <param name="args">arguments to search signature for</param>
		/// <returns></returns>
		internal static MethodInfo GetMethodWithSignature(Type type, string stMethod, object[] args)
		{
			// retrieve methods by name, but multiple possible ...
			MethodInfo[] methods = type.GetMethods();
			MethodInfo methodInfo = null;

			foreach ( MethodInfo info in methods )
			{
				ParameterInfo[] parameters = info.GetParameters();
				// Only public non-generic methods with exactly the number of supplied arguments
				// are considered.
				if (info.Name.Equals(stMethod) 
					&& !info.IsGenericMethod
					&& parameters.Length == args.Length)
				{                    
					// A method is accepted only if every parameter matches; one without parameters
					// always matches.
					bool matches = true;
					for (int j = 0; j < parameters.Length; j++)
					{
						Type targetType = parameters[j].ParameterType;
						// A null argument matches any parameter that can hold null.
						if (args[j] == null)
						{
							if (targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null)
							{
								matches = false;
								break;
							}
							continue;
						}
						Type expectedType = args[j].GetType();

						// Matching by simple type name ignores namespaces; for example an
						// interface parameter IList accepts a List<T> argument.
						if (!(targetType.Name.Equals(expectedType.Name)
						|| targetType.IsInterface && targetType.IsAssignableFrom(expectedType)))  // try acceptable types where supported (e.g. polymorphism from IList<T> to IList, List<T>, IEnummerable<T> ...)
						{
							matches = false;
							break;
						}
					}
					if (matches)
						methodInfo = info;
				}

				if ( methodInfo != null )
					break;
			}

			return methodInfo;
		}
    }
}
