// Stand-in of the host (IDE core) type CategoryFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Settings of an input assistant category.</summary>
    [Flags]
    public enum CategoryFlags : long
    {
        None = 0,
        /// <summary>Types that can be instantiated.</summary>
        New = 1,
        ConfigurationOnly = 2,
        /// <summary>Items that are not declared yet may be chosen.</summary>
        NotDeclared = 4,
        Variables = 8,
        /// <summary>Shown as a page (tab) of its own.</summary>
        UseAsTab = 0x10,
        ShowTooltip = 0x20,
        SupportCodePreview = 0x40,
        /// <summary>Only signatures reached from the top level (not members of instances).</summary>
        TopLevelSignaturesOnly = 0x80,
        SupportedAttributes = 0x100,
        /// <summary>Only the methods and actions (sub signatures), not their POUs.</summary>
        SubSignaturesOnly = 0x200,
        /// <summary>Attached signatures (methods, actions) are shown.</summary>
        ShowAttached = 0x400,
        /// <summary>The items are asked for by an editor's completion list.</summary>
        IntelliSense = 0x800,
        /// <summary>The items are asked for by the text search (all items at once).</summary>
        RequestPreprocessedItems = 0x1000,
        /// <summary>Also the operators only experts use.</summary>
        ExpertMode = 0x2000,
        /// <summary>The text edited is a declaration.</summary>
        Declaration = 0x4000,
        /// <summary>Operators only, no keywords.</summary>
        OnlyOperators = 0x8000,
        SupportsParameters = 0x10000,
        /// <summary>The category waits until it is asked for (its items are not collected before).</summary>
        Suspended = 0x20000,
        /// <summary>Parameters read by the application (device outputs).</summary>
        ParametersInput = 0x40000,
        /// <summary>Parameters written by the application (device inputs).</summary>
        ParametersOutput = 0x80000,
        /// <summary>The inputs of the current POU (with the following flag: of its parent program or function block).</summary>
        VARS_INPUT = 0x100000,
        FIELDS_ADD_PARAMETER_DIR_INTRINIC_FUNCTIONBLOCK_PROGRAM = 0x200000,
        /// <summary>Variables: only the function block instances that are always used.</summary>
        ALWAYS_USED_FB_ONLY = 0x400000,
        /// <summary>Variables: only the local variables (not the global ones).</summary>
        LOCAL = 0x800000,
        // Names 051 uses (added for this build): list instances, list the documentation, hide the basic data types for TYPEOF.
        INSTANCE = 0x1000000,
        DOCUSORS = 0x2000000,
        HIDE_BASICDATATYPES_FOR_TYPEOF = 0x4000000,
        // Names 035 uses (added for this build): a category the user cannot hide; variable categories that list every declaration.
        CATEGORY_FLAG_NOT_HIDEABLE = 0x8000000,
        CATEGORY_FLAG_FIND_ALL_VAR_DECL = 0x10000000,
        // Names 065 uses (added for this build): a category whose items can be expanded; the generic (non-typed) listing.
        Expandable = 0x20000000,
        Generic = 0x40000000,
        // The name 273 uses: offer only POUs that carry the category's pragma.
        ShowOnlyIfPOUsHavePragma = 0x80000000,
        // Names 272 uses (added for this build; the enum is 64 bits wide for them): list global variables, list local
        // variables, offer the browse mode.
        ShowGlobalVariables = 0x100000000,
        ShowLocalVariables = 0x200000000,
        BrowseMode = 0x400000000
    }
}
