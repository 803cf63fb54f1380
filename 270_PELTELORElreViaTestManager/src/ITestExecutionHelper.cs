using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Helper interface try to find objects in the Object Manager.
    /// </summary>
    [ReleasedInterface()]
    public interface ITestExecutionHelper
    {
        /// <summary>
        /// Finds an SVNode by the full path of an object (one which is retrieved from the object manager, use <see cref="GetObjectManagerFullPath"/> to get the object manager path first).
        /// The searched SVNode has to be in a structured view. Note that you can access the structured view <see cref="GetStructuredView"/>.
        /// </summary>
        /// <param name="iProjectHandle">Handle to a loaded project.</param>
		/// <param name="stPath">full path of the SVNode object</param>
		ISVNode FindSVNodeByPath(int iProjectHandle, string stPath);
		
		/// <summary>
		/// Finds an SVNode by the full path of an object (one which is retrieved from the object manager, use <see cref="GetObjectManagerFullPath"/> to get the object manager path first).
		/// Same as <see cref="FindSVNodeByPath"/>, except that null is returned instead of an exception when nothing is found.
		/// </summary>
		[ReleasedAPI("5.3.0.0")]
		ISVNode FindSVNodeByPathNoThrow(int iProjectHandle, string stPath);
        
		/// <summary>
		/// get the SVNode and according structured view for object manager path
		/// </summary>
		/// <param name="iProjectHandle">Handle to a loaded project.</param>
		/// <param name="stPath">full path of the SVNode object</param>
		/// <param name="optSVNode">outputs found SVNode usually for further operation</param>
		IStructuredView FindUniqueSVNodeAndAccordingStructuredView(int iProjectHandle, string stPath, out ISVNode optSVNode);

        /// <summary>
        /// Returns the full path of the SVNode of the object manager path (not of the structured view). E.g. the full object path of "Prog2" in the structured view is "ELREVIA_Koop"
        ///  => "Project\PLC_Prg\Prog2", but in the object manager it is "ELREVIA_Koop" => "Prog2"
        /// </summary>
        /// <param name="svnode">structured view node which shall be transformed into its object manager path</param>
        string GetObjectManagerFullPath(ISVNode svnode);
        
        /// <summary>
        /// Gets the structured view. Note that indirect structured views are resolved.
        /// </summary>
        /// <param name="nProjectHandle">Handle to a loaded project.</param>
        /// <param name="bDevicesSV">true: devices structured view, false: POU structured view</param>
        IStructuredView GetStructuredView(int nProjectHandle, bool bDevicesSV);

        /// <summary>
        /// Tests whether an object is a structured view.
        /// </summary>
        /// <param name="mos">any object you want to test</param>
        bool IsObjectInDeviceStructuredView(IMetaObjectStub mos);

        /// <summary>
        /// Gets a list off all object guids which has values at the given dotted object name path and the object type Type
        /// </summary>
        /// <param name="nProjectHandle">Handle to a loaded project.</param>
        /// <param name="stDottedObjectName">Object manager path with dotted syntax (e.g. most used case variableName.structElement1.structElement2).</param>
        /// <param name="objectType">type for the object</param>
        [ReleasedAPI("2.3.0.0")]
        Guid[] GetObjectsByNamePath(int nProjectHandle, string stDottedObjectName, Type objectType);

        /// <summary>
        /// returns the objects which fit to variableName
        /// </summary>
        /// <param name="projectHandle">project handle</param>
        /// <param name="variableName">variable that shall be fetched, can be POU variable or variable in structure</param>
        /// <returns>list of guids which has an fits to variableName, null if no object has been found</returns>
        [ReleasedAPI("5.3.0.0")]
        Guid[] GetGuidOfObjectsByName(int projectHandle, string objectName);

        /// <summary>
        /// Searches for an object of certain types by name and returns the first found object.
        /// </summary>
        /// <param name="projectHandle">Handle onto the project</param>
        /// <param name="objectName">name should be searched</param>
        /// <param name="toModify">indicator whether the object should be modified</param>
        /// <param name="allowedTypes">types that are allowed to be returned</param>
        /// <returns>return object or null</returns>
        [ReleasedAPI("5.3.0.0")]
        IMetaObject GetObjectByName(int projectHandle, string objectName, bool toModify, params Type[] allowedTypes);
    }
}
