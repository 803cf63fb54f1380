/*
 * Checks that no two origin variables share memory. Once all system instances exist, the class
 * subscribes to AP.EventMgr.AfterLocation. On each such event it gathers the variables from
 * IStoreOriginVariable, resolves their data locations in the primary project, and sorts and groups
 * them by area. It then reports overlaps within an area as error messages and raises
 * OriginVerified with all the resolved variables. Resolving happens before checking, and checking
 * before raising the event, within one handler call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using CodeBase.Expressions;
using CodeBase.Messages;

namespace Protocols.Verifiers
{
    [TypeGuid("{8658DBEF-1056-469f-9AA1-34EBA21B46B1}")]
    [SystemInterface("Protocols.Verifiers.IVerifyOriginVariables")]
    public class VerifyOriginVariables : IVerifyOriginVariables
    {
#pragma warning disable CS0618 // Type or member is obsolete
        public event EventHandler<OriginVerifiedEventArgs> OriginVerified;

        public VerifyOriginVariables()
        {
            // The constructor attaches nothing directly; the AfterLocation subscription is made
            // only when ComponentManager signals that all system instances are created.
            ComponentManager.Singleton.AllSystemInstancesCreated += (s, e) => AttachEventManager();
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static IDictionary<ushort, OriginVariable[]> GetOriginsByAreas()
        {
            var storeOriginVariables = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreOriginVariable>();
            var originVariables = storeOriginVariables.GetVariables();

            // Every variable name is resolved against the primary project, whatever project the
            // variable itself belongs to.
            var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var expressionResumeFactory = new ExpressionResumeFactory(projectHandle);

            // The delegate mutates the stored OriginVariable in place, copying location, type and
            // size from the resolved expression, and returns the same instance.
            Func<OriginVariable, ExpressionResume, OriginVariable> append = (OriginVariable o, ExpressionResume e) =>
                {
                    o.DataLocation = e.DataLocation;
                    o.Type = e.Type;
                    o.Size = e.Size;
                    return o;
                };

            // Names that resolve to no data location are dropped. Byte locations get bit key -1,
            // so at equal offset they sort before bit locations. Sorting precedes grouping, and
            // grouping keeps element order, so each area's array ends up ordered by offset then
            // bit.
            var originsByAreas = from ce in
                                     (from originVariable in originVariables
                                      select new { originVariable, expressionResume = expressionResumeFactory.GetExpression(originVariable.VariableName) }
                                      into a
                                      select new { a, dataLocation = a.expressionResume.DataLocation }
                                      into a
                                      where
                                      a.dataLocation != null
                                      select new { a, bitOffset = (a.dataLocation.IsBitLocation ? a.dataLocation.BitNr : -1) })
                                 orderby ce.a.dataLocation.Area, ce.a.dataLocation.Offset, ce.bitOffset
                                 select append(ce.a.a.originVariable, ce.a.a.expressionResume)
                                     into origin
                                     group origin by origin.DataLocation.Area into g
                                     select new { Area = g.Key, Origins = g } into o
                                     select o;
            // The query runs here, so resolution and mutation happen during ToDictionary; keys are
            // area numbers.
            return originsByAreas.ToDictionary(o => o.Area, o => o.Origins.Cast<OriginVariable>().ToArray());
        }

        private static void VerifyOrigin(IDictionary<ushort, OriginVariable[]> originsByAreas)
        {
            foreach (var originsByArea in originsByAreas)
            {
                // Overlap-tracking state restarts for every area.
                bool previousDataLocationIsBitLocation = false;
                int previousBoundEndOffset = -1;
                int previousBoundEndOffsetWithBit = -1;
                int bitOffset = 0;
                foreach (var origin in originsByArea.Value)
                {
                    if (!origin.DataLocation.IsBitLocation && previousDataLocationIsBitLocation)
                    {
                        // When a byte variable follows bit variables, the bound grows to cover the
                        // bits' byte. For example, a bit at offset 4 with size 1 followed by a
                        // byte variable at offset 4 raises the bound to 4, so 4 <= 4 flags the
                        // overlap.
                        previousBoundEndOffsetWithBit = Math.Max(previousBoundEndOffsetWithBit, previousBoundEndOffset);
                    }
                    var offset = origin.DataLocation.Offset;
                    // This is the last offset the variable covers; offset 10 with size 4 gives 13.
                    var boundEndOffset = offset + origin.Size - 1;
                    // The bit mask only carries over between consecutive variables with the same
                    // end offset; otherwise it starts empty.
                    if (previousBoundEndOffset != boundEndOffset)
                    {
                        bitOffset = 0;
                    }
                    // BitNr 3 gives mask 8. The mask is only consulted for bit locations.
                    var bitPosition = 1 << origin.DataLocation.BitNr;
                    // A variable overlaps if it starts at or before the end of an earlier byte
                    // range, or if its bit is already taken. For example, offset 0 size 4 ends at
                    // 3, so a later variable at offset 2 is flagged.
                    if (offset <= previousBoundEndOffsetWithBit ||
                        (origin.DataLocation.IsBitLocation && (bitPosition & bitOffset) > 0))
                    {
                        String message = String.Format(CultureInfo.InvariantCulture, Strings.VerifyOriginVariables_VariableInMoreThanOneOrigin, origin.VariableName);
                        var msg = new Message(origin.ProjectHandle, origin.ObjectGuid, message, PELTELOR.ElreVia.Core.Messages.Severity.Error, false, origin.PositionId, origin.PositionOffset);
                        CompilationMessageStore.AddMessage(msg);
                    }
                    if (origin.DataLocation.IsBitLocation)
                    {
                        bitOffset |= bitPosition;
                    }
                    if (!origin.DataLocation.IsBitLocation)
                    {
                        // Only byte variables extend this bound directly. Bit variables in the
                        // same byte with different bits therefore never collide through it.
                        previousBoundEndOffsetWithBit = Math.Max(previousBoundEndOffsetWithBit, boundEndOffset);
                    }
                    previousBoundEndOffset = boundEndOffset;
                    previousDataLocationIsBitLocation = origin.DataLocation.IsBitLocation;
                }
            }
        }

        private void AttachEventManager()
        {
            AP.EventMgr.AfterLocation += OnAfterLocation;
        }

        private void OnAfterLocation(object sender, CompileEventArgs e)
        {
            var originsByAreas = GetOriginsByAreas();
            VerifyOrigin(originsByAreas);
            // Subscribers receive the resolved variables even when errors were reported.
            OnOriginVerified(originsByAreas);
        }

        private void OnOriginVerified(IDictionary<ushort, OriginVariable[]> originsByAreas)
        {
            // With no subscribers, the flattening step is skipped entirely.
            if (OriginVerified != null)
            {
                // Variables are flattened area by area in dictionary enumeration order, keeping
                // the sorted order within each area.
                var origins = originsByAreas.SelectMany(originsByArea => originsByArea.Value, (originsByArea, origin) => origin);
                var originVariables = origins.ToArray();
                OriginVerified(this, new OriginVerifiedEventArgs(originVariables));
            }
#pragma warning restore CS0618 // Type or member is obsolete
        }
    }
}
