/*
 * Computes CRC-32 fingerprints of signatures and types by serializing their structure into a
 * memory stream and checksumming the resulting bytes. CRCTable fills a shared 256-entry lookup
 * table for the reflected form of polynomial 0x04C11DB7, and CRCSum feeds bytes through it,
 * starting from 0xFFFFFFFF and inverting at the end. CRCCalculation.BuildCRC writes a signature's
 * name, POU type and each variable's name and type, while the recursive Write descends from a type
 * into its base, element or referenced user-defined types. A stack of signatures currently being
 * serialized stops endless recursion on self-referencing types, and a name-to-CRC dictionary
 * shared between calls lets later calls reuse CRCs already computed. Several branches depend on
 * compiler-version checks, so one type can serialize to different bytes under different compiler
 * versions.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// CRC table class
    /// </summary>
    class CRCTable
    {
        /// <summary>
        /// The table is static and shared by all instances, so each constructor call refills the
        /// same 256 entries.
        /// </summary>
        private static uint[] CRCTab = new uint[256];
        internal CRCTable()
        {
            CRC32Init();
        }


        /// <summary>
        /// CRC function
        /// </summary>
        private void CRC32Init()
        {
            uint uiPoly, uiTemp;
            // CRC Polynom 04C11DB7h
            uiPoly = 0x04C11DB7;

            // Each index is bit-reversed, run through eight MSB-first polynomial steps and
            // reversed back, which yields the entry for a least-significant-bit-first (reflected)
            // CRC; index 0 always gives 0.
            for (uint i = 0; i < 256; i++)
            {
                // Write Index in MSB Part for Shift
                uiTemp = Reverse((uint)i, 8) << 24;

                // Bitshift and use Polynom if MSB-Bit is set
                for (int j = 0; j < 8; j++)
                {
                    // When the top bit is set, it is shifted out and the polynomial is XORed in,
                    // which is one step of polynomial division modulo 2.
                    if ((uiTemp & 0x80000000) != 0)
                    {
                        uiTemp = (uiTemp << 1) ^ uiPoly;
                    }
                    else
                        uiTemp <<= 1;
                }

                CRCTab[i] = Reverse(uiTemp, 32);
            }
        }// CRC32Init()

        /// <summary>
        /// Reverse function
        /// </summary>
		/// <param name="uiValue">uint variable</param>
		/// <param name="iBits">int variable</param>
        private static uint Reverse(uint uiValue, int iBits)
        {
            uint value = 0;

            // Moves the low iBits bits of uiValue into reverse order; higher bits are dropped.
            // Example: Reverse(0x01, 8) takes bit 0 first and shifts it left seven more times,
            // giving 0x80.
            for (int i = 0; i< iBits; i++)

                value = (value << 1) | ((uiValue >> i) & 0x01);

            return value;
        }//Reverse()

		/// <param name="i">uint variable</param>
		/// <returns>uint value</returns>

        public uint this[uint i]
        {
            get
            {
                return CRCTab[i];
            }
            set
            {
                CRCTab[i] = value;
            }
        }


    }

    /// <summary>
    /// Holds a running CRC-32 for one computation; create a new instance per checksum, because
    /// CRC32Finish inverts the stored value in place.
    /// </summary>
    internal class CRCSum
    {
        /// <summary>
        /// Built once when the class is first used, so the table is ready before any update runs.
        /// </summary>
        private static CRCTable _crcTable = new CRCTable();

        private uint uiCRCSum = 0xFFFFFFFF;
        /// <summary>
        /// Initializes a new instance of GVLObject.CRCSum class.
        /// </summary>
        public CRCSum()
        {
        }


        /// <summary>
        /// Adds the final bytes and applies the closing inversion; calling it twice on one instance
        /// would invert an already finished value.
        /// </summary>
        public uint CRC32Finish(byte[] bBuffer, int iSize)
        {
            CRC32Update(bBuffer, iSize);
            uiCRCSum ^= 0xFFFFFFFF;
            return uiCRCSum;
        }

        /// <summary>
        /// Processes the first iSize bytes of the buffer, one table lookup per byte, and does
        /// nothing when iSize is zero or negative.
        /// </summary>
        public void CRC32Update(byte[] bBuffer, int iSize)
        {
            int index = 0;
            while (iSize-- > 0)
            {
                // The low byte of the running sum XOR the data byte selects the table entry, and
                // the sum shifted right by 8 is XORed with it. Example: sum 0xFFFFFFFF and byte
                // 0xFF give index 0, entry 0, new sum 0x00FFFFFF.
                uiCRCSum = (uiCRCSum >> 8) ^ _crcTable[((uiCRCSum & 0x00000FF) ^ (uint)bBuffer[index])];
                index++;
            }
        }

        private uint SWAP32u(uint uiValue)
        {
            return ((((uint)(uiValue)) & 
                    (uint)0xff000000) >> 24)  | 
                    ((((uint)(uiValue)) & 
                    (uint)0x00ff0000) >> 8)  |  
                    ((((uint)(uiValue)) & 
                    (uint)0x0000ff00) << 8)|    
                    ((((uint)(uiValue)) & 
                    (uint)0x000000ff) << 24);
        }



    }

    class CRCCalculation
    {
        /// <summary>
        /// Writes the string as ASCII bytes followed by one zero byte; with Encoding.ASCII,
        /// characters outside ASCII become '?'.
        /// </summary>
        public static void Write(BinaryWriter binwriter, string st)
        {
            Encoding ascii = Encoding.ASCII;
            char[] nullstr;
            char[] cNull = new char[1];
            nullstr = cNull;
            binwriter.Write(ascii.GetBytes(st));
            // A new char array holds '\0', which encodes to a single 0x00 byte that ends the
            // string in the stream.
            binwriter.Write(ascii.GetBytes(nullstr)); // terminate it
        }

        /// <summary>
        /// Returns false when the signature is already on the stack of signatures being serialized,
        /// so the caller writes its name instead of recursing into it again.
        /// </summary>
        private static bool CheckStack(ISignature signtoCheck, Stack stackWaiting)
        {
            bool EnableExternalName = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);           
            bool FeatureAvailableAsOfElreVia340 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);
            bool ExternalNamePostfix = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            bool CheckAnonymouse = FeatureAvailableAsOfElreVia340 && (!ExternalNamePostfix || EnableExternalName);
		

            foreach (ISignature sign in stackWaiting)
            {
                // Anonymous signatures all carry Id -1, so comparing ids would treat any two of
                // them as the same; they are compared by reference instead.
                if (CheckAnonymouse && sign.Id == -1 && signtoCheck.Id == -1)
                {
                    if (sign == signtoCheck)
                        return false;
                    else
                        continue;
                }
                if (sign.Id == signtoCheck.Id)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gives 0 for a null literal, so callers always get a number to write.
        /// </summary>
        public static long GetAnyLong(ILiteralValue litval)
        {
            if (litval == null)
                return 0;

            if (litval.KindOf == KindOfLiteral.LT_UNSIGNED_INT)
            {
                // casting makes sure that uint.maxvalue will not be flagged
                // out of range of int64
                return (long)litval.UnsignedLong;
            }
            return litval.SignedLong;
        }

        /// <summary>
        /// Writes the type class as an int first, then class-specific data; returns false when a
        /// required literal or signature cannot be resolved. PointerFound is only ever set to true
        /// here, never cleared.
        /// </summary>
        public static bool Write(BinaryWriter binwriter, Stack stackWaiting, IType ctype, IPreCompileContext comcon,
	        IPrecompileScope4 scope, ref bool PointerFound, LDictionary<string, uint> calccrc)
        {
            bool EnableExternalName = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
            bool FeatureAvailableAsOfElreVia340 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 61);
            bool ExternalNamePostfix = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            bool CheckAnonymouse = FeatureAvailableAsOfElreVia340 && (!ExternalNamePostfix || EnableExternalName);
		
            // Every type contributes its class code, so two types with the same details but
            // different classes hash differently.
            binwriter.Write((int)ctype.Class);
            TypeClass tcl = ctype.Class;
        
            switch(tcl)
            {

                // Pointers set PointerFound whether or not CheckAnonymouse is on; only the
                // recursion into the base type depends on it.
                case TypeClass.TC_POINTER:
                    PointerFound = true;
                    if (CheckAnonymouse)
                    {
                        return Write(binwriter, stackWaiting, (ctype as IPointerType).Base, comcon, scope, ref PointerFound, calccrc);                        
                    }
                    break;
                case TypeClass.TC_REFERENCE:
                    if (CheckAnonymouse)
                    {
                        return Write(binwriter, stackWaiting, (ctype as IReferenceType).Base, comcon, scope, ref PointerFound, calccrc);
                    }
                    break;
                case TypeClass.TC_SUBRANGE:
                    if (CheckAnonymouse)
                    {
                        return Write(binwriter, stackWaiting, (ctype as ISubrangeType2).BaseType as IType, comcon, scope, ref PointerFound, calccrc);
                    }
                    break;
                // A string length is included only when it was given; a length that does not
                // reduce to a literal makes the whole computation fail.
                case TypeClass.TC_STRING:
                    if (CheckAnonymouse)
                    {
                        IStringType strType = ctype as IStringType;
                        if (strType.LengthExpression != null)
                        {
                            ILiteralValue litval = (strType.LengthExpression as IExpression2).Literal(scope) as ILiteralValue;
                            if (litval == null)
                                return false;

                            // BinaryWriter picks the Write overload from the property's type, so
                            // the bytes written depend on which of the two properties is used.
                            if (litval.KindOf == KindOfLiteral.LT_UNSIGNED_INT)
                            {
                                binwriter.Write(litval.UnsignedLong);
                            }
                            else
                            {
                                binwriter.Write(litval.SignedLong);
                            }
                        }
                    
                    }
                    break;
                case TypeClass.TC_WSTRING:
                    if (CheckAnonymouse)
                    {
                        IWStringType strType = ctype as IWStringType;
                        if (strType.LengthExpression != null)
                        {
                            ILiteralValue litval = (strType.LengthExpression as IExpression2).Literal(scope) as ILiteralValue;
                            if (litval == null)
                                return false;
                            if (litval.KindOf == KindOfLiteral.LT_UNSIGNED_INT)
                            {
                                binwriter.Write(litval.UnsignedLong);
                            }
                            else
                            {
                                binwriter.Write(litval.SignedLong);
                            }
                        }
                    }
                    break;
                // Arrays write each dimension's lower and upper bounds as 8-byte longs, then
                // recurse into the element type; an upper bound is written only when the lower
                // bound resolved to a literal.
                case TypeClass.TC_ARRAY:
                    IArrayType arrType = ctype as IArrayType;
                    foreach (IArrayDimension arrDim in arrType.Dimensions)
                    {
                        ILiteralValue litval = (arrDim.LowerBorder as IExpression2).Literal(scope) as ILiteralValue;
                        if (litval != null)
                        {
                            binwriter.Write(GetAnyLong(litval));
                            litval = (arrDim.UpperBorder as IExpression2).Literal(scope) as ILiteralValue;
                            if (litval != null)
                            {
                                binwriter.Write(GetAnyLong(litval));
                                
                            }
                        }
                    }
                    return Write(binwriter, stackWaiting, arrType.Base as IType, comcon, scope, ref PointerFound, calccrc);
                // User-defined types are keyed by the text of their name expression; a cached CRC
                // is written directly, otherwise the signature's CRC is computed and cached.
                case TypeClass.TC_USER_DEF:
                    IUserdefType2 userType = ctype as IUserdefType2;
                    if (calccrc.ContainsKey(userType.NameExpression.ToString()))
                    {
                        binwriter.Write(calccrc[userType.NameExpression.ToString()]);
                    }
                    else
                    {
                        ISignature sign = (scope as IPrecompileScope2).FindSignatureGlobal(userType.NameExpression);
                        if (sign == null)
                            return false;
 
                        // If the signature is already being serialized further up the stack, its
                        // length-prefixed name stands in for its CRC, which breaks the recursion.
                        if (CheckStack(sign, stackWaiting) == true)
                        {
                            uint crc32;
                            if (BuildCRC(sign, stackWaiting, comcon, out crc32, ref PointerFound, calccrc) == false)
                                return false;
                            calccrc.Add(userType.NameExpression.ToString(), crc32);
                            binwriter.Write(crc32);
                        }
                        else
                        {
                            binwriter.Write(sign.Name);
                        }
                    }
                    break;  
            }
            return true;
        }

        /// <summary>
        /// Builds the CRC of a lone type with a scope created for Guid.Empty and a fresh stack;
        /// uiCRC stays 0 when it returns false.
        /// </summary>
        public static bool BuildCRC(IType type, IPreCompileContext precomcon, out uint uiCRC, ref bool PointerFound, LDictionary<string, uint> calccrc)
        {
            IPrecompileScope4 scope = precomcon.CreatePrecompileScope(Guid.Empty) as IPrecompileScope4;
            uiCRC = 0;
            MemoryStream mStream = new MemoryStream();
            BinaryWriter bwriter = new System.IO.BinaryWriter(mStream);


            if (Write(bwriter, new Stack(), type, precomcon, scope, ref PointerFound, calccrc) == false)
            {
                return false;
            }


            bwriter.Flush();
            mStream.Flush();
            // GetBuffer returns the stream's underlying array, and the whole array length is
            // passed to the checksum.
            byte[] buffer = mStream.GetBuffer();
            CRCSum crc = new CRCSum();
            uiCRC = crc.CRC32Finish(buffer, buffer.Length);
            return true;
        }


        /// <summary>
        /// Generates a CRC-Code for the list of variable lists and the pouname.
        /// </summary>
        public static bool BuildCRC(ISignature sign, Stack stackWaiting,
            IPreCompileContext precomcon, out uint uiCRC, ref bool PointerFound, LDictionary<string, uint> calccrc)
        {
            // The scope belongs to the signature's object, so literals in its variable types are
            // evaluated in that context.
            IPrecompileScope4 scope = precomcon.CreatePrecompileScope(sign.ObjectGuid) as IPrecompileScope4;
            uiCRC = 0;
            MemoryStream mStream = new MemoryStream();
            BinaryWriter bwriter = new System.IO.BinaryWriter(mStream);

            string sexternalname;
            // An external-name attribute replaces the signature name, uppercased with the
            // invariant culture so case does not change the CRC.
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME))
            {
                sexternalname = sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME).ToUpperInvariant();
                Write(bwriter, sexternalname);
            }
            else
            {
                Write(bwriter, sign.Name);
            }

            bwriter.Write((int)sign.POUType);

            // Pushing before visiting variables lets CheckStack catch a type that refers back to
            // this signature.
            stackWaiting.Push(sign);

            bool typeConsistent = true;
            foreach (IVariable var in sign.All)
            {
                IVariable3 var3 = (IVariable3)var;
                string varname = var3.Name;

                // In a method or action with an external name, a variable that has the signature's
                // own name is written under the external name instead, matching the renamed
                // signature.
                if (sign.POUType == Operator.Method || sign.POUType == Operator.Action)
                {
                    if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME))
                    {
                        if (sign.Name == varname)
                        {
                            varname = sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME).ToUpperInvariant();
                        }
                    }
                }
                Write(bwriter, varname);
                
                // A failure does not stop the loop, so every variable is still visited and the pop
                // below still runs.
                if (var3.Type == null)
                {
                    typeConsistent = false;
                }
                else
                {
                    if (Write(bwriter, stackWaiting, var3.Type, precomcon, scope, ref PointerFound, calccrc) == false)
                        typeConsistent = false;
                }
            }

            // The pop must match the push above, or callers sharing this stack would see a
            // signature still marked as in progress.
            stackWaiting.Pop();

            if (typeConsistent == false)
                return false;

            bwriter.Flush();
            mStream.Flush();
            byte[] buffer = mStream.GetBuffer();
            CRCSum crc = new CRCSum();
            uiCRC = crc.CRC32Finish(buffer, buffer.Length);
            return true;
        }
    }
}
