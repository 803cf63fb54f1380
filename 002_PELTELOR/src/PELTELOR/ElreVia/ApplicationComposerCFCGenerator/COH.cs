/*
 * Generates and edits the boxes, pins and connections of a CFC program for module instances and
 * their IO function blocks, and adds programs to task lists. Every change to a program goes
 * through a GenericAction: the helper builds the CFC objects first, captures them in redo and undo
 * delegates, runs Redo once at once, and then registers the action with the undo manager. Boxes
 * hold their pin names in Texts in a fixed order: input names, then output names, then the FB type
 * text and finally the instance name text. Both the lookups by type and instance and FindPin
 * depend on that order. IO boxes and connections can only be placed after the module call box is
 * in the program, because their position and pins are found through it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;

using PELTELOR.ElreVia.Composer;

using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{

	public static partial class COH	// CFC-Object Helpers
	{
		//////////////////////////////////////////////////////
		// module call

		public static void AddModuleCallToCFCProgram(IGeneratorArgs args, CFCGenProgram cfcProg, CFCGenModuleCall modCall)
		{
			// The module instance is used only to give error log entries a position.
			IModuleInstanceObject mio = modCall.ParentCFCObj.ModuleInstanceObject;		
			// The box is built once, outside the action, so redo and undo add and remove the same
			// object.
			ICFCElement element = CreateOrUpdateCFCElementForModuleCall(args.ProjectHandle, null, modCall);
			if(element == null) {
				return;
			}
			GenericAction genAct = new GenericAction(
				delegate {
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						ICFCImplementationObject cfcImpl = (pouw.Object!=null)?(pouw.Object.Implementation as ICFCImplementationObject):null;
						if(cfcImpl == null) {
							args.Logger.Log(
								ELogSeverity.Error,
								new LPos(args.ProjectHandle, mio.InstanceGuid, 0, -1),
								Strings.GenError_NoProperCFCObj
							);
							return;
						}
						// Looks for the lowest bottom edge among all items so the new box goes
						// underneath them. Items with bottoms 5 and then 9 give 7 and then 11. The
						// scan runs inside redo, so each redo measures the items present at that
						// moment.
						int startMaxY = 2;
						foreach(ICFCItem i in cfcImpl.Items) {
							if((i.Bounds.Top + i.Bounds.Height) > startMaxY) {
								startMaxY = i.Bounds.Top + i.Bounds.Height + 2;
							}
						}
						
						// Module call boxes go in column 25 with width 20. The height set by
						// CreateOrUpdateCFCElementForModuleCall is kept.
						element.Bounds = new Rectangle(
							25,
							startMaxY,
							20,
							element.Bounds.Height
						);
						
						cfcImpl.Items.Add(element);
					}				
				},
				delegate {
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						ICFCImplementationObject cfcImpl = (pouw.Object!=null)?(pouw.Object.Implementation as ICFCImplementationObject):null;
						if(cfcImpl == null) {
							args.Logger.Log(
								ELogSeverity.Error,
								new LPos(args.ProjectHandle, mio.InstanceGuid, 0, -1),
								Strings.GenError_NoProperCFCObj
							);
							return;
						}
						// Undo removes the exact instance that redo added.
						cfcImpl.Items.Remove(element);
					}
				},
				"Add Module Call to CFC Program"
			);
			genAct.Redo();
			args.UndoManager.AddAction(genAct);
		}
		
		public static void UpdateModuleCallInCFCProgram(IGeneratorArgs args, CFCGenProgram cfcProg, CFCGenModuleCall modCall)
		{
			// remember old state of the cfc implementation
			IPOUObject pou = GH.Resolve<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid);
			// The clone is taken before any change, so undo can put back the whole implementation
			// rather than reversing each pin edit.
			ICFCImplementationObject oldCFCImpl = (ICFCImplementationObject)((ICloneable)pou.Implementation).Clone();
			
			// update module call
			GenericAction genAct = new GenericAction(
				delegate {
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						// Redo finds the box again by its type and instance texts on each run, and
						// edits it in place. If no matching box exists, nothing changes.
						ICFCElement element = FindCFCElementOfModuleCallInImplementation(modCall, (ICFCImplementationObject)pouw.Object.Implementation);
						if(element != null) {
							CreateOrUpdateCFCElementForModuleCall(args.ProjectHandle, element, modCall);
						}
					}
				},
				delegate {
					// restore old state of cfc implementation by assigning the saved one
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						// Undo replaces the implementation with the snapshot, which also drops any
						// other edits made to this program after it was taken.
						pouw.Object.Implementation = oldCFCImpl;
					}
				},
				"Update Module Call in CFC Program"
			);
			genAct.Redo();
			args.UndoManager.AddAction(genAct);
		}
		
		/// <param name="element">CFC element, if passed null a brand new CFC element will be created</param>
		public static ICFCElement CreateOrUpdateCFCElementForModuleCall(int nProj, ICFCElement element, CFCGenModuleCall modCall)
		{
			// The FB declaration and slot metadata of this instance decide which pins the box
			// gets.
			IModuleInstanceObject mio = modCall.ParentCFCObj.ModuleInstanceObject;
			
			ICFCText fbTypeText = null;
			ICFCText fbInstNameText = null;
			
			List<ICFCItem>			inputItems = new List<ICFCItem>();
			List<ICFCText>			inputTexts = new List<ICFCText>();
			List<ICFCItem>			outputItems = new List<ICFCItem>();
			List<ICFCText>			outputTexts = new List<ICFCText>();
			// A new box starts at (5,2) with no pins. The callers then move it into its final
			// place.
			if(element == null) {
				element = APEnvironment.CreateCFCBoxElementObject();
				element.KindOfCall = KindOfCall.Flowline;
				element.Bounds = new Rectangle(5, 2, 0, 0);
			} else {
				// Existing pins are collected together with their name texts, so pins already
				// wired to connections keep their identity across the rebuild. Input texts come
				// from the same index as the pin, and output texts come after all input texts.
				foreach(ICFCItem item in element.Inputs) {
					inputItems.Add(item);
					inputTexts.Add(element.Texts[element.Inputs.IndexOf(item)] as ICFCText);
				}
				foreach(ICFCItem item in element.Outputs) {
					outputItems.Add(item);
					outputTexts.Add(element.Texts[element.Inputs.Count+element.Outputs.IndexOf(item)] as ICFCText);
				}
				// The type and instance texts come right after the pin names, so with 3 inputs and
				// 2 outputs they are Texts[5] and Texts[6].
				fbTypeText = element.Texts[element.Inputs.Count+element.Outputs.Count] as ICFCText;
				fbInstNameText = element.Texts[element.Inputs.Count+element.Outputs.Count+1] as ICFCText;
				
				// The lists are emptied and later refilled in the same order. Existing pins whose
				// variables are no longer declared are kept, because they are still in the
				// collected lists.
				element.Texts.Clear();
				element.Outputs.Clear();
				element.Inputs.Clear();
			}

			// create the inputs and outputs if they are not already present
			// known slots will be skipped
			Dictionary<string, bool> knownSlot = new Dictionary<string, bool>();
			// Slot variables and their array size variables get no pins. Names are upper-cased so
			// the check ignores case.
			foreach(IModuleSlotDecl sd in mio.MetaData.Slots) {
				knownSlot[sd.VarPath.ToUpperInvariant()] = true;
				knownSlot[sd.ArraySizeVarPath.ToUpperInvariant()] = true;
			}
			foreach(IVar fbDecl in mio.MetaData.FBDeclaration.AllVariables) {
				if(knownSlot.ContainsKey(fbDecl.Name.ToUpperInvariant())) {
					continue;
				}
				if((fbDecl.Kind == EVarKind.Input) || (fbDecl.Kind == EVarKind.InOut)) {
					// A pin is added only if no pin with that name already exists (compared
					// without case), so rebuilding a box never duplicates pins. New pins go after
					// the existing ones.
					ICFCText inputText = Fun.Find(t => GH.StrEqI(t.Text, fbDecl.Name), inputTexts);
					if(inputText == null) {
						ICFCItem inputItem = APEnvironment.CreateCFCInputPinObject();
						inputItems.Add(inputItem);
						inputText = APEnvironment.CreateCFCTextObject();
						inputTexts.Add(inputText);
						inputText.Modifiable = true;
						inputText.Text = fbDecl.Name;						
					}
				} else if(fbDecl.Kind == EVarKind.Output) {
					ICFCText outputText = Fun.Find(t => GH.StrEqI(t.Text, fbDecl.Name), outputTexts);
					if(outputText == null) {
						ICFCItem outputItem = APEnvironment.CreateCFCOutputPinObject();
						outputItems.Add(outputItem);
						outputText = APEnvironment.CreateCFCTextObject();
						outputTexts.Add(outputText);
						outputText.Modifiable = true;
						outputText.Text = fbDecl.Name;						
					}
				}
			}
			
			// The type and instance texts are created only for a new box. For an existing box the
			// old texts are kept as they are and are not updated.
			if(fbTypeText == null && fbInstNameText == null) {
				fbTypeText = APEnvironment.CreateCFCTextObject();
				fbTypeText.Modifiable = true;
				fbTypeText.Text = modCall.GetFBTypeOfModuleInstance();			

				fbInstNameText = APEnvironment.CreateCFCTextObject();
				fbInstNameText.Modifiable = true;
				fbInstNameText.Text = modCall.GetModuleFBInstPath();
			}
			
			foreach(ICFCItem i in inputItems) {
				element.Inputs.Add(i);
			}
			foreach(ICFCItem i in outputItems) {
				element.Outputs.Add(i);
			}
			foreach(ICFCText t in inputTexts) {
				element.Texts.Add(t);
			}
			foreach(ICFCText t in outputTexts) {
				element.Texts.Add(t);
			}
			// These two texts must come last. Both the find methods and FindPin rely on that
			// position.
			element.Texts.Add(fbTypeText);
			element.Texts.Add(fbInstNameText);

			// The height is one row for the header plus one row per pin on the longer side: 3
			// inputs and 2 outputs give 4. Width 0 is replaced when the caller places the box.
			element.Bounds = new Rectangle(element.Bounds.X, element.Bounds.Y, 0, 1+Math.Max(inputItems.Count, outputItems.Count));
			return element;
		}

		public static ICFCElement FindCFCElementOfModuleCall(int nProj, CFCGenProgram cfcProg, CFCGenModuleCall modCall)
		{
			IModuleInstanceObject mio = modCall.ParentCFCObj.ModuleInstanceObject;
			IPOUObject pou = GH.Resolve<IPOUObject>(nProj, cfcProg.CFCPOUGuid);
			// If the POU cannot be resolved, or its implementation is not CFC, the result is null
			// rather than an exception.
			ICFCImplementationObject cfcImpl = pou?.Implementation as ICFCImplementationObject;
			
			if(cfcImpl == null) {
				return null;
			}
			
			return FindCFCElementOfModuleCallInImplementation(modCall, cfcImpl);
		}

		public static ICFCElement FindCFCElementOfModuleCallInImplementation(CFCGenModuleCall modCall, ICFCImplementationObject cfcImpl)
		{
			if(cfcImpl == null) {
				return null;
			}

			string stFBInst = modCall.GetModuleFBInstPath();
			string stFBType = modCall.GetFBTypeOfModuleInstance();
			
			foreach(ICFCItem item in cfcImpl.Items) {
				if(item is ICFCElement) {
					ICFCElement element = (ICFCElement)item;
					// Items with fewer texts than pins plus two cannot hold the type and instance
					// texts, so they are skipped. This includes plain input and output boxes.
					if(element.Texts.Count < (element.Inputs.Count + element.Outputs.Count + 2)) {
						continue;
					}
					ICFCText t1 = element.Texts[element.Inputs.Count+element.Outputs.Count] as ICFCText;
					ICFCText t2 = element.Texts[element.Inputs.Count+element.Outputs.Count+1] as ICFCText;
					if((t1 != null) && (t2 != null)) {
						// The first box whose type and instance texts both match, ignoring case,
						// is returned.
						if(GH.StrEqI(t1.Text, stFBType) && GH.StrEqI(t2.Text, stFBInst)) {
							return element;
						}
					}
				}
			}
				
			return null;
		}
		
		//////////////////////////////////////////////////////
		// io-call
		
		public static void AddIOCallToCFCProgram(IGeneratorArgs args, CFCGenProgram cfcProg, CFCGenIOCall ioCall, CFCGenModuleCall modCall)
		{
			IModuleInstanceObject mio = ioCall.ParentCFCObj.ModuleInstanceObject;
			// The IO box is built once, outside the action, so redo and undo share one instance.
			ICFCElement element = CreateCFCElementForIOCall(args.ProjectHandle, ioCall);
			if(element == null) {
				return;
			}
			
			int startMaxY = 2;
			// IO boxes start level with the module call box's top edge. If that box is not found
			// they start at row 2.
			ICFCElement modElem = FindCFCElementOfModuleCall(args.ProjectHandle, cfcProg, modCall);
			if(modElem != null) {
				startMaxY = modElem.Bounds.Top;
			}
			
			GenericAction genAct = new GenericAction(
				delegate {
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						ICFCImplementationObject cfcImpl = (pouw.Object!=null)?(pouw.Object.Implementation as ICFCImplementationObject):null;
						if(cfcImpl == null) {
							args.Logger.Log(
								ELogSeverity.Error,
								new LPos(args.ProjectHandle, mio.InstanceGuid, 0, -1),
								Strings.GenError_NoProperCFCObj
							);
							return;
						}
						
						
						// Input IO boxes go in column 1, left of the module, and output IO boxes
						// go in column 51, right of it. Only items whose left edge is exactly in
						// that column count towards stacking.
						int startX = (ioCall.Dir == EModuleIo.Input) ? 1 : 51;
						int maxY = startMaxY;
						foreach(ICFCItem i in cfcImpl.Items) {
							if(i.Bounds.Left == startX) {
								if((i.Bounds.Top + i.Bounds.Height) > maxY) {
									// Each box in the column that reaches below maxY pushes the
									// next position to its bottom plus 2. With maxY 10 and a box
									// spanning 10 to 14, the new box lands at row 16.
									maxY = i.Bounds.Top + i.Bounds.Height + 2;
								}
							}
						}
						
						element.Bounds = new Rectangle(
							startX,
							maxY,
							5,
							element.Bounds.Height
						);
						cfcImpl.Items.Add(element);
					}				
				},
				delegate {
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						ICFCImplementationObject cfcImpl = (pouw.Object!=null)?(pouw.Object.Implementation as ICFCImplementationObject):null;
						if(cfcImpl == null) {
							args.Logger.Log(
								ELogSeverity.Error,
								new LPos(args.ProjectHandle, mio.InstanceGuid, 0, -1),
								Strings.GenError_NoProperCFCObj
							);
							return;
						}
						cfcImpl.Items.Remove(element);
					}
				},
				"Add IO Call to CFC Program"
			);
			genAct.Redo();
			args.UndoManager.AddAction(genAct);
		}
		
		/// <summary>
		/// Unlike the module call, every Input, InOut and Output variable of the IO FB gets a pin,
		/// and no existing box is reused.
		/// </summary>
		public static ICFCElement CreateCFCElementForIOCall(int nProj, CFCGenIOCall ioCall)
		{
			IModuleInstanceObject mio = ioCall.ParentCFCObj.ModuleInstanceObject;
			
			ICFCElement element = APEnvironment.CreateCFCBoxElementObject();
			element.KindOfCall = KindOfCall.Flowline;
			
			List<ICFCItem> inputPins = new List<ICFCItem>();
			List<ICFCText> inputTexts = new List<ICFCText>();
			List<ICFCItem> outputPins = new List<ICFCItem>();
			List<ICFCText> outputTexts = new List<ICFCText>();

			// create the inputs and outputs if they are not already present
			foreach(IVar fbDecl in ioCall.FB.AllVariables) {
				if((fbDecl.Kind == EVarKind.Input) || (fbDecl.Kind == EVarKind.InOut)) {
					ICFCItem inputPin = APEnvironment.CreateCFCInputPinObject();
					inputPins.Add(inputPin);
					ICFCText inputText = APEnvironment.CreateCFCTextObject();
					inputTexts.Add(inputText);
					inputText.Modifiable = true;
					inputText.Text = fbDecl.Name;						
				} else if(fbDecl.Kind == EVarKind.Output) {
					ICFCItem outputPin = APEnvironment.CreateCFCOutputPinObject();
					outputPins.Add(outputPin);
					ICFCText outputText = APEnvironment.CreateCFCTextObject();
					outputTexts.Add(outputText);
					outputText.Modifiable = true;
					outputText.Text = fbDecl.Name;						
				}
			}
			
			ICFCText fbTypeText = APEnvironment.CreateCFCTextObject();
			fbTypeText.Modifiable = true;
			fbTypeText.Text = ioCall.GetIOFBType();			
			ICFCText fbInstNameText = APEnvironment.CreateCFCTextObject();
			fbInstNameText.Modifiable = true;
			fbInstNameText.Text = ioCall.GetIOFBName();
			
			foreach(ICFCItem i in inputPins) {
				element.Inputs.Add(i);
			}
			foreach(ICFCItem i in outputPins) {
				element.Outputs.Add(i);
			}
			foreach(ICFCText t in inputTexts) {
				element.Texts.Add(t);
			}
			foreach(ICFCText t in outputTexts) {
				element.Texts.Add(t);
			}
			element.Texts.Add(fbTypeText);
			element.Texts.Add(fbInstNameText);
			
			// A provisional position. AddIOCallToCFCProgram replaces it with the column layout.
			// The height is one header row plus the larger pin count.
			element.Bounds = new Rectangle(5, 2, 0, 1+Math.Max(inputPins.Count, outputPins.Count));
			return element;
		}

		public static ICFCElement FindCFCElementOfIOCall(int nProj, CFCGenProgram cfcProg, CFCGenIOCall ioCall)
		{
			IModuleInstanceObject mio = ioCall.ParentCFCObj.ModuleInstanceObject;
			
			IPOUObject pou = GH.Resolve<IPOUObject>(nProj, cfcProg.CFCPOUGuid);
			ICFCImplementationObject cfcImpl = pou?.Implementation as ICFCImplementationObject;
			
			if(cfcImpl == null) {
				return null;
			}
			
			// These must match what CreateCFCElementForIOCall wrote into the last two texts, or
			// the box is not found.
			string stFBInst = ioCall.GetIOFBName();			
			string stFBType = ioCall.GetIOFBType();
			
			foreach(ICFCItem item in cfcImpl.Items) {
				if(item is ICFCElement) {
					ICFCElement element = (ICFCElement)item;
					if(element.Texts.Count < (element.Inputs.Count + element.Outputs.Count + 2)) {
						continue;
					}
					ICFCText t1 = element.Texts[element.Inputs.Count+element.Outputs.Count] as ICFCText;
					ICFCText t2 = element.Texts[element.Inputs.Count+element.Outputs.Count+1] as ICFCText;
					if((t1 != null) && (t2 != null)) {
						if(GH.StrEqI(t1.Text, stFBType) && GH.StrEqI(t2.Text, stFBInst)) {
							return element;
						}
					}
				}
			}
			return null;
		}

		
		//////////////////////////////////////////////////////
		// io-call to module call connection

		public static void AddIOModuleCallConnectionToCFCProgram(IGeneratorArgs args, CFCGenProgram cfcProg, CFCGenIOCall ioCall, CFCGenModuleCall modCall)
		{
			IModuleInstanceObject mio = ioCall.ParentCFCObj.ModuleInstanceObject;
			// The connection is built outside the action, so redo and undo add and remove the same
			// object. If any pin cannot be found, nothing is recorded.
			ICFCConnection con = CreateCFCConnectionForIOModuleCall(args.ProjectHandle, cfcProg, ioCall, modCall);
			if(con == null) {
				return;
			}
			
			GenericAction genAct = new GenericAction(
				delegate {
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						ICFCImplementationObject cfcImpl = (pouw.Object!=null)?(pouw.Object.Implementation as ICFCImplementationObject):null;
						if(cfcImpl == null) {
							args.Logger.Log(
								ELogSeverity.Error,
								new LPos(args.ProjectHandle, mio.InstanceGuid, 0, -1),
								Strings.GenError_NoProperCFCObj
							);
							return;
						}
						cfcImpl.Items.Add(con);
					}				
				},
				delegate {
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						ICFCImplementationObject cfcImpl = (pouw.Object!=null)?(pouw.Object.Implementation as ICFCImplementationObject):null;
						if(cfcImpl == null) {
							args.Logger.Log(
								ELogSeverity.Error,
								new LPos(args.ProjectHandle, mio.InstanceGuid, 0, -1),
								Strings.GenError_NoProperCFCObj
							);
							return;
						}
						cfcImpl.Items.Remove(con);
					}
				},
				"Add IO Call to Module Call Connection to CFC Program"
			);
			genAct.Redo();
			args.UndoManager.AddAction(genAct);
		}
		
		public static ICFCConnection CreateCFCConnectionForIOModuleCall(int nProj, CFCGenProgram cfcProg, CFCGenIOCall ioCall, CFCGenModuleCall modCall)
		{
			IModuleInstanceObject mio = ioCall.ParentCFCObj.ModuleInstanceObject;
			IDecl modFB = mio.MetaData.FBDeclaration;
			IDecl ioFB = ioCall.FB;
			// The IO declaration is picked by comparing its Id to the call's IO id without case.
			// Its VarInstancePath names the module variable to wire.
			IModuleIoDecl2 ioDecl = Fun.Find(iod => GH.StrEqI(iod.Id, ioCall.IOID), Fun.Cast<IModuleIoDecl2>(mio.MetaData.Ios));
			IVar modVar = ACH.Helpers.CompileHelpers.FindVar(modFB, ioDecl.VarInstancePath);
			// The module variable's kind must match the IO direction: an input IO needs a module
			// Input, and an output IO needs a module Output. Otherwise there is no connection.
			if(modVar == null || 
				((modVar.Kind != EVarKind.Input && ioCall.Dir == EModuleIo.Input)
				|| (modVar.Kind != EVarKind.Output && ioCall.Dir == EModuleIo.Output))
			) {
				return null;
			}
			// The IO FB variable is the first one whose type equals the module variable's type. An
			// input IO looks among its Outputs, which feed the module. An output IO looks among
			// its Inputs and InOuts, which receive from the module.
			IVar ioVar = Fun.Find(v => ACH.CI.TypesEqual(nProj, v.Type.Name, modVar.Pos.ProjectHandle, modVar.Type.Name),
				(ioCall.Dir == EModuleIo.Output)?Fun.Join(ioFB.Inputs, ioFB.InOuts):ioFB.Outputs);
			if(ioVar == null) {
				return null;
			}
			
			ICFCElement ioElem = FindCFCElementOfIOCall(nProj, cfcProg, ioCall);
			ICFCElement modElem = FindCFCElementOfModuleCall(nProj, cfcProg, modCall);
			if(ioElem == null || modElem == null) {
				return null;
			}
			
			int pinIndex = -1;
			// Pins are found by variable name in each box's texts. The returned index is not
			// needed here.
			ICFCPin ioPin = FindPin(ioElem, ioVar.Name, out pinIndex);
			ICFCPin modPin = FindPin(modElem, modVar.Name, out pinIndex);
			
			if(ioPin == null || modPin == null) {
				return null;
			}
			
			ICFCConnection newCon = APEnvironment.CreateCFCConnectionObject();
			// Data flows from the IO box into the module for inputs, and from the module into the
			// IO box for outputs.
			if(ioCall.Dir == EModuleIo.Input) {
				newCon.SourcePin = ioPin;
				newCon.DestinationPin = modPin;
			} else {
				newCon.SourcePin = modPin;
				newCon.DestinationPin = ioPin;
			}
			return newCon;
		}
		
		public static ICFCConnection FindCFCConnectionOfIOToModuleCall(int nProj, CFCGenProgram cfcProg, CFCGenIOCall ioCall, CFCGenModuleCall modCall)
		{
			IModuleInstanceObject mio = ioCall.ParentCFCObj.ModuleInstanceObject;
			
			// Uses the same resolution steps as CreateCFCConnectionForIOModuleCall, so both agree
			// on which pins form the connection.
			IPOUObject pou = GH.Resolve<IPOUObject>(nProj, cfcProg.CFCPOUGuid);
			ICFCImplementationObject cfcImpl = pou?.Implementation as ICFCImplementationObject;
			
			if(cfcImpl == null) {
				return null;
			}
			
			IDecl modFB = mio.MetaData.FBDeclaration;
			IDecl ioFB = ioCall.FB;
			IModuleIoDecl2 ioDecl = Fun.Find(iod => GH.StrEqI(iod.Id, ioCall.IOID), Fun.Cast<IModuleIoDecl2>(mio.MetaData.Ios));
			IVar modVar = ACH.Helpers.CompileHelpers.FindVar(modFB, ioDecl.VarInstancePath);
			if(modVar == null || 
				((modVar.Kind != EVarKind.Input && ioCall.Dir == EModuleIo.Input)
				|| (modVar.Kind != EVarKind.Output && ioCall.Dir == EModuleIo.Output))
			) {
				return null;
			}
			IVar ioVar = Fun.Find(v => ACH.CI.TypesEqual(nProj, v.Type.Name, modVar.Pos.ProjectHandle, modVar.Type.Name),
				(ioCall.Dir == EModuleIo.Output)?Fun.Join(ioFB.Inputs, ioFB.InOuts):ioFB.Outputs);
			
			if(ioVar == null) {
				return null;
			}
			
			ICFCElement ioElem = FindCFCElementOfIOCall(nProj, cfcProg, ioCall);
			ICFCElement modElem = FindCFCElementOfModuleCall(nProj, cfcProg, modCall);
			if(ioElem == null || modElem == null) {
				return null;
			}
			
			int pinIndex = -1;
			ICFCPin ioPin = FindPin(ioElem, ioVar.Name, out pinIndex);
			ICFCPin modPin = FindPin(modElem, modVar.Name, out pinIndex);
			
			if(ioPin == null || modPin == null) {
				return null;
			}
			
			foreach(ICFCItem item in cfcImpl.Items) {
				if(item is ICFCConnection) {
					ICFCConnection con = (ICFCConnection)item;
					// Connections are matched by their pin objects, in the direction implied by
					// the IO, and the first match is returned.
					if((ioCall.Dir == EModuleIo.Input)&&((con.SourcePin == ioPin)&&(con.DestinationPin == modPin))) {
						return con;
					} else if((ioCall.Dir == EModuleIo.Output)&&((con.SourcePin == modPin)&&(con.DestinationPin == ioPin))) { 
						return con;
					}
				}
			}
			return null;
		}
		
		//////////////////////////////////////////////////////
		// module call parameter assignment

		public static bool UpdateCFCModuleCallSettingsForParamsAndIOs(IGeneratorArgs args, CFCGenModuleCall modCall, bool bModCallNewlyCreated)
		{
			CFCGenObj cfcObj = modCall.ParentCFCObj;
			CFCGenProgram cfcProg = modCall.FindParentCFCProgram();
			IModuleInstanceObject mio = cfcObj.ModuleInstanceObject;
			// cfcImpl is passed on as is and may be null if the POU is missing or not CFC.
			IPOUObject pou = GH.Resolve<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid);
			ICFCImplementationObject cfcImpl = pou?.Implementation as ICFCImplementationObject;
		
			IDecl modFB = mio.MetaData.FBDeclaration;
			// Parameters are handled first, then IOs. Each one may record its own undoable action.
			// The method returns true in every case.
			foreach(IModuleParamDecl2 paramDecl in Fun.Cast<IModuleParamDecl2>(mio.MetaData.Params)) {
				CreateParamInputIfNecessary(args, modFB, mio, paramDecl, bModCallNewlyCreated, modCall, cfcProg, cfcImpl);
			}

			foreach(IModuleIoDecl2 io in Fun.Cast<IModuleIoDecl2>(mio.MetaData.Ios)) {
				CreateIOInputOrOutputIfNecessary(args, modFB, mio, io, bModCallNewlyCreated, modCall, cfcProg, cfcImpl);
			}
			return true;
		}
		
		private static void CreateParamInputIfNecessary(IGeneratorArgs args, IDecl modFB, IModuleInstanceObject mio, IModuleParamDecl2 paramDecl,
			bool bModCallNewlyCreated, CFCGenModuleCall modCall, CFCGenProgram cfcProg, ICFCImplementationObject cfcImpl)
		{
			ICFCElement modElem;
			int pinIndex;
			ICFCConnection existingConnection;
			ICFCPin pin = FindExistingPinForVariable(args, modFB, paramDecl.VarInstancePath, cfcProg, modCall, cfcImpl,
				out modElem, out pinIndex, out existingConnection);
			// A value set on the instance, matched by declaration id without case, wins over the
			// declaration's initial value. If neither exists, no box is created.
			IParamValue paramValue = Fun.Find(pv => GH.StrEqI(pv.DeclId, paramDecl.Id), mio.ParameterValues);
			string valueToUse = null;
			if(paramValue != null) {
				valueToUse = paramValue.Value;
			} else {
				valueToUse = ((IModuleParamDecl)paramDecl).InitialValue;
			}
			GenericAction genAct = null;
			if(valueToUse != null) {
				// Constant boxes are added only to a newly created module call, and only when the
				// pin exists and has no incoming connection, so values a user has wired by hand
				// are left alone. The non-short-circuit & evaluates all three operands, which are
				// all plain bools here.
				if((existingConnection == null) & bModCallNewlyCreated & (pin != null)) {
					// create input if none exists
					genAct = CreateBoxAndConnectToPinAction(args, valueToUse, mio, cfcProg, modElem, pinIndex, pin, true);
				}
			}
			if(genAct != null) {
				genAct.Redo();
				args.UndoManager.AddAction(genAct);
			}
		}
		
		private static GenericAction CreateBoxAndConnectToPinAction(IGeneratorArgs args, string stValue, IModuleInstanceObject mio,
			CFCGenProgram cfcProg, ICFCElement modElem, int pinIndex, ICFCPin pin, bool bCreateInputElement)
		{
			// Only the first text of the new box is set. It carries the value shown in the box.
			ICFCElement newBox = bCreateInputElement ? APEnvironment.CreateCFCInputElementObject() :
				APEnvironment.CreateCFCOutputElementObject();
			(newBox.Texts[0] as ICFCText).Text = stValue;
			
			int width = 5;
			using(Font f = new Font(CFCEditorOptions.Font, CFCEditorOptions.FontSize)) {
				// The text's pixel width is turned into grid units at one unit per 10 pixels, plus
				// 2. A value 47 pixels wide gives 4 + 2 = 6.
				width = TextRenderer.MeasureText(stValue, f).Width / 10 + 2;
			}
			
			if(bCreateInputElement) {
				// An input box sits left of the module, its width plus one unit away. Its row is
				// the module's top plus 2 plus the pin index, which lines it up with the pin it
				// feeds.
				newBox.Bounds = new Rectangle(
					modElem.Bounds.X-1-width,
					modElem.Bounds.Y+2+pinIndex,
					newBox.Bounds.Width,
					newBox.Bounds.Height
				);
			} else {
				// An output box sits right of the module's right edge, offset by the computed
				// width, on the matching pin row.
				newBox.Bounds = new Rectangle(
					modElem.Bounds.Right+width,
					modElem.Bounds.Y+2+pinIndex,
					newBox.Bounds.Width,
					newBox.Bounds.Height
				);
			}
			// The module end of the connection is set now. The end on the new box is set inside
			// redo, when the box is added.
			ICFCConnection con = APEnvironment.CreateCFCConnectionObject();
			if(bCreateInputElement) {
				con.DestinationPin = pin;
			} else {
				con.SourcePin = pin;
			}
			
			return new GenericAction(
				delegate {
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						ICFCImplementationObject cfcImpl = (pouw.Object!=null)?(pouw.Object.Implementation as ICFCImplementationObject):null;
						if(cfcImpl == null) {
							args.Logger.Log(
								ELogSeverity.Error,
								new LPos(args.ProjectHandle, mio.InstanceGuid, 0, -1),
								Strings.GenError_NoProperCFCObj
							);
							return;
						}
						
						cfcImpl.Items.Add(newBox);
						if(bCreateInputElement) {
							// Input boxes give their first output pin as the source, and output
							// boxes give their first input pin as the destination.
							con.SourcePin = newBox.Outputs[0] as ICFCPin;
						} else {
							con.DestinationPin = newBox.Inputs[0] as ICFCPin;
						}
						cfcImpl.Items.Add(con);
					}				
				},
				delegate {
					using(MOWrapper<IPOUObject> pouw = new MOWrapper<IPOUObject>(args.ProjectHandle, cfcProg.CFCPOUGuid)) {
						ICFCImplementationObject cfcImpl = (pouw.Object!=null)?(pouw.Object.Implementation as ICFCImplementationObject):null;
						if(cfcImpl == null) {
							args.Logger.Log(
								ELogSeverity.Error,
								new LPos(args.ProjectHandle, mio.InstanceGuid, 0, -1),
								Strings.GenError_NoProperCFCObj
							);
							return;
						}
						// The connection is removed before the box it points to.
						cfcImpl.Items.Remove(con);
						cfcImpl.Items.Remove(newBox);	
					}
				},
				"Add Param Setting to Module Call Connection to CFC Program"
			);
		}
		
		private static ICFCPin FindExistingPinForVariable(IGeneratorArgs args, IDecl modFB, IInstanceAccess varPath,
			CFCGenProgram cfcProg, CFCGenModuleCall modCall, ICFCImplementationObject cfcImpl,
			out ICFCElement modElem, out int pinIndex, out ICFCConnection existingConnection)
		{
			// find pin for parameter
			IVar paramModVar = ACH.Helpers.CompileHelpers.FindVar(modFB, varPath);
			// On each failure all three out values are reset to null or -1, so callers can check
			// the returned pin alone.
			if(paramModVar == null) {
				modElem = null;
				pinIndex = -1;
				existingConnection = null;
				return null;
			}			
			modElem = FindCFCElementOfModuleCall(args.ProjectHandle, cfcProg, modCall);
			if(modElem == null) {
				modElem = null;
				pinIndex = -1;
				existingConnection = null;
				return null;
			}
			pinIndex = -1;
			// pinIndex counts from the first input for input pins and from the first output for
			// output pins.
			ICFCPin pin = FindPin(modElem, paramModVar.Name, out pinIndex);
			if(pin == null) {
				modElem = null;
				pinIndex = -1;
				existingConnection = null;
				return null;
			}
			
			// find existing connection
			existingConnection = null;
			// Only connections that end at this pin count, so this finds what already drives an
			// input. The first match is taken.
			foreach(ICFCItem item in cfcImpl.Items) {
				if(item is ICFCConnection) {
					ICFCConnection con = (ICFCConnection)item;
					if(con.DestinationPin == pin) {
						existingConnection = (ICFCConnection)con;
						break;
					}
				}
			}
			return pin;
		}
		
		public static ICFCPin FindPin(ICFCElement elem, string stVarName, out int index)
		{
			// Texts are scanned in order and the first name match that falls inside the pin range
			// wins. A match on the type or instance texts lies past that range, so the scan goes
			// on.
			for(int i=0; i<elem.Texts.Count; i++) {
				if(GH.StrEqI((elem.Texts[i] as ICFCText).Text, stVarName)) {
					if((i < elem.Inputs.Count) && (elem.Inputs.Count > 0)) {
						index = i;
						return elem.Inputs[index] as ICFCPin;
					} else if ((i < (elem.Inputs.Count + elem.Outputs.Count)) && (elem.Outputs.Count > 0)) {
						// The index of an output is relative to the outputs. With 3 inputs, a
						// match at text 4 gives output index 1.
						index = i - elem.Inputs.Count;
						return elem.Outputs[index] as ICFCPin;
					}
				}
			}
			// A miss sets the index to -1 and returns null.
			index = -1;
			return null;
		}
		
		public static Guid CreateCFCPOU(IGeneratorArgs args, Guid gdApp, Guid gdFolder, string stName)
		{
			IPOUObject pou = APEnvironment.CreatePOUObject();
			((ITextVarDeclObject)pou.Interface).TextDocument.Text = "PROGRAM " + stName;
			ICFCImplementationObject cfcImpl = APEnvironment.CreateCFCImplementationObject();
			pou.Implementation = cfcImpl;
			// Returns whatever CGH.AddObjToFolder returns for the new POU.
			return CGH.AddObjToFolder(args, gdApp, gdFolder, pou, stName);
			
		}
		
		public static void AddPOUToTaskAction(IGeneratorArgs args, ITaskObject to, string stPOUName)
		{
			// These locals are captured by both delegates, so undo sees what the last redo found
			// or created.
			IPouObject pou = null;
			bool bAdded = false;
			GenericAction genAct = new GenericAction(
				delegate {
					// Both values are reset so each redo starts fresh. An entry that already
					// exists, matched by name without case, is reused and is not flagged as added.
					pou = null;
					bAdded = false;
					foreach(var itm in to.POUs) {
						pou = (itm as IPouObject);
						if(pou != null && GH.StrEqI(pou.Name, stPOUName)) {
							break;
						} else {
							pou = null;
						}
					}
					if(pou == null) {
						pou = to.CreatePOU(stPOUName);
						to.POUs.Add(pou);
						bAdded = true;
					}
				},
				delegate {
					// Undo removes the entry only if redo created it, so an entry that was already
					// in the task stays.
					if(bAdded && to.POUs.Contains(pou)) {
						to.POUs.Remove(pou);
					}
				},
				"AddPOUToTask"
			);
			genAct.Redo();
			args.UndoManager.AddAction(genAct);
		}
		
		public static void RemovePOUFromTaskAction(IGeneratorArgs args, ITaskObject to, string stPOUName)
		{
			IPouObject pou = null;
			GenericAction genAct = new GenericAction(
				delegate {
					// Only the first entry with a matching name is removed. The removed object is
					// kept in pou for undo.
					foreach(var itm in to.POUs) {
						pou = (itm as IPouObject);
						if(pou != null && GH.StrEqI(pou.Name, stPOUName)) {
							to.POUs.Remove(pou);
							return;
						} else {
							// If no entry matches, pou ends up null and undo does nothing.
							pou = null;
						}
					}
				},
				delegate {
					if(pou != null) {
						// Undo puts back the same object that redo removed.
						to.POUs.Add(pou);
					}
				},
				"RemovePOUFromTask"
			);
			genAct.Redo();
			args.UndoManager.AddAction(genAct);
		}
		
		public static bool TaskContainsCFC(ITaskObject to, string cfcName)
		{
			foreach(var itm in to.POUs) {
				// Every entry is cast directly to IPouObject, and names are compared without case.
				if(GH.StrEqI(((IPouObject)itm).Name, cfcName)) {
					return true;
				}
			}
			return false;
		}
	}

}
