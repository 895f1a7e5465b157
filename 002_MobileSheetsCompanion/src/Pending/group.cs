// The smallest forms of the members other owners write that GroupControl calls; each goes when its
// real one is on main.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    // pending: mainA
    public partial class MainWindow
    {
        public FilterManager filterManager;
        public void RefreshEditors(Window? owner, int index, bool refreshAll) { }
    }
}
