using System;
using System.Xml.XPath;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Конвертация BoxTree в IL
	/// </summary>
	public class BoxTreeILConverter : IBoxTreeVisitor4
	{
		/// <summary>
		/// Only the first tree visited through this converter may write directly here, because that
		/// tree can be a branch point; nested parts go through _inwilLocal.
		/// </summary>
		private INetworkWithIL _inwil;						//можем пользоватся только обрабатывая самое первое IBoxTree, 
															// т.к. это может быть точкой ветвления
		private INetworkWithIL _inwilLocal;					//внутренний INWIL, для поддержки ветвления
		/// <summary>
		/// True until the first Visit call; every Visit method clears it, so only the outermost
		/// node sees true.
		/// </summary>
		private bool _bTopLevel;							//говорит о том - стоит ли именно на таком уровне ветвления, 
															//или это уже внутреняя структура
		private bool _bInputOfTheBoxIsNegated = false;		//используем при обработке операндов, чтобы правильно писать команды загрузки 
															//операда: LD A, LDN A при условии, что вход у функции инвертирован

		public BoxTreeILConverter( INetworkWithIL inwil )
		{
			_inwil = inwil;
			// Both start as the same network; they diverge only while an operator box buffers its
			// inputs in a temporary network.
			_inwilLocal = _inwil;
			_bTopLevel = true;
		}

		/// <summary>
		/// Operator and prefix the next visited operand or box result is written with; callers set
		/// them before each Visit and reset them to "LD" and "" afterwards.
		/// </summary>
		private string _stOperator = "LD";
		private string _stPrefix = "";
		private long _lIDFunction = -1;

		/// <summary>
        /// Конвертация из BoxTree в IL
        /// </summary>
		public void VisitBox( IBoxTreeBox ibtb )
		{
			IBoxTree[] ibtTrees = ibtb.InputItemList;
			IOperand[] iops = ibtb.Outputs.List;
			string[] stInParams = ibtb.InputParams.Names;
			string[] stOutParams = ibtb.OutputParams.Names;

			// Captured before clearing so nested boxes are treated as inner expressions, not as
			// the top of a branch.
			bool bTopLevel = _bTopLevel;
			_bTopLevel = false;			
			bool bIsFBWithInstance = false;
			if (ibtb.Instance.OperandExpr != null && ibtb.Instance.OperandExpr != "")
				bIsFBWithInstance = true;			//true, если FB берется из Instanz

			bool bBoxWasNegated = false;

			// Box - оператор: входы раскладываются в выражение через аккумулятор
			if (ibtb.CallType != Operator.Function && ibtb.CallType != Operator.FunctionBlock && ibtb.CallType != Operator.Program)
			{
				string stOperation = "";
				INetworkWithIL inwilOuter = _inwilLocal;
				// Operator inputs are gathered in a fresh network and copied to the outer one only
				// at the end, so nested brackets stay in order.
				_inwilLocal = (INetworkWithIL)new Network();

				if (ibtb.BoxType.ToUpperInvariant().Trim() == "AND" || ibtb.BoxType.ToUpperInvariant().Trim() == "OR")
					stOperation = ibtb.BoxType;

				for (int i = 0; i < ibtTrees.Length; ++i)
				{
					// Throws NullReferenceException if the box does not implement IBoxTreeBox6.
					bool bInputNeg = ((IBoxTreeBox6)((ibtb is IBoxTreeBox6)? ibtb: null)).InputFlags[i].Negation2;
					bool bBracket = false;

					if (i != 0)
					{
						// The second input carries the box's own operator (for example "ADD");
						// later inputs repeat it only for AND/OR, otherwise they get an empty
						// operator and are joined by commas.
						if (i == 1)
						{
							if (bIsFBWithInstance)
								_stOperator = ibtb.Instance.OperandExpr + ibtb.BoxType.Substring(ibtb.BoxType.IndexOf('.'));
							else
							{
								_stOperator = ibtb.BoxType;
								if (ibtb.CallType == Operator.FunctionWithGlobal && ibtTrees[i].IsOperand())
									_lIDFunction = ibtb.Id;
							}
						}
						else
							_stOperator = stOperation;

						// A non-operand input that is not a call is written as a bracketed
						// subexpression, e.g. "AND( ... )"; function, FB and program calls are
						// loaded first and need no bracket.
						if (!ibtTrees[i].IsOperand())
						{
							IBoxTreeBox ibtbInput = ibtTrees[i] as IBoxTreeBox;
							if (ibtbInput == null || (ibtbInput.CallType != Operator.Program && ibtbInput.CallType != Operator.FunctionBlock && ibtbInput.CallType != Operator.Function))
							{
								_stPrefix = "(";
								bBracket = true;
							}
							else
								_stPrefix = "";
						}
						else
							_stPrefix = "";
					}

					// The first input is plain LD, so the negation is applied afterwards with NOT
					// instead of through the load.
					if (bInputNeg && i > 0 && ibtTrees[i].IsOperand())
						_bInputOfTheBoxIsNegated = true;

					ibtTrees[i].Visit(this);
					// The function id is bound only to the one operand just visited.
					_lIDFunction = -1;

					//закрываем скобку после вложенного выражения
					if (bBracket)
					{
						IILStatement ilClose = new ILStatement();
						ilClose.Id = -1;
						ilClose.Operator = "";
						ilClose.PreFix = ")";
						ilClose.Operand = new Operand();
						ilClose.Operand.OperandExpr = "";
						_inwilLocal.AppendILLine(ilClose);
					}

					if (bInputNeg && i == 0)
						Negation();

					// For multi-argument operators other than AND/OR, every input except the last
					// gets a trailing comma on the last line written to the local network.
					if (i > 0 && i < ibtTrees.Length - 1 && stOperation == "" && _inwilLocal.ILLineCount > 0)
						_inwilLocal.GetILLine(_inwilLocal.ILLineCount - 1).PostFix = ",";
				}

				//оператор без входов или с одним входом записывается отдельной командой
				if (ibtTrees.Length < 2)
				{
					IILStatement ilOp = new ILStatement();
					ilOp.Id = -1;
					ilOp.Operator = ibtb.BoxType;
					ilOp.Operand = new Operand();
					ilOp.Operand.OperandExpr = "";
					_inwilLocal.AppendILLine(ilOp);
				}

				for (int j = 0; j < _inwilLocal.ILLineCount; ++j)
					inwilOuter.AppendILLine(_inwilLocal.GetILLine(j));
				_inwilLocal = inwilOuter;
			}
			else
			{
				string stTmpOp = _stOperator;
				string stTmpPre = _stPrefix;
				// Marks inputs already stored through LD/ST before the call, so they are not
				// passed again as "name := value" parameters.
				bool[] aInversed = new bool[ibtTrees.Length];

				#region загружаем входы в функцию
				for (int i = 0; i < ibtTrees.Length; ++i)
				{
					bool bInputNeg = ((IBoxTreeBox6)((ibtb is IBoxTreeBox6)? ibtb: null)).InputFlags[i].Negation2;
					bool bOperandInputNeg_ = ibtTrees[i].IsOperand() && ((IFlags2)ibtTrees[i].Flags).Negation2;
					// Nested trees and negated inputs cannot be written as an inline parameter, so
					// they are evaluated first and stored into the instance input.
					if (!ibtTrees[i].IsOperand() || bInputNeg || bOperandInputNeg_)
					{
						aInversed[i] = true;

						//загружаем вход i
						_stOperator = "LD";
						_stPrefix = "";
						INetworkWithIL inwilForParam_ = _inwilLocal;
						// Loads are written straight to the outer network so they come before the
						// CAL line.
						_inwilLocal = _inwil;			//переключаемся на внешний _INWIL
						
						ibtTrees[i].Visit(this);

						_inwilLocal = inwilForParam_;	//переключаемся на локальный

						//ST если нужно 
						IILStatement ilst = new ILStatement();
						ilst.Id = -1;

						if (bInputNeg)
							ilst.Operator = "STN";
						else 
							ilst.Operator = "ST";
						ilst.PreFix = "";
						ilst.Operand = new Operand();

						ilst.PostFix = "";

						if (bIsFBWithInstance)
							ilst.Operand.OperandExpr = ibtb.Instance.OperandExpr + "." + stInParams[i] ;
						else
							ilst.Operand.OperandExpr = ibtb.BoxType + "." + stInParams[i] ;
						_inwil.AppendILLine(ilst);
					}
					else
						aInversed[i] = false;
				}
				#endregion

				#region загружаем fb и имя его инстанса

				IILStatement il = new ILStatement();
				il.Id = -1;
				il.Operator = "CAL";
				il.PreFix = "";
				
				//itrtb - стоит ли использовать команду CAL с fb Instanz			
				if (bIsFBWithInstance)
				{
					// Cloned so that appending the member name does not change the instance
					// operand stored in the tree.
					il.Operand = (IOperand)((GenericObject)ibtb.Instance).Clone();
					if (ibtb.CallType == Operator.Function)	//FB as FUN or PRG
						il.Operand.OperandExpr +=
							ibtb.BoxType.Substring(ibtb.BoxType.LastIndexOf('.'));
				}
				else
				{
					il.Operand = new Operand();
					il.Operand.OperandExpr = ibtb.BoxType;
					il.Operand.Id = ibtb.Id;
				}
				// Opens the parameter list; the last line is later rewritten to close it.
				il.PostFix = "(";

				_inwil.AppendILLine( il );

				#endregion

				#region загружаем параметры
				
				for (int i = 0; i < ibtTrees.Length; ++i)
				{
					if (!aInversed[i])
					{
						INetworkWithIL inwilForParam_ = _inwilLocal;
						_stOperator = stInParams[i];
						_stPrefix = ":=";

						_inwilLocal = _inwil;			//переключаемся на внешний _INWIL

						ibtTrees[i].Visit(this);
						
						_inwilLocal = inwilForParam_;	//переключаемся на локальный

						// Adds a comma to the line this parameter produced; the final comma
						// becomes ")".
						il = _inwil.GetILLine(_inwil.ILLineCount - 1);
						il.PostFix = ",";

					}
				}				
				#endregion

				#region загружаем результаты выполнения функции
				int iReturnOperand = -1;
				for (int i = 0; i < iops.Length; ++i)
				{
					if(iops[i]!= null)  // normales Speichern einer Box
					{
						//делаем проверку на пустое выходное выражение, т.к. оно выдает ошибку при ILcompile
						IFlags fl=iops[i].Flags;
						// Negated, set-type and empty outputs are skipped, since an empty output
						// expression fails in the IL compiler.
						if ( !((IFlags2)fl).Negation2 && !((IFlags2)iops[i].Flags).Set2 && iops[i].OperandExpr.Trim().Length!=0 )
						{
							il = new ILStatement();
							il.Id = -1;
							il.Operator = stOutParams[i];	//ILparser при ST Operand.OperandExpr + "." + stOutParams[i]
							il.PreFix = "=>";
							il.PostFix = ",";
							il.Operand = (IOperand)((GenericObject)iops[i]).Clone();
							_inwil.AppendILLine( il );
						}
					}
					else
					{
						// A null output slot marks the function's return value; if several exist,
						// the last one wins.
						iReturnOperand = i;			//именно так FB возвращает значения (RETURN)
					}
				}
				#endregion

				//если была загрузка входов, то обновим последнюю команду: заменяем "," на ")"
				if(_inwil.ILLineCount > 0)
				{
					il = _inwil.GetILLine(_inwil.ILLineCount-1);
					if (il.PostFix == ",")
						il.PostFix = ")";
					else if (il.PostFix == "(") //ибо CAL xz()
						il.PostFix = "()";
				}	
				
				// A nested call must feed its result to the enclosing expression, so its return
				// value is loaded with the operator and prefix saved on entry.
				if (!bTopLevel)
				{
					//это уже внутреняя структура

					//обработка такой ситуации: BoxType = "Not", Flags.Negation == true
					il = new ILStatement();
					il.Id = -1;
					il.Operator = stTmpOp;
					il.PreFix = stTmpPre;

					// The negation is folded into the operator only when there is no bracket
					// prefix; otherwise a separate NOT follows.
					if (stTmpPre == "" && ((IFlags2)ibtb.Flags).Negation2)
					{
						switch (stTmpOp)
						{
							case "LD":
								il.Operator = "LDN";
                                bBoxWasNegated = true;
								break;
							case "AND":
								il.Operator = "ANDN";
                                bBoxWasNegated = true;
								break;
							case "OR":
								il.Operator = "ORN";
                                bBoxWasNegated = true;
								break;
							case "XOR":
								il.Operator = "XORN";
                                bBoxWasNegated = true;
                                break;
						}
					}

                    il.Operand = new Operand();
                    il.PostFix = "";

					// With no return output, TRUE is loaded in its place.
					if (iReturnOperand==-1)
						il.Operand.OperandExpr = "TRUE";
					else if (bIsFBWithInstance)
						il.Operand.OperandExpr = ibtb.Instance.OperandExpr + "." + stOutParams[iReturnOperand] ;
					else
						il.Operand.OperandExpr = ibtb.BoxType + "." + stOutParams[iReturnOperand] ;
					
					_inwilLocal.AppendILLine( il );
					
				}
				else
				{
					//это нулевой уровень ветвления - ставим операцию по умолчанию для поддержки корректности
					_stOperator = "LD";
					_stPrefix = "";
				}
			}

            // Applies the box negation as a NOT when no negated load already handled it, including
            // for operator boxes.
            IFlags ibtff = ibtb.Flags;
            if (((IFlags2)ibtff).Negation2 && !bBoxWasNegated)
                Negation();
		}


		/// <summary>
        /// Конвертация из BoxTreeOperand в IL
        /// </summary>
		public void VisitOperand( IBoxTreeOperand ibto )
		{
			IILStatement il = new ILStatement();
			_bTopLevel = false;
			il.Id = -1;

			//если сидим внутри (глобальной) функции, привязываем операнд к ней
			if (_lIDFunction != -1)
				il.Id = _lIDFunction;

            il.Operator = _stOperator;
            il.PreFix = _stPrefix;
			il.PostFix = "";

			// With a prefix, this is a parameter or bracket opening, where LDN-style operators
			// cannot be used.
			if (_stPrefix=="")
			{
				bool bneg=false;
				IFlags fl=ibto.Operand.Flags;
				// The operand's own negation and the box-input negation cancel out; only exactly
				// one of them makes the load negated.
				if ( ((IFlags2)fl).Negation2 && _bInputOfTheBoxIsNegated )			
					bneg=false;
				else 
				{
					fl=ibto.Operand.Flags;
					if ( !((IFlags2)fl).Negation2 && _bInputOfTheBoxIsNegated )
						bneg=true;
					else
					{
						fl=ibto.Operand.Flags;
						if ( ((IFlags2)fl).Negation2 && !_bInputOfTheBoxIsNegated )
							bneg=true;
					}
				}

				if (_stOperator=="LD" & bneg) il.Operator="LDN";
				else if (_stOperator=="AND" & bneg) il.Operator="ANDN";
				else if (_stOperator=="OR" & bneg) il.Operator="ORN";
				else if (_stOperator=="XOR" & bneg) il.Operator="XORN";
				// The flag applies to one operand only.
				_bInputOfTheBoxIsNegated = false;
            }


			// Cloned so the IL statement does not share its operand with the tree.
			il.Operand = (IOperand)((GenericObject)ibto.Operand).Clone();
			
			_inwilLocal.AppendILLine( il );

			//обработка такой ситуации: PreFix = "("; Flags.Negation == true
			if (_stPrefix=="(" && ((IFlags2)ibto.Operand.Flags).Negation2)
				Negation();
		}

		/// <summary>
        /// Конвертация из BoxTreeAssign в IL
        /// </summary>
		public void VisitAssign( IBoxTreeAssign ibta )
		{
			bool bTopLevel = _bTopLevel;
			_bTopLevel = false;
			ibta.RValue.Visit( this );

            // With NewSemantics the assignment's negation always comes before the stores;
            // otherwise it does so only at top level, and a nested assignment negates after its
            // stores.
            if (Common.NewSemantics)
            {
                if (((IFlags2)ibta.Flags).Negation2)
                    Negation();
            }
            else
            {
                //обработка такой ситуации: PreFix = ""; Flags.Negation == true
                if (bTopLevel && ((IFlags2)ibta.Flags).Negation2)
                    Negation();
            }
						
			foreach( IOperand iop in ibta.Outputs.List )
			{
				IFlags operandFlags = iop.Flags;
				IFlags2 iflOpFlags = (IFlags2)operandFlags;

				IILStatement il = new ILStatement();
				il.Id = -1;
				il.Operator = "ST";
				il.PreFix = "";
				il.PostFix = "";
				il.Operand = (IOperand)((GenericObject)iop).Clone();
				
				// Flags Jump , Flags Ret

                if ( iop.Flags.Jump)
                {
                    if (!iflOpFlags.Negation2)
                        il.Operator = "JMPC";
                    else
                        il.Operator = "JMPCN";
                }
                else if (((IFlags)iflOpFlags).Return)
                {
                    if (!iflOpFlags.Negation2)
                        il.Operator = "RETC";
                    else
                        il.Operator = "RETCN";
                    // IL content of operator "RETC(N)"  is always "" (Empty Operand)
                    il.Operand.OperandExpr = "";
                    
                }
                else if (iflOpFlags.Set2)
                {
                    il.Operator = "S"; 
                }
                else if (iflOpFlags.Reset)
                {
                    il.Operator = "R";
                }
                else if (iflOpFlags.Negation2)
                {
                    il.Operator = "STN";
                }

				_inwilLocal.AppendILLine( il );
			}

			// Reset so the next statement starts with a fresh load.
			_stOperator = "LD";
			_stPrefix = "";

            if (!Common.NewSemantics)
            {
                //обработка такой ситуации: PreFix = ""; Flags.Negation == true
                if (!bTopLevel && ((IFlags2)ibta.Flags).Negation2)
                    Negation();
            }
		}

        /// <summary>
        /// negates the previously loaded operand with a NOT-Operator
        /// </summary>
		public void Negation()
		{
			IILStatement il = new ILStatement();
			il.Id = -1;
			il.Operator = "NOT";
			il.PreFix = "";
			il.PostFix = "";
			il.Operand = new Operand();
			il.Operand.OperandExpr = "";
			// The "__neg" comment marks NOT lines that this converter generated.
			il.Operand.Comment = "__neg";
			_inwilLocal.AppendILLine( il );
		}

		/// <summary>
        /// Конвертация из BoxTreeDemux в IL
        /// </summary>
		public void VisitDemux( IBoxTreeDemux ibtdm )
		{
            // from NWL side "Demux" boxtype doesn't exist,
            // even so IBoxTreeDemux exists in BoxTree engine.
            throw new System.Exception("Conversion is not implemented");
		}

		/// <summary>
        /// Конвертация из BoxTreeMux в IL
        /// </summary>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		/// <summary>
        /// Конвертация из BoxTreeTerminator в IL
        /// </summary>
		public void Visit(IBoxTreeTerminator ibtt)
		{
			//Не должно быть вписанного IBoxTree - т.к. может заменять "Return" операнд, обозначающий конец кодового блока, его уже должны были скомпилировать
			if (ibtt.Input != null)
				return;
			
			//если его нет - то добавляем LD TRUE, как знак конца
			IILStatement il = new ILStatement();
			il.Id = -1;
			il.Operator = "LD";
			il.PreFix = "";
			il.PostFix = "";
			il.Operand = new Operand();
			il.Operand.OperandExpr = "TRUE";
			il.Operand.Comment = "";
			_inwilLocal.AppendILLine( il );
		}

		/// <summary>
		/// Конвертация из BoxTreeParallel в IL
		/// </summary>
		public void Visit(IBoxTreeParallel ibtp)
		{
			//В IL-ое выражение не конвертируется
		}
	}
}
