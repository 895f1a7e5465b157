#pragma warning disable 1591

namespace MobileSheetsCompanion.Lang {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string collection {
            get {
                return ResourceManager.GetString("collection", b);
            }
        }
        
        public static string collection_long_label {
            get {
                return ResourceManager.GetString("collection_long_label", b);
            }
        }
        
        public static string collection_uid_Content {
            get {
                return ResourceManager.GetString("collection_uid_Content", b);
            }
        }
        
        public static string collectionLabel_uid_Text {
            get {
                return ResourceManager.GetString("collectionLabel_uid_Text", b);
            }
        }
        
        public static string collectionModes_0 {
            get {
                return ResourceManager.GetString("collectionModes_0", b);
            }
        }
        
        public static string collectionModes_1 {
            get {
                return ResourceManager.GetString("collectionModes_1", b);
            }
        }
        
        public static string collectionModes_2 {
            get {
                return ResourceManager.GetString("collectionModes_2", b);
            }
        }
        
        public static string collectionModes_3 {
            get {
                return ResourceManager.GetString("collectionModes_3", b);
            }
        }
        
        public static string collectionModes_count {
            get {
                return ResourceManager.GetString("collectionModes_count", b);
            }
        }
        
        public static string collections {
            get {
                return ResourceManager.GetString("collections", b);
            }
        }
        
        public static string collections_uid_Content {
            get {
                return ResourceManager.GetString("collections_uid_Content", b);
            }
        }
        
        public static string collectionsLabel {
            get {
                return ResourceManager.GetString("collectionsLabel", b);
            }
        }
        
        public static string collectionsLabel_uid_ct_Content {
            get {
                return ResourceManager.GetString("collectionsLabel_uid_ct_Content", b);
            }
        }
        
        public static string collectionsLabel_uid_Text {
            get {
                return ResourceManager.GetString("collectionsLabel_uid_Text", b);
            }
        }
        
        public static string color {
            get {
                return ResourceManager.GetString("color", b);
            }
        }
        
        public static string color_filter {
            get {
                return ResourceManager.GetString("color_filter", b);
            }
        }
        
        public static string color_tone_pref {
            get {
                return ResourceManager.GetString("color_tone_pref", b);
            }
        }
        
        public static string colorLabel_uid_Text {
            get {
                return ResourceManager.GetString("colorLabel_uid_Text", b);
            }
        }
        
        public static string column_order_title {
            get {
                return ResourceManager.GetString("column_order_title", b);
            }
        }
        
        public static string combine_files {
            get {
                return ResourceManager.GetString("combine_files", b);
            }
        }
        
        public static string combine_freeform {
            get {
                return ResourceManager.GetString("combine_freeform", b);
            }
        }
        
        public static string combine_instructions {
            get {
                return ResourceManager.GetString("combine_instructions", b);
            }
        }
        
        public static string command_bar {
            get {
                return ResourceManager.GetString("command_bar", b);
            }
        }
        
        public static string commandLabel_uid_Text {
            get {
                return ResourceManager.GetString("commandLabel_uid_Text", b);
            }
        }
        
        public static string commandTypeLabel_uid_Text {
            get {
                return ResourceManager.GetString("commandTypeLabel_uid_Text", b);
            }
        }
        
        public static string commandTypes_0 {
            get {
                return ResourceManager.GetString("commandTypes_0", b);
            }
        }
        
        public static string commandTypes_1 {
            get {
                return ResourceManager.GetString("commandTypes_1", b);
            }
        }
        
        public static string commandTypes_2 {
            get {
                return ResourceManager.GetString("commandTypes_2", b);
            }
        }
        
        public static string commandTypes_3 {
            get {
                return ResourceManager.GetString("commandTypes_3", b);
            }
        }
        
        public static string commandTypes_4 {
            get {
                return ResourceManager.GetString("commandTypes_4", b);
            }
        }
        
        public static string commandTypes_5 {
            get {
                return ResourceManager.GetString("commandTypes_5", b);
            }
        }
        
        public static string commandTypes_6 {
            get {
                return ResourceManager.GetString("commandTypes_6", b);
            }
        }
        
        public static string commandTypes_7 {
            get {
                return ResourceManager.GetString("commandTypes_7", b);
            }
        }
        
        public static string commandTypes_8 {
            get {
                return ResourceManager.GetString("commandTypes_8", b);
            }
        }
        
        public static string commandTypes_count {
            get {
                return ResourceManager.GetString("commandTypes_count", b);
            }
        }
        
        public static string companion_ip_addr_err {
            get {
                return ResourceManager.GetString("companion_ip_addr_err", b);
            }
        }
        
        public static string comparing_song {
            get {
                return ResourceManager.GetString("comparing_song", b);
            }
        }
        
        public static string composer {
            get {
                return ResourceManager.GetString("composer", b);
            }
        }
        
        public static string composer_uid_Content {
            get {
                return ResourceManager.GetString("composer_uid_Content", b);
            }
        }
        
        public static string composers {
            get {
                return ResourceManager.GetString("composers", b);
            }
        }
        
        public static string composers_uid_Content {
            get {
                return ResourceManager.GetString("composers_uid_Content", b);
            }
        }
        
        public static string composersLabel {
            get {
                return ResourceManager.GetString("composersLabel", b);
            }
        }
        
        public static string composersLabel_uid_ct_Content {
            get {
                return ResourceManager.GetString("composersLabel_uid_ct_Content", b);
            }
        }
        
        public static string composersLabel_uid_Text {
            get {
                return ResourceManager.GetString("composersLabel_uid_Text", b);
            }
        }
        
        public static string configure_columns {
            get {
                return ResourceManager.GetString("configure_columns", b);
            }
        }
        
        public static string configure_fields_title {
            get {
                return ResourceManager.GetString("configure_fields_title", b);
            }
        }
        
        public static string configure_list_columns {
            get {
                return ResourceManager.GetString("configure_list_columns", b);
            }
        }
        
        public static string configure_tab_order {
            get {
                return ResourceManager.GetString("configure_tab_order", b);
            }
        }
        
        public static string confirm_add_all {
            get {
                return ResourceManager.GetString("confirm_add_all", b);
            }
        }
        
        public static string confirm_backup_cancel {
            get {
                return ResourceManager.GetString("confirm_backup_cancel", b);
            }
        }
        
        public static string confirm_cancel_move_msg {
            get {
                return ResourceManager.GetString("confirm_cancel_move_msg", b);
            }
        }
        
        public static string confirm_cancel_move_title {
            get {
                return ResourceManager.GetString("confirm_cancel_move_title", b);
            }
        }
        
        public static string confirm_changes {
            get {
                return ResourceManager.GetString("confirm_changes", b);
            }
        }
        
        public static string confirm_clear_library_msg {
            get {
                return ResourceManager.GetString("confirm_clear_library_msg", b);
            }
        }
        
        public static string confirm_clear_library_title {
            get {
                return ResourceManager.GetString("confirm_clear_library_title", b);
            }
        }
        
        public static string confirm_convert_text_pdf {
            get {
                return ResourceManager.GetString("confirm_convert_text_pdf", b);
            }
        }
        
        public static string confirm_copy_msg {
            get {
                return ResourceManager.GetString("confirm_copy_msg", b);
            }
        }
        
        public static string confirm_copy_title {
            get {
                return ResourceManager.GetString("confirm_copy_title", b);
            }
        }
        
        public static string confirm_db_replace_msg {
            get {
                return ResourceManager.GetString("confirm_db_replace_msg", b);
            }
        }
        
        public static string confirm_db_replace_title {
            get {
                return ResourceManager.GetString("confirm_db_replace_title", b);
            }
        }
        
        public static string confirm_del_song_lib {
            get {
                return ResourceManager.GetString("confirm_del_song_lib", b);
            }
        }
        
        public static string confirm_del_title {
            get {
                return ResourceManager.GetString("confirm_del_title", b);
            }
        }
        
        public static string confirm_delete_action {
            get {
                return ResourceManager.GetString("confirm_delete_action", b);
            }
        }
        
        public static string confirm_delete_bookmark {
            get {
                return ResourceManager.GetString("confirm_delete_bookmark", b);
            }
        }
        
        public static string confirm_delete_bookmarks {
            get {
                return ResourceManager.GetString("confirm_delete_bookmarks", b);
            }
        }
        
        public static string confirm_delete_layer {
            get {
                return ResourceManager.GetString("confirm_delete_layer", b);
            }
        }
        
        public static string confirm_delete_midi_command {
            get {
                return ResourceManager.GetString("confirm_delete_midi_command", b);
            }
        }
        
        public static string confirm_deletion_message {
            get {
                return ResourceManager.GetString("confirm_deletion_message", b);
            }
        }
        
        public static string confirm_group_delete {
            get {
                return ResourceManager.GetString("confirm_group_delete", b);
            }
        }
        
        public static string confirm_group_delete_one {
            get {
                return ResourceManager.GetString("confirm_group_delete_one", b);
            }
        }
        
        public static string confirm_group_delete_other {
            get {
                return ResourceManager.GetString("confirm_group_delete_other", b);
            }
        }
        
        public static string confirm_groups_delete {
            get {
                return ResourceManager.GetString("confirm_groups_delete", b);
            }
        }
        
        public static string confirm_groups_delete_one {
            get {
                return ResourceManager.GetString("confirm_groups_delete_one", b);
            }
        }
        
        public static string confirm_groups_delete_other {
            get {
                return ResourceManager.GetString("confirm_groups_delete_other", b);
            }
        }
        
        public static string confirm_library_delete_msg {
            get {
                return ResourceManager.GetString("confirm_library_delete_msg", b);
            }
        }
        
        public static string confirm_library_delete_title {
            get {
                return ResourceManager.GetString("confirm_library_delete_title", b);
            }
        }
        
        public static string confirm_save_page {
            get {
                return ResourceManager.GetString("confirm_save_page", b);
            }
        }
        
        public static string confirm_selection {
            get {
                return ResourceManager.GetString("confirm_selection", b);
            }
        }
        
        public static string confirm_setlist_msg_one {
            get {
                return ResourceManager.GetString("confirm_setlist_msg_one", b);
            }
        }
        
        public static string confirm_setlist_msg_other {
            get {
                return ResourceManager.GetString("confirm_setlist_msg_other", b);
            }
        }
        
        public static string confirm_setlist_save {
            get {
                return ResourceManager.GetString("confirm_setlist_save", b);
            }
        }
        
        public static string confirm_setlists_msg_one {
            get {
                return ResourceManager.GetString("confirm_setlists_msg_one", b);
            }
        }
        
        public static string confirm_setlists_msg_other {
            get {
                return ResourceManager.GetString("confirm_setlists_msg_other", b);
            }
        }
        
        public static string confirm_song_delete {
            get {
                return ResourceManager.GetString("confirm_song_delete", b);
            }
        }
        
        public static string confirm_write_annotations_msg {
            get {
                return ResourceManager.GetString("confirm_write_annotations_msg", b);
            }
        }
        
        public static string confirm_write_annotations_title {
            get {
                return ResourceManager.GetString("confirm_write_annotations_title", b);
            }
        }
        
        public static string confirmDeleteLabel_uid_Text {
            get {
                return ResourceManager.GetString("confirmDeleteLabel_uid_Text", b);
            }
        }
        
        public static string confirmReplaceTitle {
            get {
                return ResourceManager.GetString("confirmReplaceTitle", b);
            }
        }
        
        public static string conflict_actions_0 {
            get {
                return ResourceManager.GetString("conflict_actions_0", b);
            }
        }
        
        public static string conflict_actions_1 {
            get {
                return ResourceManager.GetString("conflict_actions_1", b);
            }
        }
        
        public static string conflict_actions_2 {
            get {
                return ResourceManager.GetString("conflict_actions_2", b);
            }
        }
        
        public static string conflict_actions_3 {
            get {
                return ResourceManager.GetString("conflict_actions_3", b);
            }
        }
        
        public static string conflict_actions_count {
            get {
                return ResourceManager.GetString("conflict_actions_count", b);
            }
        }
        
        public static string conflict_matching_actions_0 {
            get {
                return ResourceManager.GetString("conflict_matching_actions_0", b);
            }
        }
        
        public static string conflict_matching_actions_1 {
            get {
                return ResourceManager.GetString("conflict_matching_actions_1", b);
            }
        }
        
        public static string conflict_matching_actions_2 {
            get {
                return ResourceManager.GetString("conflict_matching_actions_2", b);
            }
        }
        
        public static string conflict_matching_actions_count {
            get {
                return ResourceManager.GetString("conflict_matching_actions_count", b);
            }
        }
        
        public static string conn_err_fail_transfer {
            get {
                return ResourceManager.GetString("conn_err_fail_transfer", b);
            }
        }
        
        public static string conn_err_retry {
            get {
                return ResourceManager.GetString("conn_err_retry", b);
            }
        }
        
        public static string conn_lost_msg {
            get {
                return ResourceManager.GetString("conn_lost_msg", b);
            }
        }
        
        public static string conn_lost_title {
            get {
                return ResourceManager.GetString("conn_lost_title", b);
            }
        }
        
        public static string conn_pc_good {
            get {
                return ResourceManager.GetString("conn_pc_good", b);
            }
        }
        
        public static string connect_as_types_0 {
            get {
                return ResourceManager.GetString("connect_as_types_0", b);
            }
        }
        
        public static string connect_as_types_1 {
            get {
                return ResourceManager.GetString("connect_as_types_1", b);
            }
        }
        
        public static string connect_as_types_count {
            get {
                return ResourceManager.GetString("connect_as_types_count", b);
            }
        }
        
        public static string connect_as_uid_Text {
            get {
                return ResourceManager.GetString("connect_as_uid_Text", b);
            }
        }
        
        public static string connect_devices_title {
            get {
                return ResourceManager.GetString("connect_devices_title", b);
            }
        }
        
        public static string connect_genos_first {
            get {
                return ResourceManager.GetString("connect_genos_first", b);
            }
        }
        
        public static string connect_last_settings_uid_Content {
            get {
                return ResourceManager.GetString("connect_last_settings_uid_Content", b);
            }
        }
        
        public static string connect_using_uid_Text {
            get {
                return ResourceManager.GetString("connect_using_uid_Text", b);
            }
        }
        
        public static string connect_using_usb {
            get {
                return ResourceManager.GetString("connect_using_usb", b);
            }
        }
        
        public static string connect_using_values_0 {
            get {
                return ResourceManager.GetString("connect_using_values_0", b);
            }
        }
        
        public static string connect_using_values_1 {
            get {
                return ResourceManager.GetString("connect_using_values_1", b);
            }
        }
        
        public static string connect_using_values_count {
            get {
                return ResourceManager.GetString("connect_using_values_count", b);
            }
        }
        
        public static string connected_device_uid_Text {
            get {
                return ResourceManager.GetString("connected_device_uid_Text", b);
            }
        }
        
        public static string connected_follower_devices {
            get {
                return ResourceManager.GetString("connected_follower_devices", b);
            }
        }
        
        public static string connected_list_label {
            get {
                return ResourceManager.GetString("connected_list_label", b);
            }
        }
        
        public static string connected_to_group {
            get {
                return ResourceManager.GetString("connected_to_group", b);
            }
        }
        
        public static string connecting_to_group {
            get {
                return ResourceManager.GetString("connecting_to_group", b);
            }
        }
        
        public static string connecting_to_tablet {
            get {
                return ResourceManager.GetString("connecting_to_tablet", b);
            }
        }
        
        public static string connection {
            get {
                return ResourceManager.GetString("connection", b);
            }
        }
        
        public static string connection_error_title {
            get {
                return ResourceManager.GetString("connection_error_title", b);
            }
        }
        
        public static string connection_requests {
            get {
                return ResourceManager.GetString("connection_requests", b);
            }
        }
        
        public static string connection_settings_title {
            get {
                return ResourceManager.GetString("connection_settings_title", b);
            }
        }
        
        public static string contact_support {
            get {
                return ResourceManager.GetString("contact_support", b);
            }
        }
        
        public static string contents_of_file {
            get {
                return ResourceManager.GetString("contents_of_file", b);
            }
        }
        
        public static string continueBtn {
            get {
                return ResourceManager.GetString("continueBtn", b);
            }
        }
        
        public static string contrast {
            get {
                return ResourceManager.GetString("contrast", b);
            }
        }
        
        public static string conversion_canceled_msg {
            get {
                return ResourceManager.GetString("conversion_canceled_msg", b);
            }
        }
        
        public static string conversion_completed_msg {
            get {
                return ResourceManager.GetString("conversion_completed_msg", b);
            }
        }
        
        public static string conversion_failed_msg {
            get {
                return ResourceManager.GetString("conversion_failed_msg", b);
            }
        }
        
        public static string convert_done {
            get {
                return ResourceManager.GetString("convert_done", b);
            }
        }
        
        public static string convert_pdf_activity_name {
            get {
                return ResourceManager.GetString("convert_pdf_activity_name", b);
            }
        }
        
        public static string convert_pdf_dialog_title {
            get {
                return ResourceManager.GetString("convert_pdf_dialog_title", b);
            }
        }
        
        public static string convert_pdf_error {
            get {
                return ResourceManager.GetString("convert_pdf_error", b);
            }
        }
        
        public static string convert_pdf_failed {
            get {
                return ResourceManager.GetString("convert_pdf_failed", b);
            }
        }
        
        public static string convert_pdf_note {
            get {
                return ResourceManager.GetString("convert_pdf_note", b);
            }
        }
        
        public static string convert_pdf_ok {
            get {
                return ResourceManager.GetString("convert_pdf_ok", b);
            }
        }
        
        public static string convert_pdf_page {
            get {
                return ResourceManager.GetString("convert_pdf_page", b);
            }
        }
        
        public static string convert_pdf_summary {
            get {
                return ResourceManager.GetString("convert_pdf_summary", b);
            }
        }
        
        public static string convert_pdf_title {
            get {
                return ResourceManager.GetString("convert_pdf_title", b);
            }
        }
        
        public static string convert_text {
            get {
                return ResourceManager.GetString("convert_text", b);
            }
        }
        
        public static string convert_to_pdf {
            get {
                return ResourceManager.GetString("convert_to_pdf", b);
            }
        }
        
        public static string convert_word_pdf_title {
            get {
                return ResourceManager.GetString("convert_word_pdf_title", b);
            }
        }
        
        public static string converting_freehand {
            get {
                return ResourceManager.GetString("converting_freehand", b);
            }
        }
        
        public static string converting_pdf_title {
            get {
                return ResourceManager.GetString("converting_pdf_title", b);
            }
        }
        
        public static string converting_word_pdf {
            get {
                return ResourceManager.GetString("converting_word_pdf", b);
            }
        }
        
        public static string copy {
            get {
                return ResourceManager.GetString("copy", b);
            }
        }
        
        public static string copy_annotations_uid_Content {
            get {
                return ResourceManager.GetString("copy_annotations_uid_Content", b);
            }
        }
        
        public static string copy_metadata_uid_Content {
            get {
                return ResourceManager.GetString("copy_metadata_uid_Content", b);
            }
        }
        
        public static string copy_move_error {
            get {
                return ResourceManager.GetString("copy_move_error", b);
            }
        }
        
        public static string copying_file_msg {
            get {
                return ResourceManager.GetString("copying_file_msg", b);
            }
        }
        
        public static string copying_file_title {
            get {
                return ResourceManager.GetString("copying_file_title", b);
            }
        }
        
        public static string copying_title {
            get {
                return ResourceManager.GetString("copying_title", b);
            }
        }
        
        public static string copyOptions_0 {
            get {
                return ResourceManager.GetString("copyOptions_0", b);
            }
        }
        
        public static string copyOptions_1 {
            get {
                return ResourceManager.GetString("copyOptions_1", b);
            }
        }
        
        public static string copyOptions_2 {
            get {
                return ResourceManager.GetString("copyOptions_2", b);
            }
        }
        
        public static string copyOptions_3 {
            get {
                return ResourceManager.GetString("copyOptions_3", b);
            }
        }
        
        public static string copyOptions_count {
            get {
                return ResourceManager.GetString("copyOptions_count", b);
            }
        }
        
        public static string countInLabel_uid_Text {
            get {
                return ResourceManager.GetString("countInLabel_uid_Text", b);
            }
        }
        
        public static string cpu_lock_pref {
            get {
                return ResourceManager.GetString("cpu_lock_pref", b);
            }
        }
        
        public static string cpv_custom_uid_Content {
            get {
                return ResourceManager.GetString("cpv_custom_uid_Content", b);
            }
        }
        
        public static string cpv_default_title {
            get {
                return ResourceManager.GetString("cpv_default_title", b);
            }
        }
        
        public static string cpv_no_color_uid_Content {
            get {
                return ResourceManager.GetString("cpv_no_color_uid_Content", b);
            }
        }
        
        public static string cpv_presets_uid_Content {
            get {
                return ResourceManager.GetString("cpv_presets_uid_Content", b);
            }
        }
        
        public static string create {
            get {
                return ResourceManager.GetString("create", b);
            }
        }
        
        public static string create_layer_all_pages {
            get {
                return ResourceManager.GetString("create_layer_all_pages", b);
            }
        }
        
        public static string create_placeholder_title {
            get {
                return ResourceManager.GetString("create_placeholder_title", b);
            }
        }
        
        public static string create_setlist_from_songs {
            get {
                return ResourceManager.GetString("create_setlist_from_songs", b);
            }
        }
        
        public static string create_setlist_message {
            get {
                return ResourceManager.GetString("create_setlist_message", b);
            }
        }
        
        public static string create_snippet_title {
            get {
                return ResourceManager.GetString("create_snippet_title", b);
            }
        }
        
        public static string create_temp_setlist_uid_Content {
            get {
                return ResourceManager.GetString("create_temp_setlist_uid_Content", b);
            }
        }
        
        public static string createCommandFirst {
            get {
                return ResourceManager.GetString("createCommandFirst", b);
            }
        }
        
        public static string created_setlist {
            get {
                return ResourceManager.GetString("created_setlist", b);
            }
        }
        
        public static string creating_snippet_msg {
            get {
                return ResourceManager.GetString("creating_snippet_msg", b);
            }
        }
        
        public static string creating_snippet_title {
            get {
                return ResourceManager.GetString("creating_snippet_title", b);
            }
        }
        
        public static string credits {
            get {
                return ResourceManager.GetString("credits", b);
            }
        }
        
        public static string crescendo {
            get {
                return ResourceManager.GetString("crescendo", b);
            }
        }
        
        public static string crop {
            get {
                return ResourceManager.GetString("crop", b);
            }
        }
        
        public static string crop_activity_name {
            get {
                return ResourceManager.GetString("crop_activity_name", b);
            }
        }
        
        public static string crop_apply_to {
            get {
                return ResourceManager.GetString("crop_apply_to", b);
            }
        }
        
        public static string crop_editor_apply_choices_0 {
            get {
                return ResourceManager.GetString("crop_editor_apply_choices_0", b);
            }
        }
        
        public static string crop_editor_apply_choices_1 {
            get {
                return ResourceManager.GetString("crop_editor_apply_choices_1", b);
            }
        }
        
        public static string crop_editor_apply_choices_2 {
            get {
                return ResourceManager.GetString("crop_editor_apply_choices_2", b);
            }
        }
        
        public static string crop_editor_apply_choices_3 {
            get {
                return ResourceManager.GetString("crop_editor_apply_choices_3", b);
            }
        }
        
        public static string crop_editor_apply_choices_count {
            get {
                return ResourceManager.GetString("crop_editor_apply_choices_count", b);
            }
        }
        
        public static string cropLbl {
            get {
                return ResourceManager.GetString("cropLbl", b);
            }
        }
        
        public static string cropping_file_msg {
            get {
                return ResourceManager.GetString("cropping_file_msg", b);
            }
        }
        
        public static string cropping_msg {
            get {
                return ResourceManager.GetString("cropping_msg", b);
            }
        }
        
        public static string cropping_title {
            get {
                return ResourceManager.GetString("cropping_title", b);
            }
        }
        
        public static string crossfade_duration_uid_Text {
            get {
                return ResourceManager.GetString("crossfade_duration_uid_Text", b);
            }
        }
        
        public static string csv_invalid_columns {
            get {
                return ResourceManager.GetString("csv_invalid_columns", b);
            }
        }
        
        public static string csv_no_columns {
            get {
                return ResourceManager.GetString("csv_no_columns", b);
            }
        }
        
        public static string csv_pages_not_found {
            get {
                return ResourceManager.GetString("csv_pages_not_found", b);
            }
        }
        
        public static string csv_pdf_not_found {
            get {
                return ResourceManager.GetString("csv_pdf_not_found", b);
            }
        }
        
        public static string csv_select_pdf {
            get {
                return ResourceManager.GetString("csv_select_pdf", b);
            }
        }
        
        public static string csv_title_not_found {
            get {
                return ResourceManager.GetString("csv_title_not_found", b);
            }
        }
        
        public static string current_layer {
            get {
                return ResourceManager.GetString("current_layer", b);
            }
        }
        
        public static string custom {
            get {
                return ResourceManager.GetString("custom", b);
            }
        }
        
        public static string custom_format {
            get {
                return ResourceManager.GetString("custom_format", b);
            }
        }
        
        public static string custom_group {
            get {
                return ResourceManager.GetString("custom_group", b);
            }
        }
        
        public static string custom_group_tab {
            get {
                return ResourceManager.GetString("custom_group_tab", b);
            }
        }
        
        public static string custom_uid_Content {
            get {
                return ResourceManager.GetString("custom_uid_Content", b);
            }
        }
        
        public static string custom2 {
            get {
                return ResourceManager.GetString("custom2", b);
            }
        }
        
        public static string custom2_uid_Content {
            get {
                return ResourceManager.GetString("custom2_uid_Content", b);
            }
        }
        
        public static string custom2Label {
            get {
                return ResourceManager.GetString("custom2Label", b);
            }
        }
        
        public static string custom2Label_uid_ct_Content {
            get {
                return ResourceManager.GetString("custom2Label_uid_ct_Content", b);
            }
        }
        
        public static string custom2Label_uid_Text {
            get {
                return ResourceManager.GetString("custom2Label_uid_Text", b);
            }
        }
        
        public static string customLabel {
            get {
                return ResourceManager.GetString("customLabel", b);
            }
        }
        
        public static string customLabel_uid_ct_Content {
            get {
                return ResourceManager.GetString("customLabel_uid_ct_Content", b);
            }
        }
        
        public static string customLabel_uid_Text {
            get {
                return ResourceManager.GetString("customLabel_uid_Text", b);
            }
        }
        
        public static string customSortTitleLabel_uid_Text {
            get {
                return ResourceManager.GetString("customSortTitleLabel_uid_Text", b);
            }
        }
        
        public static string cut {
            get {
                return ResourceManager.GetString("cut", b);
            }
        }
        
        public static string cvd_no_setlist_found {
            get {
                return ResourceManager.GetString("cvd_no_setlist_found", b);
            }
        }
        
        public static string cvd_no_songs_found {
            get {
                return ResourceManager.GetString("cvd_no_songs_found", b);
            }
        }
        
        public static string dashed {
            get {
                return ResourceManager.GetString("dashed", b);
            }
        }
        
        public static string database_changes_sent {
            get {
                return ResourceManager.GetString("database_changes_sent", b);
            }
        }
        
        public static string db_backup_found {
            get {
                return ResourceManager.GetString("db_backup_found", b);
            }
        }
        
        public static string db_backup_found_title {
            get {
                return ResourceManager.GetString("db_backup_found_title", b);
            }
        }
        
        public static string db_backup_loaded {
            get {
                return ResourceManager.GetString("db_backup_loaded", b);
            }
        }
        
        public static string db_copy_err_exp_msg {
            get {
                return ResourceManager.GetString("db_copy_err_exp_msg", b);
            }
        }
        
        public static string db_copy_err_msg {
            get {
                return ResourceManager.GetString("db_copy_err_msg", b);
            }
        }
        
        public static string db_copy_err_title {
            get {
                return ResourceManager.GetString("db_copy_err_title", b);
            }
        }
        
        public static string db_err_revert {
            get {
                return ResourceManager.GetString("db_err_revert", b);
            }
        }
        
        public static string db_export_success_msg {
            get {
                return ResourceManager.GetString("db_export_success_msg", b);
            }
        }
        
        public static string db_export_success_title {
            get {
                return ResourceManager.GetString("db_export_success_title", b);
            }
        }
        
        public static string db_import_success_msg {
            get {
                return ResourceManager.GetString("db_import_success_msg", b);
            }
        }
        
        public static string db_import_success_title {
            get {
                return ResourceManager.GetString("db_import_success_title", b);
            }
        }
        
        public static string db_init_corrupted_msg {
            get {
                return ResourceManager.GetString("db_init_corrupted_msg", b);
            }
        }
        
        public static string db_is_corrupted {
            get {
                return ResourceManager.GetString("db_is_corrupted", b);
            }
        }
        
        public static string db_load_error {
            get {
                return ResourceManager.GetString("db_load_error", b);
            }
        }
        
        public static string db_load_failed {
            get {
                return ResourceManager.GetString("db_load_failed", b);
            }
        }
        
        public static string db_locked_msg {
            get {
                return ResourceManager.GetString("db_locked_msg", b);
            }
        }
        
        public static string db_locked_title {
            get {
                return ResourceManager.GetString("db_locked_title", b);
            }
        }
        
        public static string db_restore_failed_move_failed_msg {
            get {
                return ResourceManager.GetString("db_restore_failed_move_failed_msg", b);
            }
        }
        
        public static string db_restore_failed_msg {
            get {
                return ResourceManager.GetString("db_restore_failed_msg", b);
            }
        }
        
        public static string db_restore_failed_title {
            get {
                return ResourceManager.GetString("db_restore_failed_title", b);
            }
        }
        
        public static string db_restore_successful_msg {
            get {
                return ResourceManager.GetString("db_restore_successful_msg", b);
            }
        }
        
        public static string db_restore_successful_title {
            get {
                return ResourceManager.GetString("db_restore_successful_title", b);
            }
        }
        
        public static string db_update_failed {
            get {
                return ResourceManager.GetString("db_update_failed", b);
            }
        }
        
        public static string db_update_success {
            get {
                return ResourceManager.GetString("db_update_success", b);
            }
        }
        
        public static string ddCreate {
            get {
                return ResourceManager.GetString("ddCreate", b);
            }
        }
        
        public static string debounceArray_0 {
            get {
                return ResourceManager.GetString("debounceArray_0", b);
            }
        }
        
        public static string debounceArray_1 {
            get {
                return ResourceManager.GetString("debounceArray_1", b);
            }
        }
        
        public static string debounceArray_2 {
            get {
                return ResourceManager.GetString("debounceArray_2", b);
            }
        }
        
        public static string debounceArray_3 {
            get {
                return ResourceManager.GetString("debounceArray_3", b);
            }
        }
        
        public static string debounceArray_4 {
            get {
                return ResourceManager.GetString("debounceArray_4", b);
            }
        }
        
        public static string debounceArray_count {
            get {
                return ResourceManager.GetString("debounceArray_count", b);
            }
        }
        
        public static string debounceLabel_uid_Text {
            get {
                return ResourceManager.GetString("debounceLabel_uid_Text", b);
            }
        }
        
        public static string debounceValuesArray_0 {
            get {
                return ResourceManager.GetString("debounceValuesArray_0", b);
            }
        }
        
        public static string debounceValuesArray_1 {
            get {
                return ResourceManager.GetString("debounceValuesArray_1", b);
            }
        }
        
        public static string debounceValuesArray_2 {
            get {
                return ResourceManager.GetString("debounceValuesArray_2", b);
            }
        }
        
        public static string debounceValuesArray_3 {
            get {
                return ResourceManager.GetString("debounceValuesArray_3", b);
            }
        }
        
        public static string debounceValuesArray_4 {
            get {
                return ResourceManager.GetString("debounceValuesArray_4", b);
            }
        }
        
        public static string debounceValuesArray_count {
            get {
                return ResourceManager.GetString("debounceValuesArray_count", b);
            }
        }
        
        public static string decrescendo {
            get {
                return ResourceManager.GetString("decrescendo", b);
            }
        }
        
        public static string default_font {
            get {
                return ResourceManager.GetString("default_font", b);
            }
        }
        
        public static string default_genres_0 {
            get {
                return ResourceManager.GetString("default_genres_0", b);
            }
        }
        
        public static string default_genres_1 {
            get {
                return ResourceManager.GetString("default_genres_1", b);
            }
        }
        
        public static string default_genres_10 {
            get {
                return ResourceManager.GetString("default_genres_10", b);
            }
        }
        
        public static string default_genres_11 {
            get {
                return ResourceManager.GetString("default_genres_11", b);
            }
        }
        
        public static string default_genres_12 {
            get {
                return ResourceManager.GetString("default_genres_12", b);
            }
        }
        
        public static string default_genres_13 {
            get {
                return ResourceManager.GetString("default_genres_13", b);
            }
        }
        
        public static string default_genres_14 {
            get {
                return ResourceManager.GetString("default_genres_14", b);
            }
        }
        
        public static string default_genres_15 {
            get {
                return ResourceManager.GetString("default_genres_15", b);
            }
        }
        
        public static string default_genres_16 {
            get {
                return ResourceManager.GetString("default_genres_16", b);
            }
        }
        
        public static string default_genres_17 {
            get {
                return ResourceManager.GetString("default_genres_17", b);
            }
        }
        
        public static string default_genres_18 {
            get {
                return ResourceManager.GetString("default_genres_18", b);
            }
        }
        
        public static string default_genres_19 {
            get {
                return ResourceManager.GetString("default_genres_19", b);
            }
        }
        
        public static string default_genres_2 {
            get {
                return ResourceManager.GetString("default_genres_2", b);
            }
        }
        
        public static string default_genres_20 {
            get {
                return ResourceManager.GetString("default_genres_20", b);
            }
        }
        
        public static string default_genres_21 {
            get {
                return ResourceManager.GetString("default_genres_21", b);
            }
        }
        
        public static string default_genres_22 {
            get {
                return ResourceManager.GetString("default_genres_22", b);
            }
        }
        
        public static string default_genres_23 {
            get {
                return ResourceManager.GetString("default_genres_23", b);
            }
        }
        
        public static string default_genres_24 {
            get {
                return ResourceManager.GetString("default_genres_24", b);
            }
        }
        
        public static string default_genres_25 {
            get {
                return ResourceManager.GetString("default_genres_25", b);
            }
        }
        
        public static string default_genres_26 {
            get {
                return ResourceManager.GetString("default_genres_26", b);
            }
        }
        
        public static string default_genres_27 {
            get {
                return ResourceManager.GetString("default_genres_27", b);
            }
        }
    }
}
