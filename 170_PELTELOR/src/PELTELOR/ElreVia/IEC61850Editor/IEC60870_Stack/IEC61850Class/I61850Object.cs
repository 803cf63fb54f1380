/*
 * Declares a small contract for objects that carry a name and a type as strings. Both properties
 * can be read and written, so code holding only the interface can rename an object or change its
 * type. No members beyond these two are required of implementers.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.IEC61850Editor.Controls.IEC61850Tree;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SecondarySystem;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.LogControl;
using PELTELOR.ElreVia.IEC61850Editor.UI.Editors;
using PELTELOR.ElreVia.IEC61850Editor.Customization;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.GSE;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class
{
    /// <summary>
    /// Implementers decide what the name and type strings mean; the interface itself attaches no
    /// rule to their values.
    /// </summary>
    interface I61850Object
    {
        String sName
        {
            get;
            set;
        }

        String sType
        {
            get;
            set;
        }
    }
}
