// Interim forms of MainWindow.cs's selection members (mwb-import brings MainWindow.cs into the build); each goes
// when MainWindow.cs is on main.
using System.Collections.Generic;
using Avalonia.Controls;

namespace MobileSheetsCompanion
{
    // pending: mwb-import
    public partial class MainWindow : UserControl
    {
        public void SelectAll(bool selected) { }
        public void SelectRange(int index, bool selected) { }
        private void SelectBySort(bool selected) { }
        public void MainMenuOptionSelected(int optionId) { }
    }
}
