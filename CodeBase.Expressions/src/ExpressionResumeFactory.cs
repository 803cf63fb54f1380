// Missing vendor code (namespace CodeBase.Expressions), written for this build with only the members that its callers
// (013's CommonCode, 213's origin-variable verifier) use; not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Expressions
{
    /// <summary>
    /// Resolves expressions of an application: an IEC direct address (%I, %Q, %M with X, B, W, D or L) from its text,
    /// any other expression through the language model's variable reference of the application.
    /// </summary>
    public class ExpressionResumeFactory : IExpressionResumeFactory
    {
        /// <summary>Memory areas of the direct addresses, in the order I, Q, M.</summary>
        public const ushort InputArea = 1;
        public const ushort OutputArea = 2;
        public const ushort MemoryArea = 3;

        static readonly Regex DirectAddress = new Regex(@"^\s*%(?<area>[IQM])(?<size>[XBWDL]?)(?<offset>\d+)(\.(?<bit>\d+))?\s*$", RegexOptions.IgnoreCase);

        readonly Guid _applicationGuid;

        /// <summary>For the active application of the project.</summary>
        public ExpressionResumeFactory(int projectHandle)
        {
            IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.GetProjectByHandle(projectHandle);
            _applicationGuid = project == null ? Guid.Empty : project.ActiveApplication;
        }

        /// <summary>For the application the stub stands for.</summary>
        public ExpressionResumeFactory(IMetaObjectStub applicationStub)
        {
            _applicationGuid = applicationStub == null ? Guid.Empty : applicationStub.ObjectGuid;
        }

        public ExpressionResume GetExpression(string expressionText)
        {
            Match match = expressionText == null ? Match.Empty : DirectAddress.Match(expressionText);
            if (match.Success)
                return FromDirectAddress(expressionText, match);
            IVarRef varRef = _applicationGuid == Guid.Empty || expressionText == null
                ? null
                : (ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>() as ILanguageModelManager22)?.GetVarReference(_applicationGuid, expressionText, false);
            IExpression expression = varRef?.WatchExpression;
            return new ExpressionResume(expressionText, expression?.DataLocation(null), expression?.Type, 0);
        }

        /// <summary>A bit address (%IX1.2, or %I1.2) is bit 2 of byte 1; the others are byte offsets of their size.</summary>
        static ExpressionResume FromDirectAddress(string expressionText, Match match)
        {
            ushort area;
            switch (char.ToUpperInvariant(match.Groups["area"].Value[0]))
            {
                case 'I': area = InputArea; break;
                case 'Q': area = OutputArea; break;
                default: area = MemoryArea; break;
            }
            string sizeLetter = match.Groups["size"].Value.ToUpperInvariant();
            int number = int.Parse(match.Groups["offset"].Value, CultureInfo.InvariantCulture);
            bool isBit = sizeLetter == "X" || (sizeLetter.Length == 0 && match.Groups["bit"].Success);
            if (isBit)
            {
                short bit = match.Groups["bit"].Success ? short.Parse(match.Groups["bit"].Value, CultureInfo.InvariantCulture) : (short)0;
                return new ExpressionResume(expressionText, new Location(area, number, true, bit), null, 1);
            }
            int size;
            switch (sizeLetter)
            {
                case "W": size = 2; break;
                case "D": size = 4; break;
                case "L": size = 8; break;
                default: size = 1; break;
            }
            return new ExpressionResume(expressionText, new Location(area, number * size, false, 0), null, size);
        }

        class Location : IDataLocation
        {
            public Location(ushort area, int offset, bool isBitLocation, short bitNr)
            {
                Area = area;
                Offset = offset;
                IsBitLocation = isBitLocation;
                BitNr = bitNr;
            }

            public bool IsRelativ => false;

            public ushort Area { get; }

            public int Offset { get; }

            public bool IsBitLocation { get; }

            public short BitNr { get; }
        }
    }
}
