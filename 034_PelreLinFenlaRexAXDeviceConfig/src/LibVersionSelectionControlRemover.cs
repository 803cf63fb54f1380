/*
 * Removes a tab page from a TabControl once that page is placed into one, then selects a sibling
 * page. Initialize subscribes to the page's ParentChanged event. When the page's new parent is a
 * TabControl, ReorderTabPages unsubscribes, finds the page holding the target control's type and
 * the page holding a LibVersionSelectionControlProxy, removes the former and selects the latter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class LibVersionSelectionControlRemover : IDisposable
    {
        private readonly IVersionSelectionControl _targetObj;
        private Control _tabPage;

        private bool disposedValue;

        public LibVersionSelectionControlRemover(IVersionSelectionControl targetControl)
        {
            _targetObj = targetControl;
        }

        /// <summary>
        /// Unsubscribing before subscribing means calling Initialize twice on the same page still
        /// attaches only one handler.
        /// </summary>
        public void Initialize(Control tabPage)
        {
            _tabPage = tabPage;
            if (_tabPage == null) return;

            _tabPage.ParentChanged -= OnTabPageParentChanged;
            _tabPage.ParentChanged += OnTabPageParentChanged;
        }

        private void OnTabPageParentChanged(object sender, EventArgs e)
        {
            if (sender is Control control)
            {
                // If the new parent is not a TabControl, for example null, nothing happens and the
                // handler stays attached for a later change.
                ReorderTabPages(control.Parent as TabControl);
            }
        }

        private void ReorderTabPages(TabControl tabControl)
        {
            if (tabControl == null) return;

            // Detaching and clearing here makes the removal run at most once, and leaves Dispose
            // nothing to detach.
            _tabPage.ParentChanged -= OnTabPageParentChanged;
            _tabPage = null;

            var ourTabPage = FindTabPage(tabControl, _targetObj.GetType());
            var ngTabPage = FindTabPage(tabControl, typeof(LibVersionSelectionControlProxy));

            if (ourTabPage != null)
            {
                // 우리 탭은 제거
                tabControl.TabPages.Remove(ourTabPage);
            }
            if (ngTabPage != null)
            {
                tabControl.SelectedTab = ngTabPage;
            }

        }

        /// <summary>
        /// Only direct children of each page are checked, and the first matching page is returned.
        /// A child matches when its own type is controlType or a base type of controlType.
        /// </summary>
        private TabPage FindTabPage(Control tabControl, Type controlType)
        {
            if (tabControl == null) return null;
            foreach (var control in tabControl.Controls)
            {
                if(control is TabPage tabPage)
                {
                    foreach(var contained in tabPage.Controls)
                    {
                        if (contained.GetType().IsAssignableFrom(controlType))
                            return tabPage;
                    }
                }
            }
            return null;
        }


        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_tabPage != null)
                    {
                        _tabPage.ParentChanged -= OnTabPageParentChanged;
                    }
                }

                disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
