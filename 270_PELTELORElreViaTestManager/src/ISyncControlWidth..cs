using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Windows.Forms;
namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// keeps controls of different tables in sync by computing the maximum width
    /// </summary>
    [ReleasedInterface]
    public interface ISyncControlWidth
    {
        /// <summary>
        /// add a control to the list of synchronized controls
        /// </summary>
        /// <param name="control">control to synchronize; can be a <see cref="TableLayoutPanel"/> a <see cref="Label"/> or a <see cref="Control"/> derived class</param>
        [ReleasedAPI("5.1.0.0")]
        void AddControl(Control control);

        /// <summary>
        /// add all the controls in a table to the list
        /// </summary>
        /// <param name="table">table</param>
        /// <param name="column">column from which the controls where taken</param>
        [ReleasedAPI("5.1.0.0")]
        void AddTable(TableLayoutPanel table, int column = 0);

        /// <summary>
        /// set new default size and clears the added control list
        /// </summary>
        [ReleasedAPI("5.1.0.0")]
        void Clear();

        /// <summary>
        /// exclude a previously added control and don't change its width
        /// </summary>
        /// <param name="control">control that is excluded; control must be known</param>
        [ReleasedAPI("5.1.0.0")]
        void ExcludeControl(Control control);

        /// <summary>
        /// get the list of controls that are synchronized
        /// </summary>
        [ReleasedAPI("5.1.0.0")]
        IList<Control> Controls { get; }

        /// <summary>
        /// get the maximum computed width
        /// </summary>
        [ReleasedAPI("5.1.0.0")]
        int MaxWidth { get; }

        /// <summary>
        /// get the list of tables whose controls are synchronized
        /// </summary>
        [ReleasedAPI("5.1.0.0")]
        IList<TableLayoutPanel> Tables { get; }

        /// <summary>
        /// sets the size of all controls to the maximum width
        /// </summary>
        [ReleasedAPI("5.1.0.0")]
        void Update();
    }
}
