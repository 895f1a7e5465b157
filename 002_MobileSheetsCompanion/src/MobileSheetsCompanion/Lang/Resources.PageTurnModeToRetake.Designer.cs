namespace MobileSheetsCompanion.Lang
{
    public partial class Resources
    {
        public static string page_turn_mode_label_uid_Text
        {
            get
            {
                return ResourceManager.GetString("page_turn_mode_label_uid_Text", Resources.b);
            }
        }
        
        public static string page_width_label
        {
            get
            {
                return ResourceManager.GetString("page_width_label", Resources.b);
            }
        }
        
        public static string pageCountLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pageCountLabel_uid_Text", Resources.b);
            }
        }
        
        public static string pageLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pageLabel_uid_Text", Resources.b);
            }
        }
        
        public static string pageOrderLabel
        {
            get
            {
                return ResourceManager.GetString("pageOrderLabel", Resources.b);
            }
        }
        
        public static string pageOrderLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pageOrderLabel_uid_Text", Resources.b);
            }
        }
        
        public static string pages
        {
            get
            {
                return ResourceManager.GetString("pages", Resources.b);
            }
        }
        
        public static string pagesExample
        {
            get
            {
                return ResourceManager.GetString("pagesExample", Resources.b);
            }
        }
        
        public static string pageSizeLabel
        {
            get
            {
                return ResourceManager.GetString("pageSizeLabel", Resources.b);
            }
        }
        
        public static string pagesLabel
        {
            get
            {
                return ResourceManager.GetString("pagesLabel", Resources.b);
            }
        }
        
        public static string pagesLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pagesLabel_uid_Text", Resources.b);
            }
        }
        
        public static string pan
        {
            get
            {
                return ResourceManager.GetString("pan", Resources.b);
            }
        }
        
        public static string pan_settings_label_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pan_settings_label_uid_Text", Resources.b);
            }
        }
        
        public static string pan_values_label
        {
            get
            {
                return ResourceManager.GetString("pan_values_label", Resources.b);
            }
        }
        
        public static string password_title
        {
            get
            {
                return ResourceManager.GetString("password_title", Resources.b);
            }
        }
        
        public static string passwordLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("passwordLabel_uid_Text", Resources.b);
            }
        }
        
        public static string paste
        {
            get
            {
                return ResourceManager.GetString("paste", Resources.b);
            }
        }
        
        public static string paste_here
        {
            get
            {
                return ResourceManager.GetString("paste_here", Resources.b);
            }
        }
        
        public static string paste_to_original
        {
            get
            {
                return ResourceManager.GetString("paste_to_original", Resources.b);
            }
        }
        
        public static string patch
        {
            get
            {
                return ResourceManager.GetString("patch", Resources.b);
            }
        }
        
        public static string pause_for_request
        {
            get
            {
                return ResourceManager.GetString("pause_for_request", Resources.b);
            }
        }
        
        public static string pause_playback
        {
            get
            {
                return ResourceManager.GetString("pause_playback", Resources.b);
            }
        }
        
        public static string pc_db_update
        {
            get
            {
                return ResourceManager.GetString("pc_db_update", Resources.b);
            }
        }
        
        public static string pc_del_count
        {
            get
            {
                return ResourceManager.GetString("pc_del_count", Resources.b);
            }
        }
        
        public static string pc_del_song
        {
            get
            {
                return ResourceManager.GetString("pc_del_song", Resources.b);
            }
        }
        
        public static string pc_out_of_date
        {
            get
            {
                return ResourceManager.GetString("pc_out_of_date", Resources.b);
            }
        }
        
        public static string pc_send_ver_1
        {
            get
            {
                return ResourceManager.GetString("pc_send_ver_1", Resources.b);
            }
        }
        
        public static string pc_send_ver_2
        {
            get
            {
                return ResourceManager.GetString("pc_send_ver_2", Resources.b);
            }
        }
        
        public static string pc_unable_req_msg
        {
            get
            {
                return ResourceManager.GetString("pc_unable_req_msg", Resources.b);
            }
        }
        
        public static string pc_ver_error
        {
            get
            {
                return ResourceManager.GetString("pc_ver_error", Resources.b);
            }
        }
        
        public static string pc_ver_not_okay
        {
            get
            {
                return ResourceManager.GetString("pc_ver_not_okay", Resources.b);
            }
        }
        
        public static string pc_ver_okay
        {
            get
            {
                return ResourceManager.GetString("pc_ver_okay", Resources.b);
            }
        }
        
        public static string pdf_bookmark_not_accessible
        {
            get
            {
                return ResourceManager.GetString("pdf_bookmark_not_accessible", Resources.b);
            }
        }
        
        public static string pdf_bookmarks_not_found
        {
            get
            {
                return ResourceManager.GetString("pdf_bookmarks_not_found", Resources.b);
            }
        }
        
        public static string pdf_bookmarks_progress_msg
        {
            get
            {
                return ResourceManager.GetString("pdf_bookmarks_progress_msg", Resources.b);
            }
        }
        
        public static string pdf_bookmarks_progress_title
        {
            get
            {
                return ResourceManager.GetString("pdf_bookmarks_progress_title", Resources.b);
            }
        }
        
        public static string pdf_file_label_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pdf_file_label_uid_Text", Resources.b);
            }
        }
        
        public static string pdf_library_error
        {
            get
            {
                return ResourceManager.GetString("pdf_library_error", Resources.b);
            }
        }
        
        public static string pdf_library_missing
        {
            get
            {
                return ResourceManager.GetString("pdf_library_missing", Resources.b);
            }
        }
        
        public static string pdf_open_dim
        {
            get
            {
                return ResourceManager.GetString("pdf_open_dim", Resources.b);
            }
        }
        
        public static string pdf_open_error
        {
            get
            {
                return ResourceManager.GetString("pdf_open_error", Resources.b);
            }
        }
        
        public static string pedal_action_activity_name
        {
            get
            {
                return ResourceManager.GetString("pedal_action_activity_name", Resources.b);
            }
        }
        
        public static string pedal_action_label_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pedal_action_label_uid_Text", Resources.b);
            }
        }
        
        public static string pedal_action_pref
        {
            get
            {
                return ResourceManager.GetString("pedal_action_pref", Resources.b);
            }
        }
        
        public static string pedal_action_summary
        {
            get
            {
                return ResourceManager.GetString("pedal_action_summary", Resources.b);
            }
        }
        
        public static string pedal_action_title
        {
            get
            {
                return ResourceManager.GetString("pedal_action_title", Resources.b);
            }
        }
        
        public static string pedal_actions_0
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_0", Resources.b);
            }
        }
        
        public static string pedal_actions_1
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_1", Resources.b);
            }
        }
        
        public static string pedal_actions_10
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_10", Resources.b);
            }
        }
        
        public static string pedal_actions_11
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_11", Resources.b);
            }
        }
        
        public static string pedal_actions_12
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_12", Resources.b);
            }
        }
        
        public static string pedal_actions_13
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_13", Resources.b);
            }
        }
        
        public static string pedal_actions_14
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_14", Resources.b);
            }
        }
        
        public static string pedal_actions_15
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_15", Resources.b);
            }
        }
        
        public static string pedal_actions_16
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_16", Resources.b);
            }
        }
        
        public static string pedal_actions_17
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_17", Resources.b);
            }
        }
        
        public static string pedal_actions_18
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_18", Resources.b);
            }
        }
        
        public static string pedal_actions_19
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_19", Resources.b);
            }
        }
        
        public static string pedal_actions_2
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_2", Resources.b);
            }
        }
        
        public static string pedal_actions_20
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_20", Resources.b);
            }
        }
        
        public static string pedal_actions_21
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_21", Resources.b);
            }
        }
        
        public static string pedal_actions_22
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_22", Resources.b);
            }
        }
        
        public static string pedal_actions_23
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_23", Resources.b);
            }
        }
        
        public static string pedal_actions_24
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_24", Resources.b);
            }
        }
        
        public static string pedal_actions_25
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_25", Resources.b);
            }
        }
        
        public static string pedal_actions_26
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_26", Resources.b);
            }
        }
        
        public static string pedal_actions_27
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_27", Resources.b);
            }
        }
        
        public static string pedal_actions_28
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_28", Resources.b);
            }
        }
        
        public static string pedal_actions_29
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_29", Resources.b);
            }
        }
        
        public static string pedal_actions_3
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_3", Resources.b);
            }
        }
        
        public static string pedal_actions_30
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_30", Resources.b);
            }
        }
        
        public static string pedal_actions_31
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_31", Resources.b);
            }
        }
        
        public static string pedal_actions_32
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_32", Resources.b);
            }
        }
        
        public static string pedal_actions_33
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_33", Resources.b);
            }
        }
        
        public static string pedal_actions_34
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_34", Resources.b);
            }
        }
        
        public static string pedal_actions_35
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_35", Resources.b);
            }
        }
        
        public static string pedal_actions_36
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_36", Resources.b);
            }
        }
        
        public static string pedal_actions_37
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_37", Resources.b);
            }
        }
        
        public static string pedal_actions_38
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_38", Resources.b);
            }
        }
        
        public static string pedal_actions_39
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_39", Resources.b);
            }
        }
        
        public static string pedal_actions_4
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_4", Resources.b);
            }
        }
        
        public static string pedal_actions_40
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_40", Resources.b);
            }
        }
        
        public static string pedal_actions_41
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_41", Resources.b);
            }
        }
        
        public static string pedal_actions_42
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_42", Resources.b);
            }
        }
        
        public static string pedal_actions_43
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_43", Resources.b);
            }
        }
        
        public static string pedal_actions_44
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_44", Resources.b);
            }
        }
        
        public static string pedal_actions_5
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_5", Resources.b);
            }
        }
        
        public static string pedal_actions_6
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_6", Resources.b);
            }
        }
        
        public static string pedal_actions_7
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_7", Resources.b);
            }
        }
        
        public static string pedal_actions_8
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_8", Resources.b);
            }
        }
        
        public static string pedal_actions_9
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_9", Resources.b);
            }
        }
        
        public static string pedal_actions_count
        {
            get
            {
                return ResourceManager.GetString("pedal_actions_count", Resources.b);
            }
        }
        
        public static string pedal_error
        {
            get
            {
                return ResourceManager.GetString("pedal_error", Resources.b);
            }
        }
        
        public static string pedal_key_msg_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pedal_key_msg_uid_Text", Resources.b);
            }
        }
        
        public static string pedal_key_title
        {
            get
            {
                return ResourceManager.GetString("pedal_key_title", Resources.b);
            }
        }
        
        public static string pedal_keys_label_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pedal_keys_label_uid_Text", Resources.b);
            }
        }
        
        public static string pedal_song_label_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pedal_song_label_uid_Text", Resources.b);
            }
        }
        
        public static string pedalFiveLabel_uid_Content
        {
            get
            {
                return ResourceManager.GetString("pedalFiveLabel_uid_Content", Resources.b);
            }
        }
        
        public static string pedalFourLabel_uid_Content
        {
            get
            {
                return ResourceManager.GetString("pedalFourLabel_uid_Content", Resources.b);
            }
        }
        
        public static string pedalOneLabel_uid_Content
        {
            get
            {
                return ResourceManager.GetString("pedalOneLabel_uid_Content", Resources.b);
            }
        }
        
        public static string pedals_label_uid_Text
        {
            get
            {
                return ResourceManager.GetString("pedals_label_uid_Text", Resources.b);
            }
        }
        
        public static string pedalSixLabel_uid_Content
        {
            get
            {
                return ResourceManager.GetString("pedalSixLabel_uid_Content", Resources.b);
            }
        }
        
        public static string pedalThreeLabel_uid_Content
        {
            get
            {
                return ResourceManager.GetString("pedalThreeLabel_uid_Content", Resources.b);
            }
        }
        
        public static string pedalTwoLabel_uid_Content
        {
            get
            {
                return ResourceManager.GetString("pedalTwoLabel_uid_Content", Resources.b);
            }
        }
        
        public static string pen
        {
            get
            {
                return ResourceManager.GetString("pen", Resources.b);
            }
        }
        
        public static string penModes_0
        {
            get
            {
                return ResourceManager.GetString("penModes_0", Resources.b);
            }
        }
        
        public static string penModes_1
        {
            get
            {
                return ResourceManager.GetString("penModes_1", Resources.b);
            }
        }
        
        public static string penModes_2
        {
            get
            {
                return ResourceManager.GetString("penModes_2", Resources.b);
            }
        }
        
        public static string penModes_3
        {
            get
            {
                return ResourceManager.GetString("penModes_3", Resources.b);
            }
        }
        
        public static string penModes_count
        {
            get
            {
                return ResourceManager.GetString("penModes_count", Resources.b);
            }
        }
        
        public static string penTypeLabel
        {
            get
            {
                return ResourceManager.GetString("penTypeLabel", Resources.b);
            }
        }
        
        public static string percussion
        {
            get
            {
                return ResourceManager.GetString("percussion", Resources.b);
            }
        }
        
        public static string perf_batch_import
        {
            get
            {
                return ResourceManager.GetString("perf_batch_import", Resources.b);
            }
        }
        
        public static string perf_mode_active
        {
            get
            {
                return ResourceManager.GetString("perf_mode_active", Resources.b);
            }
        }
        
        public static string perf_mode_disabled
        {
            get
            {
                return ResourceManager.GetString("perf_mode_disabled", Resources.b);
            }
        }
        
        public static string perf_mode_enabled
        {
            get
            {
                return ResourceManager.GetString("perf_mode_enabled", Resources.b);
            }
        }
        
        public static string piano_staff
        {
            get
            {
                return ResourceManager.GetString("piano_staff", Resources.b);
            }
        }
        
        public static string pick_storage_location_msg
        {
            get
            {
                return ResourceManager.GetString("pick_storage_location_msg", Resources.b);
            }
        }
        
        public static string pitch_shift
        {
            get
            {
                return ResourceManager.GetString("pitch_shift", Resources.b);
            }
        }
        
        public static string pitch_shift_not_supported
        {
            get
            {
                return ResourceManager.GetString("pitch_shift_not_supported", Resources.b);
            }
        }
        
        public static string pitch_shift_title
        {
            get
            {
                return ResourceManager.GetString("pitch_shift_title", Resources.b);
            }
        }
        
        public static string place_b_pos
        {
            get
            {
                return ResourceManager.GetString("place_b_pos", Resources.b);
            }
        }
        
        public static string points
        {
            get
            {
                return ResourceManager.GetString("points", Resources.b);
            }
        }
        
        public static string polygon
        {
            get
            {
                return ResourceManager.GetString("polygon", Resources.b);
            }
        }
        
        public static string polyline
        {
            get
            {
                return ResourceManager.GetString("polyline", Resources.b);
            }
        }
        
        public static string populateFieldsAudioLabel
        {
            get
            {
                return ResourceManager.GetString("populateFieldsAudioLabel", Resources.b);
            }
        }
        
        public static string portrait_display_modes_0
        {
            get
            {
                return ResourceManager.GetString("portrait_display_modes_0", Resources.b);
            }
        }
        
        public static string portrait_display_modes_1
        {
            get
            {
                return ResourceManager.GetString("portrait_display_modes_1", Resources.b);
            }
        }
        
        public static string portrait_display_modes_2
        {
            get
            {
                return ResourceManager.GetString("portrait_display_modes_2", Resources.b);
            }
        }
        
        public static string portrait_display_modes_count
        {
            get
            {
                return ResourceManager.GetString("portrait_display_modes_count", Resources.b);
            }
        }
        
        public static string positionLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("positionLabel_uid_Text", Resources.b);
            }
        }
        
        public static string positionSetlistLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("positionSetlistLabel_uid_Text", Resources.b);
            }
        }
        
        public static string preferred_camera_label_uid_Text
        {
            get
            {
                return ResourceManager.GetString("preferred_camera_label_uid_Text", Resources.b);
            }
        }
        
        public static string pressure_sensitivity
        {
            get
            {
                return ResourceManager.GetString("pressure_sensitivity", Resources.b);
            }
        }
        
        public static string prev_page
        {
            get
            {
                return ResourceManager.GetString("prev_page", Resources.b);
            }
        }
        
        public static string prevent_met_delay_uid_Text
        {
            get
            {
                return ResourceManager.GetString("prevent_met_delay_uid_Text", Resources.b);
            }
        }
        
        public static string prevent_song_change_pref
        {
            get
            {
                return ResourceManager.GetString("prevent_song_change_pref", Resources.b);
            }
        }
        
        public static string preview_files_while_editing
        {
            get
            {
                return ResourceManager.GetString("preview_files_while_editing", Resources.b);
            }
        }
        
        public static string previous_track
        {
            get
            {
                return ResourceManager.GetString("previous_track", Resources.b);
            }
        }
        
        public static string print_creating_doc_msg
        {
            get
            {
                return ResourceManager.GetString("print_creating_doc_msg", Resources.b);
            }
        }
        
        public static string print_creating_doc_title
        {
            get
            {
                return ResourceManager.GetString("print_creating_doc_title", Resources.b);
            }
        }
        
        public static string print_creation_failed
        {
            get
            {
                return ResourceManager.GetString("print_creation_failed", Resources.b);
            }
        }
        
        public static string print_dialog_activity_name
        {
            get
            {
                return ResourceManager.GetString("print_dialog_activity_name", Resources.b);
            }
        }
        
        public static string print_failed_msg
        {
            get
            {
                return ResourceManager.GetString("print_failed_msg", Resources.b);
            }
        }
        
        public static string print_failed_title
        {
            get
            {
                return ResourceManager.GetString("print_failed_title", Resources.b);
            }
        }
        
        public static string printing_error
        {
            get
            {
                return ResourceManager.GetString("printing_error", Resources.b);
            }
        }
        
        public static string privacy_policy_msg
        {
            get
            {
                return ResourceManager.GetString("privacy_policy_msg", Resources.b);
            }
        }
        
        public static string privacy_policy_title
        {
            get
            {
                return ResourceManager.GetString("privacy_policy_title", Resources.b);
            }
        }
        
        public static string processing_file
        {
            get
            {
                return ResourceManager.GetString("processing_file", Resources.b);
            }
        }
        
        public static string processing_file_modifications_msg
        {
            get
            {
                return ResourceManager.GetString("processing_file_modifications_msg", Resources.b);
            }
        }
        
        public static string processing_file_modifications_title
        {
            get
            {
                return ResourceManager.GetString("processing_file_modifications_title", Resources.b);
            }
        }
        
        public static string processing_rate_desc
        {
            get
            {
                return ResourceManager.GetString("processing_rate_desc", Resources.b);
            }
        }
        
        public static string processing_rate_label_uid_Text
        {
            get
            {
                return ResourceManager.GetString("processing_rate_label_uid_Text", Resources.b);
            }
        }
        
        public static string profiles_0
        {
            get
            {
                return ResourceManager.GetString("profiles_0", Resources.b);
            }
        }
        
        public static string profiles_1
        {
            get
            {
                return ResourceManager.GetString("profiles_1", Resources.b);
            }
        }
        
        public static string profiles_2
        {
            get
            {
                return ResourceManager.GetString("profiles_2", Resources.b);
            }
        }
        
        public static string profiles_3
        {
            get
            {
                return ResourceManager.GetString("profiles_3", Resources.b);
            }
        }
        
        public static string profiles_count
        {
            get
            {
                return ResourceManager.GetString("profiles_count", Resources.b);
            }
        }
        
        public static string programChangeLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("programChangeLabel_uid_Text", Resources.b);
            }
        }
        
        public static string prompt_manage_files
        {
            get
            {
                return ResourceManager.GetString("prompt_manage_files", Resources.b);
            }
        }
        
        public static string prompt_manage_files_title
        {
            get
            {
                return ResourceManager.GetString("prompt_manage_files_title", Resources.b);
            }
        }
        
        public static string prompt_when_file_modified
        {
            get
            {
                return ResourceManager.GetString("prompt_when_file_modified", Resources.b);
            }
        }
        
        public static string promptBeatUnit
        {
            get
            {
                return ResourceManager.GetString("promptBeatUnit", Resources.b);
            }
        }
        
        public static string purchase
        {
            get
            {
                return ResourceManager.GetString("purchase", Resources.b);
            }
        }
        
        public static string qab_locations_0
        {
            get
            {
                return ResourceManager.GetString("qab_locations_0", Resources.b);
            }
        }
        
        public static string qab_locations_1
        {
            get
            {
                return ResourceManager.GetString("qab_locations_1", Resources.b);
            }
        }
        
        public static string qab_locations_2
        {
            get
            {
                return ResourceManager.GetString("qab_locations_2", Resources.b);
            }
        }
        
        public static string qab_locations_3
        {
            get
            {
                return ResourceManager.GetString("qab_locations_3", Resources.b);
            }
        }
        
        public static string qab_locations_4
        {
            get
            {
                return ResourceManager.GetString("qab_locations_4", Resources.b);
            }
        }
        
        public static string qab_locations_count
        {
            get
            {
                return ResourceManager.GetString("qab_locations_count", Resources.b);
            }
        }
        
        public static string quick_add_item
        {
            get
            {
                return ResourceManager.GetString("quick_add_item", Resources.b);
            }
        }
        
        public static string quick_add_item_uid_Content
        {
            get
            {
                return ResourceManager.GetString("quick_add_item_uid_Content", Resources.b);
            }
        }
        
        public static string quick_batch
        {
            get
            {
                return ResourceManager.GetString("quick_batch", Resources.b);
            }
        }
        
        public static string quick_manual
        {
            get
            {
                return ResourceManager.GetString("quick_manual", Resources.b);
            }
        }
        
        public static string quick_sync
        {
            get
            {
                return ResourceManager.GetString("quick_sync", Resources.b);
            }
        }
        
        public static string quick_voice_search
        {
            get
            {
                return ResourceManager.GetString("quick_voice_search", Resources.b);
            }
        }
        
        public static string radius_label
        {
            get
            {
                return ResourceManager.GetString("radius_label", Resources.b);
            }
        }
        
        public static string raise_eyebrows
        {
            get
            {
                return ResourceManager.GetString("raise_eyebrows", Resources.b);
            }
        }
        
        public static string raise_eyebrows_desc
        {
            get
            {
                return ResourceManager.GetString("raise_eyebrows_desc", Resources.b);
            }
        }
        
        public static string raise_eyebrows_label
        {
            get
            {
                return ResourceManager.GetString("raise_eyebrows_label", Resources.b);
            }
        }
        
        public static string random_selection_error
        {
            get
            {
                return ResourceManager.GetString("random_selection_error", Resources.b);
            }
        }
        
        public static string range_err_msg
        {
            get
            {
                return ResourceManager.GetString("range_err_msg", Resources.b);
            }
        }
        
        public static string rating
        {
            get
            {
                return ResourceManager.GetString("rating", Resources.b);
            }
        }
        
        public static string rating_uid_Content
        {
            get
            {
                return ResourceManager.GetString("rating_uid_Content", Resources.b);
            }
        }
        
        public static string ratingLabel
        {
            get
            {
                return ResourceManager.GetString("ratingLabel", Resources.b);
            }
        }
        
        public static string ratingLabel_uid_ct_Content
        {
            get
            {
                return ResourceManager.GetString("ratingLabel_uid_ct_Content", Resources.b);
            }
        }
        
        public static string ratingLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("ratingLabel_uid_Text", Resources.b);
            }
        }
        
        public static string read_bytes_file
        {
            get
            {
                return ResourceManager.GetString("read_bytes_file", Resources.b);
            }
        }
        
        public static string reading_backup_msg
        {
            get
            {
                return ResourceManager.GetString("reading_backup_msg", Resources.b);
            }
        }
        
        public static string reading_backup_title
        {
            get
            {
                return ResourceManager.GetString("reading_backup_title", Resources.b);
            }
        }
        
        public static string reading_data_file
        {
            get
            {
                return ResourceManager.GetString("reading_data_file", Resources.b);
            }
        }
        
        public static string reading_file_data
        {
            get
            {
                return ResourceManager.GetString("reading_file_data", Resources.b);
            }
        }
        
        public static string reading_pdf_doc_msg
        {
            get
            {
                return ResourceManager.GetString("reading_pdf_doc_msg", Resources.b);
            }
        }
        
        public static string ready_label
        {
            get
            {
                return ResourceManager.GetString("ready_label", Resources.b);
            }
        }
        
        public static string rearrange_pages
        {
            get
            {
                return ResourceManager.GetString("rearrange_pages", Resources.b);
            }
        }
        
        public static string recent
        {
            get
            {
                return ResourceManager.GetString("recent", Resources.b);
            }
        }
        
        public static string reconnect_devices_at_startup_uid_Content
        {
            get
            {
                return ResourceManager.GetString("reconnect_devices_at_startup_uid_Content", Resources.b);
            }
        }
        
        public static string reconnecting_label
        {
            get
            {
                return ResourceManager.GetString("reconnecting_label", Resources.b);
            }
        }
        
        public static string reconnecting_to_group
        {
            get
            {
                return ResourceManager.GetString("reconnecting_to_group", Resources.b);
            }
        }
        
        public static string rect
        {
            get
            {
                return ResourceManager.GetString("rect", Resources.b);
            }
        }
        
        public static string recv_pc_files_one
        {
            get
            {
                return ResourceManager.GetString("recv_pc_files_one", Resources.b);
            }
        }
        
        public static string recv_pc_files_other
        {
            get
            {
                return ResourceManager.GetString("recv_pc_files_other", Resources.b);
            }
        }
        
        public static string redo
        {
            get
            {
                return ResourceManager.GetString("redo", Resources.b);
            }
        }
        
        public static string release_notes_activity_name
        {
            get
            {
                return ResourceManager.GetString("release_notes_activity_name", Resources.b);
            }
        }
        
        public static string release_notes_summary
        {
            get
            {
                return ResourceManager.GetString("release_notes_summary", Resources.b);
            }
        }
        
        public static string release_notes_title
        {
            get
            {
                return ResourceManager.GetString("release_notes_title", Resources.b);
            }
        }
        
        public static string remove_song_db_error
        {
            get
            {
                return ResourceManager.GetString("remove_song_db_error", Resources.b);
            }
        }
        
        public static string remove_user_list
        {
            get
            {
                return ResourceManager.GetString("remove_user_list", Resources.b);
            }
        }
        
        public static string removed_song_from_group_successful
        {
            get
            {
                return ResourceManager.GetString("removed_song_from_group_successful", Resources.b);
            }
        }
        
        public static string removed_songs_from_group_successful
        {
            get
            {
                return ResourceManager.GetString("removed_songs_from_group_successful", Resources.b);
            }
        }
        
        public static string rename
        {
            get
            {
                return ResourceManager.GetString("rename", Resources.b);
            }
        }
        
        public static string rename_file
        {
            get
            {
                return ResourceManager.GetString("rename_file", Resources.b);
            }
        }
        
        public static string rename_file_when_modified
        {
            get
            {
                return ResourceManager.GetString("rename_file_when_modified", Resources.b);
            }
        }
        
        public static string rename_layer_all_pages
        {
            get
            {
                return ResourceManager.GetString("rename_layer_all_pages", Resources.b);
            }
        }
        
        public static string rename_select_new
        {
            get
            {
                return ResourceManager.GetString("rename_select_new", Resources.b);
            }
        }
        
        public static string rename_title
        {
            get
            {
                return ResourceManager.GetString("rename_title", Resources.b);
            }
        }
        
        public static string render_pref_pref
        {
            get
            {
                return ResourceManager.GetString("render_pref_pref", Resources.b);
            }
        }
        
        public static string render_prefs_0
        {
            get
            {
                return ResourceManager.GetString("render_prefs_0", Resources.b);
            }
        }
        
        public static string render_prefs_1
        {
            get
            {
                return ResourceManager.GetString("render_prefs_1", Resources.b);
            }
        }
        
        public static string render_prefs_count
        {
            get
            {
                return ResourceManager.GetString("render_prefs_count", Resources.b);
            }
        }
        
        public static string renderPrefsValues_0
        {
            get
            {
                return ResourceManager.GetString("renderPrefsValues_0", Resources.b);
            }
        }
        
        public static string renderPrefsValues_1
        {
            get
            {
                return ResourceManager.GetString("renderPrefsValues_1", Resources.b);
            }
        }
        
        public static string renderPrefsValues_count
        {
            get
            {
                return ResourceManager.GetString("renderPrefsValues_count", Resources.b);
            }
        }
        
        public static string repeat_mode_pref
        {
            get
            {
                return ResourceManager.GetString("repeat_mode_pref", Resources.b);
            }
        }
        
        public static string repeat_off
        {
            get
            {
                return ResourceManager.GetString("repeat_off", Resources.b);
            }
        }
        
        public static string repeat_playlist
        {
            get
            {
                return ResourceManager.GetString("repeat_playlist", Resources.b);
            }
        }
        
        public static string repeat_track
        {
            get
            {
                return ResourceManager.GetString("repeat_track", Resources.b);
            }
        }
        
        public static string replace
        {
            get
            {
                return ResourceManager.GetString("replace", Resources.b);
            }
        }
        
        public static string replacedPath
        {
            get
            {
                return ResourceManager.GetString("replacedPath", Resources.b);
            }
        }
        
        public static string replacePathMsg
        {
            get
            {
                return ResourceManager.GetString("replacePathMsg", Resources.b);
            }
        }
        
        public static string reply
        {
            get
            {
                return ResourceManager.GetString("reply", Resources.b);
            }
        }
        
        public static string request_app_center
        {
            get
            {
                return ResourceManager.GetString("request_app_center", Resources.b);
            }
        }
        
        public static string reset_confirm_msg
        {
            get
            {
                return ResourceManager.GetString("reset_confirm_msg", Resources.b);
            }
        }
        
        public static string reset_confirm_title
        {
            get
            {
                return ResourceManager.GetString("reset_confirm_title", Resources.b);
            }
        }
        
        public static string reset_link_to
        {
            get
            {
                return ResourceManager.GetString("reset_link_to", Resources.b);
            }
        }
        
        public static string reset_list_order
        {
            get
            {
                return ResourceManager.GetString("reset_list_order", Resources.b);
            }
        }
        
        public static string reset_next_link_point
        {
            get
            {
                return ResourceManager.GetString("reset_next_link_point", Resources.b);
            }
        }
        
        public static string reset_order_pref
        {
            get
            {
                return ResourceManager.GetString("reset_order_pref", Resources.b);
            }
        }
        
        public static string reset_pan_zoom
        {
            get
            {
                return ResourceManager.GetString("reset_pan_zoom", Resources.b);
            }
        }
        
        public static string reset_pan_zoom_load_uid_Content
        {
            get
            {
                return ResourceManager.GetString("reset_pan_zoom_load_uid_Content", Resources.b);
            }
        }
        
        public static string reset_pan_zoom_uid_Content
        {
            get
            {
                return ResourceManager.GetString("reset_pan_zoom_uid_Content", Resources.b);
            }
        }
        
        public static string reset_settings_msg
        {
            get
            {
                return ResourceManager.GetString("reset_settings_msg", Resources.b);
            }
        }
        
        public static string reset_settings_title
        {
            get
            {
                return ResourceManager.GetString("reset_settings_title", Resources.b);
            }
        }
        
        public static string reset_successful
        {
            get
            {
                return ResourceManager.GetString("reset_successful", Resources.b);
            }
        }
        
        public static string reset_zoom_after_exiting
        {
            get
            {
                return ResourceManager.GetString("reset_zoom_after_exiting", Resources.b);
            }
        }
        
        public static string resetCropButton_uid_Content
        {
            get
            {
                return ResourceManager.GetString("resetCropButton_uid_Content", Resources.b);
            }
        }
        
        public static string resetToDefaults_uid_Content
        {
            get
            {
                return ResourceManager.GetString("resetToDefaults_uid_Content", Resources.b);
            }
        }
        
        public static string reshuffle
        {
            get
            {
                return ResourceManager.GetString("reshuffle", Resources.b);
            }
        }
        
        public static string restart_playback
        {
            get
            {
                return ResourceManager.GetString("restart_playback", Resources.b);
            }
        }
        
        public static string restore_activity_name
        {
            get
            {
                return ResourceManager.GetString("restore_activity_name", Resources.b);
            }
        }
        
        public static string restore_canceled_msg
        {
            get
            {
                return ResourceManager.GetString("restore_canceled_msg", Resources.b);
            }
        }
        
        public static string restore_comp_failure_msg
        {
            get
            {
                return ResourceManager.GetString("restore_comp_failure_msg", Resources.b);
            }
        }
        
        public static string restore_confirmation_msg
        {
            get
            {
                return ResourceManager.GetString("restore_confirmation_msg", Resources.b);
            }
        }
        
        public static string restore_confirmation_title
        {
            get
            {
                return ResourceManager.GetString("restore_confirmation_title", Resources.b);
            }
        }
        
        public static string restore_db_activity_name
        {
            get
            {
                return ResourceManager.GetString("restore_db_activity_name", Resources.b);
            }
        }
        
        public static string restore_db_backup_summary
        {
            get
            {
                return ResourceManager.GetString("restore_db_backup_summary", Resources.b);
            }
        }
        
        public static string restore_db_backup_title
        {
            get
            {
                return ResourceManager.GetString("restore_db_backup_title", Resources.b);
            }
        }
        
        public static string restore_fail_mem
        {
            get
            {
                return ResourceManager.GetString("restore_fail_mem", Resources.b);
            }
        }
        
        public static string restore_failed_error
        {
            get
            {
                return ResourceManager.GetString("restore_failed_error", Resources.b);
            }
        }
        
        public static string restore_lib_error
        {
            get
            {
                return ResourceManager.GetString("restore_lib_error", Resources.b);
            }
        }
        
        public static string restore_no_cancel
        {
            get
            {
                return ResourceManager.GetString("restore_no_cancel", Resources.b);
            }
        }
        
        public static string restore_no_cancel_or_disconnect
        {
            get
            {
                return ResourceManager.GetString("restore_no_cancel_or_disconnect", Resources.b);
            }
        }
        
        public static string restore_req_lic
        {
            get
            {
                return ResourceManager.GetString("restore_req_lic", Resources.b);
            }
        }
        
        public static string restore_req_lic_title
        {
            get
            {
                return ResourceManager.GetString("restore_req_lic_title", Resources.b);
            }
        }
        
        public static string restore_retrieve_unpack
        {
            get
            {
                return ResourceManager.GetString("restore_retrieve_unpack", Resources.b);
            }
        }
        
        public static string restore_settings_uid_Content
        {
            get
            {
                return ResourceManager.GetString("restore_settings_uid_Content", Resources.b);
            }
        }
        
        public static string restore_success
        {
            get
            {
                return ResourceManager.GetString("restore_success", Resources.b);
            }
        }
        
        public static string restore_success_err
        {
            get
            {
                return ResourceManager.GetString("restore_success_err", Resources.b);
            }
        }
        
        public static string restore_summary
        {
            get
            {
                return ResourceManager.GetString("restore_summary", Resources.b);
            }
        }
        
        public static string restore_title
        {
            get
            {
                return ResourceManager.GetString("restore_title", Resources.b);
            }
        }
        
        public static string restore_unpack
        {
            get
            {
                return ResourceManager.GetString("restore_unpack", Resources.b);
            }
        }
        
        public static string restore_warn_cancel
        {
            get
            {
                return ResourceManager.GetString("restore_warn_cancel", Resources.b);
            }
        }
        
        public static string restoreToLabel_uid_Text
        {
            get
            {
                return ResourceManager.GetString("restoreToLabel_uid_Text", Resources.b);
            }
        }
        
        public static string restoreToLocations_0
        {
            get
            {
                return ResourceManager.GetString("restoreToLocations_0", Resources.b);
            }
        }
        
        public static string restoreToLocations_1
        {
            get
            {
                return ResourceManager.GetString("restoreToLocations_1", Resources.b);
            }
        }
        
        public static string restoreToLocations_count
        {
            get
            {
                return ResourceManager.GetString("restoreToLocations_count", Resources.b);
            }
        }
        
        public static string resume_playback
        {
            get
            {
                return ResourceManager.GetString("resume_playback", Resources.b);
            }
        }
        
        public static string retake
        {
            get
            {
                return ResourceManager.GetString("retake", Resources.b);
            }
        }
    }
}
