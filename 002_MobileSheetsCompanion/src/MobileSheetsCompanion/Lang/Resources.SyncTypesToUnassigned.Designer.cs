#pragma warning disable 1591

namespace MobileSheetsCompanion.Lang {
    using System;
    
    
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to Import or Export.
        /// </summary>
        public static string sync_types_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("sync_types_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Synchronize.
        /// </summary>
        public static string sync_types_2 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("sync_types_2", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2.
        /// </summary>
        public static string sync_types_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("sync_types_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Example:.
        /// </summary>
        public static string sysExExample {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("sysExExample", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string system_default {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("system_default", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Display Preferences.
        /// </summary>
        public static string system_display_preferences {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("system_display_preferences", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content:.
        /// </summary>
        public static string systemInfoLabel_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("systemInfoLabel_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to tab.
        /// </summary>
        public static string tab_separator {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tab_separator", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string tablet_error {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tablet_error", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Global Music: {0}.
        /// </summary>
        public static string tablet_global_music {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tablet_global_music", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name: {0}.
        /// </summary>
        public static string tablet_name {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tablet_name", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Screen Orientation:.
        /// </summary>
        public static string tablet_orientation_label_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tablet_orientation_label_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not enough memory to create setlist backup. Backups were not created due to the use of the Global Music folder..
        /// </summary>
        public static string tablet_out_of_mem_backup {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tablet_out_of_mem_backup", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Take Photo.
        /// </summary>
        public static string take_photo {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("take_photo", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tap.
        /// </summary>
        public static string tap {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tap", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tap Action.
        /// </summary>
        public static string tap_action_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tap_action_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the action triggered when a note connects to the tablet.
        /// </summary>
        public static string tap_action_summary {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tap_action_summary", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tap Again to Confirm.
        /// </summary>
        public static string tap_again_confirm {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tap_again_confirm", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tap Preferences.
        /// </summary>
        public static string tap_preferences {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tap_preferences", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tap to Connect.
        /// </summary>
        public static string tap_to_connect {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tap_to_connect", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tap tempo button in tempo:.
        /// </summary>
        public static string tapTempoButton_uid_Content {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tapTempoButton_uid_Content", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tempo.
        /// </summary>
        public static string tempo {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tempo", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tempo of song cannot be shifted..
        /// </summary>
        public static string tempo_shift_not_supported {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tempo_shift_not_supported", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tempo Shift?.
        /// </summary>
        public static string tempo_shift_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tempo_shift_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tempo:.
        /// </summary>
        public static string tempoLabel_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tempoLabel_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tempos.
        /// </summary>
        public static string tempos_uid_Content {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tempos_uid_Content", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tempos:.
        /// </summary>
        public static string temposLabel_uid_Content {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("temposLabel_uid_Content", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tempos:.
        /// </summary>
        public static string temposLabelText_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("temposLabelText_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Gestures.
        /// </summary>
        public static string test_gestures {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("test_gestures", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test:.
        /// </summary>
        public static string test_midi_command_uid_Content {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("test_midi_command_uid_Content", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        public static string text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Data.
        /// </summary>
        public static string text_copy_options_0 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_copy_options_0", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy All.
        /// </summary>
        public static string text_copy_options_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_copy_options_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2.
        /// </summary>
        public static string text_copy_options_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_copy_options_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Display Settings.
        /// </summary>
        public static string text_display_settings {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_display_settings", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to load text document..
        /// </summary>
        public static string text_document_failed {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_document_failed", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TextEditor.
        /// </summary>
        public static string text_editor_activity_name {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_editor_activity_name", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Settings.
        /// </summary>
        public static string text_header {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_header", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Preferences.
        /// </summary>
        public static string text_preferences {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_preferences", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You will need to restart Mobile Sheets for the settings to apply..
        /// </summary>
        public static string text_settings_applied {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_settings_applied", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Size.
        /// </summary>
        public static string text_size_prompt {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("text_size_prompt", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string textAlignments_0 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textAlignments_0", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left.
        /// </summary>
        public static string textAlignments_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textAlignments_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right.
        /// </summary>
        public static string textAlignments_2 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textAlignments_2", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3.
        /// </summary>
        public static string textAlignments_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textAlignments_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2.
        /// </summary>
        public static string textAlignmentValues_0 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textAlignmentValues_0", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0.
        /// </summary>
        public static string textAlignmentValues_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textAlignmentValues_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1.
        /// </summary>
        public static string textAlignmentValues_2 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textAlignmentValues_2", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3.
        /// </summary>
        public static string textAlignmentValues_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textAlignmentValues_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color:.
        /// </summary>
        public static string textColorLabel_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textColorLabel_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Text Display Settings.
        /// </summary>
        public static string textDisplaySettingsDefaultTitle {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textDisplaySettingsDefaultTitle", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Display Preferences.
        /// </summary>
        public static string textDisplaySettingsTitle {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textDisplaySettingsTitle", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size:.
        /// </summary>
        public static string textSizeLabel_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textSizeLabel_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Size:.
        /// </summary>
        public static string textSizeLabel2_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("textSizeLabel2_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Theirs.
        /// </summary>
        public static string theirs_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("theirs_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Theme.
        /// </summary>
        public static string theme {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("theme", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thickness.
        /// </summary>
        public static string thickness {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("thickness", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Head Tilt Down.
        /// </summary>
        public static string tilt_head_down {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tilt_head_down", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action triggered by head tilt down gesture.
        /// </summary>
        public static string tilt_head_down_desc {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tilt_head_down_desc", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Head Tilt Down Action:.
        /// </summary>
        public static string tilt_head_down_label {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tilt_head_down_label", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Head Tilt Up.
        /// </summary>
        public static string tilt_head_up {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tilt_head_up", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action triggered by head tilt up gesture.
        /// </summary>
        public static string tilt_head_up_desc {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tilt_head_up_desc", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Head Tilt Up Action:.
        /// </summary>
        public static string tilt_head_up_label {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tilt_head_up_label", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time Between Saves (ms):.
        /// </summary>
        public static string time_between_saves_label {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("time_between_saves_label", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout:.
        /// </summary>
        public static string timeout_label {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("timeout_label", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time Signature:.
        /// </summary>
        public static string timeSigLabel_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("timeSigLabel_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aggressive Crop.
        /// </summary>
        public static string title_aggressive_crop {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_aggressive_crop", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Zoom Out.
        /// </summary>
        public static string title_allow_zoom_out {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_allow_zoom_out", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Scroll Page Speed.
        /// </summary>
        public static string title_asps_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_asps_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Associate Audio.
        /// </summary>
        public static string title_associate_audio {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_associate_audio", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Scroll Text Speed.
        /// </summary>
        public static string title_astb_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_astb_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Load Filters.
        /// </summary>
        public static string title_auto_load_filters {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_auto_load_filters", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Size Font.
        /// </summary>
        public static string title_auto_size_font_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_auto_size_font_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Capo Display.
        /// </summary>
        public static string title_bar_caption_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_bar_caption_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculate Duration on Selection.
        /// </summary>
        public static string title_calc_duration_audio_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_calc_duration_audio_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AutoCapitalize Fields.
        /// </summary>
        public static string title_capitalize_fields {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_capitalize_fields", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Capo Settings.
        /// </summary>
        public static string title_capo_settings {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_capo_settings", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chord Localization.
        /// </summary>
        public static string title_chord_localization {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_chord_localization", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear File Filters on Exit.
        /// </summary>
        public static string title_clear_filters_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_clear_filters_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clock Display.
        /// </summary>
        public static string title_clock_settings {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_clock_settings", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Subdirectories by KeySignature/Tempo/TimeSignature.
        /// </summary>
        public static string title_create_subdirs {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_create_subdirs", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setlist Groups on App Startup.
        /// </summary>
        public static string title_custom_group_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_custom_group_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Display Preferences.
        /// </summary>
        public static string title_default_display_settings {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_default_display_settings", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Original Files After Send.
        /// </summary>
        public static string title_delete_after_copy {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_delete_after_copy", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detect Key:.
        /// </summary>
        public static string title_detect_key_by {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_detect_key_by", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable MIDI.
        /// </summary>
        public static string title_disable_midi {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_disable_midi", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable File Encoding.
        /// </summary>
        public static string title_enable_encoding_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_enable_encoding_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Facial Gesture Support.
        /// </summary>
        public static string title_enable_face_gestures_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_enable_face_gestures_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expose Database Tables.
        /// </summary>
        public static string title_expose_database {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_expose_database", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extract PDF Metadata.
        /// </summary>
        public static string title_extract_pdf_metadata {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_extract_pdf_metadata", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Facial Gestures.
        /// </summary>
        public static string title_face_actions_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_face_actions_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format:.
        /// </summary>
        public static string title_format {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_format", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Chord Brackets in All Songs.
        /// </summary>
        public static string title_hide_chord_brackets {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_hide_chord_brackets", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore Articles in Sort by Title.
        /// </summary>
        public static string title_ignore_articles {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_ignore_articles", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import PDF Bookmarks.
        /// </summary>
        public static string title_import_pdf_bookmarks {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_import_pdf_bookmarks", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instant Page Turns.
        /// </summary>
        public static string title_instant_page_turns {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_instant_page_turns", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Join Images.
        /// </summary>
        public static string title_join_images {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_join_images", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sort Language.
        /// </summary>
        public static string title_language_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_language_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normalized Language.
        /// </summary>
        public static string title_language_sort_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_language_sort_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load Entire Setlist Without Waiting.
        /// </summary>
        public static string title_load_entire_setlist {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_load_entire_setlist", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load Next Song After:.
        /// </summary>
        public static string title_load_next_song_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_load_next_song_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Size Font.
        /// </summary>
        public static string title_max_size_font_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_max_size_font_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MIDI Actions.
        /// </summary>
        public static string title_midi_actions {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_midi_actions", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MIDI Out Device Type.
        /// </summary>
        public static string title_midi_device_type {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_midi_device_type", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Echo back to a MIDI Out.
        /// </summary>
        public static string title_midi_echo {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_midi_echo", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receive MIDI Channel:.
        /// </summary>
        public static string title_midi_recv_channel {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_midi_recv_channel", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select MIDI In and Out Devices.
        /// </summary>
        public static string title_midi_select_devices {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_midi_select_devices", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send MIDI Channel:.
        /// </summary>
        public static string title_midi_send_channel {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_midi_send_channel", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modulate Song on Capo Down.
        /// </summary>
        public static string title_modulate_capo_down {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_modulate_capo_down", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple Channels.
        /// </summary>
        public static string title_multiple_channels {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_multiple_channels", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normalize.
        /// </summary>
        public static string title_normalize_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_normalize_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirmation.
        /// </summary>
        public static string title_options_0 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_options_0", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reboot.
        /// </summary>
        public static string title_options_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_options_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2.
        /// </summary>
        public static string title_options_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_options_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Directives.
        /// </summary>
        public static string title_output_directives {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_output_directives", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Alignment.
        /// </summary>
        public static string title_page_alignment_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_page_alignment_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Margins.
        /// </summary>
        public static string title_page_margins {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_page_margins", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pitch Wheel Channel.
        /// </summary>
        public static string title_pitch_wheel_channel_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_pitch_wheel_channel_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Automatic Song Scrolling.
        /// </summary>
        public static string title_pitch_wheel_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_pitch_wheel_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Place Chords Above.
        /// </summary>
        public static string title_place_chords_above {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_place_chords_above", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Populate Fields from Audio File Metadata.
        /// </summary>
        public static string title_populate_fields_audio {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_populate_fields_audio", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prevent Scroll Wrapping.
        /// </summary>
        public static string title_prevent_loop {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_prevent_loop", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use One Based Page Speeds.
        /// </summary>
        public static string title_pw_one_based_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_pw_one_based_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Filters and Groups on App Close.
        /// </summary>
        public static string title_reset_filters_groups_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_reset_filters_groups_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrap Scroll Position on New Song.
        /// </summary>
        public static string title_rlp_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_rlp_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alternating Row Colors.
        /// </summary>
        public static string title_row_colors_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_row_colors_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formatted Text.
        /// </summary>
        public static string title_show_formatted_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_show_formatted_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Next Item In List.
        /// </summary>
        public static string title_show_next_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_show_next_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show One Song in Lists.
        /// </summary>
        public static string title_show_one_song {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_show_one_song", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Slider in Preview.
        /// </summary>
        public static string title_show_preview_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_show_preview_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Setlist Duration.
        /// </summary>
        public static string title_show_setlist_duration_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_show_setlist_duration_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Song Count.
        /// </summary>
        public static string title_show_song_count_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_show_song_count_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Toolbar.
        /// </summary>
        public static string title_show_toolbar_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_show_toolbar_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip One Song Groups.
        /// </summary>
        public static string title_skip_one_song_groups {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_skip_one_song_groups", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Always Show Slider in Preview.
        /// </summary>
        public static string title_slider_only_preview_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_slider_only_preview_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Case Insensitive Sorting.
        /// </summary>
        public static string title_sort_ignore_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_sort_ignore_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Swipe Tab Order.
        /// </summary>
        public static string title_tab_order_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_tab_order_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Align:.
        /// </summary>
        public static string title_text_align_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_text_align_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Size:.
        /// </summary>
        public static string title_text_size_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_text_size_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Headphones To Transpose Songs.
        /// </summary>
        public static string title_uhpt_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_uhpt_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Dark Theme.
        /// </summary>
        public static string title_use_dark_theme_pref {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_use_dark_theme_pref", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Fields as Song Title.
        /// </summary>
        public static string title_use_fields_song {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_use_fields_song", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Two Columns.
        /// </summary>
        public static string title_use_two_columns {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_use_two_columns", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrap Text.
        /// </summary>
        public static string title_wrap_text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("title_wrap_text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Title:.
        /// </summary>
        public static string titleLabel_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("titleLabel_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Swipe.
        /// </summary>
        public static string toggle_uid_OffContent {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("toggle_uid_OffContent", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tap.
        /// </summary>
        public static string toggle_uid_OnContent {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("toggle_uid_OnContent", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Toolbox.
        /// </summary>
        public static string toolboxWindowTitle_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("toolboxWindowTitle_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top:.
        /// </summary>
        public static string top_label_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("top_label_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Count:.
        /// </summary>
        public static string totalPagesLabel_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("totalPagesLabel_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Touch Action.
        /// </summary>
        public static string touch_action_activity_name {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_action_activity_name", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Highlights.
        /// </summary>
        public static string touch_actions_0 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_0", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Item.
        /// </summary>
        public static string touch_actions_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Page Down.
        /// </summary>
        public static string touch_actions_10 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_10", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Slideshow Down.
        /// </summary>
        public static string touch_actions_11 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_11", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Slideshow Up.
        /// </summary>
        public static string touch_actions_12 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_12", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate Table Down.
        /// </summary>
        public static string touch_actions_13 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_13", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate Table Up.
        /// </summary>
        public static string touch_actions_14 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_14", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Text Down.
        /// </summary>
        public static string touch_actions_15 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_15", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Text Left.
        /// </summary>
        public static string touch_actions_16 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_16", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Zoom Out.
        /// </summary>
        public static string touch_actions_17 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_17", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Zoom In.
        /// </summary>
        public static string touch_actions_18 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_18", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Scrollbars.
        /// </summary>
        public static string touch_actions_19 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_19", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Previous Item.
        /// </summary>
        public static string touch_actions_2 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_2", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Title Bar.
        /// </summary>
        public static string touch_actions_20 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_20", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle View.
        /// </summary>
        public static string touch_actions_21 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_21", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Word Wrap.
        /// </summary>
        public static string touch_actions_22 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_22", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom Lyrics In.
        /// </summary>
        public static string touch_actions_23 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_23", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom Lyrics Out.
        /// </summary>
        public static string touch_actions_24 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_24", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string touch_actions_25 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_25", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Menu.
        /// </summary>
        public static string touch_actions_26 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_26", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Page Left.
        /// </summary>
        public static string touch_actions_27 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_27", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Page Right.
        /// </summary>
        public static string touch_actions_28 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_28", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Page Up.
        /// </summary>
        public static string touch_actions_29 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_29", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Setlist Item.
        /// </summary>
        public static string touch_actions_3 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_3", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch View.
        /// </summary>
        public static string touch_actions_30 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_30", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tab.
        /// </summary>
        public static string touch_actions_31 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_31", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Actionbar.
        /// </summary>
        public static string touch_actions_32 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_32", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Previous Setlist Item.
        /// </summary>
        public static string touch_actions_4 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_4", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom In.
        /// </summary>
        public static string touch_actions_5 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_5", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom Out.
        /// </summary>
        public static string touch_actions_6 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_6", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Setlist Down.
        /// </summary>
        public static string touch_actions_7 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_7", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Setlist Up.
        /// </summary>
        public static string touch_actions_8 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_8", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Page Down or Speed Up.
        /// </summary>
        public static string touch_actions_9 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_9", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 33.
        /// </summary>
        public static string touch_actions_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_actions_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Touch Preferences.
        /// </summary>
        public static string touch_activity_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_activity_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Touch Button Position.
        /// </summary>
        public static string touch_button_pos {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_button_pos", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Touch Gesture:.
        /// </summary>
        public static string touch_link_from {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_link_from", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Touch Action:.
        /// </summary>
        public static string touch_link_to {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("touch_link_to", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One.
        /// </summary>
        public static string track_list_options_0 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("track_list_options_0", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple.
        /// </summary>
        public static string track_list_options_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("track_list_options_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2.
        /// </summary>
        public static string track_list_options_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("track_list_options_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track Title.
        /// </summary>
        public static string track_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("track_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track Transfer Complete.
        /// </summary>
        public static string track_transfer_complete {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("track_transfer_complete", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track List:.
        /// </summary>
        public static string trackListLabel_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("trackListLabel_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sending setlist database back to tablet..
        /// </summary>
        public static string transfer_db_file {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transfer_db_file", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Transfer.
        /// </summary>
        public static string transfer_error_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transfer_error_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer Progress.
        /// </summary>
        public static string transfer_progress {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transfer_progress", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing song data from tablet..
        /// </summary>
        public static string transfer_song_data {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transfer_song_data", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sending blank setlist database to tablet.. 
        ///
        ///This may take a few moments..
        /// </summary>
        public static string transferring_files_msg {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transferring_files_msg", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transferring Files.
        /// </summary>
        public static string transferring_files_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transferring_files_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing songs and groups from tablet database..
        /// </summary>
        public static string transferring_from_tablet {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transferring_from_tablet", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applying custom setlist group changes..
        /// </summary>
        public static string transferring_group_changes {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transferring_group_changes", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Notes.
        /// </summary>
        public static string transferring_notes {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transferring_notes", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transparency:.
        /// </summary>
        public static string transparencyLabel_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transparencyLabel_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string transposeMethods_0 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transposeMethods_0", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        public static string transposeMethods_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transposeMethods_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2.
        /// </summary>
        public static string transposeMethods_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transposeMethods_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0.
        /// </summary>
        public static string transposeMethodValues_0 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transposeMethodValues_0", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1.
        /// </summary>
        public static string transposeMethodValues_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transposeMethodValues_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2.
        /// </summary>
        public static string transposeMethodValues_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("transposeMethodValues_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try Again.
        /// </summary>
        public static string tryAgain {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("tryAgain", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn Follower Page Actions:.
        /// </summary>
        public static string turn_follower_pages_uid_Content {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_follower_pages_uid_Content", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn Left.
        /// </summary>
        public static string turn_left {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_left", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action triggered by turning head left gesture.
        /// </summary>
        public static string turn_left_desc {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_left_desc", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn Left Action:.
        /// </summary>
        public static string turn_left_label {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_left_label", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn Off (Annotate)You won&apos;t be able to turn pages using &lt;b&gt;foot pedals&lt;/b&gt; or the &lt;b&gt;on-screen controls&lt;/b&gt; while annotating. Use these buttons to temporarily disable page turning and continue annotating..
        /// </summary>
        public static string turn_off_met_annot_uid_Text {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_off_met_annot_uid_Text", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn Right.
        /// </summary>
        public static string turn_right {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_right", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action triggered by turning head right gesture.
        /// </summary>
        public static string turn_right_desc {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_right_desc", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn Right Action:.
        /// </summary>
        public static string turn_right_label {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_right_label", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn Two Backward.
        /// </summary>
        public static string turn_two_backward {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_two_backward", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn Two Forward.
        /// </summary>
        public static string turn_two_forward {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("turn_two_forward", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Animations.
        /// </summary>
        public static string two_page_turn_mode_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("two_page_turn_mode_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Either.
        /// </summary>
        public static string two_page_turn_modes_0 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("two_page_turn_modes_0", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set of 2.
        /// </summary>
        public static string two_page_turn_modes_1 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("two_page_turn_modes_1", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single.
        /// </summary>
        public static string two_page_turn_modes_2 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("two_page_turn_modes_2", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3.
        /// </summary>
        public static string two_page_turn_modes_count {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("two_page_turn_modes_count", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string type {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("type", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to access selected camera.
        /// </summary>
        public static string unable_access_camera {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_access_camera", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to access music library. Is Mobile Sheets installed? Is it configured to use the Global Music folder?.
        /// </summary>
        public static string unable_access_music {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_access_music", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to access music library. Try another connection method.
        /// </summary>
        public static string unable_access_try_another {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_access_try_another", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to tablet.
        /// </summary>
        public static string unable_connect_tablet {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_connect_tablet", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available: &apos;{0}.
        /// </summary>
        public static string unable_connect_tablet_err_list {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_connect_tablet_err_list", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable To Connect.
        /// </summary>
        public static string unable_connect_tablet_err_list_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_connect_tablet_err_list_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LAN devices on the same network:
        ///
        ///&apos;{0}
        ///
        ///USB deployments:
        ///&apos;{1}.
        /// </summary>
        public static string unable_connect_tablet_err_list2 {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_connect_tablet_err_list2", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is the tablet connected to your computer? Please allow your tablet to mount on your computer if prompted..
        /// </summary>
        public static string unable_connect_tablet_err_usb {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_connect_tablet_err_usb", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Connect.
        /// </summary>
        public static string unable_connect_tablet_err_usb_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_connect_tablet_err_usb_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PDF document file may be invalid or password protected..
        /// </summary>
        public static string unable_convert_pdf_msg {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_convert_pdf_msg", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to convert PDF to Image.
        /// </summary>
        public static string unable_convert_pdf_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_convert_pdf_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to create database from PC backup..
        /// </summary>
        public static string unable_create_db_from_pc {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_create_db_from_pc", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Database.
        /// </summary>
        public static string unable_create_db_from_pc_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_create_db_from_pc_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to create file &apos;{0}&apos;.
        /// </summary>
        public static string unable_create_file {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_create_file", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to find camera with name &apos;{0}&apos;. Please change camera in settings..
        /// </summary>
        public static string unable_find_camera {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_find_camera", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to retrieve duration. Is audio file in a supported format?.
        /// </summary>
        public static string unable_get_duration_err {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_get_duration_err", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to initialize face tracker. Facial gestures will be disabled..
        /// </summary>
        public static string unable_init_face {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_init_face", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to launch adb on local machine..
        /// </summary>
        public static string unable_launch_adb {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_launch_adb", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Launch ADB.
        /// </summary>
        public static string unable_launch_adb_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_launch_adb_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to open setlist database file to send data..
        /// </summary>
        public static string unable_open_file_send {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_open_file_send", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to open setlist database file to transfer.
        /// </summary>
        public static string unable_open_file_transfer {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_open_file_transfer", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to extract all file metadata..
        /// </summary>
        public static string unable_parse_metadata {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_parse_metadata", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to process setlist database from local device. File exists: {0}.
        /// </summary>
        public static string unable_process_del {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_process_del", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to process setlist database from local device. File exists: {0}
        ///
        ///Tablet paired: {1}.
        /// </summary>
        public static string unable_process_del_msg {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_process_del_msg", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed creating file for backup tablet song data. Not enough memory..
        /// </summary>
        public static string unable_process_mem {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_process_mem", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read Setlist Database Failure.
        /// </summary>
        public static string unable_read_song_del {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_read_song_del", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to rename &apos;setlist.db&apos;.
        /// </summary>
        public static string unable_rename_db {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_rename_db", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to retrieve remote music library. Is Mobile Sheets configured to use the Global Music folder (internal memory)?.
        /// </summary>
        public static string unable_retrieve_music_library {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_retrieve_music_library", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed getting OS version.
        /// </summary>
        public static string unable_retrieve_music_library_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_retrieve_music_library_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to run Mobile Sheets installer from specified directory. Did you select the Mobile Sheets directory?.
        /// </summary>
        public static string unable_run_installer_msg {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_run_installer_msg", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Mobile Sheets Directory.
        /// </summary>
        public static string unable_run_installer_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_run_installer_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to send blank setlist database to tablet. Please turn on tablet and ensure Mobile Sheets is accessible. Also verify that Mobile Sheets is configured to use the Global Music folder..
        /// </summary>
        public static string unable_send_delete_command {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_send_delete_command", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Send Blank Setlist Database.
        /// </summary>
        public static string unable_send_delete_command_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_send_delete_command_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to copy &apos;{0}&apos;.
        /// </summary>
        public static string unable_to_copy {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_to_copy", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to delete file &apos;{0}&apos;.
        /// </summary>
        public static string unable_to_delete_file {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_to_delete_file", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable To Transfer Data &apos;{0}&apos;.
        /// </summary>
        public static string unable_to_fhand {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_to_fhand", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to load &apos;{0}&apos;.
        /// </summary>
        public static string unable_to_load_file {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_to_load_file", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to load page file &apos;{0}&apos;.
        /// </summary>
        public static string unable_to_load_page_file {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_to_load_page_file", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to Load.
        /// </summary>
        public static string unable_to_load_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_to_load_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete the corrupt database and re-create it from Mobile Sheets on your tablet..
        /// </summary>
        public static string unable_to_reconnect_msg {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_to_reconnect_msg", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local Database Corrupt.
        /// </summary>
        public static string unable_to_reconnect_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_to_reconnect_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to transfer setlist database. File exists: {0}.
        /// </summary>
        public static string unable_transfer_db_from_tablet {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_transfer_db_from_tablet", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer Error.
        /// </summary>
        public static string unable_transfer_db_from_tablet_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_transfer_db_from_tablet_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to write file &apos;{0}&apos;.
        /// </summary>
        public static string unable_write_file {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_write_file", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable To Write File.
        /// </summary>
        public static string unable_write_pref_file_title {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_write_pref_file_title", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable To Write File Data.
        /// </summary>
        public static string unable_write_pref_title_msg {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unable_write_pref_title_msg", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unassigned.
        /// </summary>
        public static string unassigned {
            get {
                return MobileSheetsCompanion.Lang.Resources.ResourceManager.GetString("unassigned", MobileSheetsCompanion.Lang.Resources.b);
            }
        }
    }
}

#pragma warning restore 1591
