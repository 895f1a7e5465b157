namespace MobileSheetsCompanion.Lang {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        public static string keywords {
            get {
                return ResourceManager.GetString("keywords", b);
            }
        }

        public static string keywords_uid_Content {
            get {
                return ResourceManager.GetString("keywords_uid_Content", b);
            }
        }

        public static string keywordsLabel {
            get {
                return ResourceManager.GetString("keywordsLabel", b);
            }
        }

        public static string keywordsLabel_uid_ct_Content {
            get {
                return ResourceManager.GetString("keywordsLabel_uid_ct_Content", b);
            }
        }

        public static string keywordsLabel_uid_Text {
            get {
                return ResourceManager.GetString("keywordsLabel_uid_Text", b);
            }
        }

        public static string korgNumberLabel_uid_Text {
            get {
                return ResourceManager.GetString("korgNumberLabel_uid_Text", b);
            }
        }

        public static string labelBottomCenter_uid_Text {
            get {
                return ResourceManager.GetString("labelBottomCenter_uid_Text", b);
            }
        }

        public static string labelBottomLeft_uid_Text {
            get {
                return ResourceManager.GetString("labelBottomLeft_uid_Text", b);
            }
        }

        public static string labelBottomRight_uid_Text {
            get {
                return ResourceManager.GetString("labelBottomRight_uid_Text", b);
            }
        }

        public static string labelCapo {
            get {
                return ResourceManager.GetString("labelCapo", b);
            }
        }

        public static string labelCapo_uid_Text {
            get {
                return ResourceManager.GetString("labelCapo_uid_Text", b);
            }
        }

        public static string labelCaptionFormat_uid_Text {
            get {
                return ResourceManager.GetString("labelCaptionFormat_uid_Text", b);
            }
        }

        public static string labelChordColor_uid_Text {
            get {
                return ResourceManager.GetString("labelChordColor_uid_Text", b);
            }
        }

        public static string labelChordHighlight_uid_Text {
            get {
                return ResourceManager.GetString("labelChordHighlight_uid_Text", b);
            }
        }

        public static string labelChordsSize_uid_Text {
            get {
                return ResourceManager.GetString("labelChordsSize_uid_Text", b);
            }
        }

        public static string labelChorusSize_uid_Text {
            get {
                return ResourceManager.GetString("labelChorusSize_uid_Text", b);
            }
        }

        public static string labelExampleOutput_uid_Text {
            get {
                return ResourceManager.GetString("labelExampleOutput_uid_Text", b);
            }
        }

        public static string labelFields_uid_Text {
            get {
                return ResourceManager.GetString("labelFields_uid_Text", b);
            }
        }

        public static string labelFixedDuration_uid_Text {
            get {
                return ResourceManager.GetString("labelFixedDuration_uid_Text", b);
            }
        }

        public static string labelFormat_uid_Text {
            get {
                return ResourceManager.GetString("labelFormat_uid_Text", b);
            }
        }

        public static string labelLabel_uid_Text {
            get {
                return ResourceManager.GetString("labelLabel_uid_Text", b);
            }
        }

        public static string labelLineSpacing_uid_Text {
            get {
                return ResourceManager.GetString("labelLineSpacing_uid_Text", b);
            }
        }

        public static string labelLyricsSize_uid_Text {
            get {
                return ResourceManager.GetString("labelLyricsSize_uid_Text", b);
            }
        }

        public static string labelMetaSize_uid_Text {
            get {
                return ResourceManager.GetString("labelMetaSize_uid_Text", b);
            }
        }

        public static string labelPagePercent_uid_Text {
            get {
                return ResourceManager.GetString("labelPagePercent_uid_Text", b);
            }
        }

        public static string labelPauseDuration_uid_Text {
            get {
                return ResourceManager.GetString("labelPauseDuration_uid_Text", b);
            }
        }

        public static string labelQabLocation_uid_Text {
            get {
                return ResourceManager.GetString("labelQabLocation_uid_Text", b);
            }
        }

        public static string labelScrollAmount_uid_Text {
            get {
                return ResourceManager.GetString("labelScrollAmount_uid_Text", b);
            }
        }

        public static string labelScrollBehavior_uid_Text {
            get {
                return ResourceManager.GetString("labelScrollBehavior_uid_Text", b);
            }
        }

        public static string labelScrollBy_uid_Text {
            get {
                return ResourceManager.GetString("labelScrollBy_uid_Text", b);
            }
        }

        public static string labelSeparators_uid_Text {
            get {
                return ResourceManager.GetString("labelSeparators_uid_Text", b);
            }
        }

        public static string labelSpeed_uid_Text {
            get {
                return ResourceManager.GetString("labelSpeed_uid_Text", b);
            }
        }

        public static string labelTabSize_uid_Text {
            get {
                return ResourceManager.GetString("labelTabSize_uid_Text", b);
            }
        }

        public static string labelTextSize_uid_Text {
            get {
                return ResourceManager.GetString("labelTextSize_uid_Text", b);
            }
        }

        public static string labelThreeFingerTap_uid_Text {
            get {
                return ResourceManager.GetString("labelThreeFingerTap_uid_Text", b);
            }
        }

        public static string labelTimeBeforeScroll_uid_Text {
            get {
                return ResourceManager.GetString("labelTimeBeforeScroll_uid_Text", b);
            }
        }

        public static string labelTitleFormat_uid_Text {
            get {
                return ResourceManager.GetString("labelTitleFormat_uid_Text", b);
            }
        }

        public static string labelTitleSize_uid_Text {
            get {
                return ResourceManager.GetString("labelTitleSize_uid_Text", b);
            }
        }

        public static string labelTopCenter_uid_Text {
            get {
                return ResourceManager.GetString("labelTopCenter_uid_Text", b);
            }
        }

        public static string labelTopLeft_uid_Text {
            get {
                return ResourceManager.GetString("labelTopLeft_uid_Text", b);
            }
        }

        public static string labelTopRight_uid_Text {
            get {
                return ResourceManager.GetString("labelTopRight_uid_Text", b);
            }
        }

        public static string labelTotalDuration_uid_Text {
            get {
                return ResourceManager.GetString("labelTotalDuration_uid_Text", b);
            }
        }

        public static string labelTranspose {
            get {
                return ResourceManager.GetString("labelTranspose", b);
            }
        }

        public static string labelTwoFingerTap_uid_Text {
            get {
                return ResourceManager.GetString("labelTwoFingerTap_uid_Text", b);
            }
        }

        public static string landscape_display_modes_0 {
            get {
                return ResourceManager.GetString("landscape_display_modes_0", b);
            }
        }

        public static string landscape_display_modes_1 {
            get {
                return ResourceManager.GetString("landscape_display_modes_1", b);
            }
        }

        public static string landscape_display_modes_2 {
            get {
                return ResourceManager.GetString("landscape_display_modes_2", b);
            }
        }

        public static string landscape_display_modes_3 {
            get {
                return ResourceManager.GetString("landscape_display_modes_3", b);
            }
        }

        public static string landscape_display_modes_count {
            get {
                return ResourceManager.GetString("landscape_display_modes_count", b);
            }
        }

        public static string language_display_preferences {
            get {
                return ResourceManager.GetString("language_display_preferences", b);
            }
        }

        public static string languages_0 {
            get {
                return ResourceManager.GetString("languages_0", b);
            }
        }

        public static string languages_1 {
            get {
                return ResourceManager.GetString("languages_1", b);
            }
        }

        public static string languages_10 {
            get {
                return ResourceManager.GetString("languages_10", b);
            }
        }

        public static string languages_11 {
            get {
                return ResourceManager.GetString("languages_11", b);
            }
        }

        public static string languages_12 {
            get {
                return ResourceManager.GetString("languages_12", b);
            }
        }

        public static string languages_13 {
            get {
                return ResourceManager.GetString("languages_13", b);
            }
        }

        public static string languages_14 {
            get {
                return ResourceManager.GetString("languages_14", b);
            }
        }

        public static string languages_15 {
            get {
                return ResourceManager.GetString("languages_15", b);
            }
        }

        public static string languages_16 {
            get {
                return ResourceManager.GetString("languages_16", b);
            }
        }

        public static string languages_17 {
            get {
                return ResourceManager.GetString("languages_17", b);
            }
        }

        public static string languages_18 {
            get {
                return ResourceManager.GetString("languages_18", b);
            }
        }

        public static string languages_2 {
            get {
                return ResourceManager.GetString("languages_2", b);
            }
        }

        public static string languages_3 {
            get {
                return ResourceManager.GetString("languages_3", b);
            }
        }

        public static string languages_4 {
            get {
                return ResourceManager.GetString("languages_4", b);
            }
        }

        public static string languages_5 {
            get {
                return ResourceManager.GetString("languages_5", b);
            }
        }

        public static string languages_6 {
            get {
                return ResourceManager.GetString("languages_6", b);
            }
        }

        public static string languages_7 {
            get {
                return ResourceManager.GetString("languages_7", b);
            }
        }

        public static string languages_8 {
            get {
                return ResourceManager.GetString("languages_8", b);
            }
        }

        public static string languages_9 {
            get {
                return ResourceManager.GetString("languages_9", b);
            }
        }

        public static string languages_count {
            get {
                return ResourceManager.GetString("languages_count", b);
            }
        }

        public static string last_requested_at {
            get {
                return ResourceManager.GetString("last_requested_at", b);
            }
        }

        public static string lastModified {
            get {
                return ResourceManager.GetString("lastModified", b);
            }
        }

        public static string layer {
            get {
                return ResourceManager.GetString("layer", b);
            }
        }

        public static string layer_label {
            get {
                return ResourceManager.GetString("layer_label", b);
            }
        }

        public static string layer_not_visible {
            get {
                return ResourceManager.GetString("layer_not_visible", b);
            }
        }

        public static string layers {
            get {
                return ResourceManager.GetString("layers", b);
            }
        }

        public static string lbl_current_file {
            get {
                return ResourceManager.GetString("lbl_current_file", b);
            }
        }

        public static string lbl_current_song {
            get {
                return ResourceManager.GetString("lbl_current_song", b);
            }
        }

        public static string lbl_output_format {
            get {
                return ResourceManager.GetString("lbl_output_format", b);
            }
        }

        public static string lbl_prog_overall_uid_Text {
            get {
                return ResourceManager.GetString("lbl_prog_overall_uid_Text", b);
            }
        }

        public static string lblCurrentFolder_uid_Text {
            get {
                return ResourceManager.GetString("lblCurrentFolder_uid_Text", b);
            }
        }

        public static string lblNewFolder_uid_Text {
            get {
                return ResourceManager.GetString("lblNewFolder_uid_Text", b);
            }
        }

        public static string left_hand_alpha_summary {
            get {
                return ResourceManager.GetString("left_hand_alpha_summary", b);
            }
        }

        public static string left_hand_alpha_title {
            get {
                return ResourceManager.GetString("left_hand_alpha_title", b);
            }
        }

        public static string left_label_uid_Text {
            get {
                return ResourceManager.GetString("left_label_uid_Text", b);
            }
        }

        public static string left_wink {
            get {
                return ResourceManager.GetString("left_wink", b);
            }
        }

        public static string left_wink_desc {
            get {
                return ResourceManager.GetString("left_wink_desc", b);
            }
        }

        public static string left_wink_label {
            get {
                return ResourceManager.GetString("left_wink_label", b);
            }
        }

        public static string let_leader_load_uid_Content {
            get {
                return ResourceManager.GetString("let_leader_load_uid_Content", b);
            }
        }

        public static string let_leader_sync_songs_uid_Content {
            get {
                return ResourceManager.GetString("let_leader_sync_songs_uid_Content", b);
            }
        }

        public static string let_leader_turn_uid_Content {
            get {
                return ResourceManager.GetString("let_leader_turn_uid_Content", b);
            }
        }

        public static string letters_pref {
            get {
                return ResourceManager.GetString("letters_pref", b);
            }
        }

        public static string levelLabel_uid_Text {
            get {
                return ResourceManager.GetString("levelLabel_uid_Text", b);
            }
        }

        public static string libraries_label_uid_Text {
            get {
                return ResourceManager.GetString("libraries_label_uid_Text", b);
            }
        }

        public static string library_clear_success {
            get {
                return ResourceManager.GetString("library_clear_success", b);
            }
        }

        public static string library_database_preferences {
            get {
                return ResourceManager.GetString("library_database_preferences", b);
            }
        }

        public static string library_display_preferences {
            get {
                return ResourceManager.GetString("library_display_preferences", b);
            }
        }

        public static string library_header {
            get {
                return ResourceManager.GetString("library_header", b);
            }
        }

        public static string library_merge_failed {
            get {
                return ResourceManager.GetString("library_merge_failed", b);
            }
        }

        public static string library_merge_waiting {
            get {
                return ResourceManager.GetString("library_merge_waiting", b);
            }
        }

        public static string library_sync_successful {
            get {
                return ResourceManager.GetString("library_sync_successful", b);
            }
        }

        public static string library_window_settings_title {
            get {
                return ResourceManager.GetString("library_window_settings_title", b);
            }
        }

        public static string libSongsTitle {
            get {
                return ResourceManager.GetString("libSongsTitle", b);
            }
        }

        public static string lic_not_auth_msg {
            get {
                return ResourceManager.GetString("lic_not_auth_msg", b);
            }
        }

        public static string lic_not_auth_title {
            get {
                return ResourceManager.GetString("lic_not_auth_title", b);
            }
        }

        public static string lic_ver_req {
            get {
                return ResourceManager.GetString("lic_ver_req", b);
            }
        }

        public static string light {
            get {
                return ResourceManager.GetString("light", b);
            }
        }

        public static string line {
            get {
                return ResourceManager.GetString("line", b);
            }
        }

        public static string line_spacing {
            get {
                return ResourceManager.GetString("line_spacing", b);
            }
        }

        public static string line_width_prompt {
            get {
                return ResourceManager.GetString("line_width_prompt", b);
            }
        }

        public static string lineWidthLabel_uid_Text {
            get {
                return ResourceManager.GetString("lineWidthLabel_uid_Text", b);
            }
        }

        public static string link_color_1 {
            get {
                return ResourceManager.GetString("link_color_1", b);
            }
        }

        public static string link_color_10 {
            get {
                return ResourceManager.GetString("link_color_10", b);
            }
        }

        public static string link_color_2 {
            get {
                return ResourceManager.GetString("link_color_2", b);
            }
        }

        public static string link_color_3 {
            get {
                return ResourceManager.GetString("link_color_3", b);
            }
        }

        public static string link_color_4 {
            get {
                return ResourceManager.GetString("link_color_4", b);
            }
        }

        public static string link_color_5 {
            get {
                return ResourceManager.GetString("link_color_5", b);
            }
        }

        public static string link_color_6 {
            get {
                return ResourceManager.GetString("link_color_6", b);
            }
        }

        public static string link_color_7 {
            get {
                return ResourceManager.GetString("link_color_7", b);
            }
        }

        public static string link_color_8 {
            get {
                return ResourceManager.GetString("link_color_8", b);
            }
        }

        public static string link_color_9 {
            get {
                return ResourceManager.GetString("link_color_9", b);
            }
        }

        public static string link_edit_title {
            get {
                return ResourceManager.GetString("link_edit_title", b);
            }
        }

        public static string link_layers_help {
            get {
                return ResourceManager.GetString("link_layers_help", b);
            }
        }

        public static string link_pdf_failed {
            get {
                return ResourceManager.GetString("link_pdf_failed", b);
            }
        }

        public static string link_pdf_registration {
            get {
                return ResourceManager.GetString("link_pdf_registration", b);
            }
        }

        public static string link_point {
            get {
                return ResourceManager.GetString("link_point", b);
            }
        }

        public static string link_radius_applied_default {
            get {
                return ResourceManager.GetString("link_radius_applied_default", b);
            }
        }

        public static string link_settings_applied {
            get {
                return ResourceManager.GetString("link_settings_applied", b);
            }
        }

        public static string link_size_pref {
            get {
                return ResourceManager.GetString("link_size_pref", b);
            }
        }

        public static string link_string {
            get {
                return ResourceManager.GetString("link_string", b);
            }
        }

        public static string links_uid_Text {
            get {
                return ResourceManager.GetString("links_uid_Text", b);
            }
        }

        public static string list_text_size {
            get {
                return ResourceManager.GetString("list_text_size", b);
            }
        }

        public static string list_uid_Text {
            get {
                return ResourceManager.GetString("list_uid_Text", b);
            }
        }

        public static string load_after_creation_uid_Content {
            get {
                return ResourceManager.GetString("load_after_creation_uid_Content", b);
            }
        }

        public static string load_all {
            get {
                return ResourceManager.GetString("load_all", b);
            }
        }

        public static string load_filters_tt {
            get {
                return ResourceManager.GetString("load_filters_tt", b);
            }
        }

        public static string load_follower_songs_uid_Content {
            get {
                return ResourceManager.GetString("load_follower_songs_uid_Content", b);
            }
        }

        public static string load_preferences {
            get {
                return ResourceManager.GetString("load_preferences", b);
            }
        }

        public static string loadEditorAfterImport_uid_Content {
            get {
                return ResourceManager.GetString("loadEditorAfterImport_uid_Content", b);
            }
        }

        public static string loading_songs_db {
            get {
                return ResourceManager.GetString("loading_songs_db", b);
            }
        }

        public static string loadOnRecv {
            get {
                return ResourceManager.GetString("loadOnRecv", b);
            }
        }

        public static string loadOnRecvLabel_uid_Text {
            get {
                return ResourceManager.GetString("loadOnRecvLabel_uid_Text", b);
            }
        }

        public static string location {
            get {
                return ResourceManager.GetString("location", b);
            }
        }

        public static string look_left {
            get {
                return ResourceManager.GetString("look_left", b);
            }
        }

        public static string look_left_desc {
            get {
                return ResourceManager.GetString("look_left_desc", b);
            }
        }

        public static string look_left_label {
            get {
                return ResourceManager.GetString("look_left_label", b);
            }
        }

        public static string look_right {
            get {
                return ResourceManager.GetString("look_right", b);
            }
        }

        public static string look_right_desc {
            get {
                return ResourceManager.GetString("look_right_desc", b);
            }
        }

        public static string look_right_label {
            get {
                return ResourceManager.GetString("look_right_label", b);
            }
        }

        public static string look_up {
            get {
                return ResourceManager.GetString("look_up", b);
            }
        }

        public static string look_up_desc {
            get {
                return ResourceManager.GetString("look_up_desc", b);
            }
        }

        public static string look_up_label {
            get {
                return ResourceManager.GetString("look_up_label", b);
            }
        }

        public static string lsbLabel_uid_Content {
            get {
                return ResourceManager.GetString("lsbLabel_uid_Content", b);
            }
        }

        public static string make_selection {
            get {
                return ResourceManager.GetString("make_selection", b);
            }
        }

        public static string manage_filters {
            get {
                return ResourceManager.GetString("manage_filters", b);
            }
        }

        public static string manage_song_name {
            get {
                return ResourceManager.GetString("manage_song_name", b);
            }
        }

        public static string manual {
            get {
                return ResourceManager.GetString("manual", b);
            }
        }

        public static string manual_cached_name {
            get {
                return ResourceManager.GetString("manual_cached_name", b);
            }
        }

        public static string manual_url {
            get {
                return ResourceManager.GetString("manual_url", b);
            }
        }

        public static string manual_version_file {
            get {
                return ResourceManager.GetString("manual_version_file", b);
            }
        }

        public static string manual_wifi_connect {
            get {
                return ResourceManager.GetString("manual_wifi_connect", b);
            }
        }

        public static string match_songs_using_label_uid_Text {
            get {
                return ResourceManager.GetString("match_songs_using_label_uid_Text", b);
            }
        }

        public static string match_songs_using_values_0 {
            get {
                return ResourceManager.GetString("match_songs_using_values_0", b);
            }
        }

        public static string match_songs_using_values_1 {
            get {
                return ResourceManager.GetString("match_songs_using_values_1", b);
            }
        }

        public static string match_songs_using_values_2 {
            get {
                return ResourceManager.GetString("match_songs_using_values_2", b);
            }
        }

        public static string match_songs_using_values_3 {
            get {
                return ResourceManager.GetString("match_songs_using_values_3", b);
            }
        }

        public static string match_songs_using_values_4 {
            get {
                return ResourceManager.GetString("match_songs_using_values_4", b);
            }
        }

        public static string match_songs_using_values_count {
            get {
                return ResourceManager.GetString("match_songs_using_values_count", b);
            }
        }

        public static string matches_found {
            get {
                return ResourceManager.GetString("matches_found", b);
            }
        }

        public static string matching_songs_msg {
            get {
                return ResourceManager.GetString("matching_songs_msg", b);
            }
        }

        public static string matching_songs_title {
            get {
                return ResourceManager.GetString("matching_songs_title", b);
            }
        }

        public static string max_file_count_allowed {
            get {
                return ResourceManager.GetString("max_file_count_allowed", b);
            }
        }

        public static string mb_remaining {
            get {
                return ResourceManager.GetString("mb_remaining", b);
            }
        }

        public static string measureCount_uid_Text {
            get {
                return ResourceManager.GetString("measureCount_uid_Text", b);
            }
        }

        public static string merge_behavior_uid_Text {
            get {
                return ResourceManager.GetString("merge_behavior_uid_Text", b);
            }
        }

        public static string merge_behaviors_0 {
            get {
                return ResourceManager.GetString("merge_behaviors_0", b);
            }
        }

        public static string merge_behaviors_1 {
            get {
                return ResourceManager.GetString("merge_behaviors_1", b);
            }
        }

        public static string merge_behaviors_2 {
            get {
                return ResourceManager.GetString("merge_behaviors_2", b);
            }
        }

        public static string merge_behaviors_3 {
            get {
                return ResourceManager.GetString("merge_behaviors_3", b);
            }
        }

        public static string merge_behaviors_4 {
            get {
                return ResourceManager.GetString("merge_behaviors_4", b);
            }
        }

        public static string merge_behaviors_5 {
            get {
                return ResourceManager.GetString("merge_behaviors_5", b);
            }
        }

        public static string merge_behaviors_count {
            get {
                return ResourceManager.GetString("merge_behaviors_count", b);
            }
        }

        public static string merge_folder_behaviors_0 {
            get {
                return ResourceManager.GetString("merge_folder_behaviors_0", b);
            }
        }

        public static string merge_folder_behaviors_1 {
            get {
                return ResourceManager.GetString("merge_folder_behaviors_1", b);
            }
        }

        public static string merge_folder_behaviors_2 {
            get {
                return ResourceManager.GetString("merge_folder_behaviors_2", b);
            }
        }

        public static string merge_folder_behaviors_3 {
            get {
                return ResourceManager.GetString("merge_folder_behaviors_3", b);
            }
        }

        public static string merge_folder_behaviors_4 {
            get {
                return ResourceManager.GetString("merge_folder_behaviors_4", b);
            }
        }

        public static string merge_folder_behaviors_5 {
            get {
                return ResourceManager.GetString("merge_folder_behaviors_5", b);
            }
        }

        public static string merge_folder_behaviors_count {
            get {
                return ResourceManager.GetString("merge_folder_behaviors_count", b);
            }
        }

        public static string merge_no_storage_dir {
            get {
                return ResourceManager.GetString("merge_no_storage_dir", b);
            }
        }

        public static string merging_title {
            get {
                return ResourceManager.GetString("merging_title", b);
            }
        }

        public static string messageLabel_uid_Text {
            get {
                return ResourceManager.GetString("messageLabel_uid_Text", b);
            }
        }

        public static string metadata_format_title {
            get {
                return ResourceManager.GetString("metadata_format_title", b);
            }
        }

        public static string metColorLabel_uid_Text {
            get {
                return ResourceManager.GetString("metColorLabel_uid_Text", b);
            }
        }

        public static string metronome {
            get {
                return ResourceManager.GetString("metronome", b);
            }
        }

        public static string metronome_display_modes_0 {
            get {
                return ResourceManager.GetString("metronome_display_modes_0", b);
            }
        }

        public static string metronome_display_modes_1 {
            get {
                return ResourceManager.GetString("metronome_display_modes_1", b);
            }
        }

        public static string metronome_display_modes_2 {
            get {
                return ResourceManager.GetString("metronome_display_modes_2", b);
            }
        }

        public static string metronome_display_modes_3 {
            get {
                return ResourceManager.GetString("metronome_display_modes_3", b);
            }
        }

        public static string metronome_display_modes_count {
            get {
                return ResourceManager.GetString("metronome_display_modes_count", b);
            }
        }

        public static string metronomeLabel_uid_Text {
            get {
                return ResourceManager.GetString("metronomeLabel_uid_Text", b);
            }
        }

        public static string metronomePlaybackTitle {
            get {
                return ResourceManager.GetString("metronomePlaybackTitle", b);
            }
        }

        public static string metronomeSettingsTitle {
            get {
                return ResourceManager.GetString("metronomeSettingsTitle", b);
            }
        }

        public static string mi_add_to_collection {
            get {
                return ResourceManager.GetString("mi_add_to_collection", b);
            }
        }

        public static string mi_add_to_setlist {
            get {
                return ResourceManager.GetString("mi_add_to_setlist", b);
            }
        }

        public static string mi_copy_group {
            get {
                return ResourceManager.GetString("mi_copy_group", b);
            }
        }

        public static string mi_copy_song {
            get {
                return ResourceManager.GetString("mi_copy_song", b);
            }
        }

        public static string mi_delete_bkmk {
            get {
                return ResourceManager.GetString("mi_delete_bkmk", b);
            }
        }

        public static string mi_delete_group {
            get {
                return ResourceManager.GetString("mi_delete_group", b);
            }
        }

        public static string mi_delete_song {
            get {
                return ResourceManager.GetString("mi_delete_song", b);
            }
        }

        public static string mi_delete_song_library {
            get {
                return ResourceManager.GetString("mi_delete_song_library", b);
            }
        }

        public static string mi_edit_bkmk {
            get {
                return ResourceManager.GetString("mi_edit_bkmk", b);
            }
        }

        public static string mi_edit_song {
            get {
                return ResourceManager.GetString("mi_edit_song", b);
            }
        }

        public static string mi_go_to_bkmk {
            get {
                return ResourceManager.GetString("mi_go_to_bkmk", b);
            }
        }

        public static string mi_load_all {
            get {
                return ResourceManager.GetString("mi_load_all", b);
            }
        }

        public static string mi_load_last_viewed_page {
            get {
                return ResourceManager.GetString("mi_load_last_viewed_page", b);
            }
        }

        public static string mi_load_setlist_start {
            get {
                return ResourceManager.GetString("mi_load_setlist_start", b);
            }
        }

        public static string mi_load_start_of_song {
            get {
                return ResourceManager.GetString("mi_load_start_of_song", b);
            }
        }

        public static string mi_remove {
            get {
                return ResourceManager.GetString("mi_remove", b);
            }
        }

        public static string mi_remove_from_collection {
            get {
                return ResourceManager.GetString("mi_remove_from_collection", b);
            }
        }

        public static string mi_remove_from_setlist {
            get {
                return ResourceManager.GetString("mi_remove_from_setlist", b);
            }
        }

        public static string mi_swap_file {
            get {
                return ResourceManager.GetString("mi_swap_file", b);
            }
        }

        public static string mi_view_edit_notes {
            get {
                return ResourceManager.GetString("mi_view_edit_notes", b);
            }
        }

        public static string midi_actions_0 {
            get {
                return ResourceManager.GetString("midi_actions_0", b);
            }
        }

        public static string midi_actions_1 {
            get {
                return ResourceManager.GetString("midi_actions_1", b);
            }
        }

        public static string midi_actions_count {
            get {
                return ResourceManager.GetString("midi_actions_count", b);
            }
        }

        public static string midi_header {
            get {
                return ResourceManager.GetString("midi_header", b);
            }
        }

        public static string midi_input_devices_uid_Text {
            get {
                return ResourceManager.GetString("midi_input_devices_uid_Text", b);
            }
        }

        public static string midi_number {
            get {
                return ResourceManager.GetString("midi_number", b);
            }
        }

        public static string midi_output_devices_uid_Text {
            get {
                return ResourceManager.GetString("midi_output_devices_uid_Text", b);
            }
        }

        public static string midi_preferences {
            get {
                return ResourceManager.GetString("midi_preferences", b);
            }
        }

        public static string midiCommands {
            get {
                return ResourceManager.GetString("midiCommands", b);
            }
        }

        public static string midiCommandsLabel_uid_Text {
            get {
                return ResourceManager.GetString("midiCommandsLabel_uid_Text", b);
            }
        }

        public static string midiDeviceTypes_0 {
            get {
                return ResourceManager.GetString("midiDeviceTypes_0", b);
            }
        }

        public static string midiDeviceTypes_1 {
            get {
                return ResourceManager.GetString("midiDeviceTypes_1", b);
            }
        }

        public static string midiDeviceTypes_2 {
            get {
                return ResourceManager.GetString("midiDeviceTypes_2", b);
            }
        }

        public static string midiDeviceTypes_3 {
            get {
                return ResourceManager.GetString("midiDeviceTypes_3", b);
            }
        }

        public static string midiDeviceTypes_count {
            get {
                return ResourceManager.GetString("midiDeviceTypes_count", b);
            }
        }

        public static string midiDeviceTypeValues_0 {
            get {
                return ResourceManager.GetString("midiDeviceTypeValues_0", b);
            }
        }

        public static string midiDeviceTypeValues_1 {
            get {
                return ResourceManager.GetString("midiDeviceTypeValues_1", b);
            }
        }

        public static string midiDeviceTypeValues_2 {
            get {
                return ResourceManager.GetString("midiDeviceTypeValues_2", b);
            }
        }

        public static string midiDeviceTypeValues_3 {
            get {
                return ResourceManager.GetString("midiDeviceTypeValues_3", b);
            }
        }

        public static string midiDeviceTypeValues_count {
            get {
                return ResourceManager.GetString("midiDeviceTypeValues_count", b);
            }
        }

        public static string midiLabel_uid_Text {
            get {
                return ResourceManager.GetString("midiLabel_uid_Text", b);
            }
        }

        public static string midiListenTitle {
            get {
                return ResourceManager.GetString("midiListenTitle", b);
            }
        }

        public static string midiRecvChannels_0 {
            get {
                return ResourceManager.GetString("midiRecvChannels_0", b);
            }
        }

        public static string midiRecvChannels_1 {
            get {
                return ResourceManager.GetString("midiRecvChannels_1", b);
            }
        }

        public static string midiRecvChannels_10 {
            get {
                return ResourceManager.GetString("midiRecvChannels_10", b);
            }
        }

        public static string midiRecvChannels_11 {
            get {
                return ResourceManager.GetString("midiRecvChannels_11", b);
            }
        }

        public static string midiRecvChannels_12 {
            get {
                return ResourceManager.GetString("midiRecvChannels_12", b);
            }
        }

        public static string midiRecvChannels_13 {
            get {
                return ResourceManager.GetString("midiRecvChannels_13", b);
            }
        }

        public static string midiRecvChannels_14 {
            get {
                return ResourceManager.GetString("midiRecvChannels_14", b);
            }
        }

        public static string midiRecvChannels_15 {
            get {
                return ResourceManager.GetString("midiRecvChannels_15", b);
            }
        }

        public static string midiRecvChannels_16 {
            get {
                return ResourceManager.GetString("midiRecvChannels_16", b);
            }
        }

        public static string midiRecvChannels_2 {
            get {
                return ResourceManager.GetString("midiRecvChannels_2", b);
            }
        }

        public static string midiRecvChannels_3 {
            get {
                return ResourceManager.GetString("midiRecvChannels_3", b);
            }
        }

        public static string midiRecvChannels_4 {
            get {
                return ResourceManager.GetString("midiRecvChannels_4", b);
            }
        }

        public static string midiRecvChannels_5 {
            get {
                return ResourceManager.GetString("midiRecvChannels_5", b);
            }
        }

        public static string midiRecvChannels_6 {
            get {
                return ResourceManager.GetString("midiRecvChannels_6", b);
            }
        }

        public static string midiRecvChannels_7 {
            get {
                return ResourceManager.GetString("midiRecvChannels_7", b);
            }
        }

        public static string midiRecvChannels_8 {
            get {
                return ResourceManager.GetString("midiRecvChannels_8", b);
            }
        }

        public static string midiRecvChannels_9 {
            get {
                return ResourceManager.GetString("midiRecvChannels_9", b);
            }
        }

        public static string midiRecvChannels_count {
            get {
                return ResourceManager.GetString("midiRecvChannels_count", b);
            }
        }

        public static string midiRecvChannelsValues_0 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_0", b);
            }
        }

        public static string midiRecvChannelsValues_1 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_1", b);
            }
        }

        public static string midiRecvChannelsValues_10 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_10", b);
            }
        }

        public static string midiRecvChannelsValues_11 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_11", b);
            }
        }

        public static string midiRecvChannelsValues_12 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_12", b);
            }
        }

        public static string midiRecvChannelsValues_13 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_13", b);
            }
        }

        public static string midiRecvChannelsValues_14 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_14", b);
            }
        }

        public static string midiRecvChannelsValues_15 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_15", b);
            }
        }

        public static string midiRecvChannelsValues_16 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_16", b);
            }
        }
    }
}
