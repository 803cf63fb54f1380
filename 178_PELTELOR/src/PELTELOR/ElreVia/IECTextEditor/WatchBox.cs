/*
 * Draws an inline box after a source line that shows the live value of a watched variable, with
 * any prepared value in angle brackets and a round badge when the value is forced or a function
 * call result is used. The constructor settles the display mode (variable attribute, then function
 * block attribute, then the given mode) and picks one of three shared converters. GetSize
 * estimates the widest literal for the value's type class and display mode and multiplies it by an
 * average character width measured once from a test string; CalculateWidth and Paint both build on
 * that size. Fonts, brushes and pens are static, built in the static constructor and rebuilt when
 * options under OptionsHelper.SUB_KEY change. Paint picks colours from either a flow-control
 * scheme (reached or not reached) or a monitoring scheme in which boolean values get blue or black
 * boxes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public class WatchBox : IInlineTextBox
	{
		//-------------------- Constructor --------------------

		public WatchBox(int nLine, IVarRef varRef, IOnlineVarRef onlineVarRef, DisplayMode displayMode, bool bFlowControl)
		{
			// Both references are dereferenced throughout sizing and painting, so null is rejected
			// before any state is set.
			if (varRef == null)
				throw new ArgumentNullException("varRef");
			if (onlineVarRef == null)
				throw new ArgumentNullException("onlineVarRef");
			_nLine = nLine;
			_varRef = varRef;
			_onlineVarRef = onlineVarRef;
			// GetEffectiveDisplayMode reads _varRef, so _varRef must be assigned first; otherwise
			// the attribute lookup would always fall back to the passed mode.
			_displayMode = GetEffectiveDisplayMode(displayMode);
			_bFlowControl = bFlowControl;

			// Default shares the Decimal branch, so any mode other than Binary or Hexadecimal gets
			// the decimal converter.
			switch (_displayMode)
			{
				case DisplayMode.Binary:
					_converter = s_binaryConverter;
					break;
				case DisplayMode.Decimal:
				default:
					_converter = s_decimalConverter;
					break;
				case DisplayMode.Hexadecimal:
					_converter = s_hexadecimalConverter;
					break;
			}
		}


		//-------------------- Interface members --------------------

		public int Line 
		{
			get { return _nLine;}
		}
		
		/// <summary>
		/// Online Variable Reference
		/// </summary>
		public IOnlineVarRef OnlineVarRef
		{
			get { return _onlineVarRef;}
		}

		/// <summary>
		/// Variable Reference
		/// </summary>
		public IVarRef VarRef
		{
			get { return _varRef;}
		}

		/// <summary>
		/// Only sets a flag; Paint then skips fetching values and draws the box with empty text.
		/// </summary>
		public void Release()
		{
			_bReleased = true;
		}

		public bool IsReleased()
		{
			return _bReleased;
		}

		/// <summary>
		/// Calculates the width of the <see cref="WatchBox"/>. Called by TextEditor.
		/// </summary>
		public int CalculateWidth(Graphics gfx)
		{
			// The returned width already includes the badge square and the extra room for a
			// prepared value, as added at the end of GetSize.
			return GetSize(gfx).Width;
		}

		/// <summary>
		/// Formats one value for Paint and IsShortened; bShortened tells the caller that the drawn
		/// text differs from the full value, which Paint marks with a small triangle.
		/// </summary>
		private static string GetValueString(TypeClass tc, object value, IConverterToIEC converter, out bool bShortened)
		{
			bShortened = false;
			// The unforce markers are recognised by reference before looking at the type class, so
			// they show as "Unf." for any type.
			if (ReferenceEquals(value, PreparedValues.Unforce) || ReferenceEquals(value, PreparedValues.UnforceAndRestore))
				return "Unf.";
			switch (tc)
			{
				case TypeClass.String:
				case TypeClass.WString:
				{
					string sValue = (string)value;
					// CR and LF become $R and $N so the text stays on one line; this runs before
					// the length check, so each escape counts as two characters.
					sValue = sValue.Replace("\r", "$R");
					sValue = sValue.Replace("\n", "$N");
					char c = tc == TypeClass.String ? '\'' : '"'; 
					// With a limit of 5, 'abcdefg' becomes 'abcde with no closing quote and
					// bShortened true, while abc stays 'abc' with both quotes. STRING uses single
					// quotes, WSTRING double quotes.
					if (sValue.Length > OptionsHelper.MonitoringStringLength)
					{
						sValue = sValue.Substring(0, OptionsHelper.MonitoringStringLength);
						bShortened = true;
					}
					sValue = c + sValue;
					if (!bShortened)
						sValue = sValue + c;
					return sValue;
				}
				case TypeClass.Enum:
				{
					string sValue = value.ToString();
					// Keeps only the part after the last dot, so a qualified name such as
					// Colors.Red shows as Red before the length limit is applied.
					int nIndexOf = sValue.LastIndexOf('.');
					if (nIndexOf >= 0)
					{
						sValue = sValue.Substring(nIndexOf + 1);
					}
					if (sValue.Length > OptionsHelper.MonitoringStringLength)
					{
						sValue = sValue.Substring(0, OptionsHelper.MonitoringStringLength);
						bShortened = true;
					}
					return sValue;
				}
				case TypeClass.Real:
				case TypeClass.LReal:
				{
					string sValue;
					// Floats are printed with the G format and MonitoringFloatPrecision in the
					// invariant culture; with precision 6, 3.14159265 shows as 3.14159.
					if (value is float)
					{
						float f = (float)value;
						sValue = f.ToString("G" + OptionsHelper.MonitoringFloatPrecision.ToString(), System.Globalization.NumberFormatInfo.InvariantInfo);
					}
					else if (value is double)
					{
						double d = (double)value;
						sValue = d.ToString("G" + OptionsHelper.MonitoringFloatPrecision.ToString(), System.Globalization.NumberFormatInfo.InvariantInfo);
					}
					else if (value is IConvertible)
					{
						sValue = ((IConvertible)value).ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
					}
					else
						sValue = value.ToString();
					string sValue2 = converter.GetLiteralText(value, tc); 
					// The converter's literal text is used only for comparison: whenever the short
					// form differs from it, the value counts as shortened.
					bShortened = sValue != sValue2;
					return sValue;
				}
				default:
					// Every other type class is left to the converter and is never flagged as
					// shortened.
					return converter.GetLiteralText(value, tc);
			}
		}

		/// <summary>
		/// Uses the converter directly, so the quoting, truncation and float precision rules of the
		/// private overload do not apply here; any exception yields "???".
		/// </summary>
		public string GetValueString()
		{
			try
			{
				TypeClass tc = TypeClass.Unknown;
				//if typeless...
				if (_varRef.WatchExpression.Type != null)
				{
					// A subrange is formatted with the class of its base type.
					if (_varRef.WatchExpression.Type.Class == TypeClass.Subrange)
						tc = _varRef.WatchExpression.Type.BaseType.Class;
					else
						tc = _varRef.WatchExpression.Type.Class;
				}
				return _converter.GetLiteralText(SafeGetValue(), tc);
			}
			catch 
			{
				return "???"; 
			}
		}

		/// <summary>
		/// Runs the same formatting as Paint on the current value only to read the flag; any
		/// exception reports false.
		/// </summary>
		public bool IsShortened()
		{
			try
			{
				TypeClass tc = TypeClass.Unknown;
				//if typeless...
				if (_varRef.WatchExpression.Type != null)
				{
					tc = _varRef.WatchExpression.Type.Class;
				}
				bool bShortened;
				GetValueString(tc, SafeGetValue(), _converter, out bShortened);
				return bShortened;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Paints the <see cref="WatchBox"/>. Called by TextEditor.
		/// </summary>
		public void Paint(Graphics gfx, int x, int y, int height, Color backgroundColor)
		{
			if (gfx == null)
				throw new ArgumentNullException("gfx");
			string sText = string.Empty;
			string sText2 = string.Empty;
			bool bShortened = false;
			bool bShortened2 = false;
			TypeClass tc = TypeClass.Unknown;

			//if typeless...
			if (_varRef.WatchExpression.Type != null)
			{
				tc = _varRef.WatchExpression.Type.Class;
			}
            // A subrange uses its dereferenced type class, and a user-defined type whose address
            // is a function uses the function's compiled result type, so a call is formatted as
            // its return value.
            if ((tc == TypeClass.Subrange))
            {
                tc = _varRef.WatchExpression.Type.DeRefType.Class;
            }
		    else if (tc == TypeClass.Userdef && _varRef.AddressInfo is IFunctionAddressInfo)				
		    {
                tc = ((IFunctionAddressInfo)_varRef.AddressInfo).ResultCompiledType.Class;
		    }

			// When a function call still has to be executed, three blanks are drawn instead of a
			// value.
			if (_varRef.GetFlag(VarRefFlag.NeedsFunctionCallExecution))
				sText = "   ";
			else
			{
				try
				{
					// _size is filled only by GetSize, so values are fetched only after
					// CalculateWidth or an earlier Paint has sized the box; a released or offline
					// box keeps empty text.
					if (_size.Width > 0 && (!_bReleased) && _onlineVarRef.State != VarRefState.NotOnline)
					{
						// An invalid state shows "???", but a prepared value is still formatted
						// next to it.
						if (_onlineVarRef.State == VarRefState.Valid)
							sText = GetValueString(tc, SafeGetValue(), _converter, out bShortened);
						else
							sText = "???";
						if (_onlineVarRef.PreparedValue != null)
							sText2 = GetValueString(tc, _onlineVarRef.PreparedValue, _converter, out bShortened2);
					}
				}
				catch
				{
					sText = "???";
				}
			}

			Size size = GetSize(gfx);
			// The box is centred vertically in the line: height 20 and box height 14 put its top
			// at y + 3.
			Rectangle rectangle = new Rectangle(x, y + (height - size.Height) / 2, size.Width, size.Height);
			Rectangle rectText, rectButton;
			// The badge is a square of side size.Height at the left, and the text area starts
			// after it; GetSize already added that square to the width.
			if (_onlineVarRef.Forced || _varRef.GetFlag(VarRefFlag.FunctionCallReturnValueUsed))
			{
				rectText= rectangle;
				rectText.X += size.Height;
				rectText.Width -= size.Height;
				rectButton = new Rectangle(x, y + (height - size.Height) / 2, size.Height, size.Height);
			}
			else
			{
				rectText = rectangle;
				rectButton = Rectangle.Empty;
			}

			gfx.FillRectangle(GetBackgroundBrush(), rectText);
			gfx.DrawRectangle(GetBorderPen(), rectText);
			// A square's width is taken from the right of the text area, and a right-pointing
			// triangle 8 pixels tall is drawn at the new right edge, centred on the line's middle.
			if (bShortened || bShortened2)
			{
				rectText.Width -= size.Height;
				int y2 = y + height / 2;
				int y1 = y2 - 4;
				int y3 = y2 + 4;
				int x2 = rectText.Right;
				int x3 = x2 + 4;
				// s_threePoints is a single static buffer that every instance overwrites on each
				// paint.
				WatchBox.s_threePoints[0].X = x2; 
				WatchBox.s_threePoints[0].Y = y1; 
				WatchBox.s_threePoints[1].X = x3;
				WatchBox.s_threePoints[1].Y = y2;
				WatchBox.s_threePoints[2].X = x2; 
				WatchBox.s_threePoints[2].Y = y3;
				gfx.FillPolygon(GetBorderBrush(), WatchBox.s_threePoints);
			}
			string sFinal;
			// A prepared value follows the current one, for example "42 <100>".
			if (!string.IsNullOrEmpty(sText2))
				sFinal = string.Format("{0} <{1}>", sText, sText2);
			else
				sFinal = sText;
			gfx.DrawString(sFinal, s_font, GetForegroundBrush(), rectText, s_stringFormat);

			if (_onlineVarRef.Forced)
			{
				gfx.FillEllipse(Brushes.DarkRed, rectButton);
				gfx.DrawString("F", s_font, Brushes.White, rectButton, s_stringFormat);
			}

			// If a value is both forced and a used call result, the green C is painted over the
			// red F in the same square.
			if (_varRef.GetFlag(VarRefFlag.FunctionCallReturnValueUsed))
			{
				gfx.FillEllipse(Brushes.Green, rectButton);
				gfx.DrawString("C", s_font, Brushes.White, rectButton, s_stringFormat);
            }
        }


		//-------------------- Privates --------------------

		private int _nLine;
		private IVarRef _varRef;
		private IOnlineVarRef _onlineVarRef;
		private bool _bReleased;
		/// <summary>
		/// Base size without the prepared value or badge extras, computed once per instance by
		/// GetSize.
		/// </summary>
		private Size _size = Size.Empty;
		private DisplayMode _displayMode;
		private IConverterToIEC _converter;
		/// <summary>
		/// Selects the flow-control colour scheme instead of the monitoring scheme in every brush
		/// and pen getter.
		/// </summary>
		private bool _bFlowControl;

		/// <summary>
		/// True only when the online reference implements IOnlineVarRef5 with flow control on and
		/// the code reached; otherwise the not-reached colours apply.
		/// </summary>
		private bool IsReached
		{
			get
			{
				IOnlineVarRef5 varRef5 = _onlineVarRef as IOnlineVarRef5;
				return varRef5 != null && varRef5.FlowControl && varRef5.Reached;
			}
		}
		
		private static Font s_font;
		private static Brush s_brushMonitoringForeground;
		private static Brush s_brushMonitoringBackground;
		private static Brush s_brushMonitoringBorder;
		private static Pen s_penMonitoringBorder;
		private static Brush s_brushFlowControlReachedForeground;
		private static Brush s_brushFlowControlReachedForegroundForced;
		private static Brush s_brushFlowControlReachedBackground;
		private static Brush s_brushFlowControlReachedBorder;
		private static Pen s_penFlowControlReachedBorder;
		private static Brush s_brushFlowControlNotReachedForeground;
		private static Brush s_brushFlowControlNotReachedForegroundForced;
		private static Brush s_brushFlowControlNotReachedBackground;
		private static Brush s_brushFlowControlNotReachedBorder;
		private static Pen s_penFlowControlNotReachedBorder;
		private static StringFormat s_stringFormat;
		/// <summary>
		/// Measured lazily in GetSize and reset to empty whenever the GDI objects are rebuilt, so
		/// the next measurement uses the new font.
		/// </summary>
		private static Size s_avgCharSize = Size.Empty;
		private static Point[] s_threePoints = new Point[3];

		/// <summary>
		/// Used to determine the average size of a character of the font
		/// </summary>
		private static readonly string TEST_STRING = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_";

		/// <summary>
		/// Each converter is created once for the type; the constructor assigns one of them to the
		/// instance.
		/// </summary>
		private static readonly IConverterToIEC s_binaryConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Binary);
		private static readonly IConverterToIEC s_decimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
		private static readonly IConverterToIEC s_hexadecimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
		               

		// Constructor
		static WatchBox()
		{
			// The handler is static, so the subscription lasts as long as the type and is never
			// removed here.
			UpdateGdiObjects();
			// subscribe to option changed event
			APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionChanged);
		}

		private static void UpdateGdiObjects()
		{
			// The font is three quarters of the editor font size option; size 12 gives a 9 point
			// font.
			s_font = new Font(FontFamily.GenericSansSerif, 0.75f * OptionsHelper.FontSize);
			s_brushMonitoringForeground = new SolidBrush(OptionsHelper.MonitoringForegroundColor);
			s_brushMonitoringBackground = new SolidBrush(OptionsHelper.MonitoringBackgroundColor);
			// Border colours are darkened versions of the matching background colours.
			s_brushMonitoringBorder = new SolidBrush(ControlPaint.Dark(OptionsHelper.MonitoringBackgroundColor));
			s_penMonitoringBorder = new Pen(ControlPaint.Dark(OptionsHelper.MonitoringBackgroundColor));
			s_brushFlowControlReachedForeground = new SolidBrush(OptionsHelper.FlowControlForegroundColor);
			s_brushFlowControlReachedForegroundForced = new SolidBrush(Color.Red);
			s_brushFlowControlReachedBackground = new SolidBrush(OptionsHelper.FlowControlBackgroundColor);
			s_brushFlowControlReachedBorder = new SolidBrush(ControlPaint.Dark(OptionsHelper.FlowControlBackgroundColor));
			s_penFlowControlReachedBorder = new Pen(ControlPaint.Dark(OptionsHelper.FlowControlBackgroundColor));
			s_brushFlowControlNotReachedForeground = Brushes.Gray;
			s_brushFlowControlNotReachedForegroundForced = new SolidBrush(Color.Red);
			s_brushFlowControlNotReachedBackground = Brushes.White;
			s_brushFlowControlNotReachedBorder = Brushes.Gray;
			s_penFlowControlNotReachedBorder = Pens.Gray;
			s_stringFormat = new StringFormat(StringFormat.GenericDefault);
			s_stringFormat.Alignment = StringAlignment.Center;
			// No wrapping and no clipping keep the value on one line, centred both ways, even when
			// it overflows the box.
			s_stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			s_stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			s_stringFormat.LineAlignment = StringAlignment.Center;
			s_stringFormat.Trimming = StringTrimming.None;
			// Forces GetSize to re-measure the average character with the new font; _size values
			// already cached in instances are not recomputed.
			s_avgCharSize = Size.Empty;
		}

		private static void OnOptionChanged(object sender, OptionEventArgs e)
		{
			// Only changes under OptionsHelper.SUB_KEY rebuild the GDI objects.
			if (e.OptionKey != null && e.OptionKey.Name == OptionsHelper.SUB_KEY)
				UpdateGdiObjects();
		}

		/// <summary>
		/// In flow-control mode a forced value gets red text; otherwise a boolean value gets white
		/// text to contrast with the blue or black background.
		/// </summary>
		private Brush GetForegroundBrush()
		{
			if (_bFlowControl)
			{
				if (IsReached)
				{
					if (_onlineVarRef.Forced)
						return s_brushFlowControlReachedForegroundForced;
                    else
                        return s_brushFlowControlReachedForeground;
				}
				else
				{
					if (_onlineVarRef.Forced)
						return s_brushFlowControlNotReachedForegroundForced;
					else
						return s_brushFlowControlNotReachedForeground;
				}
			}
			else
			{
				//white foreground for boolean values
                if (SafeGetValue() is Boolean)
				    return Brushes.White;
				else
					return s_brushMonitoringForeground;
			}
		}	

		private Brush GetBackgroundBrush()
		{
			if (_bFlowControl)
			{
				if (IsReached)
					return s_brushFlowControlReachedBackground;
				else
					return s_brushFlowControlNotReachedBackground;
			}
			else
			{
				// TRUE gets a blue box and FALSE a black one; non-boolean values, including null
				// when the state is not valid, use the monitoring background.
				object oValue = SafeGetValue();
				if (oValue is Boolean)
				{
					if ((bool)oValue)
					{
						//signal, mark with blue 
						return Brushes.Blue;
					}
					else
					{
						//background 
						return Brushes.Black;
					}
				}
				else
					return s_brushMonitoringBackground;
			}
		}	


		private Brush GetBorderBrush()
		{
			if (_bFlowControl)
			{
				if (IsReached)
					return s_brushFlowControlReachedBorder;
				else
					return s_brushFlowControlNotReachedBorder;
			}
			else
				return s_brushMonitoringBorder;
		}	

		private Pen GetBorderPen()
		{
			if (_bFlowControl)
			{
				if (IsReached)
					return s_penFlowControlReachedBorder;
				else
					return s_penFlowControlNotReachedBorder;
			}
			else
			{
				object oValue = SafeGetValue();
				if (oValue is Boolean)
				{
					if ((bool)oValue)
					{
						//signal, mark with blue 
						return Pens.Blue;
					}
					else
					{
						//background 
						return Pens.Black;
					}
				}
				else
					return s_penMonitoringBorder;
			}
		}

		/// <summary>
		/// Returns null for any state other than Valid and for any exception while reading, so
		/// colour choices for unavailable values fall back to the non-boolean scheme.
		/// </summary>
		private object SafeGetValue()
		{
			try
			{
				if (_onlineVarRef.State == VarRefState.Valid)
					return _onlineVarRef.Value;
				else
					return null;
			}
			catch
			{
				return null;
			}
		}

		private Size GetSize(Graphics gfx)
		{
			if (gfx == null)
				throw new ArgumentNullException("gfx");
			// The estimate is computed once per instance; later calls only add the prepared value
			// and badge extras below.
			if (_size == Size.Empty)
			{
				TypeClass tc = TypeClass.Unknown;
				if (_varRef.WatchExpression.Type != null)
				{
					tc = _varRef.WatchExpression.Type.Class;
				}
				if ((tc == TypeClass.Subrange))
				{
					tc = _varRef.WatchExpression.Type.DeRefType.Class;
				}
				else if (tc == TypeClass.Userdef && _varRef.AddressInfo is IFunctionAddressInfo)				
				{
					tc = ((IFunctionAddressInfo)_varRef.AddressInfo).ResultCompiledType.Class;
				}
				else if (tc == TypeClass.Userdef)
				{
					//not compiled yet...
					//a function returning a class instance is shown with pointer size
					int nSigId = (_varRef.WatchExpression.Type is IUserdefType) ? ((IUserdefType)_varRef.WatchExpression.Type).SignatureId : -1;

					ICompileContext cpContext = APEnvironment.LanguageModelMgr.GetCompileContext(_varRef.ApplicationGuid);
					ISignature sigRet = (cpContext != null && nSigId != -1) ? cpContext.GetSignatureById(nSigId) : null;
					if (sigRet != null && sigRet.GetFlag(SignatureFlag.FunctionReturnVariableIsClass))
					{
						tc = TypeClass.Pointer;
					}
				}

				// Type classes not listed below keep n at 0, which still gives one average
				// character of width.
				int n = 0;
				switch (tc)
				{
					case TypeClass.Bit:
					case TypeClass.Bool:
						// Each case stores the character count of the widest literal for its type
						// and display mode, so an INT in hexadecimal gets n = 7 from "16#FFFF".
						n = "FALSE".Length;
						break;
					case TypeClass.Byte:
					case TypeClass.USInt:
						switch (this._displayMode)
						{
							case DisplayMode.Binary:
								n = "2#11111111".Length;
								break;
							case DisplayMode.Hexadecimal:
								n = "16#FF".Length;
								break;
							case DisplayMode.Decimal:
							default:
								n = "255".Length;
								break;
						}
						break;
					case TypeClass.Date:
						n = "D#2004-08-13".Length;
						break;
					case TypeClass.DT:
						n = "DT#2004-08-13-10:34:57.999".Length;
						break;
					case TypeClass.DWord:
					case TypeClass.DInt:
						switch (this._displayMode)
						{
							case DisplayMode.Binary:
								n = "2#11111111111111111111111111111111".Length;
								break;
							case DisplayMode.Hexadecimal:
								n = "16#FFFFFFFF".Length;
								break;
							case DisplayMode.Decimal:
							default:
								n = "-2147483647".Length;
								break;
						}
						break;
					case TypeClass.Enum:
						// Room for the truncated value name plus extra characters for the
						// shortened marker.
						n = OptionsHelper.MonitoringStringLength + 3; // name of the value + 1 more Space for Shortened-Display
						break;
					case TypeClass.Int:
						switch (this._displayMode)
						{
							case DisplayMode.Binary:
								n = "2#1111111111111111".Length;
								break;
							case DisplayMode.Hexadecimal:
								n = "16#FFFF".Length;
								break;
							case DisplayMode.Decimal:
							default:
								n = "-32767".Length;
								break;
						}
						break;
					case TypeClass.LWord:
					case TypeClass.LInt:
						switch (this._displayMode)
						{
							case DisplayMode.Binary:
								n = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
								break;
							case DisplayMode.Hexadecimal:
								n = "16#FFFFFFFFFFFFFFFF".Length;
								break;
							case DisplayMode.Decimal:
							default:
								n = "-18446744073709551615".Length;
								break;
						}
						break;
					case TypeClass.Real:
					case TypeClass.LReal:
						// Precision plus eight characters for sign, decimal point and exponent;
						// precision 6 gives n = 14.
						n = OptionsHelper.MonitoringFloatPrecision + "-.E-308 ".Length; // -.E-308
						break;
					case TypeClass.Pointer:
					case TypeClass.Reference:
						n = "16#FFFFFFFF".Length;
						break;
					case TypeClass.SInt:
						switch (this._displayMode)
						{
							case DisplayMode.Binary:
								n = "2#11111111".Length;
								break;
							case DisplayMode.Hexadecimal:
								n = "16#FF".Length;
								break;
							case DisplayMode.Decimal:
							default:
								n = "-127".Length;
								break;
						}
						break;
					case TypeClass.String:
					case TypeClass.WString:
						// Room for the truncated string, both quotes and one extra character for
						// the shortened marker.
						n = OptionsHelper.MonitoringStringLength + "'' ".Length; // 2 x Quotes + 1 more Spaces for Shortened-Display
						break;
					case TypeClass.Time:
						n = "T#47d24h60m60s999.999ms".Length;
						break;
					case TypeClass.LTime:
						n = "TIME#213503d24h60m60s999ms999us999ns".Length;
						break;
					case TypeClass.TOD:
						n = "TOD#23:59:59.999".Length;
						break;
					case TypeClass.UDInt:
						switch (this._displayMode)
						{
							case DisplayMode.Binary:
								n = "2#11111111111111111111111111111111".Length;
								break;
							case DisplayMode.Hexadecimal:
								n = "16#FFFFFFFF".Length;
								break;
							case DisplayMode.Decimal:
							default:
								n = "4294967295".Length;
								break;
						}
						break;
					case TypeClass.Word:
					case TypeClass.UInt:
						switch (this._displayMode)
						{
							case DisplayMode.Binary:
								n = "2#1111111111111111".Length;
								break;
							case DisplayMode.Hexadecimal:
								n = "16#FFFF".Length;
								break;
							case DisplayMode.Decimal:
							default:
								n = "65535".Length;
								break;
						}
						break;
					case TypeClass.ULInt:
						switch (this._displayMode)
						{
							case DisplayMode.Binary:
								n = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
								break;
							case DisplayMode.Hexadecimal:
								n = "16#FFFFFFFFFFFFFFFF".Length;
								break;
							case DisplayMode.Decimal:
							default:
								n = "18446744073709551615".Length;
								break;
						}
						break;
				}

				if (s_avgCharSize == Size.Empty)
				{
					// The 63-character test string is measured without a width limit; its width
					// divided by 63 and rounded up gives the average width, so 441 pixels gives 7.
					SizeF sizeF = gfx.MeasureString(WatchBox.TEST_STRING, s_font, -1, s_stringFormat);
					s_avgCharSize.Width = (int)Math.Ceiling((double)(sizeF.Width / TEST_STRING.Length));
					s_avgCharSize.Height = (int)Math.Ceiling((double)sizeF.Height);
				}
				_size = s_avgCharSize;
				// One extra character of padding: n = 7 with a 7-pixel average gives a width of
				// 56.
				_size.Width *= n + 1;
			}
			Size sizeRv = _size;

			if (_onlineVarRef != null && _onlineVarRef.PreparedValue != null)
			{
				// A prepared value doubles the width and adds three characters for " <" and ">": a
				// base of 56 with 7-pixel characters gives 133.
				sizeRv = new Size(2 * _size.Width + 3 * s_avgCharSize.Width, _size.Height);
			}

			if (_onlineVarRef.Forced || _varRef.GetFlag(VarRefFlag.FunctionCallReturnValueUsed))
			{
				// The badge square is as wide as the box is tall.
				sizeRv.Width += sizeRv.Height;
			}
			return sizeRv;
		}

		/// <summary>
		/// Looks for a displaymode attribute on the variable first, then on the signature of its
		/// function block type when that signature carries the implicit-variable flag; values are
		/// matched case-insensitively.
		/// </summary>
		private DisplayMode GetEffectiveDisplayMode(DisplayMode globalDisplayMode)
		{
			try
			{
				if (_varRef == null)
					return globalDisplayMode;
				IExpression3 expression = _varRef.WatchExpression as IExpression3;
				if (expression == null)
					return globalDisplayMode;
				ICompileContext context = APEnvironment.LanguageModelMgr.GetCompileContext(_varRef.ApplicationGuid);
				if (context == null)
					return globalDisplayMode;
				IScope scope = context.CreateGlobalIScope();
				if (scope == null)
					return globalDisplayMode;
				IVariable variable = expression.GetVariable(scope);
				if (variable == null)
					return globalDisplayMode;
				
				//1) check variable attribute
				string sMode = variable.GetAttributeValue("displaymode");
				// The function block lookup runs only when the variable itself has no attribute
				// and its original type is user-defined.
				if (sMode == null && variable.OriginalType != null && variable.OriginalType.Class == TypeClass.Userdef)
				{
					//2) check fb attribute
					IUserdefType fbType = variable.OriginalType as IUserdefType;
					ISignature fbSignature = scope[fbType.SignatureId];
                    if (fbSignature != null && fbSignature.GetFlag(SignatureFlag.ImplicitVariable))
					    sMode = fbSignature.GetAttributeValue("displaymode");
				}
				//3) use global setting
				if (sMode == null)
				{
					return globalDisplayMode;
				}
				switch (sMode.ToLowerInvariant())
				{
					case "bin":
					case "binary":
						return DisplayMode.Binary;
					case "dec":
					case "decimal":
						return DisplayMode.Decimal;
					case "hex":
					case "hexadecimal":
						return DisplayMode.Hexadecimal;
					// An unknown attribute value, a missing attribute or any exception during the
					// lookup keeps the passed-in mode.
					default:
						return globalDisplayMode;
				}
			}
			catch
			{
				return globalDisplayMode;
			}
		}
	}
}
