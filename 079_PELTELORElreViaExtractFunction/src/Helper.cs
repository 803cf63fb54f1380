/*
 * Converts between the editor's packed positions (a line ID plus an offset within that line) and
 * flat character offsets in a text document. Source ranges are normalised, merged and compared on
 * top of that conversion. The static helpers also find the application that owns an object by
 * walking up its parent chain, create function and method objects from interface and body text,
 * read a POU's single ST implementation document, and strip common leading tabs from text.
 * NameChecker validates the name of a new function or method and picks a free one.
 */
using System;
using System.Linq;
using Core = PELTELOR.ElreVia.Core;
using PouObj = PELTELOR.ElreVia.POUObject;
using MethodObj = PELTELOR.ElreVia.MethodObject;
using VarDeclObj = PELTELOR.ElreVia.VarDeclObject;
using ImplObj = PELTELOR.ElreVia.ImplementationObject;
using STObj = PELTELOR.ElreVia.STObject;
using ApplicationObject = PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ExtractFunction
{
    /// <summary>
    /// A half-open span of flat character offsets: Start is included and End is not, so Length is
    /// End minus Start.
    /// </summary>
    public struct OffsetSourceRange
    {
        public readonly int Start;
        public readonly int End;

        public OffsetSourceRange(int s, int e)
        {
            this.Start = s;
            this.End = e;
        }

        /// <returns>true if the ranges overlap</returns>
        public bool Overlaps(OffsetSourceRange other)
        {
            // Half-open test: [0,5) and [5,8) do not overlap because 5 is not below 5, while [0,5)
            // and [4,8) do. Each clause checks whether one range's start falls inside the other,
            // which together covers every overlapping pair.
            return (Start >= other.Start && Start < other.End)
                || (other.Start >= Start && other.Start < End);
        }

        public int Length { get { return End - Start; } }
    }

    /// <summary>
    /// A position holds a line ID rather than a line index, so each conversion first looks the ID
    /// up to the line's current index and then works with that line's start offset.
    /// </summary>
    public class PositionOffsetMappingTextDocument : IPositionOffsetMapping
    {
        public readonly PELTELOR.ElreVia.TextDocument.ITextDocument TextDocument;

        public PositionOffsetMappingTextDocument(PELTELOR.ElreVia.TextDocument.ITextDocument textDoc)
        {
            this.TextDocument = textDoc;
        }

        /// <summary>
        /// Returns null when the line ID names no line in the document; otherwise adds the in-line
        /// offset to the line's start offset, e.g. a line starting at 120 with in-line offset 7
        /// gives 127.
        /// </summary>
        public int? GetOffset(long position)
        {
            long linePositionID;
            short offsetInLine;
            Utilities.PositionHelper.SplitPosition(position, out linePositionID, out offsetInLine);
            int line = TextDocument.FindLineById(linePositionID);
            if (line < 0) return null;
            int lineStart = TextDocument.GetLineStartOffset(line);
            return lineStart + offsetInLine;
        }

        /// <summary>
        /// Inverse of GetOffset: finds the line containing the offset, takes its ID, and packs it
        /// with the distance from the line start, cast to short to fit the in-line part of a
        /// position.
        /// </summary>
        public long? GetPosition(int offset)
        {
            int line = TextDocument.FindLineByOffset(offset);
            if (line < 0) return null;
            int lineStart = TextDocument.GetLineStartOffset(line);
            long linePositionID = TextDocument.GetLineId(line);
            return Utilities.PositionHelper.CombinePosition(linePositionID, (short)(offset - lineStart));
        }
    }

    public static class Helper
    {
        /// <summary>
        /// Walks up the parent chain from objectGuid until an object whose type implements
        /// IApplicationObject is found and returns that object's GUID; if the walk reaches an
        /// object whose parent is Guid.Empty first, Guid.Empty is returned.
        /// </summary>
        public static Guid GetApplicationGuid(int projectHandle, Guid objectGuid)
        {
            do
            {
                Core.Objects.IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType))
                {
                    return stub.ObjectGuid;
                }
                objectGuid = stub.ParentObjectGuid;
            } while (objectGuid != Guid.Empty);
            return objectGuid;
        }

        /// <summary>
        /// Builds an in-memory POU whose interface gets the declaration text and whose new ST
        /// implementation gets the body text; the interface must be a text-based declaration
        /// object, as the cast requires.
        /// </summary>
        public static PouObj.IPOUObject CreatePOUFunctionObject(string stInterface, string stImplementation)
        {
            PouObj.IPOUObject pou = APEnvironment.CreatePOUObject();
            ((VarDeclObj.ITextVarDeclObject)pou.Interface).TextDocument.Text = stInterface;
            STObj.ISTImplementationObject implementation = APEnvironment.CreateSTImplementationObject();
            pou.Implementation = (ImplObj.IImplementationObject)implementation;
            implementation.TextDocument.Text = stImplementation;
            return pou;
        }

        /// <summary>
        /// Same construction as CreatePOUFunctionObject, but for a method object.
        /// </summary>
        public static MethodObj.IPOUMethodObject CreatePOUMethodObject(string stInterface, string stImplementation)
        {
            MethodObj.IPOUMethodObject method = APEnvironment.CreatePOUMethodObject();
            ((VarDeclObj.ITextVarDeclObject)method.Interface).TextDocument.Text = stInterface;
            STObj.ISTImplementationObject implementation = APEnvironment.CreateSTImplementationObject();
            method.Implementation = (ImplObj.IImplementationObject)implementation;
            implementation.TextDocument.Text = stImplementation;
            return method;
        }

        /// <summary>
        /// Returns the text document only when exactly one embedded object is an ST implementation;
        /// none or several give null, as do a null object and a null embedded list.
        /// </summary>
        public static ITextDocument GetPOUImplementationTextdocument(Core.Objects.IObject obj)
        {
            if (obj == null || obj.EmbeddedObjects == null)
            {
                return null;
            }

            var implementations = obj.EmbeddedObjects.OfType<STObj.ISTImplementationObject>();
            if (implementations.Count() != 1)
            {
                return null;
            }
            return implementations.First()?.TextDocument;
        }

        /// <summary>
        /// Reads the text covered by the range from the object opened for reading; position and
        /// length go to GetContentString by reference, and any values it writes back are discarded.
        /// </summary>
        public static string GetPOUContentString(int projectHandle, Guid pouGuid, Core.Views.SourceRange source)
        {
            Core.Objects.IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, pouGuid);
            long position = source.Position;
            int length = source.Length;
            return mo.Object.GetContentString(ref position, ref length, false);
        }

        /// <summary>
        /// Removes the smallest count of leading tabs found on any non-blank line from every
        /// non-blank line and reports that count through level. Example: lines "\t\tA", "\tB" and
        /// "" give level 1 and "\tA", "B", "". Only tabs count, so a line indented with spaces has
        /// zero tabs and sets the level to 0.
        /// </summary>
        public static string UnidentString(string str, out int level)
        {
            // Splits on '\n' only; the lines are joined again with Environment.NewLine.
            string[] lines = str.Split(new char[] { '\n' }, StringSplitOptions.None);
            // Starts at int.MaxValue so the first non-blank line sets it; if every line is blank
            // it stays int.MaxValue and is returned as level, while no line is cut.
            int resultLevel = int.MaxValue;
            foreach (string line in lines)
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                int tabs = 0;
                foreach (char c in line)
                {
                    if (c != '\t') break;
                    tabs += 1;
                }
                if (tabs <= resultLevel)
                {
                    resultLevel = tabs;
                }
            }
            level = resultLevel;
            // Blank and whitespace-only lines are kept as they are, since they may be shorter than
            // resultLevel.
            return string.Join(Environment.NewLine, lines.Select(s => string.IsNullOrWhiteSpace(s) ? s : s.Substring(resultLevel)));
        }

        public static OffsetSourceRange? GetOffsets(IPositionOffsetMapping txt, long positionId, short positionOffset, int length)
        {
            long position = Utilities.PositionHelper.CombinePosition(positionId, positionOffset);
            return GetOffsets(txt, position, length);
        }

        /// <summary>
        /// Returns null when the position cannot be mapped. A negative length means the range runs
        /// backward from the position: offset 50 with length -10 gives [40,50), while length 10
        /// gives [50,60).
        /// </summary>
        public static OffsetSourceRange? GetOffsets(IPositionOffsetMapping txt, long position, int length)
        {
            int? offset = txt.GetOffset(position);
            if (!offset.HasValue)
            {
                return null;
            }
            if (length >= 0)
            {
                return new OffsetSourceRange(offset.Value, offset.Value + length);
            }
            return new OffsetSourceRange(offset.Value + length, offset.Value);
        }

        public static OffsetSourceRange? GetOffsets(IPositionOffsetMapping txt, Core.Views.SourceRange range)
        {
            return GetOffsets(txt, range.Position, range.Length);
        }

        /// <summary>
        /// Turns a backward range (negative Length) into the same span given forward: offset 50
        /// with length -10 becomes a range at the position of offset 40 with length 10. Forward
        /// ranges return unchanged. Both positions must map, since the nullable results are read
        /// with Value.
        /// </summary>
        public static Core.Views.SourceRange GetAbsoluteSourceRange(IPositionOffsetMapping txt, Core.Views.SourceRange range)
        {
            if (range.Length >= 0)
            {
                return range;
            }
            int startOffset = txt.GetOffset(range.Position).Value + range.Length;
            long? startPosition = txt.GetPosition(startOffset);
            int length = -range.Length;
            return new Core.Views.SourceRange(startPosition.Value, length);
        }

        /// <summary>
        /// Merges two ranges into one covering both and any gap between them. A zero-length range
        /// counts as empty and the other range is returned unchanged. Example: A at offsets [10,20)
        /// and B at [15,30) give a range at A's start with length 30 minus 10, which is 20.
        /// </summary>
        public static Core.Views.SourceRange GenerateUnion(IPositionOffsetMapping txt, Core.Views.SourceRange rangeA, Core.Views.SourceRange rangeB)
        {
            if (rangeA.Length == 0)
            {
                return rangeB;
            }
            if (rangeB.Length == 0)
            {
                return rangeA;
            }
            OffsetSourceRange offsetsA = GetOffsets(txt, rangeA).Value;
            OffsetSourceRange offsetsB = GetOffsets(txt, rangeB).Value;
            int start = offsetsA.Start < offsetsB.Start ? offsetsA.Start : offsetsB.Start;
            int end = offsetsA.End > offsetsB.End ? offsetsA.End : offsetsB.End;
            // The result starts at the earlier range's start offset. A backward range is first
            // turned into its forward form, because its start offset differs from its Position.
            return new Core.Views.SourceRange(GetAbsoluteSourceRange(txt, offsetsA.Start < offsetsB.Start ? rangeA : rangeB).Position, end - start);
        }
    }

    /// <summary>
    /// Checks a proposed name against the precompile scope given at construction; the operator kind
    /// passed in decides which check applies.
    /// </summary>
    internal class NameChecker
    {
        Core.LanguageModel.IPrecompileScope _scope;
        Core.LanguageModel.Operator _type;

        public NameChecker(Core.LanguageModel.Operator newType, Core.LanguageModel.IPrecompileScope scope)
        {
            _scope = scope;
            _type = newType;
        }

        /// <summary>
        /// Rejects null, empty and whitespace-only names, then runs a language scanner over the
        /// name and accepts it when matching an identifier token returns a positive result.
        /// </summary>
        public static bool IsValidIecIdentifier(string stName)
        {
            if (string.IsNullOrWhiteSpace(stName))
            {
                return false;
            }

            Core.LanguageModel.IToken token;
            return ((Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stName, true, true, true, true).Match(Core.LanguageModel.TokenType.Identifier, true, out token) > 0;
        }

        /// <summary>
        /// Returns an empty string when the name is usable, otherwise a resource message; a
        /// function name must not match any signature found globally in the scope.
        /// </summary>
        public string CheckFunctionName(string stNewName)
        {
            if (!IsValidIecIdentifier(stNewName))
            {
                return Resources.InvalidIdentifier;
            }

            if (_scope.FindSignatureGlobal(stNewName) != null)
            {
                return Resources.ObjectAlreadyExists;
            }

            return string.Empty;
        }

        /// <summary>
        /// Like CheckFunctionName, except that only signatures found locally in the scope count as
        /// taken.
        /// </summary>
        public string CheckMethodName(string stNewName)
        {
            if (!IsValidIecIdentifier(stNewName))
            {
                return Resources.InvalidIdentifier;
            }

            if (_scope.FindSignatureLocal(stNewName) != null)
            {
                return Resources.ObjectAlreadyExists;
            }

            return string.Empty;
        }

        /// <summary>
        /// For a type other than Function or a method (FunctionBlockCall), every name is accepted.
        /// </summary>
        public string Check(string newName)
        {
            if (_type == Core.LanguageModel.Operator.Function)
            {
                return CheckFunctionName(newName);
            }
            else if (_type == Core.LanguageModel.Operator.FunctionBlockCall)
            {
                return CheckMethodName(newName);
            }
            return string.Empty;
        }

        /// <summary>
        /// Tries baseName first, then baseName2, baseName3 and so on until Check returns an empty
        /// string: if "Calc" and "Calc2" are taken, "Calc3" is returned.
        /// </summary>
        public string GetFreeName(string baseName)
        {
            int ctr = 2;
            string newName = baseName;
            while (Check(newName) != string.Empty)
            {
                newName = baseName + ctr.ToString();
                ctr += 1;
            }
            return newName;
        }
    }
}
