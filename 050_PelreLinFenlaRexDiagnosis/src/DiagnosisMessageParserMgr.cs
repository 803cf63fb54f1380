/*
 * Routes each diagnosis to whichever parser type in this assembly scores it highest, then forwards
 * Match, TryParse and TryGetSlotIndex to that parser. GetMessageParser builds one instance of each
 * concrete parser type through its parameterless constructor, asks each for its Match score and
 * keeps the best one. The chosen parser is cached per diagnosis object, so later calls on the same
 * diagnosis reuse it without scoring again. The cached value is null when no parser scored 0 or
 * more.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PelreLin.FenlaRex.Diagnosis
{
    [TypeGuid("{7944E7EA-2B6F-4027-A029-D1F0B202FED3}")]
    public class DiagnosisMessageParserMgr : IDiagnosisMessageParser
    {
        public int Match(IDiagnosis diagnosis)
        {
            var parser = GetMessageParser(diagnosis);
            if (parser != null)
            {
                return parser.Match(diagnosis);
            }

            // -1 is the same no-match score the individual parsers return, so a null or unmatched
            // diagnosis reports no match.
            return -1;
        }

        public bool TryParse(IDiagnosis diagnosis, out long errorId)
        {
            var parser = GetMessageParser(diagnosis);
            if (parser != null)
            {
                return parser.TryParse(diagnosis, out errorId);
            }

            errorId = -1;
            return false;
        }

        public bool TryGetSlotIndex(IDiagnosis diagnosis, out string slotIndex)
        {
            var parser = GetMessageParser(diagnosis);
            if (parser != null)
            {
                return parser.TryGetSlotIndex(diagnosis, out slotIndex);
            }

            slotIndex = string.Empty;
            return false;
        }

        /// <summary>
        /// Keyed by the diagnosis object's own equality and hashing, so two diagnosis objects that
        /// compare unequal are scored separately.
        /// </summary>
        private readonly Dictionary<IDiagnosis, IDiagnosisMessageParser> diagnosisParserList = new Dictionary<IDiagnosis, IDiagnosisMessageParser>();

        /// <summary>
        /// Obtains the parser that best matches the results from among the diagnosis information you input.
        /// </summary>
        /// <param name="diagnosis">A diagnosis object.</param>
        /// <returns>The diagnosis information parser.</returns>
        private IDiagnosisMessageParser GetMessageParser(IDiagnosis diagnosis)
        {
            if (diagnosis == null)
            {
                return null;
            }
            //Obtain result from cache
            if (diagnosisParserList.ContainsKey(diagnosis))
            {
                return diagnosisParserList[diagnosis];
            }
            //Identify and cache each category's matching index
            int matchIndex = -1;
            IDiagnosisMessageParser finalParser = null;
            foreach (var parserType in ParserTypes)
            {
                BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                // Single throws when a parser type has no parameterless constructor, so each
                // concrete parser type needs one. That constructor may be non-public.
                var ctor = parserType.GetTypeInfo().GetConstructors(bindFlags).Single(x => !x.GetParameters().Any());
                var items = new object[] { };
                var parser = ctor.Invoke(items) as IDiagnosisMessageParser;
                if (parser != null)
                {
                    int parser_index_match = parser.Match(diagnosis);
                    if (parser_index_match > matchIndex)
                    {
                        finalParser = parser;
                        matchIndex = parser_index_match;
                    }
                }
            }
            //Cache matching results
            diagnosisParserList.Add(diagnosis, finalParser);
            return finalParser;
        }

        private IEnumerable<Type> _parserTypes;

        private IEnumerable<Type> ParserTypes
        {
            get
            {
                // Only the query object is stored: Where is deferred, so the assembly scan and
                // filter run again each time ParserTypes is enumerated.
                if (_parserTypes == null)
                {
                    _parserTypes = GetParserTypes();
                }

                return _parserTypes;
            }
        }

        /// <summary>
        /// Getting all derived diagnoses from the current assembly
        /// </summary>
        /// <returns>Diagnostic Information Analyser category</returns>
        private IEnumerable<Type> GetParserTypes()
        {
            var parserTypes =
                Assembly.GetAssembly(typeof(DiagnosisMessageParserMgr)).GetLoadableTypes().Where(x =>
                    typeof(IDiagnosisMessageParser).IsAssignableFrom(x)
                    && !typeof(DiagnosisMessageParserMgr).IsAssignableFrom(x)
                    && !x.IsInterface && !x.IsAbstract);
            return parserTypes;
        }
    }
}
