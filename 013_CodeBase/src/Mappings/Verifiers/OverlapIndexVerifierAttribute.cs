namespace CodeBase.Mappings.Verifiers
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.Verifiers;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using Utility;
    using System.Globalization;
    using CodeBase.Gvl;

    /// <summary>
    /// Tests if the mappings in this component has overlap.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class OverlapIndexVerifierAttribute : Attribute, IMultipleMessagesVerifier, IPositionable
    {
        // SQ-1333: adequações para permitir overlap entre grupos de mapeamentos.
        // Cada mapeamento tem uma propriedade do tipo MapRange, esta propriedade armazena informações de range do mapeamento, 
        // dentre as informações há o item 'GroupOverlapping' que armazena um grupo de inteiros, os itens desse grupo são os grupos com os quais um mapeamento pode fazer overlap.
        // Desta forma o overlap continua verificando todos os mapeamentos, porém caso os mapeamentos verificados possuam um grupo que possibilite o overlap então a verificação passa a ser positiva.

        // Enumator to check for overlapping errors.
        private IEnumerator<OverlapIndexVerifierAttribute> _errorMessages;

        /// <summary>
        /// Initializes the instance of the class.
        /// </summary>
        /// <param name="firstMappingParameterId">Id of the first chanel mapping parameter.</param>
        /// <param name="indexColumnOffset">Offset of the index column.</param>
        /// <param name="mappingType">Type of the mapping</param>
        public OverlapIndexVerifierAttribute(long firstMappingParameterId, short indexColumnOffset, Type mappingType)
        {
            this.FirstMappingParameterId = firstMappingParameterId;
            this.IndexColumnOffset = indexColumnOffset;
            this.MappingType = mappingType;
        }

        /// <summary>
        /// Gets the position id of the first chanel mapping parameter.
        /// </summary>
        public long FirstMappingParameterId { get; private set; }

        /// <summary>
        /// Gets the position offset of the index column.
        /// </summary>
        public short IndexColumnOffset { get; private set; }

        /// <summary>
        /// Gets the type of the mapping.
        /// </summary>
        public Type MappingType { get; private set; }

        /// <summary>
        /// A description of the error found when necessary.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// A description of the error found when necessary.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Indicates the severity of the error found when necessary.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Indicates if the error found when necessary denies saving.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Gets the position where the column starts.
        /// </summary>
        public long Position { get; private set; }

        /// <summary>
        /// Gets the position offset where the column starts.
        /// </summary>
        public short PositionOffset { get; private set; }

        /// <summary>
        /// Executes the verification by generating the enumerator.
        /// </summary>
        /// <param name="deviceBinding">The mapping to be verified.</param>
        /// <returns>True if the is no error found; otherwise false.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Errors are produced lazily; this fetches the first one, and callers call MoveNext
            // for each further message.
            this._errorMessages = this.GenerateErrorMessages(deviceBinding).GetEnumerator();
            return !this.MoveNext();
        }

        /// <summary>
        /// Moves to the next item in the enumerator.
        /// </summary>
        /// <returns>True if res error is found; otherwise false.</returns>
        public bool MoveNext()
        {
            // When the enumerator is exhausted Current is null and the earlier message fields are
            // kept, so they hold only while MoveNext returned true.
            bool error = this._errorMessages.MoveNext();
            OverlapIndexVerifierAttribute current = this._errorMessages.Current;
            if (current != null)
            {
                this.FullMessage = current.FullMessage;
                this.ShortMessage = current.ShortMessage;
                this.Severity = current.Severity;
                this.Position = current.Position;
                this.PositionOffset = current.PositionOffset;
            }

            return error;
        }

        /// <summary>
        /// Generates the error messagens if exists.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>The error messages.</returns>
        private IEnumerable<OverlapIndexVerifierAttribute> GenerateErrorMessages(IDeviceBinding deviceBinding)
        {
            // Generates a dictionary where the key is all the channels and the values are all the mappings that use that channel.
            var mappingsPerChannel = new Dictionary<int, List<MapRange>>();

            // Keeps track of positions where errors occured already. In case of more than one column causing errors, for example NetVarIn and NetVarOut, 
            // quick verification on mapping name or index in less types of errors being generated.
            var positions = new List<long>();

            // Gets the adapter for the device.
            DeviceAdapter adapter = new DeviceAdapter();
            adapter.AddDeviceBindType(this.MappingType);

            // All mappings of the same object are loaded, not only the one being verified, so each
            // call checks the whole table.
            foreach (var map in adapter.LoadDevices(deviceBinding.MetaObject))
            {
                var tempMapping = (map as IMapRangeable).MapRangeInformations;
                // Zero-size mappings take no channels and are left out.
                if (tempMapping.Size > 0)
                {
                    foreach (int group in tempMapping.Grouping)
                    {
                        if (!mappingsPerChannel.ContainsKey(group))
                        {
                            mappingsPerChannel.Add(group, new List<MapRange>());
                        }

                        // Associates the mapping with the channels the mapping occupies.
                        mappingsPerChannel[group].Add(tempMapping);
                    }
                }
            }

            // Checks if there is any channel that is being used by more than one mapping
            foreach (var mappings in mappingsPerChannel.Values)
            {
                // Ranges are sorted so that, for sorted starts, any later range starting at or
                // before the current end overlaps it.
                mappings.Sort((a, b) =>
                {
                    return a.CompareTo(b);
                });

                // Verifies if this channel has, at least, two mappings, otherwise there is no way to have an overlap.
                if (mappings.Count > 1)
                {
                    // Checks the overlap for this channel
                    for (int limit = 0; limit < mappings.Count; limit++)
                    {
                        MapRange currentMapRange = mappings[limit];
                        int currentMappingStartIndex = currentMapRange.Index;
                        // Inclusive end: index 4 with size 3 covers 4 to 6.
                        int currentMappingEndIndex = currentMapRange.Index + currentMapRange.Size - 1;

                        // Goes throug the other mappings and checks for any overlap against the current mapping in question.
                        for (int index = limit + 1; index < mappings.Count; index++)
                        {
                            MapRange previousMapRange = mappings[index];
                            int previousMappingStartIndex = previousMapRange.Index;

                            // The comparison assumes the later entry does not start before the
                            // current one, which relies on CompareTo sorting by index.
                            if (currentMappingEndIndex >= previousMappingStartIndex)
                            {
                                // SQ-1333
                                // Gets overlapping related information.

                                bool overlap = false;

                                // SQ-1333 Checks if the mappings has group and if they overlap with another mapping
                                if (currentMapRange.GroupOverlapping != null)
                                {
                                    // Overlap is allowed when the other mapping belongs to any
                                    // group the current one lists as allowed; the check runs only
                                    // in that direction.
                                    foreach (var group in currentMapRange.GroupOverlapping)
                                    {
                                        if (previousMapRange.Grouping.Contains(group))
                                        {
                                            overlap = true;
                                        }
                                    }
                                }

                                if (!overlap)
                                {
                                    // Initializes one the error to be returned.
                                    var temp = new OverlapIndexVerifierAttribute(this.FirstMappingParameterId, this.IndexColumnOffset, this.MappingType);

                                    // Provides error message information.
                                    MapRange mappingWithProblems1 = currentMappingStartIndex <= previousMappingStartIndex ? currentMapRange : previousMapRange;
                                    MapRange mappingWithProblems2 = currentMappingStartIndex > previousMappingStartIndex ? currentMapRange : previousMapRange;
                                    // The row position is the first mapping parameter id plus the
                                    // row offset, so each row is reported at most once even when
                                    // it overlaps in several channels.
                                    long position = this.FirstMappingParameterId + mappingWithProblems1.RowOffset;

                                    // Verifies if the error has already been processed.
                                    if (!positions.Contains(position))
                                    {
                                        // This is a new error, therefore, storres the position to verify future errors.
                                        positions.Add(position);

                                        temp.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.OverlapIndexVerifier_FullMessage, mappingWithProblems1.Range, mappingWithProblems2.Range);
                                        temp.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.OverlapIndexVerifier_ShortMessage, mappingWithProblems1.Range, mappingWithProblems2.Range);
                                        temp.Severity = Severity.Error;
                                        temp.Position = position;
                                        temp.PositionOffset = this.IndexColumnOffset;
                                        temp.IsDeniedSave = false;
                                        yield return temp;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
