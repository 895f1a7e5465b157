namespace MobileSheetsCompanion.Lang {
    public partial class Resources {
        
        public static string backup_successfully_transferred {
            get {
                return ResourceManager.GetString("backup_successfully_transferred", b);
            }
        }
        
        public static string backup_summary {
            get {
                return ResourceManager.GetString("backup_summary", b);
            }
        }
        
        public static string backup_title {
            get {
                return ResourceManager.GetString("backup_title", b);
            }
        }
        
        public static string bankSelectLabel_uid_Text {
            get {
                return ResourceManager.GetString("bankSelectLabel_uid_Text", b);
            }
        }
        
        public static string batch_edit_activity_name {
            get {
                return ResourceManager.GetString("batch_edit_activity_name", b);
            }
        }
        
        public static string batch_import_activity_name {
            get {
                return ResourceManager.GetString("batch_import_activity_name", b);
            }
        }
        
        public static string batch_import_audio_activity_name {
            get {
                return ResourceManager.GetString("batch_import_audio_activity_name", b);
            }
        }
        
        public static string batch_import_cancel {
            get {
                return ResourceManager.GetString("batch_import_cancel", b);
            }
        }
        
        public static string batch_import_failed {
            get {
                return ResourceManager.GetString("batch_import_failed", b);
            }
        }
        
        public static string batch_import_success {
            get {
                return ResourceManager.GetString("batch_import_success", b);
            }
        }
        
        public static string batch_mem_issue {
            get {
                return ResourceManager.GetString("batch_mem_issue", b);
            }
        }
        
        public static string beatCount_uid_Text {
            get {
                return ResourceManager.GetString("beatCount_uid_Text", b);
            }
        }
        
        public static string beatSoundLabel_uid_Text {
            get {
                return ResourceManager.GetString("beatSoundLabel_uid_Text", b);
            }
        }
        
        public static string beatSoundPrompt {
            get {
                return ResourceManager.GetString("beatSoundPrompt", b);
            }
        }
        
        public static string beatSounds_0 {
            get {
                return ResourceManager.GetString("beatSounds_0", b);
            }
        }
        
        public static string beatSounds_1 {
            get {
                return ResourceManager.GetString("beatSounds_1", b);
            }
        }
        
        public static string beatSounds_2 {
            get {
                return ResourceManager.GetString("beatSounds_2", b);
            }
        }
        
        public static string beatSounds_3 {
            get {
                return ResourceManager.GetString("beatSounds_3", b);
            }
        }
        
        public static string beatSounds_4 {
            get {
                return ResourceManager.GetString("beatSounds_4", b);
            }
        }
        
        public static string beatSounds_5 {
            get {
                return ResourceManager.GetString("beatSounds_5", b);
            }
        }
        
        public static string beatSounds_6 {
            get {
                return ResourceManager.GetString("beatSounds_6", b);
            }
        }
        
        public static string beatSounds_7 {
            get {
                return ResourceManager.GetString("beatSounds_7", b);
            }
        }
        
        public static string beatSounds_8 {
            get {
                return ResourceManager.GetString("beatSounds_8", b);
            }
        }
        
        public static string beatSounds_9 {
            get {
                return ResourceManager.GetString("beatSounds_9", b);
            }
        }
        
        public static string beatSounds_count {
            get {
                return ResourceManager.GetString("beatSounds_count", b);
            }
        }
        
        public static string beatsPerMeasure_0 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_0", b);
            }
        }
        
        public static string beatsPerMeasure_1 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_1", b);
            }
        }
        
        public static string beatsPerMeasure_10 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_10", b);
            }
        }
        
        public static string beatsPerMeasure_11 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_11", b);
            }
        }
        
        public static string beatsPerMeasure_12 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_12", b);
            }
        }
        
        public static string beatsPerMeasure_13 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_13", b);
            }
        }
        
        public static string beatsPerMeasure_14 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_14", b);
            }
        }
        
        public static string beatsPerMeasure_15 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_15", b);
            }
        }
        
        public static string beatsPerMeasure_16 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_16", b);
            }
        }
        
        public static string beatsPerMeasure_17 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_17", b);
            }
        }
        
        public static string beatsPerMeasure_18 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_18", b);
            }
        }
        
        public static string beatsPerMeasure_2 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_2", b);
            }
        }
        
        public static string beatsPerMeasure_3 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_3", b);
            }
        }
        
        public static string beatsPerMeasure_4 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_4", b);
            }
        }
        
        public static string beatsPerMeasure_5 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_5", b);
            }
        }
        
        public static string beatsPerMeasure_6 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_6", b);
            }
        }
        
        public static string beatsPerMeasure_7 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_7", b);
            }
        }
        
        public static string beatsPerMeasure_8 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_8", b);
            }
        }
        
        public static string beatsPerMeasure_9 {
            get {
                return ResourceManager.GetString("beatsPerMeasure_9", b);
            }
        }
        
        public static string beatsPerMeasure_count {
            get {
                return ResourceManager.GetString("beatsPerMeasure_count", b);
            }
        }
        
        public static string beatsPerMeasurePrompt {
            get {
                return ResourceManager.GetString("beatsPerMeasurePrompt", b);
            }
        }
        
        public static string beatsPerPageLabel_uid_Text {
            get {
                return ResourceManager.GetString("beatsPerPageLabel_uid_Text", b);
            }
        }
        
        public static string beatsPerTempoLabel {
            get {
                return ResourceManager.GetString("beatsPerTempoLabel", b);
            }
        }
        
        public static string beatSubArray_0 {
            get {
                return ResourceManager.GetString("beatSubArray_0", b);
            }
        }
        
        public static string beatSubArray_1 {
            get {
                return ResourceManager.GetString("beatSubArray_1", b);
            }
        }
        
        public static string beatSubArray_2 {
            get {
                return ResourceManager.GetString("beatSubArray_2", b);
            }
        }
        
        public static string beatSubArray_3 {
            get {
                return ResourceManager.GetString("beatSubArray_3", b);
            }
        }
        
        public static string beatSubArray_4 {
            get {
                return ResourceManager.GetString("beatSubArray_4", b);
            }
        }
        
        public static string beatSubArray_5 {
            get {
                return ResourceManager.GetString("beatSubArray_5", b);
            }
        }
        
        public static string beatSubArray_count {
            get {
                return ResourceManager.GetString("beatSubArray_count", b);
            }
        }
        
        public static string beatSubArray2_0 {
            get {
                return ResourceManager.GetString("beatSubArray2_0", b);
            }
        }
        
        public static string beatSubArray2_1 {
            get {
                return ResourceManager.GetString("beatSubArray2_1", b);
            }
        }
        
        public static string beatSubArray2_2 {
            get {
                return ResourceManager.GetString("beatSubArray2_2", b);
            }
        }
        
        public static string beatSubArray2_3 {
            get {
                return ResourceManager.GetString("beatSubArray2_3", b);
            }
        }
        
        public static string beatSubArray2_4 {
            get {
                return ResourceManager.GetString("beatSubArray2_4", b);
            }
        }
        
        public static string beatSubArray2_5 {
            get {
                return ResourceManager.GetString("beatSubArray2_5", b);
            }
        }
        
        public static string beatSubArray2_6 {
            get {
                return ResourceManager.GetString("beatSubArray2_6", b);
            }
        }
        
        public static string beatSubArray2_count {
            get {
                return ResourceManager.GetString("beatSubArray2_count", b);
            }
        }
        
        public static string beatSubdivisionLabel_uid_Text {
            get {
                return ResourceManager.GetString("beatSubdivisionLabel_uid_Text", b);
            }
        }
        
        public static string beatSubHalfArray_0 {
            get {
                return ResourceManager.GetString("beatSubHalfArray_0", b);
            }
        }
        
        public static string beatSubHalfArray_1 {
            get {
                return ResourceManager.GetString("beatSubHalfArray_1", b);
            }
        }
        
        public static string beatSubHalfArray_2 {
            get {
                return ResourceManager.GetString("beatSubHalfArray_2", b);
            }
        }
        
        public static string beatSubHalfArray_count {
            get {
                return ResourceManager.GetString("beatSubHalfArray_count", b);
            }
        }
        
        public static string beatSubPrompt {
            get {
                return ResourceManager.GetString("beatSubPrompt", b);
            }
        }
        
        public static string beatUnitArray_0 {
            get {
                return ResourceManager.GetString("beatUnitArray_0", b);
            }
        }
        
        public static string beatUnitArray_1 {
            get {
                return ResourceManager.GetString("beatUnitArray_1", b);
            }
        }
        
        public static string beatUnitArray_2 {
            get {
                return ResourceManager.GetString("beatUnitArray_2", b);
            }
        }
        
        public static string beatUnitArray_count {
            get {
                return ResourceManager.GetString("beatUnitArray_count", b);
            }
        }
        
        public static string begin_of_links {
            get {
                return ResourceManager.GetString("begin_of_links", b);
            }
        }
        
        public static string between_columns_label_uid_Text {
            get {
                return ResourceManager.GetString("between_columns_label_uid_Text", b);
            }
        }
        
        public static string bit_rate_lbl {
            get {
                return ResourceManager.GetString("bit_rate_lbl", b);
            }
        }
        
        public static string bk_color_entries_0 {
            get {
                return ResourceManager.GetString("bk_color_entries_0", b);
            }
        }
        
        public static string bk_color_entries_1 {
            get {
                return ResourceManager.GetString("bk_color_entries_1", b);
            }
        }
        
        public static string bk_color_entries_count {
            get {
                return ResourceManager.GetString("bk_color_entries_count", b);
            }
        }
        
        public static string bk_color_pref {
            get {
                return ResourceManager.GetString("bk_color_pref", b);
            }
        }
        
        public static string bk_color_values_0 {
            get {
                return ResourceManager.GetString("bk_color_values_0", b);
            }
        }
        
        public static string bk_color_values_1 {
            get {
                return ResourceManager.GetString("bk_color_values_1", b);
            }
        }
        
        public static string bk_color_values_count {
            get {
                return ResourceManager.GetString("bk_color_values_count", b);
            }
        }
        
        public static string blank {
            get {
                return ResourceManager.GetString("blank", b);
            }
        }
        
        public static string blank_page_desc_one {
            get {
                return ResourceManager.GetString("blank_page_desc_one", b);
            }
        }
        
        public static string blank_page_desc_other {
            get {
                return ResourceManager.GetString("blank_page_desc_other", b);
            }
        }
        
        public static string blank_pages {
            get {
                return ResourceManager.GetString("blank_pages", b);
            }
        }
        
        public static string bluetooth_access_denied {
            get {
                return ResourceManager.GetString("bluetooth_access_denied", b);
            }
        }
        
        public static string bluetooth_connection_failed {
            get {
                return ResourceManager.GetString("bluetooth_connection_failed", b);
            }
        }
        
        public static string bluetooth_disabled_settings {
            get {
                return ResourceManager.GetString("bluetooth_disabled_settings", b);
            }
        }
        
        public static string bluetooth_header {
            get {
                return ResourceManager.GetString("bluetooth_header", b);
            }
        }
        
        public static string bluetooth_preferences {
            get {
                return ResourceManager.GetString("bluetooth_preferences", b);
            }
        }
        
        public static string bluetooth_unavailable {
            get {
                return ResourceManager.GetString("bluetooth_unavailable", b);
            }
        }
        
        public static string bold {
            get {
                return ResourceManager.GetString("bold", b);
            }
        }
        
        public static string boldLabel {
            get {
                return ResourceManager.GetString("boldLabel", b);
            }
        }
        
        public static string book_mode_label_uid_Text {
            get {
                return ResourceManager.GetString("book_mode_label_uid_Text", b);
            }
        }
        
        public static string bookmark {
            get {
                return ResourceManager.GetString("bookmark", b);
            }
        }
        
        public static string bookmark_entry {
            get {
                return ResourceManager.GetString("bookmark_entry", b);
            }
        }
        
        public static string bookmarks {
            get {
                return ResourceManager.GetString("bookmarks", b);
            }
        }
        
        public static string bookmarks_uid_Text {
            get {
                return ResourceManager.GetString("bookmarks_uid_Text", b);
            }
        }
        
        public static string bookmarksDisplayAll_uid_Content {
            get {
                return ResourceManager.GetString("bookmarksDisplayAll_uid_Content", b);
            }
        }
        
        public static string border {
            get {
                return ResourceManager.GetString("border", b);
            }
        }
        
        public static string border_width_prompt {
            get {
                return ResourceManager.GetString("border_width_prompt", b);
            }
        }
        
        public static string bottom_label_uid_Text {
            get {
                return ResourceManager.GetString("bottom_label_uid_Text", b);
            }
        }
        
        public static string bought_from {
            get {
                return ResourceManager.GetString("bought_from", b);
            }
        }
        
        public static string bpp_applied_to_all {
            get {
                return ResourceManager.GetString("bpp_applied_to_all", b);
            }
        }
        
        public static string brightness {
            get {
                return ResourceManager.GetString("brightness", b);
            }
        }
        
        public static string browse_folder {
            get {
                return ResourceManager.GetString("browse_folder", b);
            }
        }
        
        public static string btn_connect_uid_Content {
            get {
                return ResourceManager.GetString("btn_connect_uid_Content", b);
            }
        }
        
        public static string btn_create_server_uid_Content {
            get {
                return ResourceManager.GetString("btn_create_server_uid_Content", b);
            }
        }
        
        public static string btn_direct_connect_uid_Content {
            get {
                return ResourceManager.GetString("btn_direct_connect_uid_Content", b);
            }
        }
        
        public static string btnAdd {
            get {
                return ResourceManager.GetString("btnAdd", b);
            }
        }
        
        public static string btnApplyTo_uid_Content {
            get {
                return ResourceManager.GetString("btnApplyTo_uid_Content", b);
            }
        }
        
        public static string btnTitle {
            get {
                return ResourceManager.GetString("btnTitle", b);
            }
        }
        
        public static string btnTitle_uid_Content {
            get {
                return ResourceManager.GetString("btnTitle_uid_Content", b);
            }
        }
        
        public static string byField_uid_Text {
            get {
                return ResourceManager.GetString("byField_uid_Text", b);
            }
        }
        
        public static string bytes {
            get {
                return ResourceManager.GetString("bytes", b);
            }
        }
        
        public static string camera_resolution {
            get {
                return ResourceManager.GetString("camera_resolution", b);
            }
        }
        
        public static string camera_resolution_desc {
            get {
                return ResourceManager.GetString("camera_resolution_desc", b);
            }
        }
        
        public static string cancel_pc_transfer {
            get {
                return ResourceManager.GetString("cancel_pc_transfer", b);
            }
        }
        
        public static string cancel_pdf_convert {
            get {
                return ResourceManager.GetString("cancel_pdf_convert", b);
            }
        }
        
        public static string cancel_share {
            get {
                return ResourceManager.GetString("cancel_share", b);
            }
        }
        
        public static string canceling_download {
            get {
                return ResourceManager.GetString("canceling_download", b);
            }
        }
        
        public static string cancelText {
            get {
                return ResourceManager.GetString("cancelText", b);
            }
        }
        
        public static string cancelText_uid_Content {
            get {
                return ResourceManager.GetString("cancelText_uid_Content", b);
            }
        }
        
        public static string cannot_access_dir {
            get {
                return ResourceManager.GetString("cannot_access_dir", b);
            }
        }
        
        public static string cannot_find_devices_usb {
            get {
                return ResourceManager.GetString("cannot_find_devices_usb", b);
            }
        }
        
        public static string cannot_find_devices_usb_title {
            get {
                return ResourceManager.GetString("cannot_find_devices_usb_title", b);
            }
        }
        
        public static string cannot_remove_group {
            get {
                return ResourceManager.GetString("cannot_remove_group", b);
            }
        }
        
        public static string cannot_save_to_shared_with_me {
            get {
                return ResourceManager.GetString("cannot_save_to_shared_with_me", b);
            }
        }
        
        public static string cannot_save_to_starred {
            get {
                return ResourceManager.GetString("cannot_save_to_starred", b);
            }
        }
        
        public static string cannot_select_local {
            get {
                return ResourceManager.GetString("cannot_select_local", b);
            }
        }
        
        public static string cannot_swap_error {
            get {
                return ResourceManager.GetString("cannot_swap_error", b);
            }
        }
        
        public static string cant_combine_chord_pro {
            get {
                return ResourceManager.GetString("cant_combine_chord_pro", b);
            }
        }
        
        public static string cant_combine_text {
            get {
                return ResourceManager.GetString("cant_combine_text", b);
            }
        }
        
        public static string cant_copy_db {
            get {
                return ResourceManager.GetString("cant_copy_db", b);
            }
        }
        
        public static string cant_load_attach_msg {
            get {
                return ResourceManager.GetString("cant_load_attach_msg", b);
            }
        }
        
        public static string cant_load_attach_title {
            get {
                return ResourceManager.GetString("cant_load_attach_title", b);
            }
        }
        
        public static string cant_load_song {
            get {
                return ResourceManager.GetString("cant_load_song", b);
            }
        }
        
        public static string cant_load_song_msg {
            get {
                return ResourceManager.GetString("cant_load_song_msg", b);
            }
        }
        
        public static string cant_read_folder {
            get {
                return ResourceManager.GetString("cant_read_folder", b);
            }
        }
        
        public static string cant_select_song_setlist {
            get {
                return ResourceManager.GetString("cant_select_song_setlist", b);
            }
        }
        
        public static string cant_write_db {
            get {
                return ResourceManager.GetString("cant_write_db", b);
            }
        }
        
        public static string capitalizeEachWordLabel {
            get {
                return ResourceManager.GetString("capitalizeEachWordLabel", b);
            }
        }
        
        public static string caption_format {
            get {
                return ResourceManager.GetString("caption_format", b);
            }
        }
        
        public static string cb_export_annotations_uid_Content {
            get {
                return ResourceManager.GetString("cb_export_annotations_uid_Content", b);
            }
        }
        
        public static string cb_export_audio_uid_Content {
            get {
                return ResourceManager.GetString("cb_export_audio_uid_Content", b);
            }
        }
        
        public static string cb_export_cropping_uid_Content {
            get {
                return ResourceManager.GetString("cb_export_cropping_uid_Content", b);
            }
        }
        
        public static string cb_export_page_order_uid_Content {
            get {
                return ResourceManager.GetString("cb_export_page_order_uid_Content", b);
            }
        }
        
        public static string cb_export_rotation_uid_Content {
            get {
                return ResourceManager.GetString("cb_export_rotation_uid_Content", b);
            }
        }
        
        public static string cb_include_annotations_uid_Content {
            get {
                return ResourceManager.GetString("cb_include_annotations_uid_Content", b);
            }
        }
        
        public static string cb_include_audio_uid_Content {
            get {
                return ResourceManager.GetString("cb_include_audio_uid_Content", b);
            }
        }
        
        public static string cb_include_metadata_uid_Content {
            get {
                return ResourceManager.GetString("cb_include_metadata_uid_Content", b);
            }
        }
        
        public static string cb_include_midi_uid_Content {
            get {
                return ResourceManager.GetString("cb_include_midi_uid_Content", b);
            }
        }
        
        public static string cb_include_stamps_uid_Content {
            get {
                return ResourceManager.GetString("cb_include_stamps_uid_Content", b);
            }
        }
        
        public static string cb_ios_compatible_uid_Content {
            get {
                return ResourceManager.GetString("cb_ios_compatible_uid_Content", b);
            }
        }
        
        public static string cb_join_files_uid_Content {
            get {
                return ResourceManager.GetString("cb_join_files_uid_Content", b);
            }
        }
        
        public static string cb_move_page_below_toolbar {
            get {
                return ResourceManager.GetString("cb_move_page_below_toolbar", b);
            }
        }
        
        public static string cb_reset_user_list {
            get {
                return ResourceManager.GetString("cb_reset_user_list", b);
            }
        }
        
        public static string cb_share_annotations_uid_Content {
            get {
                return ResourceManager.GetString("cb_share_annotations_uid_Content", b);
            }
        }
        
        public static string cb_share_audio_uid_Content {
            get {
                return ResourceManager.GetString("cb_share_audio_uid_Content", b);
            }
        }
        
        public static string cb_share_cropping_uid_Content {
            get {
                return ResourceManager.GetString("cb_share_cropping_uid_Content", b);
            }
        }
        
        public static string cb_share_page_order_uid_Content {
            get {
                return ResourceManager.GetString("cb_share_page_order_uid_Content", b);
            }
        }
        
        public static string cb_share_rotation_uid_Content {
            get {
                return ResourceManager.GetString("cb_share_rotation_uid_Content", b);
            }
        }
        
        public static string cb_song_title {
            get {
                return ResourceManager.GetString("cb_song_title", b);
            }
        }
        
        public static string cb_text_zoom_behavior_uid_Text {
            get {
                return ResourceManager.GetString("cb_text_zoom_behavior_uid_Text", b);
            }
        }
        
        public static string cb_text_zoom_behaviors_0 {
            get {
                return ResourceManager.GetString("cb_text_zoom_behaviors_0", b);
            }
        }
        
        public static string cb_text_zoom_behaviors_1 {
            get {
                return ResourceManager.GetString("cb_text_zoom_behaviors_1", b);
            }
        }
        
        public static string cb_text_zoom_behaviors_2 {
            get {
                return ResourceManager.GetString("cb_text_zoom_behaviors_2", b);
            }
        }
        
        public static string cb_text_zoom_behaviors_count {
            get {
                return ResourceManager.GetString("cb_text_zoom_behaviors_count", b);
            }
        }
        
        public static string cb_use_song_title_uid_Content {
            get {
                return ResourceManager.GetString("cb_use_song_title_uid_Content", b);
            }
        }
        
        public static string cbAlignFirstToTop_uid_Content {
            get {
                return ResourceManager.GetString("cbAlignFirstToTop_uid_Content", b);
            }
        }
        
        public static string cbAllowZoomOut_uid_Content {
            get {
                return ResourceManager.GetString("cbAllowZoomOut_uid_Content", b);
            }
        }
        
        public static string cbApplyFormatEnd_uid_Content {
            get {
                return ResourceManager.GetString("cbApplyFormatEnd_uid_Content", b);
            }
        }
        
        public static string cbAutoConnectAirTurn_uid_Content {
            get {
                return ResourceManager.GetString("cbAutoConnectAirTurn_uid_Content", b);
            }
        }
        
        public static string cbConfirmEach_uid_Content {
            get {
                return ResourceManager.GetString("cbConfirmEach_uid_Content", b);
            }
        }
        
        public static string cbDeleteAfterConversion {
            get {
                return ResourceManager.GetString("cbDeleteAfterConversion", b);
            }
        }
        
        public static string cbEnableSwipe_uid_Content {
            get {
                return ResourceManager.GetString("cbEnableSwipe_uid_Content", b);
            }
        }
        
        public static string cbEnableTap_uid_Content {
            get {
                return ResourceManager.GetString("cbEnableTap_uid_Content", b);
            }
        }
        
        public static string cbHalfLandscape_uid_Content {
            get {
                return ResourceManager.GetString("cbHalfLandscape_uid_Content", b);
            }
        }
        
        public static string cbHalfPage_uid_Content {
            get {
                return ResourceManager.GetString("cbHalfPage_uid_Content", b);
            }
        }
        
        public static string cbNotesShow_uid_Content {
            get {
                return ResourceManager.GetString("cbNotesShow_uid_Content", b);
            }
        }
        
        public static string cbPopulateMetadata_uid_Content {
            get {
                return ResourceManager.GetString("cbPopulateMetadata_uid_Content", b);
            }
        }
        
        public static string cbRemoveGaps_uid_Content {
            get {
                return ResourceManager.GetString("cbRemoveGaps_uid_Content", b);
            }
        }
        
        public static string cbRepeatMode_uid_Content {
            get {
                return ResourceManager.GetString("cbRepeatMode_uid_Content", b);
            }
        }
        
        public static string cbReplacePageOrder_uid_Content {
            get {
                return ResourceManager.GetString("cbReplacePageOrder_uid_Content", b);
            }
        }
        
        public static string cbSaveCroppingToFile_uid_Content {
            get {
                return ResourceManager.GetString("cbSaveCroppingToFile_uid_Content", b);
            }
        }
        
        public static string cbSaveRotationToFile_uid_Content {
            get {
                return ResourceManager.GetString("cbSaveRotationToFile_uid_Content", b);
            }
        }
        
        public static string cbSeparateSongs_uid_Content {
            get {
                return ResourceManager.GetString("cbSeparateSongs_uid_Content", b);
            }
        }
        
        public static string cbShowCapoOnNextUpBar_uid_Content {
            get {
                return ResourceManager.GetString("cbShowCapoOnNextUpBar_uid_Content", b);
            }
        }
        
        public static string cbShowCapoOnScore_uid_Content {
            get {
                return ResourceManager.GetString("cbShowCapoOnScore_uid_Content", b);
            }
        }
        
        public static string cbShowHalfPageIndicator_uid_Content {
            get {
                return ResourceManager.GetString("cbShowHalfPageIndicator_uid_Content", b);
            }
        }
        
        public static string cbUseDefault_uid_Content {
            get {
                return ResourceManager.GetString("cbUseDefault_uid_Content", b);
            }
        }
        
        public static string cbUseDefaultScale_uid_Content {
            get {
                return ResourceManager.GetString("cbUseDefaultScale_uid_Content", b);
            }
        }
        
        public static string cbUseMetaTitle_uid_Content {
            get {
                return ResourceManager.GetString("cbUseMetaTitle_uid_Content", b);
            }
        }
        
        public static string cbVertHalfPage_uid_Content {
            get {
                return ResourceManager.GetString("cbVertHalfPage_uid_Content", b);
            }
        }
        
        public static string ccValueLabel {
            get {
                return ResourceManager.GetString("ccValueLabel", b);
            }
        }
        
        public static string ccValueLabel_uid_Text {
            get {
                return ResourceManager.GetString("ccValueLabel_uid_Text", b);
            }
        }
        
        public static string cell_size_prompt {
            get {
                return ResourceManager.GetString("cell_size_prompt", b);
            }
        }
        
        public static string change_group_error {
            get {
                return ResourceManager.GetString("change_group_error", b);
            }
        }
        
        public static string change_group_name {
            get {
                return ResourceManager.GetString("change_group_name", b);
            }
        }
        
        public static string change_log_title {
            get {
                return ResourceManager.GetString("change_log_title", b);
            }
        }
        
        public static string channelLabel_uid_Text {
            get {
                return ResourceManager.GetString("channelLabel_uid_Text", b);
            }
        }
        
        public static string channelStr {
            get {
                return ResourceManager.GetString("channelStr", b);
            }
        }
        
        public static string check_backup_audio_uid_Content {
            get {
                return ResourceManager.GetString("check_backup_audio_uid_Content", b);
            }
        }
        
        public static string check_backup_settings_uid_Content {
            get {
                return ResourceManager.GetString("check_backup_settings_uid_Content", b);
            }
        }
        
        public static string check_edit_songs_after_import_uid_Content {
            get {
                return ResourceManager.GetString("check_edit_songs_after_import_uid_Content", b);
            }
        }
        
        public static string check_for_update {
            get {
                return ResourceManager.GetString("check_for_update", b);
            }
        }
        
        public static string check_for_update_summary {
            get {
                return ResourceManager.GetString("check_for_update_summary", b);
            }
        }
        
        public static string check_show_details_uid_Content {
            get {
                return ResourceManager.GetString("check_show_details_uid_Content", b);
            }
        }
        
        public static string check_show_pages_uid_Content {
            get {
                return ResourceManager.GetString("check_show_pages_uid_Content", b);
            }
        }
        
        public static string check_updated_cloud_uid_Content {
            get {
                return ResourceManager.GetString("check_updated_cloud_uid_Content", b);
            }
        }
        
        public static string checkAscending_uid_Content {
            get {
                return ResourceManager.GetString("checkAscending_uid_Content", b);
            }
        }
        
        public static string checkAvoidDuplicates_uid_Content {
            get {
                return ResourceManager.GetString("checkAvoidDuplicates_uid_Content", b);
            }
        }
        
        public static string checkCopyOrMove_uid_Content {
            get {
                return ResourceManager.GetString("checkCopyOrMove_uid_Content", b);
            }
        }
        
        public static string checkCreateSubdirs {
            get {
                return ResourceManager.GetString("checkCreateSubdirs", b);
            }
        }
        
        public static string checkCustomSort_uid_Content {
            get {
                return ResourceManager.GetString("checkCustomSort_uid_Content", b);
            }
        }
        
        public static string checking_update_wait_message {
            get {
                return ResourceManager.GetString("checking_update_wait_message", b);
            }
        }
        
        public static string checking_update_wait_title {
            get {
                return ResourceManager.GetString("checking_update_wait_title", b);
            }
        }
        
        public static string checkScanSubs_uid_Content {
            get {
                return ResourceManager.GetString("checkScanSubs_uid_Content", b);
            }
        }
        
        public static string checkShowCaption_uid_Content {
            get {
                return ResourceManager.GetString("checkShowCaption_uid_Content", b);
            }
        }
        
        public static string checkUpdateOnMatch_uid_Content {
            get {
                return ResourceManager.GetString("checkUpdateOnMatch_uid_Content", b);
            }
        }
        
        public static string checkUseFormatTitleSort_uid_Content {
            get {
                return ResourceManager.GetString("checkUseFormatTitleSort_uid_Content", b);
            }
        }
        
        public static string choose_song_title {
            get {
                return ResourceManager.GetString("choose_song_title", b);
            }
        }
        
        public static string choose_sync_title {
            get {
                return ResourceManager.GetString("choose_sync_title", b);
            }
        }
        
        public static string chord_diagram {
            get {
                return ResourceManager.GetString("chord_diagram", b);
            }
        }
        
        public static string chordLocales_0 {
            get {
                return ResourceManager.GetString("chordLocales_0", b);
            }
        }
        
        public static string chordLocales_1 {
            get {
                return ResourceManager.GetString("chordLocales_1", b);
            }
        }
        
        public static string chordLocales_2 {
            get {
                return ResourceManager.GetString("chordLocales_2", b);
            }
        }
        
        public static string chordLocales_3 {
            get {
                return ResourceManager.GetString("chordLocales_3", b);
            }
        }
        
        public static string chordLocales_count {
            get {
                return ResourceManager.GetString("chordLocales_count", b);
            }
        }
        
        public static string chordLocalesValues_0 {
            get {
                return ResourceManager.GetString("chordLocalesValues_0", b);
            }
        }
        
        public static string chordLocalesValues_1 {
            get {
                return ResourceManager.GetString("chordLocalesValues_1", b);
            }
        }
        
        public static string chordLocalesValues_2 {
            get {
                return ResourceManager.GetString("chordLocalesValues_2", b);
            }
        }
        
        public static string chordLocalesValues_3 {
            get {
                return ResourceManager.GetString("chordLocalesValues_3", b);
            }
        }
        
        public static string chordLocalesValues_count {
            get {
                return ResourceManager.GetString("chordLocalesValues_count", b);
            }
        }
        
        public static string chorus {
            get {
                return ResourceManager.GetString("chorus", b);
            }
        }
        
        public static string classical_uid_Content {
            get {
                return ResourceManager.GetString("classical_uid_Content", b);
            }
        }
        
        public static string clear_all_prompt {
            get {
                return ResourceManager.GetString("clear_all_prompt", b);
            }
        }
        
        public static string clear_all_songs {
            get {
                return ResourceManager.GetString("clear_all_songs", b);
            }
        }
        
        public static string clear_ann_msg {
            get {
                return ResourceManager.GetString("clear_ann_msg", b);
            }
        }
        
        public static string clear_ann_title {
            get {
                return ResourceManager.GetString("clear_ann_title", b);
            }
        }
        
        public static string clear_filters_tt {
            get {
                return ResourceManager.GetString("clear_filters_tt", b);
            }
        }
        
        public static string clear_library_activity_name {
            get {
                return ResourceManager.GetString("clear_library_activity_name", b);
            }
        }
        
        public static string clear_library_summary {
            get {
                return ResourceManager.GetString("clear_library_summary", b);
            }
        }
        
        public static string clear_library_title {
            get {
                return ResourceManager.GetString("clear_library_title", b);
            }
        }
        
        public static string clear_recent {
            get {
                return ResourceManager.GetString("clear_recent", b);
            }
        }
        
        public static string clear_recent_message {
            get {
                return ResourceManager.GetString("clear_recent_message", b);
            }
        }
        
        public static string clear_recent_title {
            get {
                return ResourceManager.GetString("clear_recent_title", b);
            }
        }
        
        public static string clearAdditionalFilters_uid_Content {
            get {
                return ResourceManager.GetString("clearAdditionalFilters_uid_Content", b);
            }
        }
        
        public static string clearLibraryMessage_uid_Text {
            get {
                return ResourceManager.GetString("clearLibraryMessage_uid_Text", b);
            }
        }
        
        public static string client_file_conflict {
            get {
                return ResourceManager.GetString("client_file_conflict", b);
            }
        }
        
        public static string clock_font_size {
            get {
                return ResourceManager.GetString("clock_font_size", b);
            }
        }
        
        public static string clock_position {
            get {
                return ResourceManager.GetString("clock_position", b);
            }
        }
        
        public static string clock_settings {
            get {
                return ResourceManager.GetString("clock_settings", b);
            }
        }
        
        public static string close {
            get {
                return ResourceManager.GetString("close", b);
            }
        }
        
        public static string closeText {
            get {
                return ResourceManager.GetString("closeText", b);
            }
        }
        
        public static string cloud_export_error {
            get {
                return ResourceManager.GetString("cloud_export_error", b);
            }
        }
        
        public static string cloud_file_error {
            get {
                return ResourceManager.GetString("cloud_file_error", b);
            }
        }
        
        public static string cloud_folder_not_exist {
            get {
                return ResourceManager.GetString("cloud_folder_not_exist", b);
            }
        }
        
        public static string cloud_insufficient_space {
            get {
                return ResourceManager.GetString("cloud_insufficient_space", b);
            }
        }
        
        public static string cloud_path_label_uid_Text {
            get {
                return ResourceManager.GetString("cloud_path_label_uid_Text", b);
            }
        }
        
        public static string cloud_transfer_pct {
            get {
                return ResourceManager.GetString("cloud_transfer_pct", b);
            }
        }
        
        public static string code_label {
            get {
                return ResourceManager.GetString("code_label", b);
            }
        }
        
        public static string collapse {
            get {
                return ResourceManager.GetString("collapse", b);
            }
        }
        
        public static string collapse_all_uid_Content {
            get {
                return ResourceManager.GetString("collapse_all_uid_Content", b);
            }
        }
        
        public static string collapsed_icon_color {
            get {
                return ResourceManager.GetString("collapsed_icon_color", b);
            }
        }
    }
}
