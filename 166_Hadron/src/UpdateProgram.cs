/*
 * Rebuilds two Structured Text programs, AlarmPrg and EngineeringPrg, in a CPU's application from
 * the alarm and engineering-scaling bindings set on that CPU device. It hooks two events: before
 * each compile it finds the application being compiled and its CPU, and after each transaction it
 * collects the CPU devices touched by the changes. Both paths end in UpdatePous, which finds each
 * program by name, builds its declaration and body through a GetContent generator and writes them.
 * A program missing from the application is skipped, and a denied permission is turned into a
 * compile error message.
 */
using CodeBase.CommonInterfaces;
using CodeBase.DeviceBinding;
using CodeObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UserManagement;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using NetExtensions;
using CodeBase;
using CodeBase.Settings.Options;
using CodeBase.Customization;
using Hadron.Bindings;
using Utility;

namespace Hadron
{
	[TypeGuid("{c72b91e3-de2a-4f3e-8d5f-5db2b5c6d5bf}")]
	[SystemInterface("Hadron.UpdateProgram")]
	public class UpdateProgram : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Subscribes only after all system instances are available, because AP.EventMgr is
		/// obtained from them.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			IEventManager eventManager = AP.EventMgr;
			eventManager.BeforeCompile += new CompileEventHandler(this.OnBeforeCompile);
			eventManager.TransactionCompleted += new EventHandler<PSChangedEventArgs>(this.OnTransactionCompleted);
		}

		private void OnTransactionCompleted(object sender, PSChangedEventArgs e)
		{
			// Keeps only the stubs this filter treats as CPU devices.
			var filter = AP.NextoHX.Looks.Cpu;
			// Each change maps to its affected node; nodes that no longer exist are dropped, and
			// Distinct ensures that many changes to one CPU regenerate its programs once.
			e.Changes
				.Select(change => new { change, objRef = ObjectRef.ToObjectRef(change.AffectedNode) })
				.Where(a => a.objRef.Exists())
				.Select(a => a.objRef)
				.Distinct()
				.Select(objRef => objRef.ToStub())
				.Where(filter.IsDevice)
				.ForEach(UpdatePous);
		}

		/// <summary>
		/// A transaction gives only the CPU, so this overload first finds the application that owns
		/// it.
		/// </summary>
		private static void UpdatePous(IMetaObjectStub cpuStub)
		{
			UpdatePous(cpuStub.GetApplicationFrom(), cpuStub);
		}

		private static void UpdatePous(IMetaObjectStub appStub, IMetaObjectStub cpuStub)
		{
			// Pairs each program name with the generator for its text; adding a generated program
			// means adding a row here.
			var pou_methods = new[]
			{
				("AlarmPrg", new GetContent(GetAlarmContent)),
				("EngineeringPrg", new GetContent(GetEngineeringContent)),
			};

			foreach (var (pouName, getContent) in pou_methods)
			{
				// The program is regenerated only when the application already contains a program
				// of that name; none is created.
				var pou = appStub.GetPouFrom(pouName);
				if (pou != null)
				{
					try
					{
						// Generation runs inside the outer try, so a permission failure while
						// reading bindings is reported in the same way as one during the write.
						var (declare, content) = getContent(cpuStub);
						// Modification protection is lifted only for this one write. If UpdateST
						// throws, Resume still runs and the program stays protected.
						AP.PreventObjectModification.Suspend(pou.ObjectGuid);
						try
						{
							AP.ObjectHelper.Pou.UpdateST(pou, declare, content);
						}
						finally
						{
							AP.PreventObjectModification.Resume(pou.ObjectGuid);
						}
					}
					catch (PermissionNotGrantedException)
					{
						// The error is attached to the program's project and object and names the
						// program; any other exception still propagates to the event.
						var notOpedPou = CodeBase.Strings.MetaObjectExtension_PermissionNotGrantedException;
						CodeBase.Messages.CompilationMessageStore.AddMessage(
							new CodeBase.Messages.Message(
								pou.ProjectHandle,
								pou.ObjectGuid,
								notOpedPou.FormatStr(pouName),
								PELTELOR.ElreVia.Core.Messages.Severity.Error));
					}
				}
			}
		}
		#region SetpointChanged

		/// <summary>
		/// Builds AlarmPrg: one comparison per alarm binding, with nested FOR loops when the input
		/// is an array, and loop counters declared for the deepest nesting used.
		/// </summary>
		private static (string declare, string content) GetAlarmContent(IMetaObjectStub cpuStub)
		{
			int max_dimension = 0;
			DeviceAdapter deviceAdapter = new DeviceAdapter();
			deviceAdapter.AddDeviceBindType(typeof(CpuAlarmsBinding));
			StringBuilder declareBuilder = new StringBuilder();
			StringBuilder content = new StringBuilder();
			// The header is the OEM comment text, then the PROGRAM line, and an open VAR block
			// that is closed at the end.
			declareBuilder.AppendFormat(
				CultureInfo.InvariantCulture,
							"{0}\nPROGRAM {1}\r\nVAR",
				Oem.GetString("AlarmPrgComment"),
				"AlarmPrg");

			foreach (IDeviceBinding binding in deviceAdapter.LoadDevices(cpuStub))
			{
				var alarmBinding = binding as CpuAlarmsBinding;
				// Only alarm bindings for which Verifier returns false produce code.
				if (alarmBinding != null && !deviceAdapter.Verifier(alarmBinding))
				{
					string _0, _1;
					_0 = _1 = string.Empty;
					string symbol = string.Empty;
					// GreaterThan gives ">" and LessThan gives "<".
					if (alarmBinding.AlarmType == AlarmTypeEnum.GreaterThan)
					{
						symbol += ">";
					}
					else if (alarmBinding.AlarmType == AlarmTypeEnum.LessThan)
					{
						symbol += "<";
					}

					// The nesting depth comes from the input's array dimensions, and the largest
					// seen decides which counters the VAR block declares.
					int dimension = alarmBinding.InputArrayDimensions.Count;
					if (dimension > max_dimension)
					{
						max_dimension = dimension;
					}

					// A scalar input gives one line, e.g. Alarm := Input > Setpoint;.
					switch (dimension)
					{
							case 0:
								content.AppendFormat(
									CultureInfo.InvariantCulture,
												"{0} := {1} {2} {3};\r\n",
									alarmBinding.Alarm,
									alarmBinding.Input,
									symbol,
									alarmBinding.Setpoint);
								break;
							case 1:
								// The loop walks the alarm array's bounds, and the input index is
								// shifted by the input lower bound minus the alarm lower bound.
								// For Alarm[1..4] and Input[0..3] the offset is -1, giving
								// Alarm[I] := Input[I + -1] > followed by the setpoint part.
								_0 = "FOR I := {0} TO {1} DO\r\n\t{2}[I] := {3}[I + {4}] {5} ";
								content.AppendFormat(
									CultureInfo.InvariantCulture,
												 _0,
												 alarmBinding.AlarmArrayDimensions[0].LowerBorder,
												 alarmBinding.AlarmArrayDimensions[0].UpperBorder,
												 alarmBinding.Alarm,
												 alarmBinding.Input,
									((ILiteralExpression)alarmBinding.InputArrayDimensions[0].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[0].LowerBorder).LongValue,
												 symbol);
								// An array setpoint is shifted by its own offset from the alarm
								// bounds, and a scalar setpoint is compared with every element;
								// either way this part also closes the loop.
								if (alarmBinding.SetpointArrayDimensions.Count == 1)
								{
									_1 = "{0}[I + {1}];\r\nEND_FOR;\r\n";
									content.AppendFormat(
										CultureInfo.InvariantCulture,
												_1,
										alarmBinding.Setpoint,
										((ILiteralExpression)alarmBinding.SetpointArrayDimensions[0].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[0].LowerBorder).LongValue);
								}
								else if (alarmBinding.SetpointArrayDimensions.Count == 0)
								{
									_1 = "{0};\r\nEND_FOR;\r\n";
									content.AppendFormat(
										CultureInfo.InvariantCulture,
												_1,
										alarmBinding.Setpoint);
								}

								break;
							case 2:
								_0 = "FOR I := {0} TO {1} DO\r\n\tFOR J :={2} TO {3} DO\r\n\t\t{4}[I, J] := {5}[I + {6}, J + {7}] {8} ";
								content.AppendFormat(
									CultureInfo.InvariantCulture,
												 _0,
												 alarmBinding.AlarmArrayDimensions[0].LowerBorder,
												 alarmBinding.AlarmArrayDimensions[0].UpperBorder,
												 alarmBinding.AlarmArrayDimensions[1].LowerBorder,
												 alarmBinding.AlarmArrayDimensions[1].UpperBorder,
												 alarmBinding.Alarm,
												 alarmBinding.Input,
									((ILiteralExpression)alarmBinding.InputArrayDimensions[0].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[0].LowerBorder).LongValue,
									((ILiteralExpression)alarmBinding.InputArrayDimensions[1].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[1].LowerBorder).LongValue,
												 symbol);
								if (alarmBinding.SetpointArrayDimensions.Count == 2)
								{
									_1 = "{0}[I + {1}, J + {2}];\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
									content.AppendFormat(
										CultureInfo.InvariantCulture,
												_1,
										alarmBinding.Setpoint,
										((ILiteralExpression)alarmBinding.SetpointArrayDimensions[0].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[0].LowerBorder).LongValue,
										((ILiteralExpression)alarmBinding.SetpointArrayDimensions[1].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[1].LowerBorder).LongValue);
								}
								else if (alarmBinding.SetpointArrayDimensions.Count == 0)
								{
									_1 = "{0};\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
									content.AppendFormat(
										CultureInfo.InvariantCulture,
												_1,
										alarmBinding.Setpoint);
								}

								break;
							case 3:
								// Three nested loops I, J and K; each offset is input lower bound
								// minus alarm lower bound in that dimension.
								_0 = "FOR I := {0} TO {1} DO\r\n\tFOR J := {2} TO {3} DO\r\n\t\tFOR K := {4} TO {5} DO\r\n\t\t\t{6}[I, J, K] := {7}[I + {8}, J + {9}, K + {10}] {11} ";
								content.AppendFormat(
									CultureInfo.InvariantCulture,
												 _0,
												 alarmBinding.AlarmArrayDimensions[0].LowerBorder,
												 alarmBinding.AlarmArrayDimensions[0].UpperBorder,
												 alarmBinding.AlarmArrayDimensions[1].LowerBorder,
												 alarmBinding.AlarmArrayDimensions[1].UpperBorder,
												 alarmBinding.AlarmArrayDimensions[2].LowerBorder,
												 alarmBinding.AlarmArrayDimensions[2].UpperBorder,
												 alarmBinding.Alarm,
												 alarmBinding.Input,
									((ILiteralExpression)alarmBinding.InputArrayDimensions[0].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[0].LowerBorder).LongValue,
									((ILiteralExpression)alarmBinding.InputArrayDimensions[1].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[1].LowerBorder).LongValue,
									((ILiteralExpression)alarmBinding.InputArrayDimensions[2].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[2].LowerBorder).LongValue,
												 symbol);
								if (alarmBinding.SetpointArrayDimensions.Count == 3)
								{
									_1 = "{0}[I + {1}, J + {2}, K + {3}];\r\n\t\tEND_FOR;\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
									content.AppendFormat(
										CultureInfo.InvariantCulture,
												_1,
												alarmBinding.Setpoint,
												((ILiteralExpression)alarmBinding.SetpointArrayDimensions[0].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[0].LowerBorder).LongValue,
												((ILiteralExpression)alarmBinding.SetpointArrayDimensions[1].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[1].LowerBorder).LongValue,
												((ILiteralExpression)alarmBinding.SetpointArrayDimensions[2].LowerBorder).LongValue - ((ILiteralExpression)alarmBinding.AlarmArrayDimensions[2].LowerBorder).LongValue);
								}
								else if (alarmBinding.SetpointArrayDimensions.Count == 0)
								{
									_1 = "{0};\r\n\t\tEND_FOR;\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
									content.AppendFormat(
										CultureInfo.InvariantCulture,
												_1,
										alarmBinding.Setpoint);
								}

								break;
					}

					// A blank line separates the code of consecutive bindings.
					content.Append("\r\n");
				}
			}

			// Nested loops reuse the counters, so declaring I, J and K up to the deepest depth
			// serves every binding; at depth 0 none is declared.
			switch (max_dimension)
			{
					case 1:
						declareBuilder.Append("\r\n\tI : INT;");
						break;
					case 2:
						declareBuilder.Append("\r\n\tI : INT;\r\n\tJ : INT;");
						break;
					case 3:
						declareBuilder.Append("\r\n\tI : INT;\r\n\tJ : INT;\r\n\tK : INT;");
						break;
			}

			// Closes the VAR block opened in the header.
			declareBuilder.AppendFormat(
				CultureInfo.InvariantCulture,
						"\r\nEND_VAR",
				"AlarmPrg");

			string declare = declareBuilder.ToString();
			string _content = content.ToString();
			return (declare, _content);
		}

		/// <summary>
		/// Builds EngineeringPrg, which scales each input linearly into engineering units using a
		/// slope and offset constant declared per binding Index.
		/// </summary>
		private static (string declare, string content) GetEngineeringContent(IMetaObjectStub cpuStub)
		{
			DeviceAdapter deviceAdapter = new DeviceAdapter();
			deviceAdapter.AddDeviceBindType(typeof(CpuEngineeringBinding));
			StringBuilder content = new StringBuilder();
			StringBuilder declareBuilder = new StringBuilder();
			declareBuilder.AppendFormat(
				CultureInfo.InvariantCulture,
							"{0}\nPROGRAM {1}\r\nVAR",
				Oem.GetString("EngineeringPrgComment"),
				"EngineeringPrg");

			IEnumerable<IDeviceBinding> bindings = deviceAdapter.LoadDevices(cpuStub);
			int max_dimension = 0;
			foreach (IDeviceBinding binding in bindings)
			{
				var engBinding = binding as CpuEngineeringBinding;
				if (engBinding != null && !deviceAdapter.Verifier(engBinding))
				{
					// The slope is (EngMax - EngMin) / (InputMax - InputMin); the input span is
					// worked out in C# and written as one literal. For input 4..20 and engineering
					// 0..100 it is 100 / 16 = 6.25.
					declareBuilder.AppendFormat(
						CultureInfo.InvariantCulture,
									"\r\n\tLINE{0}_MF : REAL := (REAL#{1} - REAL#{2}) / REAL#{3};",
						engBinding.Index,
						engBinding.EngMax,
						engBinding.EngMin,
						engBinding.InputMax - engBinding.InputMin);
					// The offset is EngMin - InputMin * slope, so InputMin maps to EngMin. With
					// the example above it is -(4 * 100) / 16 + 0 = -25, so an input of 4 gives 0
					// and an input of 20 gives 125 - 25 = 100.
					declareBuilder.AppendFormat(
						CultureInfo.InvariantCulture,
								"\r\n\tLINE{0}_AF : REAL := - (REAL#{1} * (REAL#{2} - REAL#{3})) / REAL#{4} + REAL#{3};",
						engBinding.Index,
						engBinding.InputMin,
						engBinding.EngMax,
						engBinding.EngMin,
						engBinding.InputMax - engBinding.InputMin);

					// Here depth comes from the engineering array's dimensions, and the loop
					// bounds follow that array.
					int dimension = engBinding.EngArrayDimensions.Count;
					if (dimension > max_dimension)
					{
						max_dimension = dimension;
					}

					switch (dimension)
					{
							case 0:
								// A scalar gives Engineering := Input * LINEn_MF + LINEn_AF; with
								// n being the binding Index.
								content.AppendFormat(
									CultureInfo.InvariantCulture,
												"{0} := {1} * LINE{2}_MF + LINE{2}_AF;\r\n",
												engBinding.Engineering,
												engBinding.Input,
												engBinding.Index);
								break;
							case 1:
								// Offsets are input lower bound minus engineering lower bound,
								// read by parsing each bound's text as a long rather than through
								// LongValue as the alarm code does.
								content.AppendFormat(
									CultureInfo.InvariantCulture,
												"FOR I := {0} TO {1} DO\r\n" +
												"\t{2}[I] := {3}[I + {4}] * LINE{5}_MF + LINE{5}_AF;\r\n" +
											"END_FOR;\r\n",
									engBinding.EngArrayDimensions[0].LowerBorder,
									engBinding.EngArrayDimensions[0].UpperBorder,
									engBinding.Engineering,
									engBinding.Input,
									(long.Parse(((IExprement)engBinding.InputArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture)) - long.Parse(((IExprement)engBinding.EngArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture),
									engBinding.Index);
								break;
							case 2:
								content.AppendFormat(
									CultureInfo.InvariantCulture,
												"FOR I := {0} TO {1} DO\r\n" +
												"\tFOR J := {2} TO {3} DO\r\n" +
												"\t\t{4}[I, J] := {5}[I + {6}, J + {7}] * LINE{8}_MF + LINE{8}_AF;\r\n" +
												"\tEND_FOR;\r\n" +
											"END_FOR;\r\n",
									engBinding.EngArrayDimensions[0].LowerBorder,
									engBinding.EngArrayDimensions[0].UpperBorder,
									engBinding.EngArrayDimensions[1].LowerBorder,
									engBinding.EngArrayDimensions[1].UpperBorder,
									engBinding.Engineering,
									engBinding.Input,
									long.Parse(((IExprement)engBinding.InputArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture) - long.Parse(((IExprement)engBinding.EngArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture),
									long.Parse(((IExprement)engBinding.InputArrayDimensions[1].LowerBorder).ToString(), CultureInfo.InvariantCulture) - long.Parse(((IExprement)engBinding.EngArrayDimensions[1].LowerBorder).ToString(), CultureInfo.InvariantCulture),
									engBinding.Index);
								break;
							case 3:
								content.AppendFormat(
									CultureInfo.InvariantCulture,
												"FOR I := {0} TO {1} DO\r\n" +
												"\tFOR J := {2} TO {3} DO\r\n" +
												"\t\tFOR K := {4} TO {5} DO\r\n" +
												"\t\t\t{6}[I, J, K] := {7}[I + {8}, J + {9}, K + {10}] * LINE{11}_MF + LINE{11}_AF;\r\n" +
												"\t\tEND_FOR;\r\n" +
												"\tEND_FOR;\r\n" +
											"END_FOR;\r\n",
									engBinding.EngArrayDimensions[0].LowerBorder,
									engBinding.EngArrayDimensions[0].UpperBorder,
									engBinding.EngArrayDimensions[1].LowerBorder,
									engBinding.EngArrayDimensions[1].UpperBorder,
									engBinding.EngArrayDimensions[2].LowerBorder,
									engBinding.EngArrayDimensions[2].UpperBorder,
									engBinding.Engineering,
									engBinding.Input,
									long.Parse(((IExprement)engBinding.InputArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture) - long.Parse(((IExprement)engBinding.EngArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture),
									long.Parse(((IExprement)engBinding.InputArrayDimensions[1].LowerBorder).ToString(), CultureInfo.InvariantCulture) - long.Parse(((IExprement)engBinding.EngArrayDimensions[1].LowerBorder).ToString(), CultureInfo.InvariantCulture),
									long.Parse(((IExprement)engBinding.InputArrayDimensions[2].LowerBorder).ToString(), CultureInfo.InvariantCulture) - long.Parse(((IExprement)engBinding.EngArrayDimensions[2].LowerBorder).ToString(), CultureInfo.InvariantCulture),
									engBinding.Index);
								break;
					}
				}
			}

			// Loop counters are declared up to the deepest nesting, as in AlarmPrg.
			switch (max_dimension)
			{
					case 1:
						declareBuilder.Append("\r\n\tI : INT;");
						break;
					case 2:
						declareBuilder.Append("\r\n\tI : INT;\r\n\tJ : INT;");
						break;
					case 3:
						declareBuilder.Append("\r\n\tI : INT;\r\n\tJ : INT;\r\n\tK : INT;");
						break;
			}

			declareBuilder.Append("\r\nEND_VAR");

			string declare = declareBuilder.ToString();
			string _content = content.ToString();

			return (declare, _content);
		}
		#endregion

		/// <summary>
		/// Signature shared by both generators, so UpdatePous can treat them alike.
		/// </summary>
		private delegate (string declare, string content) GetContent(IMetaObjectStub cpuStub);

		#region Compile
		/// <summary>
		/// Regenerates the programs right before compiling, so the compile sees code that matches
		/// the current bindings.
		/// </summary>
		private void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			var project = AP.PrimaryProject;
			// Without a primary project or a specific application there is nothing to update.
			if (project == null || e.ApplicationGuid == Guid.Empty)
			{
				return;
			}

			var appStub = Stubber.ToStub(project.Handle, e.ApplicationGuid);
			// An application with no CPU device is left as it is.
			var cpuStub = AP.NextoHX.GetCpuDeviceFrom(appStub);
			if (cpuStub == null)
			{
				return;
			}

			UpdatePous(appStub, cpuStub);
		}		
		#endregion
	}
}
