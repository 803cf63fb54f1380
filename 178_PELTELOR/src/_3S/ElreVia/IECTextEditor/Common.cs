/*
 * Picks the icon shown for an identifier. The public GetIcon checks the identifier flags and
 * dispatches to a private overload for a variable or a signature. A signature's icon comes from
 * the frame for the object's meta stub, looked up in the primary project or in the loaded project
 * whose Id matches the library path. A variable's icon is an embedded resource chosen by its
 * declaration flags. A null result means no icon.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
	using System;
	using System.Diagnostics;
	using System.Drawing;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;

	internal abstract class Common
	{
		public static Icon GetIcon(IIdentifierInfo iii)
		{
			if (null == iii)
				throw new ArgumentNullException("iii");

			// The Variable flag is checked first, so an identifier flagged as both variable and
			// signature gets the variable icon.
			if (0 != (iii.Flags & IdentifierFlags.Variable))
				return GetIcon(iii.Variable);

			if (0 != (iii.Flags & IdentifierFlags.Signature))
				return GetIcon(iii.Signature);


			return null;
		}

		private static Icon GetIcon(ISignature signature)
		{
			if (null == signature)
				return null;

			IPreCompileContext pcc;
			// The signature itself is not used; only the out pre-compile context matters here, and
			// a null context means no icon.
			APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out pcc);
			if (null == pcc)
				return null;

			// Stays -1 when the POU comes from a library and no loaded project's Id matches its
			// library path.
			int projectHandle = -1;
			string libraryPath = pcc.LibraryPath;
			// A null or empty library path means the signature belongs to the primary project.
			if (null == libraryPath || 0 == libraryPath.Length)
				projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			else  // pou of a library
			{
				IProject[] projects = APEnvironment.Engine.Projects.Projects;
				Debug.Assert(!(null == projects));			  // whish to raise if projects is null

				foreach (IProject proj in projects)
				{
					// Project Ids are matched against the library path without regard to case.
					if (0 == string.Compare(proj.Id, libraryPath, StringComparison.OrdinalIgnoreCase))
					{
						projectHandle = proj.Handle;
						break;
					}
				}
			}

			// Any exception from the stub lookup or icon retrieval yields null instead of reaching
			// the editor.
			try
			{
				IMetaObjectStub mvo = APEnvironment.ObjectMgr.GetMetaObjectStub(
					projectHandle,
					signature.ObjectGuid
					);
				Debug.Assert(!(null == mvo));		// whish to raise if objectguid not valid

				// Tries the false variant of the frame lookup first and only falls back to the
				// true variant when that returns null.
				Icon icon = APEnvironment.Engine.Frame.GetIconForObject(mvo, false);
				if (null == icon)
					icon = APEnvironment.Engine.Frame.GetIconForObject(mvo, true);
				return icon;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The order of the checks decides the icon when several flags are set: input, output,
		/// in-out, static, temporary, enum element, then property. A property that also carries the
		/// transition attribute gets the transition icon, and anything else gets the plain variable
		/// icon.
		/// </summary>
		private static Icon GetIcon(IVariable variable)
		{
			if (null == variable)
				return null;

			if (variable.GetFlag(VarFlag.Input))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarInputSmall.ico");
			else if (variable.GetFlag(VarFlag.Output))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarOutputSmall.ico");
			else if (variable.GetFlag(VarFlag.InOut))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarInOutSmall.ico");
			else if (variable.GetFlag(VarFlag.Static))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarStatSmall.ico");
			else if (variable.GetFlag(VarFlag.Tempory))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarTempSmall.ico");
			else if (variable.GetFlag(VarFlag.EnumElement))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.EnumSmall.ico");
			else if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
					return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.TransitionSmall.ico");
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.PropertySmall.ico");
			}

			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarSmall.ico");
		}
	}
}
