// Plain replacement of TD.SandBar's MenuPopupEventArgs (commercial toolbar suite, not served by any registry): not the real library.
using System;

namespace TD.SandBar
{
    public class MenuPopupEventArgs : EventArgs
    {
    }
}
