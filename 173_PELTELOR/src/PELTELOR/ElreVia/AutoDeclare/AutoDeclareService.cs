/*
 * Runs the auto-declare workflow: it finds identifiers the language model cannot resolve, shows
 * AutoDeclareDialog for them, and hands back the declarations the user confirmed. Editor-based
 * calls find the expression at the given position and pass its text to InvokeSafe. When that
 * yields nothing and the call came from a command, they fall back to one dialog for the selected
 * text, or to an empty dialog. Content-based calls go straight to InvokeSafe and show a message
 * when nothing is found. The editor paths restore the selection in a finally block, and all entry
 * points except InvokeDryRun catch exceptions instead of passing them on.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.AutoDeclare
{
	[TypeGuid("{6E2568C1-9E75-4f9e-891B-A13CEE274F51}")]
	public class AutoDeclareService : IAutoDeclareService5
	{
		#region IAutoDeclareService Members

		/// <summary>
		/// This overload and the IAutoDeclareService2 overload delegate to InvokeAndReturn and
		/// discard its array; a null stPreselectedVariable means every unknown identifier is
		/// offered.
		/// </summary>
		public void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType)
		{
			InvokeAndReturn(editorView, nPosition, nLength, bInvokedByCommand, stPreselectedType, null);
		}

		/// <summary>
		/// Nothing to set up: the class has no fields, so firstCall has no effect.
		/// </summary>
		public void Initialize(bool firstCall)
		{
		}

		/// <summary>
		/// Forwards with no preselected variable, so a command call still gets the
		/// nothing-to-declare message when InvokeSafe finds nothing.
		/// </summary>
		public void Invoke(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType)
		{
			Invoke(nProjectHandle, objectGuid, stContent, bInvokedByCommand, stPreselectedType, null);
		}

		#endregion

		#region IAutoDeclareService2 Members

		public void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
		{
			InvokeAndReturn(editorView, nPosition, nLength, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
		}

		#endregion

		#region Helper methods
		/// <summary>
		/// Parses stContent in the scope of the object's POU and method, then handles one unvisited
		/// unknown identifier at a time, reparsing after each accepted dialog. Returns true once
		/// any unknown identifier was found, even if every dialog was cancelled. Returns false when
		/// the scope is missing, nothing is unknown, a provider reports cancellation, or anything
		/// throws.
		/// </summary>
		private bool InvokeSafe(int nProjectHandle, Guid objectGuid, string stContent, string stPreselectedType, string stPreselectedVariable, out IAutoDeclare[] adResults)
		{
			try
			{
				Guid appGuid = Guid.Empty;
				adResults = null;

				// Find the signature of this POU or one of its the ancestors
				string stMethod, stPou;
				LList<IAutoDeclare> llAutoDeclares = null;

				IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				IAutoDeclareInformationProvider adip = null;

				// Objects that provide their own auto-declare context supply the application, POU
				// and action names; otherwise these are derived from the object's ancestors.
				if (typeof(IAutoDeclareInformationProvider).IsAssignableFrom(objStub.ObjectType))
				{
					adip = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IAutoDeclareInformationProvider;
					IAutoDeclareContext adc = adip.GetAutoDeclareContext();
					// A missing context, empty application GUID or empty POU name leaves no scope
					// to parse against.
					if (adc == null || adc.ApplicationGuid == Guid.Empty || adc.PouName == null || adc.PouName == string.Empty)
						return false;

					appGuid = adc.ApplicationGuid;
					stPou = adc.PouName;
					stMethod = adc.ActionName == null ? string.Empty : adc.ActionName;
				}
				else
				{
					// Falls back to the PLC logic ancestor when the object is not below an
					// application.
					appGuid = Common.GetAncestorApplicationGuid(objStub);
					if (appGuid == Guid.Empty)
						appGuid = Common.GetAncestorPlcLogicGuid(objStub);

					// Methods, actions and transitions are parsed under their own name inside the
					// enclosing POU.
					if (typeof(MethodObject.IPOUMethodObject).IsAssignableFrom(objStub.ObjectType)
						|| typeof(ActionObject.IActionObject).IsAssignableFrom(objStub.ObjectType)
						|| typeof(TransitionObject.ITransitionObject).IsAssignableFrom(objStub.ObjectType))
					{
						stMethod = objStub.Name;
						stPou = Common.GetAncestorPOUName(objStub);
					}
					else if (typeof(PropertyObject.IPropertyAccessorObject).IsAssignableFrom(objStub.ObjectType))
					{
						// get/set FB-Scope variables on properties
						IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(objStub.ProjectHandle, objStub.ObjectGuid);
						PropertyObject.IPropertyAccessorObject pao = (PropertyObject.IPropertyAccessorObject)obj.Object;
						IMetaObjectStub objStubProp = APEnvironment.ObjectMgr.GetMetaObjectStub(objStub.ProjectHandle, objStub.ParentObjectGuid);
						// The scope name combines the accessor kind with the parent property's
						// name, e.g. a get accessor under property Speed gives "__getSpeed".
						stMethod = string.Format("__{0}{1}", pao.IsGetAccessor ? "get" : "set", objStubProp.Name);
						stPou = Common.GetAncestorPOUName(objStub);
					}
					else
					{
						stMethod = string.Empty;
						stPou = objStub.Name; // for a gvl, we have to pass the name of it as pou name...
					}
				}

				IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
				// Without a precompile context there are no declaration infos, so the method
				// returns false.
				IDeclarationInfo[] dis = pcc == null ? null : pcc.ParseForUnknownIdentifiers(stContent, stPou, stMethod);

				if (dis == null || dis.Length == 0)
					return false;

				// Maps identifier names to their declaration info; any non-null entry marks a name
				// as handled. The default Hashtable key comparison is case-sensitive.
				Hashtable visited = new Hashtable();

				// Each pass handles at most one new identifier and then restarts over the current
				// list. The loop ends when a pass meets only visited names or the reparse returns
				// nothing.
				while (dis != null && dis.Length > 0)
				{
					bool fAllVisited = true;

					// gather name/type info of unresolved identifiers
					foreach (IDeclarationInfo di in dis)
					{
						// With a preselected variable, every other name is marked visited without
						// a dialog (compared ignoring case), so only that one can be offered.
						if ((stPreselectedVariable != null) && (!String.Equals(di.Name, stPreselectedVariable, StringComparison.OrdinalIgnoreCase)))
						{
							visited[di.Name] = di;
							continue;
						}

						if (visited[di.Name] != null)
						{
							// current variable name was handled already
							continue;
						}

						fAllVisited = false;

						IAutoDeclare2 adl = null;

						// A provider that returns null ends the whole call with false and drops
						// any declarations accepted earlier in this call.
						if (adip != null)
						{
							// get auto-declare information from the information provider
							adl = adip.GetAutoDeclareInformation(di, stPreselectedType);
							if (adl == null) // user cancelled
								return false;
						}
						else
						{
							// create auto-declare object:
							adl = new AutoDeclare(objStub, di, stPreselectedType);
						}

						// suggest a type to the user:
						// prepare and launch AutoDeclareDialog
						AutoDeclareDialog adDlg = new AutoDeclareDialog();
						adDlg.Initialize(adl);

						// Only a confirmed dialog triggers a reparse and collects the declaration,
						// since an accepted declaration can resolve further names. A cancelled one
						// still marks the name visited, so it is not asked again.
						if (adDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
						{
							// determine unresolved identifiers again:
							// pcc remains unchanged, so we can reuse it
							dis = pcc.ParseForUnknownIdentifiers(stContent, stPou, stMethod);

							if (llAutoDeclares == null)
							{
								llAutoDeclares = new LList<IAutoDeclare>();
							}
							llAutoDeclares.Add((IAutoDeclare)adl);
						}

						visited[di.Name] = di;

						// new iteration on outer while loop: invalidates foreach iteration
						break;
					}

					if (fAllVisited)
					{
						break;
					}
				}

				if (llAutoDeclares != null)
				{
					adResults = llAutoDeclares.ToArray();
				}

				// True even when the user cancelled every dialog; adResults then stays null.
				return true;
			}
			catch { }

			adResults = null;

			return false;
		}

		/// <summary>
		/// Remembers the selection, saves all editors, finds the exprement at nPosition and passes
		/// its text to InvokeSafe. If InvokeSafe returns false on a command call, it opens one
		/// dialog for the selected identifier. Labels, jumps, or no expression at the position lead
		/// to an empty dialog instead. A confirmed fallback dialog's declaration becomes the
		/// result.
		/// </summary>
		private IAutoDeclare[] InvokeAndReturn(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
		{
			if (editorView == null)
				throw new ArgumentNullException("editorView");

			long nOldPos = -1;
			int nOldLen = 0;
			AutoDeclare adl = null;
			IAutoDeclare[] adResults = null;

			DialogResult dialogResult = DialogResult.Cancel;

			try
			{
				editorView.GetSelection(out nOldPos, out nOldLen);
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);

				// Get underlying object from editor
				IMetaObject mo = editorView.Editor.GetObjectToRead();
				System.Diagnostics.Debug.Assert(mo != null);

				IObject obj = mo.Object;
				System.Diagnostics.Debug.Assert(obj != null);

				// Get the expression to auto-declare:
				IPreCompileContext pcc;
				IExprement except = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(
					new MySourcePosition(mo.ProjectHandle, mo.ObjectGuid, nPosition, 0),
					WhatToFind.Exprement | WhatToFind.Label,
					out pcc);

				if (except != null && pcc != null && !(except is ILabelStatement) && !(except is IJumpStatement)) // don't offer for labels and jumps
				{
					string stExpr = except.ToString();

					if (!InvokeSafe(mo.ProjectHandle, mo.ObjectGuid, stExpr, stPreselectedType, stPreselectedVariable, out adResults))
					{
						if (bInvokedByCommand)
						{
							// A negative length marks a selection made backwards from the caret,
							// so the start moves left. Example: char 10 with length -4 becomes
							// char 6 with length 4 on the same line.
							if (nLength < 0)
							{
								// backward selection from cursor position
								nLength = -nLength;
								short nCharPos;
								long nLinePos;
								PositionHelper.SplitPosition(nPosition, out nLinePos, out nCharPos);
								nCharPos -= (short)nLength;
								nPosition = PositionHelper.CombinePosition(nLinePos, nCharPos);
							}

							// get the selected identifier,
							try
							{
								// package the selected subrange (nPosition+nLength) into an ISourcePosition
								MySourcePosition mysp = new MySourcePosition(mo.ProjectHandle, mo.ObjectGuid, nPosition, (short)nLength);

								// find exprement below source position
								except = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(mysp,
									WhatToFind.Expression, out pcc);

								// When no expression covers the range, the object's content string
								// for the range is used instead.
								string contentString = except != null ? except.ToString() : obj.GetContentString(ref nPosition, ref nLength, true);

								if (string.IsNullOrEmpty(contentString))
								{
									String str = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NothingToAutoDeclare");
									APEnvironment.MessageService.Information(str, "NothingToAutoDeclare");

									return null;
								}

								IIdentifierInfo[] iiII = pcc.GetIdentifierInfo(mo.ObjectGuid, contentString);
								if (iiII == null || iiII.Length == 0)
								{
									// cannot parse selected content as identifier
									String str = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NothingToAutoDeclare");
									APEnvironment.MessageService.Information(str, "NothingToAutoDeclare");

									return null;

								}

								// The declaration target defaults to the edited object. It moves
								// to the object behind the identifier's signature, or to its
								// message GUID, when that object exists in the project.
								Guid orgObjGuid = mo.ObjectGuid;
								if (iiII[0].Signature != null)
								{
									if (APEnvironment.ObjectMgr.ExistsObject(mo.ProjectHandle, iiII[0].Signature.ObjectGuid))
										orgObjGuid = iiII[0].Signature.ObjectGuid;
									else if (APEnvironment.ObjectMgr.ExistsObject(mo.ProjectHandle, iiII[0].Signature.MessageGuid))
										orgObjGuid = iiII[0].Signature.MessageGuid;
								}

								IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);
								adl = new AutoDeclare(objStub, iiII[0], orgObjGuid);
								AutoDeclareDialog adDlg = new AutoDeclareDialog();
								adDlg.Initialize(adl as AutoDeclare);
								dialogResult = adDlg.ShowDialog(APEnvironment.FrameForm);
							}
							catch { }
						}
					}
				}
				else
				{
					// Without a usable expression, a command call opens an empty declaration
					// dialog for the object; any other call does nothing.
					if (bInvokedByCommand)
					{
						IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);
						adl = new AutoDeclare(objStub);
						AutoDeclareDialog adDlg = new AutoDeclareDialog();
						adDlg.Initialize(adl as AutoDeclare);
						dialogResult = adDlg.ShowDialog(APEnvironment.FrameForm);
					}
				}
			}
			catch { }
			finally
			{
				// Runs even after an exception and restores the selection read at the start; if
				// reading it failed, -1 and 0 are passed.
				editorView.Select(nOldPos, nOldLen);
			}

			// A confirmed fallback dialog replaces whatever InvokeSafe returned, which is null
			// whenever the fallback ran.
			if (dialogResult == DialogResult.OK && adl != null)
			{
				adResults = new IAutoDeclare[] { adl };
			}

			return adResults;
		}

		#endregion

		#region IAutoDeclareService3 Members


		/// <summary>
		/// Discards the results; Invoke2 returns them.
		/// </summary>
		public void Invoke(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
		{
			InvokeAndReturn(nProjectHandle, objectGuid, stContent, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
		}

		/// <summary>
		/// Content-based path with no editor involved. When InvokeSafe returns false on a command
		/// call, it shows the nothing-to-declare message, which also covers a cancellation reported
		/// by a provider.
		/// </summary>
		private IAutoDeclare[] InvokeAndReturn(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
		{
			IAutoDeclare[] adResults = null;

			if (!InvokeSafe(nProjectHandle, objectGuid, stContent, stPreselectedType, stPreselectedVariable, out adResults))
			{
				if (bInvokedByCommand)
				{
					String str = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NothingToAutoDeclare");
					APEnvironment.MessageService.Information(str, "NothingToAutoDeclare");
				}
			}

			return adResults;
		}

		#endregion

		#region IAutoDeclareService4 Members

		// Performs auto-declaration for the object shown in the given editor view.
		// If default values for the type and for the variable are given, they are shown to the user
		// in the auto-declare dialog. Both values can be null.
		public IAutoDeclare Invoke(IEditorView editorView, string stPreselectedType, string stPreselectedVariable)
		{
			if (editorView == null)
				throw new ArgumentNullException("editorView");

			AutoDeclare adl = null;

			DialogResult dialogResult = DialogResult.Cancel;

			long nOldPos = -1;
			int nOldLen = 0;
			try
			{
				// Get underlying object from editor
				IMetaObject mo = editorView.Editor.GetObjectToRead();
				System.Diagnostics.Debug.Assert(mo != null);

				editorView.GetSelection(out nOldPos, out nOldLen);

				IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);

				// The preselected values go straight into the declaration the dialog edits; the
				// editor content is not parsed.
				adl = new AutoDeclare(objStub);
				adl.Type = stPreselectedType;
				adl.Name = stPreselectedVariable;

				AutoDeclareDialog adDlg = new AutoDeclareDialog();
				adDlg.Initialize(adl);
				dialogResult = adDlg.ShowDialog(APEnvironment.FrameForm);
			}
			catch { }
			finally
			{
				// Restores the selection read before the dialog; if reading it failed, -1 and 0
				// are passed.
				editorView.Select(nOldPos, nOldLen);
			}

			// The edited declaration is returned only on OK; cancel or any exception gives null.
			if (dialogResult == DialogResult.OK)
			{
				return adl;
			}

			return null;
		}

		#region IAutoDeclareService4 Members


		/// <summary>
		/// The Invoke2 variants return the results that the matching void Invoke overloads discard.
		/// </summary>
		public IAutoDeclare[] Invoke2(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
		{
			return InvokeAndReturn(editorView, nPosition, nLength, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
		}

		public IAutoDeclare[] Invoke2(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable)
		{
			return InvokeAndReturn(nProjectHandle, objectGuid, stContent, bInvokedByCommand, stPreselectedType, stPreselectedVariable);
		}

		#endregion

		#region IAutoDeclareService5 Members

		/// <summary>
		/// Shows the dialog for the object without applying on OK, and wraps the entered values in
		/// a VarDeclaration; returns null on cancel. Exceptions are not caught here.
		/// </summary>
		public IVarDeclaration InvokeDryRun(int nProjectHandle, Guid objectGuid, IWin32Window parent, string stAlternativeTitle)
		{
			var msg = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			var adl = new AutoDeclare(msg);

			using (var addialog = new PELTELOR.ElreVia.AutoDeclare.AutoDeclareDialog())
			{
				addialog.Initialize(adl);

				// A blank or whitespace-only title keeps the dialog's own caption; other titles
				// are trimmed.
				if (!string.IsNullOrWhiteSpace(stAlternativeTitle))
					addialog.Text = stAlternativeTitle.Trim();

				addialog.ApplyOnOkButton = false;

				// With no parent given, the main frame owns the dialog.
				if (addialog.ShowDialog(parent ?? APEnvironment.FrameForm) == DialogResult.OK)
				{
					return new PELTELOR.ElreVia.AutoDeclare.VarDeclaration(adl);
				}
			}

			return null;
		}

		#endregion

		#endregion
	}
}
