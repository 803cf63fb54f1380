/*
 * Event data that carries the breadcrumb involved in a click or a content change.
 */
using System;

namespace ALDARIO.Combivis.Controls.BreadCrumbBar
{
	public class BreadCrumbEventArgs : EventArgs
	{
        public BreadCrumbEventArgs(BreadCrumb breadCrumb)
        {
            BreadCrumb = breadCrumb;
        }

        public BreadCrumb BreadCrumb { get; set; }

    }
}
