namespace MobileSheetsCompanion.Lang {
    public partial class Resources {
        
        public static string smartButtons_uid_Text {
            get {
                return ResourceManager.GetString("smartButtons_uid_Text", b);
            }
        }
        
        public static string smile {
            get {
                return ResourceManager.GetString("smile", b);
            }
        }
        
        public static string smile_desc {
            get {
                return ResourceManager.GetString("smile_desc", b);
            }
        }
        
        public static string smile_label {
            get {
                return ResourceManager.GetString("smile_label", b);
            }
        }
        
        public static string smooth_mode_uid_Text {
            get {
                return ResourceManager.GetString("smooth_mode_uid_Text", b);
            }
        }
        
        public static string smoothing {
            get {
                return ResourceManager.GetString("smoothing", b);
            }
        }
        
        public static string smoothModes_0 {
            get {
                return ResourceManager.GetString("smoothModes_0", b);
            }
        }
        
        public static string smoothModes_1 {
            get {
                return ResourceManager.GetString("smoothModes_1", b);
            }
        }
        
        public static string smoothModes_2 {
            get {
                return ResourceManager.GetString("smoothModes_2", b);
            }
        }
        
        public static string smoothModes_3 {
            get {
                return ResourceManager.GetString("smoothModes_3", b);
            }
        }
        
        public static string smoothModes_count {
            get {
                return ResourceManager.GetString("smoothModes_count", b);
            }
        }
        
        public static string snap_to_grid_uid_Content {
            get {
                return ResourceManager.GetString("snap_to_grid_uid_Content", b);
            }
        }
        
        public static string snippet_created_msg {
            get {
                return ResourceManager.GetString("snippet_created_msg", b);
            }
        }
        
        public static string snipping_copied {
            get {
                return ResourceManager.GetString("snipping_copied", b);
            }
        }
        
        public static string snipping_pdf_only {
            get {
                return ResourceManager.GetString("snipping_pdf_only", b);
            }
        }
        
        public static string snipping_tool {
            get {
                return ResourceManager.GetString("snipping_tool", b);
            }
        }
        
        public static string song_add_progress_message {
            get {
                return ResourceManager.GetString("song_add_progress_message", b);
            }
        }
        
        public static string song_add_progress_message2 {
            get {
                return ResourceManager.GetString("song_add_progress_message2", b);
            }
        }
        
        public static string song_add_progress_title {
            get {
                return ResourceManager.GetString("song_add_progress_title", b);
            }
        }
        
        public static string song_conflict_actions_0 {
            get {
                return ResourceManager.GetString("song_conflict_actions_0", b);
            }
        }
        
        public static string song_conflict_actions_1 {
            get {
                return ResourceManager.GetString("song_conflict_actions_1", b);
            }
        }
        
        public static string song_conflict_actions_count {
            get {
                return ResourceManager.GetString("song_conflict_actions_count", b);
            }
        }
        
        public static string song_creation_date {
            get {
                return ResourceManager.GetString("song_creation_date", b);
            }
        }
        
        public static string song_display_preferences {
            get {
                return ResourceManager.GetString("song_display_preferences", b);
            }
        }
        
        public static string song_edit_progress_message {
            get {
                return ResourceManager.GetString("song_edit_progress_message", b);
            }
        }
        
        public static string song_edit_progress_title {
            get {
                return ResourceManager.GetString("song_edit_progress_title", b);
            }
        }
        
        public static string song_editor_settings_title {
            get {
                return ResourceManager.GetString("song_editor_settings_title", b);
            }
        }
        
        public static string song_format_title {
            get {
                return ResourceManager.GetString("song_format_title", b);
            }
        }
        
        public static string song_has_no_pages {
            get {
                return ResourceManager.GetString("song_has_no_pages", b);
            }
        }
        
        public static string song_last_modified {
            get {
                return ResourceManager.GetString("song_last_modified", b);
            }
        }
        
        public static string song_match_found {
            get {
                return ResourceManager.GetString("song_match_found", b);
            }
        }
        
        public static string song_match_title {
            get {
                return ResourceManager.GetString("song_match_title", b);
            }
        }
        
        public static string song_no_match_found {
            get {
                return ResourceManager.GetString("song_no_match_found", b);
            }
        }
        
        public static string song_not_valid {
            get {
                return ResourceManager.GetString("song_not_valid", b);
            }
        }
        
        public static string song_settings_label_uid_Text {
            get {
                return ResourceManager.GetString("song_settings_label_uid_Text", b);
            }
        }
        
        public static string song_sort_field_options_0 {
            get {
                return ResourceManager.GetString("song_sort_field_options_0", b);
            }
        }
        
        public static string song_sort_field_options_1 {
            get {
                return ResourceManager.GetString("song_sort_field_options_1", b);
            }
        }
        
        public static string song_sort_field_options_2 {
            get {
                return ResourceManager.GetString("song_sort_field_options_2", b);
            }
        }
        
        public static string song_sort_field_options_3 {
            get {
                return ResourceManager.GetString("song_sort_field_options_3", b);
            }
        }
        
        public static string song_sort_field_options_4 {
            get {
                return ResourceManager.GetString("song_sort_field_options_4", b);
            }
        }
        
        public static string song_sort_field_options_5 {
            get {
                return ResourceManager.GetString("song_sort_field_options_5", b);
            }
        }
        
        public static string song_sort_field_options_count {
            get {
                return ResourceManager.GetString("song_sort_field_options_count", b);
            }
        }
        
        public static string song_sort_options_0 {
            get {
                return ResourceManager.GetString("song_sort_options_0", b);
            }
        }
        
        public static string song_sort_options_1 {
            get {
                return ResourceManager.GetString("song_sort_options_1", b);
            }
        }
        
        public static string song_sort_options_2 {
            get {
                return ResourceManager.GetString("song_sort_options_2", b);
            }
        }
        
        public static string song_sort_options_3 {
            get {
                return ResourceManager.GetString("song_sort_options_3", b);
            }
        }
        
        public static string song_sort_options_4 {
            get {
                return ResourceManager.GetString("song_sort_options_4", b);
            }
        }
        
        public static string song_sort_options_count {
            get {
                return ResourceManager.GetString("song_sort_options_count", b);
            }
        }
        
        public static string song_update_db_fail {
            get {
                return ResourceManager.GetString("song_update_db_fail", b);
            }
        }
        
        public static string songId {
            get {
                return ResourceManager.GetString("songId", b);
            }
        }
        
        public static string songIdLabel_uid_Text {
            get {
                return ResourceManager.GetString("songIdLabel_uid_Text", b);
            }
        }
        
        public static string songs {
            get {
                return ResourceManager.GetString("songs", b);
            }
        }
        
        public static string songs_to_edit_uid_Text {
            get {
                return ResourceManager.GetString("songs_to_edit_uid_Text", b);
            }
        }
        
        public static string sort_az {
            get {
                return ResourceManager.GetString("sort_az", b);
            }
        }
        
        public static string sort_by_field {
            get {
                return ResourceManager.GetString("sort_by_field", b);
            }
        }
        
        public static string sort_date_asc_Content {
            get {
                return ResourceManager.GetString("sort_date_asc_Content", b);
            }
        }
        
        public static string sort_date_created {
            get {
                return ResourceManager.GetString("sort_date_created", b);
            }
        }
        
        public static string sort_date_desc_Content {
            get {
                return ResourceManager.GetString("sort_date_desc_Content", b);
            }
        }
        
        public static string sort_date_modified {
            get {
                return ResourceManager.GetString("sort_date_modified", b);
            }
        }
        
        public static string sort_manual {
            get {
                return ResourceManager.GetString("sort_manual", b);
            }
        }
        
        public static string sort_name_asc_Content {
            get {
                return ResourceManager.GetString("sort_name_asc_Content", b);
            }
        }
        
        public static string sort_name_desc_Content {
            get {
                return ResourceManager.GetString("sort_name_desc_Content", b);
            }
        }
        
        public static string sort_numerically {
            get {
                return ResourceManager.GetString("sort_numerically", b);
            }
        }
        
        public static string sort_shuffle {
            get {
                return ResourceManager.GetString("sort_shuffle", b);
            }
        }
        
        public static string sort_size_asc_Content {
            get {
                return ResourceManager.GetString("sort_size_asc_Content", b);
            }
        }
        
        public static string sort_size_desc_Content {
            get {
                return ResourceManager.GetString("sort_size_desc_Content", b);
            }
        }
        
        public static string sort_songs_by {
            get {
                return ResourceManager.GetString("sort_songs_by", b);
            }
        }
        
        public static string sorting_header {
            get {
                return ResourceManager.GetString("sorting_header", b);
            }
        }
        
        public static string source {
            get {
                return ResourceManager.GetString("source", b);
            }
        }
        
        public static string source_chord_localization_uid_Text {
            get {
                return ResourceManager.GetString("source_chord_localization_uid_Text", b);
            }
        }
        
        public static string source_type_label_uid_Text {
            get {
                return ResourceManager.GetString("source_type_label_uid_Text", b);
            }
        }
        
        public static string source_types {
            get {
                return ResourceManager.GetString("source_types", b);
            }
        }
        
        public static string source_types_uid_Content {
            get {
                return ResourceManager.GetString("source_types_uid_Content", b);
            }
        }
        
        public static string source_uid_Content {
            get {
                return ResourceManager.GetString("source_uid_Content", b);
            }
        }
        
        public static string sources_uid_Content {
            get {
                return ResourceManager.GetString("sources_uid_Content", b);
            }
        }
        
        public static string sourcesLabel_uid_ct_Content {
            get {
                return ResourceManager.GetString("sourcesLabel_uid_ct_Content", b);
            }
        }
        
        public static string sourcesLabel_uid_Text {
            get {
                return ResourceManager.GetString("sourcesLabel_uid_Text", b);
            }
        }
        
        public static string speech_privacy_policy {
            get {
                return ResourceManager.GetString("speech_privacy_policy", b);
            }
        }
        
        public static string spinnerColPrompt {
            get {
                return ResourceManager.GetString("spinnerColPrompt", b);
            }
        }
        
        public static string spinnerTypePrompt {
            get {
                return ResourceManager.GetString("spinnerTypePrompt", b);
            }
        }
        
        public static string stamp {
            get {
                return ResourceManager.GetString("stamp", b);
            }
        }
        
        public static string stamp_size_prompt {
            get {
                return ResourceManager.GetString("stamp_size_prompt", b);
            }
        }
        
        public static string stampLabel_uid_Text {
            get {
                return ResourceManager.GetString("stampLabel_uid_Text", b);
            }
        }
        
        public static string stamps {
            get {
                return ResourceManager.GetString("stamps", b);
            }
        }
        
        public static string stampWindowTitle_uid_Text {
            get {
                return ResourceManager.GetString("stampWindowTitle_uid_Text", b);
            }
        }
        
        public static string standard {
            get {
                return ResourceManager.GetString("standard", b);
            }
        }
        
        public static string standard_file_picker {
            get {
                return ResourceManager.GetString("standard_file_picker", b);
            }
        }
        
        public static string starred {
            get {
                return ResourceManager.GetString("starred", b);
            }
        }
        
        public static string start_new_usb {
            get {
                return ResourceManager.GetString("start_new_usb", b);
            }
        }
        
        public static string start_of_playlist {
            get {
                return ResourceManager.GetString("start_of_playlist", b);
            }
        }
        
        public static string start_of_setlist {
            get {
                return ResourceManager.GetString("start_of_setlist", b);
            }
        }
        
        public static string start_of_song {
            get {
                return ResourceManager.GetString("start_of_song", b);
            }
        }
        
        public static string start_of_song_link {
            get {
                return ResourceManager.GetString("start_of_song_link", b);
            }
        }
        
        public static string start_pdf_convert {
            get {
                return ResourceManager.GetString("start_pdf_convert", b);
            }
        }
        
        public static string start_playback {
            get {
                return ResourceManager.GetString("start_playback", b);
            }
        }
        
        public static string start_scroll {
            get {
                return ResourceManager.GetString("start_scroll", b);
            }
        }
        
        public static string startEndLabel_uid_Text {
            get {
                return ResourceManager.GetString("startEndLabel_uid_Text", b);
            }
        }
        
        public static string starting_cloud_download {
            get {
                return ResourceManager.GetString("starting_cloud_download", b);
            }
        }
        
        public static string startMetronome {
            get {
                return ResourceManager.GetString("startMetronome", b);
            }
        }
        
        public static string status_label_uid_Text {
            get {
                return ResourceManager.GetString("status_label_uid_Text", b);
            }
        }
        
        public static string step_num_one {
            get {
                return ResourceManager.GetString("step_num_one", b);
            }
        }
        
        public static string step_num_two {
            get {
                return ResourceManager.GetString("step_num_two", b);
            }
        }
        
        public static string stop_audio_back_pref {
            get {
                return ResourceManager.GetString("stop_audio_back_pref", b);
            }
        }
        
        public static string stop_pc_backup {
            get {
                return ResourceManager.GetString("stop_pc_backup", b);
            }
        }
        
        public static string stop_playback {
            get {
                return ResourceManager.GetString("stop_playback", b);
            }
        }
        
        public static string stopMetronome {
            get {
                return ResourceManager.GetString("stopMetronome", b);
            }
        }
        
        public static string storage_activity_name {
            get {
                return ResourceManager.GetString("storage_activity_name", b);
            }
        }
        
        public static string storage_header {
            get {
                return ResourceManager.GetString("storage_header", b);
            }
        }
        
        public static string storage_label_uid_Text {
            get {
                return ResourceManager.GetString("storage_label_uid_Text", b);
            }
        }
        
        public static string storage_location_lbl {
            get {
                return ResourceManager.GetString("storage_location_lbl", b);
            }
        }
        
        public static string storage_preferences {
            get {
                return ResourceManager.GetString("storage_preferences", b);
            }
        }
        
        public static string storage_summary {
            get {
                return ResourceManager.GetString("storage_summary", b);
            }
        }
        
        public static string storage_title {
            get {
                return ResourceManager.GetString("storage_title", b);
            }
        }
        
        public static string storage_unaccessible {
            get {
                return ResourceManager.GetString("storage_unaccessible", b);
            }
        }
        
        public static string storage_unavail_options_0 {
            get {
                return ResourceManager.GetString("storage_unavail_options_0", b);
            }
        }
        
        public static string storage_unavail_options_1 {
            get {
                return ResourceManager.GetString("storage_unavail_options_1", b);
            }
        }
        
        public static string storage_unavail_options_2 {
            get {
                return ResourceManager.GetString("storage_unavail_options_2", b);
            }
        }
        
        public static string storage_unavail_options_3 {
            get {
                return ResourceManager.GetString("storage_unavail_options_3", b);
            }
        }
        
        public static string storage_unavail_options_count {
            get {
                return ResourceManager.GetString("storage_unavail_options_count", b);
            }
        }
        
        public static string store_ann_in_pdfs {
            get {
                return ResourceManager.GetString("store_ann_in_pdfs", b);
            }
        }
        
        public static string store_music_folder {
            get {
                return ResourceManager.GetString("store_music_folder", b);
            }
        }
        
        public static string stylus_ann_mode_pref {
            get {
                return ResourceManager.GetString("stylus_ann_mode_pref", b);
            }
        }
        
        public static string stylus_mode {
            get {
                return ResourceManager.GetString("stylus_mode", b);
            }
        }
        
        public static string stylus_mode_active {
            get {
                return ResourceManager.GetString("stylus_mode_active", b);
            }
        }
        
        public static string stylus_primary_button_tool {
            get {
                return ResourceManager.GetString("stylus_primary_button_tool", b);
            }
        }
        
        public static string success_del_file {
            get {
                return ResourceManager.GetString("success_del_file", b);
            }
        }
        
        public static string success_del_song {
            get {
                return ResourceManager.GetString("success_del_song", b);
            }
        }
        
        public static string success_extract_db {
            get {
                return ResourceManager.GetString("success_extract_db", b);
            }
        }
        
        public static string success_transfer_bytes {
            get {
                return ResourceManager.GetString("success_transfer_bytes", b);
            }
        }
        
        public static string successfully_applied_settings {
            get {
                return ResourceManager.GetString("successfully_applied_settings", b);
            }
        }
        
        public static string successfully_updated_paths {
            get {
                return ResourceManager.GetString("successfully_updated_paths", b);
            }
        }
        
        public static string summary_aggressive_crop {
            get {
                return ResourceManager.GetString("summary_aggressive_crop", b);
            }
        }
        
        public static string summary_airturn_direct_mode {
            get {
                return ResourceManager.GetString("summary_airturn_direct_mode", b);
            }
        }
        
        public static string summary_allow_zoom_out {
            get {
                return ResourceManager.GetString("summary_allow_zoom_out", b);
            }
        }
        
        public static string summary_ask_exit_pref {
            get {
                return ResourceManager.GetString("summary_ask_exit_pref", b);
            }
        }
        
        public static string summary_asps_pref {
            get {
                return ResourceManager.GetString("summary_asps_pref", b);
            }
        }
        
        public static string summary_associate_audio {
            get {
                return ResourceManager.GetString("summary_associate_audio", b);
            }
        }
        
        public static string summary_astb_pref {
            get {
                return ResourceManager.GetString("summary_astb_pref", b);
            }
        }
        
        public static string summary_auto_load_filters {
            get {
                return ResourceManager.GetString("summary_auto_load_filters", b);
            }
        }
        
        public static string summary_auto_size_font {
            get {
                return ResourceManager.GetString("summary_auto_size_font", b);
            }
        }
        
        public static string summary_bk_color_pref {
            get {
                return ResourceManager.GetString("summary_bk_color_pref", b);
            }
        }
        
        public static string summary_calc_duration_audio_pref {
            get {
                return ResourceManager.GetString("summary_calc_duration_audio_pref", b);
            }
        }
        
        public static string summary_capitalize_fields {
            get {
                return ResourceManager.GetString("summary_capitalize_fields", b);
            }
        }
        
        public static string summary_capo_settings {
            get {
                return ResourceManager.GetString("summary_capo_settings", b);
            }
        }
        
        public static string summary_chord_localization {
            get {
                return ResourceManager.GetString("summary_chord_localization", b);
            }
        }
        
        public static string summary_clear_filters_pref {
            get {
                return ResourceManager.GetString("summary_clear_filters_pref", b);
            }
        }
        
        public static string summary_color_tone {
            get {
                return ResourceManager.GetString("summary_color_tone", b);
            }
        }
        
        public static string summary_cpu_lock_pref {
            get {
                return ResourceManager.GetString("summary_cpu_lock_pref", b);
            }
        }
        
        public static string summary_create_subdirs {
            get {
                return ResourceManager.GetString("summary_create_subdirs", b);
            }
        }
        
        public static string summary_custom_group_pref {
            get {
                return ResourceManager.GetString("summary_custom_group_pref", b);
            }
        }
        
        public static string summary_default_display_settings {
            get {
                return ResourceManager.GetString("summary_default_display_settings", b);
            }
        }
        
        public static string summary_delete_after_copy {
            get {
                return ResourceManager.GetString("summary_delete_after_copy", b);
            }
        }
        
        public static string summary_detect_key_by {
            get {
                return ResourceManager.GetString("summary_detect_key_by", b);
            }
        }
        
        public static string summary_disable_audio {
            get {
                return ResourceManager.GetString("summary_disable_audio", b);
            }
        }
        
        public static string summary_disable_midi {
            get {
                return ResourceManager.GetString("summary_disable_midi", b);
            }
        }
        
        public static string summary_enable_encoding_pref {
            get {
                return ResourceManager.GetString("summary_enable_encoding_pref", b);
            }
        }
        
        public static string summary_enable_face_gestures_pref {
            get {
                return ResourceManager.GetString("summary_enable_face_gestures_pref", b);
            }
        }
        
        public static string summary_enable_use_mouse {
            get {
                return ResourceManager.GetString("summary_enable_use_mouse", b);
            }
        }
        
        public static string summary_export_settings_pref {
            get {
                return ResourceManager.GetString("summary_export_settings_pref", b);
            }
        }
        
        public static string summary_expose_database {
            get {
                return ResourceManager.GetString("summary_expose_database", b);
            }
        }
        
        public static string summary_extract_pdf_metadata {
            get {
                return ResourceManager.GetString("summary_extract_pdf_metadata", b);
            }
        }
        
        public static string summary_face_actions_pref {
            get {
                return ResourceManager.GetString("summary_face_actions_pref", b);
            }
        }
        
        public static string summary_find_missing_files {
            get {
                return ResourceManager.GetString("summary_find_missing_files", b);
            }
        }
        
        public static string summary_fix_broken_files {
            get {
                return ResourceManager.GetString("summary_fix_broken_files", b);
            }
        }
        
        public static string summary_full_screen_pref {
            get {
                return ResourceManager.GetString("summary_full_screen_pref", b);
            }
        }
        
        public static string summary_generate_list_format {
            get {
                return ResourceManager.GetString("summary_generate_list_format", b);
            }
        }
        
        public static string summary_half_landscape_pref {
            get {
                return ResourceManager.GetString("summary_half_landscape_pref", b);
            }
        }
        
        public static string summary_hide_chord_brackets {
            get {
                return ResourceManager.GetString("summary_hide_chord_brackets", b);
            }
        }
        
        public static string summary_hide_cursor_in_perf {
            get {
                return ResourceManager.GetString("summary_hide_cursor_in_perf", b);
            }
        }
        
        public static string summary_high_qual_scaling {
            get {
                return ResourceManager.GetString("summary_high_qual_scaling", b);
            }
        }
        
        public static string summary_ignore_articles {
            get {
                return ResourceManager.GetString("summary_ignore_articles", b);
            }
        }
        
        public static string summary_image_quality {
            get {
                return ResourceManager.GetString("summary_image_quality", b);
            }
        }
        
        public static string summary_import_pdf_bookmarks {
            get {
                return ResourceManager.GetString("summary_import_pdf_bookmarks", b);
            }
        }
        
        public static string summary_import_settings_pref {
            get {
                return ResourceManager.GetString("summary_import_settings_pref", b);
            }
        }
        
        public static string summary_initial_load_pref {
            get {
                return ResourceManager.GetString("summary_initial_load_pref", b);
            }
        }
        
        public static string summary_instant_page_turns {
            get {
                return ResourceManager.GetString("summary_instant_page_turns", b);
            }
        }
        
        public static string summary_join_images {
            get {
                return ResourceManager.GetString("summary_join_images", b);
            }
        }
        
        public static string summary_language_sort_pref {
            get {
                return ResourceManager.GetString("summary_language_sort_pref", b);
            }
        }
        
        public static string summary_letters_pref {
            get {
                return ResourceManager.GetString("summary_letters_pref", b);
            }
        }
        
        public static string summary_link_size_pref {
            get {
                return ResourceManager.GetString("summary_link_size_pref", b);
            }
        }
        
        public static string summary_load_entire_setlist {
            get {
                return ResourceManager.GetString("summary_load_entire_setlist", b);
            }
        }
        
        public static string summary_load_next_song_pref {
            get {
                return ResourceManager.GetString("summary_load_next_song_pref", b);
            }
        }
        
        public static string summary_max_size_font_pref {
            get {
                return ResourceManager.GetString("summary_max_size_font_pref", b);
            }
        }
        
        public static string summary_midi_actions {
            get {
                return ResourceManager.GetString("summary_midi_actions", b);
            }
        }
        
        public static string summary_midi_device_type {
            get {
                return ResourceManager.GetString("summary_midi_device_type", b);
            }
        }
        
        public static string summary_midi_echo {
            get {
                return ResourceManager.GetString("summary_midi_echo", b);
            }
        }
        
        public static string summary_midi_recv_channel {
            get {
                return ResourceManager.GetString("summary_midi_recv_channel", b);
            }
        }
        
        public static string summary_midi_select_devices {
            get {
                return ResourceManager.GetString("summary_midi_select_devices", b);
            }
        }
        
        public static string summary_midi_send_channel {
            get {
                return ResourceManager.GetString("summary_midi_send_channel", b);
            }
        }
        
        public static string summary_modulate_capo_down {
            get {
                return ResourceManager.GetString("summary_modulate_capo_down", b);
            }
        }
        
        public static string summary_mouse_as_pedal {
            get {
                return ResourceManager.GetString("summary_mouse_as_pedal", b);
            }
        }
        
        public static string summary_mouse_click {
            get {
                return ResourceManager.GetString("summary_mouse_click", b);
            }
        }
        
        public static string summary_multiple_channels {
            get {
                return ResourceManager.GetString("summary_multiple_channels", b);
            }
        }
        
        public static string summary_night_mode_pref {
            get {
                return ResourceManager.GetString("summary_night_mode_pref", b);
            }
        }
        
        public static string summary_normalize_pref {
            get {
                return ResourceManager.GetString("summary_normalize_pref", b);
            }
        }
        
        public static string summary_number_keyboard_pref {
            get {
                return ResourceManager.GetString("summary_number_keyboard_pref", b);
            }
        }
        
        public static string summary_order_pref {
            get {
                return ResourceManager.GetString("summary_order_pref", b);
            }
        }
        
        public static string summary_orientation_lock_pref {
            get {
                return ResourceManager.GetString("summary_orientation_lock_pref", b);
            }
        }
        
        public static string summary_output_directives {
            get {
                return ResourceManager.GetString("summary_output_directives", b);
            }
        }
        
        public static string summary_overlay_click_pref {
            get {
                return ResourceManager.GetString("summary_overlay_click_pref", b);
            }
        }
        
        public static string summary_page_alignment_pref {
            get {
                return ResourceManager.GetString("summary_page_alignment_pref", b);
            }
        }
        
        public static string summary_page_margins {
            get {
                return ResourceManager.GetString("summary_page_margins", b);
            }
        }
        
        public static string summary_pitch_wheel_channel_pref {
            get {
                return ResourceManager.GetString("summary_pitch_wheel_channel_pref", b);
            }
        }
        
        public static string summary_pitch_wheel_pref {
            get {
                return ResourceManager.GetString("summary_pitch_wheel_pref", b);
            }
        }
        
        public static string summary_place_chords_above {
            get {
                return ResourceManager.GetString("summary_place_chords_above", b);
            }
        }
        
        public static string summary_populate_fields_audio {
            get {
                return ResourceManager.GetString("summary_populate_fields_audio", b);
            }
        }
        
        public static string summary_prevent_loop {
            get {
                return ResourceManager.GetString("summary_prevent_loop", b);
            }
        }
        
        public static string summary_prevent_song_change {
            get {
                return ResourceManager.GetString("summary_prevent_song_change", b);
            }
        }
        
        public static string summary_pw_one_based_pref {
            get {
                return ResourceManager.GetString("summary_pw_one_based_pref", b);
            }
        }
        
        public static string summary_render_pref_pref {
            get {
                return ResourceManager.GetString("summary_render_pref_pref", b);
            }
        }
        
        public static string summary_repeat_mode_pref {
            get {
                return ResourceManager.GetString("summary_repeat_mode_pref", b);
            }
        }
        
        public static string summary_reset_filters_groups_pref {
            get {
                return ResourceManager.GetString("summary_reset_filters_groups_pref", b);
            }
        }
        
        public static string summary_reset_settings {
            get {
                return ResourceManager.GetString("summary_reset_settings", b);
            }
        }
        
        public static string summary_rlp_pref {
            get {
                return ResourceManager.GetString("summary_rlp_pref", b);
            }
        }
        
        public static string summary_row_colors_pref {
            get {
                return ResourceManager.GetString("summary_row_colors_pref", b);
            }
        }
        
        public static string summary_show_formatted_pref {
            get {
                return ResourceManager.GetString("summary_show_formatted_pref", b);
            }
        }
        
        public static string summary_show_letter_list {
            get {
                return ResourceManager.GetString("summary_show_letter_list", b);
            }
        }
        
        public static string summary_show_next_pref {
            get {
                return ResourceManager.GetString("summary_show_next_pref", b);
            }
        }
        
        public static string summary_show_one_song {
            get {
                return ResourceManager.GetString("summary_show_one_song", b);
            }
        }
        
        public static string summary_show_preview_pref {
            get {
                return ResourceManager.GetString("summary_show_preview_pref", b);
            }
        }
        
        public static string summary_show_setlist_duration_pref {
            get {
                return ResourceManager.GetString("summary_show_setlist_duration_pref", b);
            }
        }
        
        public static string summary_show_song_count_pref {
            get {
                return ResourceManager.GetString("summary_show_song_count_pref", b);
            }
        }
        
        public static string summary_show_toolbar_pref {
            get {
                return ResourceManager.GetString("summary_show_toolbar_pref", b);
            }
        }
        
        public static string summary_skip_one_song_groups {
            get {
                return ResourceManager.GetString("summary_skip_one_song_groups", b);
            }
        }
        
        public static string summary_slider_only_preview_pref {
            get {
                return ResourceManager.GetString("summary_slider_only_preview_pref", b);
            }
        }
        
        public static string summary_song_format {
            get {
                return ResourceManager.GetString("summary_song_format", b);
            }
        }
        
        public static string summary_sort_ignore_pref {
            get {
                return ResourceManager.GetString("summary_sort_ignore_pref", b);
            }
        }
        
        public static string summary_stop_audio_back_pref {
            get {
                return ResourceManager.GetString("summary_stop_audio_back_pref", b);
            }
        }
        
        public static string summary_stylus_ann_mode {
            get {
                return ResourceManager.GetString("summary_stylus_ann_mode", b);
            }
        }
        
        public static string summary_switch_library_pref {
            get {
                return ResourceManager.GetString("summary_switch_library_pref", b);
            }
        }
        
        public static string summary_tab_order_pref {
            get {
                return ResourceManager.GetString("summary_tab_order_pref", b);
            }
        }
        
        public static string summary_text_align_pref {
            get {
                return ResourceManager.GetString("summary_text_align_pref", b);
            }
        }
        
        public static string summary_title_bar_caption_pref {
            get {
                return ResourceManager.GetString("summary_title_bar_caption_pref", b);
            }
        }
        
        public static string summary_uhpt_pref {
            get {
                return ResourceManager.GetString("summary_uhpt_pref", b);
            }
        }
        
        public static string summary_use_classical_terminology {
            get {
                return ResourceManager.GetString("summary_use_classical_terminology", b);
            }
        }
        
        public static string summary_use_dark_theme_pref {
            get {
                return ResourceManager.GetString("summary_use_dark_theme_pref", b);
            }
        }
        
        public static string summary_use_fields_song {
            get {
                return ResourceManager.GetString("summary_use_fields_song", b);
            }
        }
        
        public static string summary_use_opengl_ann_pref {
            get {
                return ResourceManager.GetString("summary_use_opengl_ann_pref", b);
            }
        }
        
        public static string summary_use_two_columns {
            get {
                return ResourceManager.GetString("summary_use_two_columns", b);
            }
        }
        
        public static string summary_wake_lock_pref {
            get {
                return ResourceManager.GetString("summary_wake_lock_pref", b);
            }
        }
        
        public static string summary_wrap_text {
            get {
                return ResourceManager.GetString("summary_wrap_text", b);
            }
        }
        
        public static string supported_gestures_label_uid_Text {
            get {
                return ResourceManager.GetString("supported_gestures_label_uid_Text", b);
            }
        }
        
        public static string swap_conflict_msg {
            get {
                return ResourceManager.GetString("swap_conflict_msg", b);
            }
        }
        
        public static string swap_file_success {
            get {
                return ResourceManager.GetString("swap_file_success", b);
            }
        }
        
        public static string swap_move_error {
            get {
                return ResourceManager.GetString("swap_move_error", b);
            }
        }
        
        public static string switch_drive {
            get {
                return ResourceManager.GetString("switch_drive", b);
            }
        }
        
        public static string switch_dropbox_activity_name {
            get {
                return ResourceManager.GetString("switch_dropbox_activity_name", b);
            }
        }
        
        public static string switch_library_activity_name {
            get {
                return ResourceManager.GetString("switch_library_activity_name", b);
            }
        }
        
        public static string switch_library_pref {
            get {
                return ResourceManager.GetString("switch_library_pref", b);
            }
        }
        
        public static string switchTrackWithSong_uid_Content {
            get {
                return ResourceManager.GetString("switchTrackWithSong_uid_Content", b);
            }
        }
        
        public static string sync_activity_name {
            get {
                return ResourceManager.GetString("sync_activity_name", b);
            }
        }
        
        public static string sync_annotations_uid_Content {
            get {
                return ResourceManager.GetString("sync_annotations_uid_Content", b);
            }
        }
        
        public static string sync_audio_entries_0 {
            get {
                return ResourceManager.GetString("sync_audio_entries_0", b);
            }
        }
        
        public static string sync_audio_entries_1 {
            get {
                return ResourceManager.GetString("sync_audio_entries_1", b);
            }
        }
        
        public static string sync_audio_entries_2 {
            get {
                return ResourceManager.GetString("sync_audio_entries_2", b);
            }
        }
        
        public static string sync_audio_entries_count {
            get {
                return ResourceManager.GetString("sync_audio_entries_count", b);
            }
        }
        
        public static string sync_display_settings_uid_Content {
            get {
                return ResourceManager.GetString("sync_display_settings_uid_Content", b);
            }
        }
        
        public static string sync_folder_types_0 {
            get {
                return ResourceManager.GetString("sync_folder_types_0", b);
            }
        }
        
        public static string sync_folder_types_1 {
            get {
                return ResourceManager.GetString("sync_folder_types_1", b);
            }
        }
        
        public static string sync_folder_types_2 {
            get {
                return ResourceManager.GetString("sync_folder_types_2", b);
            }
        }
        
        public static string sync_folder_types_count {
            get {
                return ResourceManager.GetString("sync_folder_types_count", b);
            }
        }
        
        public static string sync_groups_uid_Content {
            get {
                return ResourceManager.GetString("sync_groups_uid_Content", b);
            }
        }
        
        public static string sync_midi_commands_uid_Content {
            get {
                return ResourceManager.GetString("sync_midi_commands_uid_Content", b);
            }
        }
        
        public static string sync_notes_uid_Content {
            get {
                return ResourceManager.GetString("sync_notes_uid_Content", b);
            }
        }
        
        public static string sync_remove_songs_uid_Content {
            get {
                return ResourceManager.GetString("sync_remove_songs_uid_Content", b);
            }
        }
        
        public static string sync_song_changes_uid_Content {
            get {
                return ResourceManager.GetString("sync_song_changes_uid_Content", b);
            }
        }
        
        public static string sync_song_metadata_uid_Content {
            get {
                return ResourceManager.GetString("sync_song_metadata_uid_Content", b);
            }
        }
        
        public static string sync_text_display_settings_uid_Content {
            get {
                return ResourceManager.GetString("sync_text_display_settings_uid_Content", b);
            }
        }
        
        public static string sync_to_backup {
            get {
                return ResourceManager.GetString("sync_to_backup", b);
            }
        }
        
        public static string sync_to_device {
            get {
                return ResourceManager.GetString("sync_to_device", b);
            }
        }
        
        public static string sync_to_folder {
            get {
                return ResourceManager.GetString("sync_to_folder", b);
            }
        }
        
        public static string sync_type_uid_Text {
            get {
                return ResourceManager.GetString("sync_type_uid_Text", b);
            }
        }
        
        public static string sync_types_0 {
            get {
                return ResourceManager.GetString("sync_types_0", b);
            }
        }
    }
}
