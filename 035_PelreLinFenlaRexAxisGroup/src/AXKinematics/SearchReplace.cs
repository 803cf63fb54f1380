/*
 * Exposes an axis group's kinematic parameters to search-and-replace and writes replacements back.
 * GetSearchableTextBlocks splits the parameters into axis mappings (names found case-insensitively
 * in Constants.AXIS_LIST) and all the others. It encodes each one as an AxisGroupPosition whose
 * long id becomes the block's position, then sorts the blocks by the decoded positions. Replace
 * decodes that id again to get the part, parameter id and column, and rebuilds that parameter's
 * value with the replacement. Match limits all this to projects whose root controller is a
 * supported device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.AxisGroup.AXKinematics;
using PelreLin.FenlaRex.AxisGroup.AxisGroupObject;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    /// <summary>
    /// SearchReplace for AXKinematics.
    /// </summary>
    [TypeGuidAttribute("{6C6DAA12-A515-4637-86B5-49C7F3557283}")]
    public class SearchReplace : IDiaKinematicSearchReplace
    {
        /// <summary>
        /// Throws for an empty GUID; otherwise returns true only if the root controller's device
        /// object matches an id in SUPPORT_CONTROLLER_ID_LIST.
        /// </summary>
        public bool Match(int projectHandle, Guid objectGuid)
        {
            if (objectGuid.Equals(Guid.Empty))
            {
                throw new ArgumentException("Guid Empty!");
            }

            var rootGuid = APEnvironment.PSHelper.GetRootControllerGuid(objectGuid, projectHandle); // controller root guid
            var controllerDeviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(rootGuid, projectHandle); // device object of controller

            if (Constants.SUPPORT_CONTROLLER_ID_LIST.Any(id => DeviceTypeHelper.IsSameDevice(controllerDeviceObj, id)))
            {
                return true;
            }

            return false;
        }

        public SearchableTextBlock[] GetSearchableTextBlocks(IDiaAxisGroupObject ag)
        {
            // Joins axis-mapping blocks and parameter blocks; join order does not matter because
            // the next line sorts them.
            var stbs = Fun.Join(new[] { GetAxisMappingBlocks(AxisGroupPositionPart.SINGLE_AXIS, ag), GetParamBlocks(AxisGroupPositionPart.PARAM, ag) });
            // Sorting uses CompareSTBs, so the block order follows AxisGroupPosition order, not
            // the order of the Params list.
            return Fun.ToArr(Fun.Sorted(CompareSTBs, stbs));
        }

        public void Replace(IDiaAxisGroupObject ag, long nPosition, int nLength, string stReplacement)
        {
            var agp = AxisGroupObject.AxisGroupPosition.FromPosition(nPosition);
            // Does nothing if the position cannot be decoded into an AxisGroupPosition or the
            // selection length is zero.
            if (agp == null || nLength == 0)
            {
                return;
            }

            // no need to replace in axis group name or in driver
            switch (agp.Part)
            {
                // The group name and driver parts are left unchanged; SINGLE_AXIS and PARAM both
                // name a parameter by id, so both take the same edit path.
                case AxisGroupPositionPart.AG_NAME:
                case AxisGroupPositionPart.DRIVER:
                    break;
                case AxisGroupPositionPart.SINGLE_AXIS:
                case AxisGroupPositionPart.PARAM:
                    ReplaceInParam(ag, agp, nLength, stReplacement);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Get all STBs from single axis section.
        /// </summary>
        private IEnumerable<SearchableTextBlock> GetAxisMappingBlocks(AxisGroupPositionPart part, IDiaAxisGroupObject ag)
        {
            if (ag == null)
            {
                yield break;
            }

            foreach (var param in ag.Kinematic.Params)
            {
                if (Constants.AXIS_LIST.Any(axis => axis.Equals(param.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    // Column 0 makes each block start at the beginning of the parameter value, so
                    // a replace column is an offset inside that value.
                    var agp = new AxisGroupObject.AxisGroupPosition(part, param.Id, 0);
                    yield return STB(agp.PositionRegular, param.Value);
                }
            }
        }

        /// <summary>
        /// Get all STBs from parameter section.
        /// </summary>
        private IEnumerable<SearchableTextBlock> GetParamBlocks(AxisGroupPositionPart part, IDiaAxisGroupObject ag)
        {
            if (ag == null)
            {
                yield break;
            }

            foreach (var param in ag.Kinematic.Params)
            {
                // The exact complement of the filter in GetAxisMappingBlocks, so each parameter
                // falls into exactly one of the two sections.
                if (!Constants.AXIS_LIST.Any(axis => axis.Equals(param.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    var agp = new AxisGroupObject.AxisGroupPosition(part, param.Id, 0);
                    yield return STB(agp.PositionRegular, param.Value);
                }
            }
        }

        private int CompareSTBs(SearchableTextBlock stb1, SearchableTextBlock stb2)
        {
            return AxisGroupPosition.Compare(AxisGroupPosition.FromPosition(stb1.PositionIds[0]), AxisGroupPosition.FromPosition(stb2.PositionIds[0]));
        }

        private SearchableTextBlock STB(long nPositionId, string stText)
        {
            // Each block carries one position id with offset 0, so the whole text maps to that
            // single position.
            return new SearchableTextBlock() { PositionIds = new[] { nPositionId }, PositionOffsets = new int[1], Text = stText };
        }

        private void ReplaceInParam(IDiaAxisGroupObject ag, AxisGroupObject.AxisGroupPosition agp, int nLength, string stReplacement)
        {
            var param = ObjectHelper.FindParam(ag, agp.Id);
            // A missing parameter or an empty value is skipped without any change.
            if (param != null && param.Value.Length > 0)
            {
                var stModified = ReplaceInString(param.Value, (int)agp.Column, nLength, stReplacement);
                // The parameter is replaced by a new ParameterValue with the same name and id, so
                // it moves to the end of Params; searches are unaffected because blocks are sorted
                // by position.
                ag.Kinematic.Params.Remove(param);
                ag.Kinematic.Params.Add(new ParameterValue(param.Name, param.Id, stModified));
            }
        }

        private string ReplaceInString(string stOrig, int nOffset, int nLength, string stReplacement)
        {
            int nStart, nActLen;
            // NormalizeSelection derives nStart and nActLen from the offset, length and
            // stOrig.Length. For "abcdef", offset 2, length 3 and replacement "X", if these come
            // back unchanged the result is "ab" + "X" + "f" = "abXf".
            CommonService.NormalizeSelection(nOffset, nLength, stOrig.Length, out nStart, out nActLen);
            return stOrig.Substring(0, nStart) + stReplacement + stOrig.Substring(nStart + nActLen);
        }

        /// <summary>
        /// IDeviceTypeHelper.
        /// </summary>
        protected virtual IDeviceTypeHelper DeviceTypeHelper => APEnvironment.UtilityAllocator.GetUtility<IDeviceTypeHelper>();

        /// <summary>
        /// IDiaObjectHelperProvider.
        /// </summary>
        protected virtual IDiaObjectHelperProvider ObjectHelper => APEnvironment.AxisGroupObjectHelper;
    }
}
