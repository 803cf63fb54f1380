/*
 * Exposes a module declaration object, found by project number and GUID, to scripts as its
 * declaration text. The text is read on every access and written back inside a commit scope.
 * Equality and hashing are both based on that text. The marker properties at the end place the
 * object as a module declaration, not an instance or a reference.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    public class ScriptModuleDeclaration : IScriptModuleDeclaration
    {
        #region implementation

        /// <summary>
        /// Together with m_gdMDO this identifies the object to load; only these keys are kept, not
        /// the object, so each access sees its current state.
        /// </summary>
        private int m_nProjMDO;
        private Guid m_gdMDO;
        #endregion

        #region constructors

        public ScriptModuleDeclaration(int nProj, Guid gdMDO)
        {
            m_nProjMDO = nProj;
            m_gdMDO = gdMDO;
        }

        #endregion

        #region IScriptModuleDeclaration Members

        /// <summary>
        /// The getter fetches the object for reading on every call, so repeated reads in a script
        /// each trigger a lookup.
        /// </summary>
        public string decltext
        {
            get
            {
                return SDH.GetObjToRead<IModuleDeclObject>(m_nProjMDO, m_gdMDO).DeclText.Text;
            }
            set
            {
                // The object is fetched separately for writing; if the lookup gives null, the new
                // value is dropped without any error.
                IModuleDeclObject mdo = SDH.GetObjToWrite<IModuleDeclObject>(m_nProjMDO, m_gdMDO);
                if (mdo != null)
                {
                    // The text is set inside the CommitWrapper scope, so the wrapper is disposed
                    // straight after the write.
                    using (new CommitWrapper((IObject)mdo))
                    {
                        mdo.DeclText.Text = value;
                    }
                }
            }
        }

        #endregion

        #region IEquatable<IScriptModuleDeclaration> Members

        /// <summary>
        /// Two declarations are equal when their current texts match exactly (ordinal string
        /// equality), whatever project or GUID they come from.
        /// </summary>
        public bool Equals(IScriptModuleDeclaration other)
        {
            return this.decltext.Equals(other.decltext);
        }

        #endregion

        #region overrides

        public override bool Equals(object obj)
        {
            return obj is IScriptModuleDeclaration && Equals((IScriptModuleDeclaration)obj);
        }

        /// <summary>
        /// Hashes the string two 32-bit words at a time over its UTF-16 bytes, mixing one running
        /// value per word and combining the two at the end.
        /// </summary>
        public static int GetStringHashCode(string stSource)
        {
            Encoding ASCII = Encoding.Unicode;
            // Eight padding bytes stay zero after the copy, so the reads below may run past the
            // last character without leaving the array.
            Byte[] bArray = new Byte[stSource.Length * 2 + 8];
            ASCII.GetBytes(stSource).CopyTo(bArray, 0);

            unchecked
            {
                int hash1 = (5381 << 16) + 5381;
                int hash2 = hash1;

                int pB = 0;
                int c = stSource.Length;

                // c counts characters and each pass consumes 8 bytes (4 characters); for "abc" (6
                // data bytes) one pass reads bytes 0-7, two of them padding, and c becomes -1.
                while (c > 2)
                {
                    int[] pInt = new int[2];
                    pInt[0] = BitConverter.ToInt32(bArray, pB);
                    pInt[1] = BitConverter.ToInt32(bArray, pB + 4);

                    hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ pInt[0];
                    hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ pInt[1];

                    c -= 4;
                    pB += 8;
                }

                // Handles a leftover of one or two characters: for a 6-character string the loop
                // leaves c at 2 and pB at 8, so bytes 8-11 (characters 5 and 6) go into hash1
                // here.
                if (c > 0)
                {
                    int pInt = BitConverter.ToInt32(bArray, pB);
                    hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ pInt;
                }

                return hash1 + (hash2 * 1566083941);
            }
        }

        /// <summary>
        /// Uses the same text that Equals compares, so equal declarations always give equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            return ScriptModuleDeclaration.GetStringHashCode(decltext);
        }
        #endregion

        #region IScriptApplicationComposerObjectMarker Members

        /// <summary>
        /// Marker flags: this type always reports itself as a declaration object and never as an
        /// instance or a reference.
        /// </summary>
        public bool is_module_declaration_object
        {
            get
            {
                return true;
            }
        }

        public bool is_module_instance_object
        {
            get
            {
                return false;
            }
        }

        public bool is_module_reference_object
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
