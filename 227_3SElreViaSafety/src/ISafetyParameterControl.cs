using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety
{
    [ReleasedClass]
    public static class Guids
    {
        /// <summary>
        /// Fixed identity of the parameter control component; changing it breaks any lookup that
        /// uses this GUID.
        /// </summary>
        public static readonly Guid GUID_SAFETYPARAMETERCONTROL = new Guid("{DC4E0071-660C-4111-9E76-AF2109B7D2A9}");
    }
    
    [ReleasedClass]
    public static class SafetyViewHandle
    {
        /// <summary>
        /// Sentinel handle with the all-ones bit pattern; distinct from IntPtr.Zero, so callers
        /// must compare against this value rather than against zero.
        /// </summary>
        public static readonly System.IntPtr INVALID = (System.IntPtr)(-1);
    }

    [ReleasedClass]
    public class ParameterControlEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to false, so a handler that never sets Result reports failure or refusal.
        /// </summary>
        private bool _bResult = false;

        public ParameterControlEventArgs()
        {
        }

        public bool Result
        {
            get { return _bResult; }
            set { _bResult = value; }
        }
    }

    [ReleasedDelegate]
    public delegate void ParameterControlEventHandler(object sender, ParameterControlEventArgs e);

    [ReleasedInterface]
    public interface ISafetyParameterControl
    {
        /// <summary>
        /// Uses the Windows Forms AutoValidate setting, which governs when child controls validate
        /// as focus moves.
        /// </summary>
        AutoValidate AutoValidate { get; set; }
        string Name { get; set; }

        bool LoadDynamically { get; set; }
        // Init safety view with the specified cud data and select the specified facet for display
        bool InitializeSafetyView(string stDescriptionFileName, string stDataFileName, string stFacetName, bool bEditMode);
        
        // Get facet names and their values respectively
        bool GetParameterNamesAndValues(string stDescriptionFileName, string stDataFileName, string stFacetName, ref List<string> lstNames, ref List<string> lstValues);
        
        // Open a non-visual blob and return its handle
        bool OpenBlob(string stDescriptionFileName, string stDataFileName, string stFacetName, out System.IntPtr ulHandle);

        // Destroy safety view control
        void DestroyView();

        // Close non-visual blob with the specified handle
        bool CloseBlob(System.IntPtr ulHandle);

        // Return all paramaters to be printed. The return type is a double deck list. The first element is a list of parameter info about one
        // parameter. The second list of the second element is about the next parameter and so on.
        List<List<string>> GetParametersForPrinting();

        // whether the differences between the project file and the validation file is allowed?
        bool CheckFileConsistency(string stBlobFilePath, string stValidationFilePath);

        /// <summary>
        /// Handlers can set Result in the event args to report back to the raiser.
        /// </summary>
        event ParameterControlEventHandler StartEditing;
        event ParameterControlEventHandler EndEditing;
    }
}
