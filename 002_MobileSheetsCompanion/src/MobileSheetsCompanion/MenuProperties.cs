/*
 * Holds the checked or enabled state of menu options as plain boolean properties, grouped into
 * general toggles, a light/dark theme pair, and two option groups prefixed Rh and Lt. Each setter
 * only writes its backing field and raises no event. Listeners such as bound menu items learn of a
 * change only when onPropertyChanged is called afterwards with the property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MobileSheetsCompanion
{
    public class MenuProperties : INotifyPropertyChanged
    {

        /// <summary>
        /// Every setter below is a bare assignment, so assigning a property alone leaves bound menu
        /// items showing the old value until onPropertyChanged is called.
        /// </summary>
        private bool connectUsbChecked = false;
        public bool ConnectUsbChecked { get { return connectUsbChecked; } set => connectUsbChecked = value; }

        /// <summary>
        /// The field name differs from the property name, so a change notification for it must pass
        /// "QuickImportChecked", not "importChecked"; the same holds for AutoUpdatesChecked and its
        /// useAutoUpdate field.
        /// </summary>
        private bool importChecked = false;
        public bool QuickImportChecked { get { return importChecked; } set => importChecked = value; }

        private bool previewMenuChecked = false;
        public bool PreviewMenuChecked { get { return previewMenuChecked; } set => previewMenuChecked = value; }

        private bool useAutoUpdate = false;
        public bool AutoUpdatesChecked { get { return useAutoUpdate; } set => useAutoUpdate = value; }

        private bool autoConnect = false;
        public bool AutoConnectChecked { get { return autoConnect; } set => autoConnect = value; }

        private bool advancedEnabled = false;
        public bool EnableAdvancedChecked { get { return advancedEnabled; } set => advancedEnabled = value; }

        private bool logsEnabled = false;
        public bool EnableLogsChecked { get { return logsEnabled; } set => logsEnabled = value; }

        private bool diagnosticsEnabled = false;
        public bool DiagnosticsEnabled { get { return diagnosticsEnabled; } set => diagnosticsEnabled = value; }

        /// <summary>
        /// Starts as the only checked theme; setting either theme flag leaves the other unchanged.
        /// </summary>
        private bool lightTheme = true;
        public bool UseLightThemeChecked { get { return lightTheme; } set => lightTheme = value; }

        private bool darkTheme = false;
        public bool UseDarkThemeChecked { get { return darkTheme; } set => darkTheme = value; }

        /// <summary>
        /// In the Rh group only Auto starts checked, while the sized entries and Custom start
        /// unchecked; no setter here clears the group's other flags.
        /// </summary>
        private bool rhAutoChecked = true;
        public bool RhAutoChecked { get { return rhAutoChecked; } set => rhAutoChecked = value; }

        private bool rh14Checked = false;
        public bool Rh14Checked { get { return rh14Checked; } set => rh14Checked = value; }

        private bool rh16Checked = false;
        public bool Rh16Checked { get { return rh16Checked; } set => rh16Checked = value; }

        private bool rh18Checked = false;
        public bool Rh18Checked { get { return rh18Checked; } set => rh18Checked = value; }

        private bool rh20Checked = false;
        public bool Rh20Checked { get { return rh20Checked; } set => rh20Checked = value; }

        private bool rh22Checked = false;
        public bool Rh22Checked { get { return rh22Checked; } set => rh22Checked = value; }

        private bool rh24Checked = false;
        public bool Rh24Checked { get { return rh24Checked; } set => rh24Checked = value; }

        private bool rhCustomChecked = false;
        public bool RhCustomChecked { get { return rhCustomChecked; } set => rhCustomChecked = value; }

        /// <summary>
        /// Mirrors the Rh group: Auto starts checked, and setting any Lt flag does not uncheck its
        /// siblings.
        /// </summary>
        private bool ltAutoChecked = true;
        public bool LtAutoChecked { get { return ltAutoChecked; } set => ltAutoChecked = value; }

        private bool lt10Checked = false;
        public bool Lt10Checked { get { return lt10Checked; } set => lt10Checked = value; }

        private bool lt11Checked = false;
        public bool Lt11Checked { get { return lt11Checked; } set => lt11Checked = value; }

        private bool lt12Checked = false;
        public bool Lt12Checked { get { return lt12Checked; } set => lt12Checked = value; }

        private bool lt13Checked = false;
        public bool Lt13Checked { get { return lt13Checked; } set => lt13Checked = value; }

        private bool lt14Checked = false;
        public bool Lt14Checked { get { return lt14Checked; } set => lt14Checked = value; }

        private bool lt15Checked = false;
        public bool Lt15Checked { get { return lt15Checked; } set => lt15Checked = value; }

        private bool lt16Checked = false;
        public bool Lt16Checked { get { return lt16Checked; } set => lt16Checked = value; }

        private bool ltCustomChecked = false;
        public bool LtCustomChecked { get { return ltCustomChecked; } set => ltCustomChecked = value; }

        // Used for updating menu on property changes
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Listeners match the string against property names, so the argument names the public
        /// property such as "Rh16Checked", whatever the parameter is called.
        /// </summary>
        public void onPropertyChanged(string fieldName)
        {
            // With no subscribers the null-conditional call does nothing instead of throwing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(fieldName));
        }
    }
}
