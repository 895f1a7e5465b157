namespace MobileSheetsCompanion.Lang {
    public partial class Resources {

        public static string default_genres_28 {
            get {
                return ResourceManager.GetString("default_genres_28", b);
            }
        }

        public static string default_genres_29 {
            get {
                return ResourceManager.GetString("default_genres_29", b);
            }
        }

        public static string default_genres_3 {
            get {
                return ResourceManager.GetString("default_genres_3", b);
            }
        }

        public static string default_genres_30 {
            get {
                return ResourceManager.GetString("default_genres_30", b);
            }
        }

        public static string default_genres_31 {
            get {
                return ResourceManager.GetString("default_genres_31", b);
            }
        }

        public static string default_genres_32 {
            get {
                return ResourceManager.GetString("default_genres_32", b);
            }
        }

        public static string default_genres_33 {
            get {
                return ResourceManager.GetString("default_genres_33", b);
            }
        }

        public static string default_genres_4 {
            get {
                return ResourceManager.GetString("default_genres_4", b);
            }
        }

        public static string default_genres_5 {
            get {
                return ResourceManager.GetString("default_genres_5", b);
            }
        }

        public static string default_genres_6 {
            get {
                return ResourceManager.GetString("default_genres_6", b);
            }
        }

        public static string default_genres_7 {
            get {
                return ResourceManager.GetString("default_genres_7", b);
            }
        }

        public static string default_genres_8 {
            get {
                return ResourceManager.GetString("default_genres_8", b);
            }
        }

        public static string default_genres_9 {
            get {
                return ResourceManager.GetString("default_genres_9", b);
            }
        }

        public static string default_genres_count {
            get {
                return ResourceManager.GetString("default_genres_count", b);
            }
        }

        public static string default_ignore_articles {
            get {
                return ResourceManager.GetString("default_ignore_articles", b);
            }
        }

        public static string default_set {
            get {
                return ResourceManager.GetString("default_set", b);
            }
        }

        public static string default_settings_label_uid_Text {
            get {
                return ResourceManager.GetString("default_settings_label_uid_Text", b);
            }
        }

        public static string default_source_types_0 {
            get {
                return ResourceManager.GetString("default_source_types_0", b);
            }
        }

        public static string default_source_types_1 {
            get {
                return ResourceManager.GetString("default_source_types_1", b);
            }
        }

        public static string default_source_types_2 {
            get {
                return ResourceManager.GetString("default_source_types_2", b);
            }
        }

        public static string default_source_types_3 {
            get {
                return ResourceManager.GetString("default_source_types_3", b);
            }
        }

        public static string default_source_types_4 {
            get {
                return ResourceManager.GetString("default_source_types_4", b);
            }
        }

        public static string default_source_types_5 {
            get {
                return ResourceManager.GetString("default_source_types_5", b);
            }
        }

        public static string default_source_types_count {
            get {
                return ResourceManager.GetString("default_source_types_count", b);
            }
        }

        public static string defaultsLabel_uid_Text {
            get {
                return ResourceManager.GetString("defaultsLabel_uid_Text", b);
            }
        }

        public static string defaultStr {
            get {
                return ResourceManager.GetString("defaultStr", b);
            }
        }

        public static string del_empty_dir {
            get {
                return ResourceManager.GetString("del_empty_dir", b);
            }
        }

        public static string delete {
            get {
                return ResourceManager.GetString("delete", b);
            }
        }

        public static string delete_all_files_uid_Content {
            get {
                return ResourceManager.GetString("delete_all_files_uid_Content", b);
            }
        }

        public static string delete_converted_images {
            get {
                return ResourceManager.GetString("delete_converted_images", b);
            }
        }

        public static string delete_data {
            get {
                return ResourceManager.GetString("delete_data", b);
            }
        }

        public static string delete_group_failed {
            get {
                return ResourceManager.GetString("delete_group_failed", b);
            }
        }

        public static string delete_group_success {
            get {
                return ResourceManager.GetString("delete_group_success", b);
            }
        }

        public static string delete_items_failed {
            get {
                return ResourceManager.GetString("delete_items_failed", b);
            }
        }

        public static string delete_items_success {
            get {
                return ResourceManager.GetString("delete_items_success", b);
            }
        }

        public static string delete_layer_all_pages {
            get {
                return ResourceManager.GetString("delete_layer_all_pages", b);
            }
        }

        public static string deleteAudioFiles_uid_Content {
            get {
                return ResourceManager.GetString("deleteAudioFiles_uid_Content", b);
            }
        }

        public static string deleteExistingFile_uid_Content {
            get {
                return ResourceManager.GetString("deleteExistingFile_uid_Content", b);
            }
        }

        public static string deleteFilesNote_uid_Text {
            get {
                return ResourceManager.GetString("deleteFilesNote_uid_Text", b);
            }
        }

        public static string deleteSdCheck_uid_Content {
            get {
                return ResourceManager.GetString("deleteSdCheck_uid_Content", b);
            }
        }

        public static string deleteSongFiles_uid_Content {
            get {
                return ResourceManager.GetString("deleteSongFiles_uid_Content", b);
            }
        }

        public static string deleting_files_message {
            get {
                return ResourceManager.GetString("deleting_files_message", b);
            }
        }

        public static string deleting_files_title {
            get {
                return ResourceManager.GetString("deleting_files_title", b);
            }
        }

        public static string deleting_group_msg {
            get {
                return ResourceManager.GetString("deleting_group_msg", b);
            }
        }

        public static string deleting_song_msg {
            get {
                return ResourceManager.GetString("deleting_song_msg", b);
            }
        }

        public static string deleting_song_title {
            get {
                return ResourceManager.GetString("deleting_song_title", b);
            }
        }

        public static string delimiterLbl {
            get {
                return ResourceManager.GetString("delimiterLbl", b);
            }
        }

        public static string descending {
            get {
                return ResourceManager.GetString("descending", b);
            }
        }

        public static string desired_height_err {
            get {
                return ResourceManager.GetString("desired_height_err", b);
            }
        }

        public static string desired_height_label_uid_Text {
            get {
                return ResourceManager.GetString("desired_height_label_uid_Text", b);
            }
        }

        public static string detectKeyByEntries_0 {
            get {
                return ResourceManager.GetString("detectKeyByEntries_0", b);
            }
        }

        public static string detectKeyByEntries_1 {
            get {
                return ResourceManager.GetString("detectKeyByEntries_1", b);
            }
        }

        public static string detectKeyByEntries_2 {
            get {
                return ResourceManager.GetString("detectKeyByEntries_2", b);
            }
        }

        public static string detectKeyByEntries_count {
            get {
                return ResourceManager.GetString("detectKeyByEntries_count", b);
            }
        }

        public static string detectKeyByValues_0 {
            get {
                return ResourceManager.GetString("detectKeyByValues_0", b);
            }
        }

        public static string detectKeyByValues_1 {
            get {
                return ResourceManager.GetString("detectKeyByValues_1", b);
            }
        }

        public static string detectKeyByValues_2 {
            get {
                return ResourceManager.GetString("detectKeyByValues_2", b);
            }
        }

        public static string detectKeyByValues_count {
            get {
                return ResourceManager.GetString("detectKeyByValues_count", b);
            }
        }

        public static string device {
            get {
                return ResourceManager.GetString("device", b);
            }
        }

        public static string device_group_name_uid_Text {
            get {
                return ResourceManager.GetString("device_group_name_uid_Text", b);
            }
        }

        public static string device_groups {
            get {
                return ResourceManager.GetString("device_groups", b);
            }
        }

        public static string device_id {
            get {
                return ResourceManager.GetString("device_id", b);
            }
        }

        public static string device_name_uid_Text {
            get {
                return ResourceManager.GetString("device_name_uid_Text", b);
            }
        }

        public static string device_no_camera {
            get {
                return ResourceManager.GetString("device_no_camera", b);
            }
        }

        public static string device_no_print_support {
            get {
                return ResourceManager.GetString("device_no_print_support", b);
            }
        }

        public static string device_path_label_uid_Text {
            get {
                return ResourceManager.GetString("device_path_label_uid_Text", b);
            }
        }

        public static string diagnostics {
            get {
                return ResourceManager.GetString("diagnostics", b);
            }
        }

        public static string difficulties_0 {
            get {
                return ResourceManager.GetString("difficulties_0", b);
            }
        }

        public static string difficulties_1 {
            get {
                return ResourceManager.GetString("difficulties_1", b);
            }
        }

        public static string difficulties_10 {
            get {
                return ResourceManager.GetString("difficulties_10", b);
            }
        }

        public static string difficulties_11 {
            get {
                return ResourceManager.GetString("difficulties_11", b);
            }
        }

        public static string difficulties_12 {
            get {
                return ResourceManager.GetString("difficulties_12", b);
            }
        }

        public static string difficulties_13 {
            get {
                return ResourceManager.GetString("difficulties_13", b);
            }
        }

        public static string difficulties_14 {
            get {
                return ResourceManager.GetString("difficulties_14", b);
            }
        }

        public static string difficulties_2 {
            get {
                return ResourceManager.GetString("difficulties_2", b);
            }
        }

        public static string difficulties_3 {
            get {
                return ResourceManager.GetString("difficulties_3", b);
            }
        }

        public static string difficulties_4 {
            get {
                return ResourceManager.GetString("difficulties_4", b);
            }
        }

        public static string difficulties_5 {
            get {
                return ResourceManager.GetString("difficulties_5", b);
            }
        }

        public static string difficulties_6 {
            get {
                return ResourceManager.GetString("difficulties_6", b);
            }
        }

        public static string difficulties_7 {
            get {
                return ResourceManager.GetString("difficulties_7", b);
            }
        }

        public static string difficulties_8 {
            get {
                return ResourceManager.GetString("difficulties_8", b);
            }
        }

        public static string difficulties_9 {
            get {
                return ResourceManager.GetString("difficulties_9", b);
            }
        }

        public static string difficulties_count {
            get {
                return ResourceManager.GetString("difficulties_count", b);
            }
        }

        public static string difficulty {
            get {
                return ResourceManager.GetString("difficulty", b);
            }
        }

        public static string difficulty_uid_Content {
            get {
                return ResourceManager.GetString("difficulty_uid_Content", b);
            }
        }

        public static string difficultyArray_0 {
            get {
                return ResourceManager.GetString("difficultyArray_0", b);
            }
        }

        public static string difficultyArray_1 {
            get {
                return ResourceManager.GetString("difficultyArray_1", b);
            }
        }

        public static string difficultyArray_10 {
            get {
                return ResourceManager.GetString("difficultyArray_10", b);
            }
        }

        public static string difficultyArray_11 {
            get {
                return ResourceManager.GetString("difficultyArray_11", b);
            }
        }

        public static string difficultyArray_12 {
            get {
                return ResourceManager.GetString("difficultyArray_12", b);
            }
        }

        public static string difficultyArray_13 {
            get {
                return ResourceManager.GetString("difficultyArray_13", b);
            }
        }

        public static string difficultyArray_14 {
            get {
                return ResourceManager.GetString("difficultyArray_14", b);
            }
        }

        public static string difficultyArray_15 {
            get {
                return ResourceManager.GetString("difficultyArray_15", b);
            }
        }

        public static string difficultyArray_2 {
            get {
                return ResourceManager.GetString("difficultyArray_2", b);
            }
        }

        public static string difficultyArray_3 {
            get {
                return ResourceManager.GetString("difficultyArray_3", b);
            }
        }

        public static string difficultyArray_4 {
            get {
                return ResourceManager.GetString("difficultyArray_4", b);
            }
        }

        public static string difficultyArray_5 {
            get {
                return ResourceManager.GetString("difficultyArray_5", b);
            }
        }

        public static string difficultyArray_6 {
            get {
                return ResourceManager.GetString("difficultyArray_6", b);
            }
        }

        public static string difficultyArray_7 {
            get {
                return ResourceManager.GetString("difficultyArray_7", b);
            }
        }

        public static string difficultyArray_8 {
            get {
                return ResourceManager.GetString("difficultyArray_8", b);
            }
        }

        public static string difficultyArray_9 {
            get {
                return ResourceManager.GetString("difficultyArray_9", b);
            }
        }

        public static string difficultyArray_count {
            get {
                return ResourceManager.GetString("difficultyArray_count", b);
            }
        }

        public static string difficultyArrayValues_0 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_0", b);
            }
        }

        public static string difficultyArrayValues_1 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_1", b);
            }
        }

        public static string difficultyArrayValues_10 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_10", b);
            }
        }

        public static string difficultyArrayValues_11 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_11", b);
            }
        }

        public static string difficultyArrayValues_12 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_12", b);
            }
        }

        public static string difficultyArrayValues_13 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_13", b);
            }
        }

        public static string difficultyArrayValues_14 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_14", b);
            }
        }

        public static string difficultyArrayValues_15 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_15", b);
            }
        }

        public static string difficultyArrayValues_2 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_2", b);
            }
        }

        public static string difficultyArrayValues_3 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_3", b);
            }
        }

        public static string difficultyArrayValues_4 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_4", b);
            }
        }

        public static string difficultyArrayValues_5 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_5", b);
            }
        }

        public static string difficultyArrayValues_6 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_6", b);
            }
        }

        public static string difficultyArrayValues_7 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_7", b);
            }
        }

        public static string difficultyArrayValues_8 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_8", b);
            }
        }

        public static string difficultyArrayValues_9 {
            get {
                return ResourceManager.GetString("difficultyArrayValues_9", b);
            }
        }

        public static string difficultyArrayValues_count {
            get {
                return ResourceManager.GetString("difficultyArrayValues_count", b);
            }
        }

        public static string difficultyLabel_uid_Content {
            get {
                return ResourceManager.GetString("difficultyLabel_uid_Content", b);
            }
        }

        public static string difficultyLabelShort_uid_Text {
            get {
                return ResourceManager.GetString("difficultyLabelShort_uid_Text", b);
            }
        }

        public static string difficultyLabelText_Text {
            get {
                return ResourceManager.GetString("difficultyLabelText_Text", b);
            }
        }

        public static string difficultyPrompt {
            get {
                return ResourceManager.GetString("difficultyPrompt", b);
            }
        }

        public static string dir_import_label_uid_Text {
            get {
                return ResourceManager.GetString("dir_import_label_uid_Text", b);
            }
        }

        public static string directory_dialog_name {
            get {
                return ResourceManager.GetString("directory_dialog_name", b);
            }
        }

        public static string directory_not_writable {
            get {
                return ResourceManager.GetString("directory_not_writable", b);
            }
        }

        public static string disable_audio_0 {
            get {
                return ResourceManager.GetString("disable_audio_0", b);
            }
        }

        public static string disable_audio_1 {
            get {
                return ResourceManager.GetString("disable_audio_1", b);
            }
        }

        public static string disable_audio_2 {
            get {
                return ResourceManager.GetString("disable_audio_2", b);
            }
        }

        public static string disable_audio_count {
            get {
                return ResourceManager.GetString("disable_audio_count", b);
            }
        }

        public static string disable_audio_pref {
            get {
                return ResourceManager.GetString("disable_audio_pref", b);
            }
        }

        public static string disable_audio_values_0 {
            get {
                return ResourceManager.GetString("disable_audio_values_0", b);
            }
        }

        public static string disable_audio_values_1 {
            get {
                return ResourceManager.GetString("disable_audio_values_1", b);
            }
        }

        public static string disable_audio_values_2 {
            get {
                return ResourceManager.GetString("disable_audio_values_2", b);
            }
        }

        public static string disable_audio_values_count {
            get {
                return ResourceManager.GetString("disable_audio_values_count", b);
            }
        }

        public static string disabled {
            get {
                return ResourceManager.GetString("disabled", b);
            }
        }

        public static string discard_changes {
            get {
                return ResourceManager.GetString("discard_changes", b);
            }
        }

        public static string disconnect_uid_Content {
            get {
                return ResourceManager.GetString("disconnect_uid_Content", b);
            }
        }

        public static string disconnected_msg {
            get {
                return ResourceManager.GetString("disconnected_msg", b);
            }
        }

        public static string discoverable_label {
            get {
                return ResourceManager.GetString("discoverable_label", b);
            }
        }

        public static string display_chord_localization_uid_Text {
            get {
                return ResourceManager.GetString("display_chord_localization_uid_Text", b);
            }
        }

        public static string display_clock_on_score_uid_Content {
            get {
                return ResourceManager.GetString("display_clock_on_score_uid_Content", b);
            }
        }

        public static string display_header {
            get {
                return ResourceManager.GetString("display_header", b);
            }
        }

        public static string display_mode_label_uid_Text {
            get {
                return ResourceManager.GetString("display_mode_label_uid_Text", b);
            }
        }

        public static string display_modes_title {
            get {
                return ResourceManager.GetString("display_modes_title", b);
            }
        }

        public static string display_settings_label_uid_Text {
            get {
                return ResourceManager.GetString("display_settings_label_uid_Text", b);
            }
        }

        public static string displayed_columns_lbl {
            get {
                return ResourceManager.GetString("displayed_columns_lbl", b);
            }
        }

        public static string displayedTabsLabel_uid_Text {
            get {
                return ResourceManager.GetString("displayedTabsLabel_uid_Text", b);
            }
        }

        public static string displayModeLabel_uid_Text {
            get {
                return ResourceManager.GetString("displayModeLabel_uid_Text", b);
            }
        }

        public static string displayNotesLabel_uid_Text {
            get {
                return ResourceManager.GetString("displayNotesLabel_uid_Text", b);
            }
        }

        public static string displayNotesOptions_0 {
            get {
                return ResourceManager.GetString("displayNotesOptions_0", b);
            }
        }

        public static string displayNotesOptions_1 {
            get {
                return ResourceManager.GetString("displayNotesOptions_1", b);
            }
        }

        public static string displayNotesOptions_10 {
            get {
                return ResourceManager.GetString("displayNotesOptions_10", b);
            }
        }

        public static string displayNotesOptions_2 {
            get {
                return ResourceManager.GetString("displayNotesOptions_2", b);
            }
        }

        public static string displayNotesOptions_3 {
            get {
                return ResourceManager.GetString("displayNotesOptions_3", b);
            }
        }

        public static string displayNotesOptions_4 {
            get {
                return ResourceManager.GetString("displayNotesOptions_4", b);
            }
        }

        public static string displayNotesOptions_5 {
            get {
                return ResourceManager.GetString("displayNotesOptions_5", b);
            }
        }

        public static string displayNotesOptions_6 {
            get {
                return ResourceManager.GetString("displayNotesOptions_6", b);
            }
        }

        public static string displayNotesOptions_7 {
            get {
                return ResourceManager.GetString("displayNotesOptions_7", b);
            }
        }

        public static string displayNotesOptions_8 {
            get {
                return ResourceManager.GetString("displayNotesOptions_8", b);
            }
        }

        public static string displayNotesOptions_9 {
            get {
                return ResourceManager.GetString("displayNotesOptions_9", b);
            }
        }

        public static string displayNotesOptions_count {
            get {
                return ResourceManager.GetString("displayNotesOptions_count", b);
            }
        }

        public static string do_not_allow {
            get {
                return ResourceManager.GetString("do_not_allow", b);
            }
        }

        public static string do_not_ask_again {
            get {
                return ResourceManager.GetString("do_not_ask_again", b);
            }
        }

        public static string do_not_ask_me_again_uid_Content {
            get {
                return ResourceManager.GetString("do_not_ask_me_again_uid_Content", b);
            }
        }

        public static string do_not_turn_off_screen_uid_Text {
            get {
                return ResourceManager.GetString("do_not_turn_off_screen_uid_Text", b);
            }
        }

        public static string do_nothing {
            get {
                return ResourceManager.GetString("do_nothing", b);
            }
        }

        public static string done {
            get {
                return ResourceManager.GetString("done", b);
            }
        }

        public static string double_or_drag_hint {
            get {
                return ResourceManager.GetString("double_or_drag_hint", b);
            }
        }

        public static string download_pdf_successful {
            get {
                return ResourceManager.GetString("download_pdf_successful", b);
            }
        }

        public static string download_update_failed {
            get {
                return ResourceManager.GetString("download_update_failed", b);
            }
        }

        public static string downloading_latest_manual {
            get {
                return ResourceManager.GetString("downloading_latest_manual", b);
            }
        }

        public static string downloading_msg {
            get {
                return ResourceManager.GetString("downloading_msg", b);
            }
        }

        public static string downloading_pdf_interrupted {
            get {
                return ResourceManager.GetString("downloading_pdf_interrupted", b);
            }
        }

        public static string downloading_pdf_lib_title {
            get {
                return ResourceManager.GetString("downloading_pdf_lib_title", b);
            }
        }

        public static string downloading_pdf_library {
            get {
                return ResourceManager.GetString("downloading_pdf_library", b);
            }
        }

        public static string downloading_update {
            get {
                return ResourceManager.GetString("downloading_update", b);
            }
        }

        public static string drag_across {
            get {
                return ResourceManager.GetString("drag_across", b);
            }
        }

        public static string draw_box {
            get {
                return ResourceManager.GetString("draw_box", b);
            }
        }

        public static string draw_highlight_behind_uid_Content {
            get {
                return ResourceManager.GetString("draw_highlight_behind_uid_Content", b);
            }
        }

        public static string draw_mode {
            get {
                return ResourceManager.GetString("draw_mode", b);
            }
        }

        public static string drawTypeLabel_uid_Text {
            get {
                return ResourceManager.GetString("drawTypeLabel_uid_Text", b);
            }
        }

        public static string drawTypes_0 {
            get {
                return ResourceManager.GetString("drawTypes_0", b);
            }
        }

        public static string drawTypes_1 {
            get {
                return ResourceManager.GetString("drawTypes_1", b);
            }
        }

        public static string drawTypes_2 {
            get {
                return ResourceManager.GetString("drawTypes_2", b);
            }
        }

        public static string drawTypes_3 {
            get {
                return ResourceManager.GetString("drawTypes_3", b);
            }
        }

        public static string drawTypes_count {
            get {
                return ResourceManager.GetString("drawTypes_count", b);
            }
        }

        public static string drawWindowTitle_uid_Text {
            get {
                return ResourceManager.GetString("drawWindowTitle_uid_Text", b);
            }
        }

        public static string drive_label {
            get {
                return ResourceManager.GetString("drive_label", b);
            }
        }

        public static string drive_switch_summary {
            get {
                return ResourceManager.GetString("drive_switch_summary", b);
            }
        }

        public static string drive_switch_title {
            get {
                return ResourceManager.GetString("drive_switch_title", b);
            }
        }

        public static string dropbox_code_message {
            get {
                return ResourceManager.GetString("dropbox_code_message", b);
            }
        }

        public static string dropbox_code_title {
            get {
                return ResourceManager.GetString("dropbox_code_title", b);
            }
        }

        public static string dropbox_connection_failure {
            get {
                return ResourceManager.GetString("dropbox_connection_failure", b);
            }
        }

        public static string dropbox_label {
            get {
                return ResourceManager.GetString("dropbox_label", b);
            }
        }

        public static string dropbox_switch_summary {
            get {
                return ResourceManager.GetString("dropbox_switch_summary", b);
            }
        }

        public static string dropbox_switch_title {
            get {
                return ResourceManager.GetString("dropbox_switch_title", b);
            }
        }

        public static string duplicate {
            get {
                return ResourceManager.GetString("duplicate", b);
            }
        }

        public static string duplicate_behaviors_0 {
            get {
                return ResourceManager.GetString("duplicate_behaviors_0", b);
            }
        }

        public static string duplicate_behaviors_1 {
            get {
                return ResourceManager.GetString("duplicate_behaviors_1", b);
            }
        }

        public static string duplicate_behaviors_count {
            get {
                return ResourceManager.GetString("duplicate_behaviors_count", b);
            }
        }

        public static string duplicate_file {
            get {
                return ResourceManager.GetString("duplicate_file", b);
            }
        }

        public static string duplicate_file_detected {
            get {
                return ResourceManager.GetString("duplicate_file_detected", b);
            }
        }

        public static string duplicateBehaviorLabel_uid_Text {
            get {
                return ResourceManager.GetString("duplicateBehaviorLabel_uid_Text", b);
            }
        }

        public static string duration {
            get {
                return ResourceManager.GetString("duration", b);
            }
        }

        public static string duration_uid_Content {
            get {
                return ResourceManager.GetString("duration_uid_Content", b);
            }
        }

        public static string durationLabel {
            get {
                return ResourceManager.GetString("durationLabel", b);
            }
        }

        public static string durationLabel_uid_Content {
            get {
                return ResourceManager.GetString("durationLabel_uid_Content", b);
            }
        }

        public static string durationLabelText_Text {
            get {
                return ResourceManager.GetString("durationLabelText_Text", b);
            }
        }

        public static string durationTitle {
            get {
                return ResourceManager.GetString("durationTitle", b);
            }
        }

        public static string edit_bookmark {
            get {
                return ResourceManager.GetString("edit_bookmark", b);
            }
        }

        public static string edit_bookmark_used {
            get {
                return ResourceManager.GetString("edit_bookmark_used", b);
            }
        }

        public static string edit_group_name {
            get {
                return ResourceManager.GetString("edit_group_name", b);
            }
        }

        public static string edit_midi_action_dialog_title {
            get {
                return ResourceManager.GetString("edit_midi_action_dialog_title", b);
            }
        }

        public static string edit_notes_title {
            get {
                return ResourceManager.GetString("edit_notes_title", b);
            }
        }

        public static string edit_smart_button_title {
            get {
                return ResourceManager.GetString("edit_smart_button_title", b);
            }
        }

        public static string edit_snippet_after_creation_uid_Content {
            get {
                return ResourceManager.GetString("edit_snippet_after_creation_uid_Content", b);
            }
        }

        public static string edit_song_notes {
            get {
                return ResourceManager.GetString("edit_song_notes", b);
            }
        }

        public static string edit_text_file {
            get {
                return ResourceManager.GetString("edit_text_file", b);
            }
        }

        public static string editBatchMidiTitle {
            get {
                return ResourceManager.GetString("editBatchMidiTitle", b);
            }
        }

        public static string editing_title {
            get {
                return ResourceManager.GetString("editing_title", b);
            }
        }

        public static string editMidiTitle {
            get {
                return ResourceManager.GetString("editMidiTitle", b);
            }
        }

        public static string editor_conflict_options_0 {
            get {
                return ResourceManager.GetString("editor_conflict_options_0", b);
            }
        }

        public static string editor_conflict_options_1 {
            get {
                return ResourceManager.GetString("editor_conflict_options_1", b);
            }
        }

        public static string editor_conflict_options_2 {
            get {
                return ResourceManager.GetString("editor_conflict_options_2", b);
            }
        }

        public static string editor_conflict_options_count {
            get {
                return ResourceManager.GetString("editor_conflict_options_count", b);
            }
        }

        public static string eight_song_limit {
            get {
                return ResourceManager.GetString("eight_song_limit", b);
            }
        }

        public static string ellipse {
            get {
                return ResourceManager.GetString("ellipse", b);
            }
        }

        public static string email_activity_name {
            get {
                return ResourceManager.GetString("email_activity_name", b);
            }
        }

        public static string email_content {
            get {
                return ResourceManager.GetString("email_content", b);
            }
        }

        public static string email_summary {
            get {
                return ResourceManager.GetString("email_summary", b);
            }
        }

        public static string email_title {
            get {
                return ResourceManager.GetString("email_title", b);
            }
        }

        public static string embed_annotations {
            get {
                return ResourceManager.GetString("embed_annotations", b);
            }
        }

        public static string enable_advanced_connect {
            get {
                return ResourceManager.GetString("enable_advanced_connect", b);
            }
        }

        public static string enable_auto_updates {
            get {
                return ResourceManager.GetString("enable_auto_updates", b);
            }
        }

        public static string enable_crash_reports_summary {
            get {
                return ResourceManager.GetString("enable_crash_reports_summary", b);
            }
        }

        public static string enable_crash_reports_title {
            get {
                return ResourceManager.GetString("enable_crash_reports_title", b);
            }
        }

        public static string enable_crossfade_uid_Content {
            get {
                return ResourceManager.GetString("enable_crossfade_uid_Content", b);
            }
        }

        public static string enable_diagnostic_logging {
            get {
                return ResourceManager.GetString("enable_diagnostic_logging", b);
            }
        }

        public static string enable_disable_face {
            get {
                return ResourceManager.GetString("enable_disable_face", b);
            }
        }

        public static string enable_drive_summary {
            get {
                return ResourceManager.GetString("enable_drive_summary", b);
            }
        }

        public static string enable_drive_title {
            get {
                return ResourceManager.GetString("enable_drive_title", b);
            }
        }

        public static string enable_dropbox_summary {
            get {
                return ResourceManager.GetString("enable_dropbox_summary", b);
            }
        }

        public static string enable_dropbox_title {
            get {
                return ResourceManager.GetString("enable_dropbox_title", b);
            }
        }

        public static string enable_one_drive_summary {
            get {
                return ResourceManager.GetString("enable_one_drive_summary", b);
            }
        }

        public static string enable_one_drive_title {
            get {
                return ResourceManager.GetString("enable_one_drive_title", b);
            }
        }

        public static string enable_pinch_zoom_uid_Content {
            get {
                return ResourceManager.GetString("enable_pinch_zoom_uid_Content", b);
            }
        }

        public static string enable_sharpen_uid_Content {
            get {
                return ResourceManager.GetString("enable_sharpen_uid_Content", b);
            }
        }

        public static string enable_touch_in_stylus_mode {
            get {
                return ResourceManager.GetString("enable_touch_in_stylus_mode", b);
            }
        }

        public static string enable_usb_mouse_pref {
            get {
                return ResourceManager.GetString("enable_usb_mouse_pref", b);
            }
        }

        public static string enableExperimentalAudio_uid_Content {
            get {
                return ResourceManager.GetString("enableExperimentalAudio_uid_Content", b);
            }
        }

        public static string encodingLabel_uid_Text {
            get {
                return ResourceManager.GetString("encodingLabel_uid_Text", b);
            }
        }

        public static string encodings_0 {
            get {
                return ResourceManager.GetString("encodings_0", b);
            }
        }

        public static string encodings_1 {
            get {
                return ResourceManager.GetString("encodings_1", b);
            }
        }

        public static string encodings_2 {
            get {
                return ResourceManager.GetString("encodings_2", b);
            }
        }

        public static string encodings_3 {
            get {
                return ResourceManager.GetString("encodings_3", b);
            }
        }

        public static string encodings_4 {
            get {
                return ResourceManager.GetString("encodings_4", b);
            }
        }

        public static string encodings_5 {
            get {
                return ResourceManager.GetString("encodings_5", b);
            }
        }

        public static string encodings_6 {
            get {
                return ResourceManager.GetString("encodings_6", b);
            }
        }

        public static string encodings_7 {
            get {
                return ResourceManager.GetString("encodings_7", b);
            }
        }

        public static string encodings_count {
            get {
                return ResourceManager.GetString("encodings_count", b);
            }
        }

        public static string end_of_links {
            get {
                return ResourceManager.GetString("end_of_links", b);
            }
        }

        public static string end_of_playlist {
            get {
                return ResourceManager.GetString("end_of_playlist", b);
            }
        }

        public static string end_of_setlist {
            get {
                return ResourceManager.GetString("end_of_setlist", b);
            }
        }

        public static string end_of_song {
            get {
                return ResourceManager.GetString("end_of_song", b);
            }
        }

        public static string end_of_song_link {
            get {
                return ResourceManager.GetString("end_of_song_link", b);
            }
        }

        public static string ending_conn_1 {
            get {
                return ResourceManager.GetString("ending_conn_1", b);
            }
        }

        public static string ending_conn_2 {
            get {
                return ResourceManager.GetString("ending_conn_2", b);
            }
        }

        public static string enter_file_first {
            get {
                return ResourceManager.GetString("enter_file_first", b);
            }
        }

        public static string enter_filename_title {
            get {
                return ResourceManager.GetString("enter_filename_title", b);
            }
        }

        public static string enter_layer_name {
            get {
                return ResourceManager.GetString("enter_layer_name", b);
            }
        }

        public static string enter_library_name {
            get {
                return ResourceManager.GetString("enter_library_name", b);
            }
        }

        public static string enter_page_height {
            get {
                return ResourceManager.GetString("enter_page_height", b);
            }
        }

        public static string enter_page_val {
            get {
                return ResourceManager.GetString("enter_page_val", b);
            }
        }

        public static string enter_page_width {
            get {
                return ResourceManager.GetString("enter_page_width", b);
            }
        }

        public static string enter_rotation_val {
            get {
                return ResourceManager.GetString("enter_rotation_val", b);
            }
        }
    }
}
