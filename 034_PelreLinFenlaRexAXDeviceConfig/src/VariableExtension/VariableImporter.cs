/*
 * Declares a list of loaded variable declarations into a declaration object, resolving name
 * clashes with the declarations already there according to ImportOptions. ImportVariables clears
 * earlier results, then ImportVariablesInternal parses the existing declarations once. Each loaded
 * declaration is validated, stripped of unselected properties and passed to ImportVariable, which
 * adds every successful declaration to that same list so later items see it. Failures are recorded
 * as error messages in a VarOperationResult, and GetErrorCount returns how many there are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PELTELOR.ElreVia.VarDeclObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia.Core.Objects;
 
namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
	public class VariableImporter
	{
		private readonly IVarDeclObject2 _varDeclObj;
		private readonly VarOperationResult _importResult;
		private readonly IProgress<int> _updateProgress;

		public IList<VarDeclaration> AllVariables { get; private set; }



		/// <summary>
		/// Builds an identifier from the name and appends _1, _2 and so on until no existing
		/// declaration uses it; for instance, with "a" and "a_1" taken, the result is "a_2".
		/// </summary>
		private string GetUniqueVarName(List<VarDeclaration> varList, string varName)
		{
			var varIdentifier = APEnvironment.IECHelper.BuildIECIdentifier(varName);
			int seqNo = 0;
			string newName;

			do
			{
				seqNo++;
				newName = varIdentifier + "_" + seqNo;

			} while (FindVariable(varList, newName) != null);

			return newName;
		}

		/// <summary>
		/// Declaration names may be comma lists such as "a,b". Each part is compared after
		/// trimming, ignoring case.
		/// </summary>
		private VarDeclaration FindVariable(List<VarDeclaration> varList, string varName)
		{
			foreach (VarDeclaration varDecl in varList)
			{
				foreach (string name in varDecl.Name.Split(','))
				{
					if (string.Equals(name.Trim(), varName, StringComparison.InvariantCultureIgnoreCase))
					{
						return varDecl;
					}
				}
			}

			return null;
		}

		private void Initialize()
		{
			_importResult.Clear();
		}



		public VariableImporter(IVarDeclObject2 varDeclObj, IList<VarDeclaration> varList, IProgress<int> updateProgress, Dispatcher dispatcher)
		{
			if (varDeclObj == null)
			{
				throw new ArgumentNullException(nameof(varDeclObj));
			}

			_varDeclObj = varDeclObj;
			_importResult = new VarOperationResult(dispatcher);

			AllVariables = varList;
			_updateProgress = updateProgress;
		}

		/// <summary>
		/// Returns false for an empty list without clearing or posting anything; otherwise the
		/// start and completion notices go through DisplayMessage only, so they are not counted as
		/// errors.
		/// </summary>
		public bool ImportVariables(ImportOptions options, ImportPropertyFlags importFlags)
		{
			if (AllVariables.Any())
			{
				Initialize();

				string msg = string.Format(Resource.IMPORT_START_INFO, _varDeclObj.OwnerObject.MetaObject.Name);
				_importResult.DisplayMessage(APEnvironment.MessageFactory.Create(Severity.Information, msg, Guid.Empty));

				ImportVariablesInternal(options, importFlags);
				string msg2 = string.Format(Resource.IMPORT_COMPLETE_INFO, GetErrorCount());
				_importResult.DisplayMessage(APEnvironment.MessageFactory.Create(Severity.Information, msg2, Guid.Empty));

				return true;
			}
			return false;
		}
		private void ImportVariablesInternal(ImportOptions options, ImportPropertyFlags importFlags)
		{
            VarDeclareObjectParser parser = new VarDeclareObjectParser(_varDeclObj, APEnvironment.LanguageModelMgr);
            var declarations = parser.Parse(); // variable이 이미 있는지 확인용

            for (int i = 0; i < AllVariables.Count; i++)
			{
				VarDeclaration varObj = AllVariables[i];

				// Reported before the item is handled, so values run from 1 to the list count.
				_updateProgress.Report(i + 1);

                try
				{
					if (string.IsNullOrEmpty(varObj.Type))
					{
						AddErrorMessage(varObj, Resource.VARIABLE_IMPORT_ERROR_UNKOWN_TYPE);
						continue;
					}

					if (varObj.Scope == VarDeclarationScope.None)
					{
						AddErrorMessage(varObj, Resource.VARIABLE_IMPORT_ERROR_UNSUPPORTED_SCOPE);
						continue;
					}



					// Ignore not selected properties
					if ((importFlags & ImportPropertyFlags.ImportAddress) == 0)
					{
						// These clear fields on the loaded object itself, so the stripped values
						// are what gets declared.
						varObj.SetAddress(string.Empty);
					}

					if ((importFlags & ImportPropertyFlags.ImportInitValue) == 0)
					{
						varObj.InitValue = null;
					}

					if ((importFlags & ImportPropertyFlags.ImportComment) == 0)
					{
						varObj.SetComment(string.Empty);
					}

					if ((importFlags & ImportPropertyFlags.ImportPragmas) == 0)
					{
						varObj.SetPragmas(string.Empty);
					}

					if ((importFlags & ImportPropertyFlags.ImportFlags) == 0)
					{
						varObj.Flags = VarDeclarationFlags.None;
					}

					ImportVariable(parser, varObj, options, ref declarations);					
				}
				catch (Exception ex)
				{
					// An exception for one declaration is recorded under its name and the loop
					// moves on to the next.
					AddErrorMessage(varObj, ex.Message);
				}
            }
		}

		/// <summary>
		/// Names are split on commas and looked up case-insensitively, and a repeated name keeps
		/// one map entry. If none of them exists, the declaration is added whole. Otherwise Skip
		/// declares only the new names, so "a,b" with a existing becomes "b". Replace swaps in
		/// place when every name maps to the same existing declaration and none repeats, else it
		/// falls through to Rename, which suffixes each existing name. Returns whether anything was
		/// declared or replaced.
		/// </summary>
		private bool ImportVariable(IVarDeclareObjectParser parser, VarDeclaration varObj, ImportOptions options, ref List<VarDeclaration> existingVariables)
		{
			bool isImported = false;

			string[] declNames = Array.ConvertAll(varObj.Name.Split(','), str => { return str.Trim(); });

			if (!declNames.Any())
			{
				return false;
			}

			var nameMap = new Dictionary<string, VarDeclaration>(StringComparer.InvariantCultureIgnoreCase);

			foreach (string name in declNames)
			{
				VarDeclaration existVar = FindVariable(existingVariables, name);
				if (!nameMap.ContainsKey(name))
				{
					nameMap.Add(name, existVar);
				}
			}
			//check new or not
			if (nameMap.Values.All(v => v == null)) // All new
			{
				if (Declare(varObj))
				{
					existingVariables.Add(varObj);
                    return true;
                }

                return false;
			}

			switch (options)
			{
				case ImportOptions.Skip:
					if (nameMap.Values.Any(v => v == null))
					{
						varObj.Name = string.Join(",", nameMap.Where(kv => kv.Value == null).Select(kv => kv.Key));

						if (Declare(varObj))
						{
							existingVariables.Add(varObj);
							isImported = true;
						}
					}

					break;

				case ImportOptions.Replace:
					// For example "x,y" against an existing "x,y" declaration is replaced, while x
					// and y found in two separate declarations go to Rename.
					if (declNames.Count() != nameMap.Count || !nameMap.All(kv => kv.Value == nameMap.First().Value))
					{
						goto case ImportOptions.Rename;
					}
					else
					{
						isImported = parser.ReplaceDeclaration(declNames, varObj);

						if (!isImported)
						{
							AddErrorMessage(varObj, Resource.VARIABLE_IMPORT_ERROR_REPLACE_VAR);
						}
					}

					break;


                case ImportOptions.Rename:
                    for (int i = 0; i < declNames.Length; i++)
                    {
                        // Only names found among the existing declarations get a suffix; new names
                        // are kept as given.
                        if (nameMap.TryGetValue(declNames[i], out var value) && value != null)
                        {
                            declNames[i] = GetUniqueVarName(existingVariables, declNames[i]);
                        }
                    }

                    varObj.Name = string.Join(",", declNames);   

                    if (Declare(varObj))
                    {
                        existingVariables.Add(varObj); 
                        isImported = true;
                    }
                    break;
			}

			return isImported;
		}

		/// <summary>
		/// Turns an exception from the declaration object into a recorded error and a false result,
		/// so callers only check the return value.
		/// </summary>
		private bool Declare(VarDeclaration varObj)
		{
			try
			{
				_varDeclObj.Declare(varObj);
			}
			catch (Exception ex)
			{
				AddErrorMessage(varObj, ex.Message);
				return false;
			}

			return true;
		}

		private void AddErrorMessage(VarDeclaration varDeclartion, string causeMsg)
		{
			// Uses the declaration's name at this moment, which Skip or Rename may already have
			// changed.
			string msg = string.Format(Resource.VARIABLE_IMPORT_ERROR_MSG, varDeclartion.Name, causeMsg);
			_importResult.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error, msg, Guid.Empty));
		}

		public int GetErrorCount()
		{
			return _importResult.Messages.Count;
		}

	}
}
