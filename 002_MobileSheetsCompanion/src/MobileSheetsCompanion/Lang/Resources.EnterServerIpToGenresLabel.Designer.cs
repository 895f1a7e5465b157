namespace MobileSheetsCompanion.Lang {
    public partial class Resources {
        
        public static string enter_server_ip => ResourceManager.GetString(j.a(156418), b);
        
        public static string enter_tablet_ip => ResourceManager.GetString(j.a(156466), b);
        
        public static string enter_title => ResourceManager.GetString(j.a(156450), b);
        
        public static string enterMidiValue => ResourceManager.GetString(j.a(156630), b);
        
        public static string entire_library => ResourceManager.GetString(j.a(156615), b);
        
        public static string entry_exists_message => ResourceManager.GetString(j.a(156664), b);
        
        public static string entry_exists_title => ResourceManager.GetString(j.a(156643), b);
        
        public static string eraser => ResourceManager.GetString(j.a(156560), b);
        
        public static string err_accessing_tablet_settings => ResourceManager.GetString(j.a(156553), b);
        
        public static string err_accessing_tablet_settings_title => ResourceManager.GetString(j.a(156587), b);
        
        public static string err_add_set_db => ResourceManager.GetString(j.a(138311), b);
        
        public static string err_connect_retry_num => ResourceManager.GetString(j.a(138360), b);
        
        public static string err_copying_file_previewing => ResourceManager.GetString(j.a(138338), b);
        
        public static string err_copying_file_previewing_title => ResourceManager.GetString(j.a(138246), b);
        
        public static string err_copying_files_previewing => ResourceManager.GetString(j.a(138276), b);
        
        public static string err_copying_files_previewing_title => ResourceManager.GetString(j.a(138439), b);
        
        public static string err_db_not_init => ResourceManager.GetString(j.a(138468), b);
        
        public static string err_encountered_data_tablet => ResourceManager.GetString(j.a(138388), b);
        
        public static string err_encountered_data_tablet_title => ResourceManager.GetString(j.a(138424), b);
        
        public static string err_init_logger => ResourceManager.GetString(j.a(138582), b);
        
        public static string err_init_song => ResourceManager.GetString(j.a(138566), b);
        
        public static string err_open_files_changes => ResourceManager.GetString(j.a(138616), b);
        
        public static string err_open_files_changes_title => ResourceManager.GetString(j.a(138593), b);
        
        public static string err_opening_file_send_msg => ResourceManager.GetString(j.a(138500), b);
        
        public static string err_opening_file_send_title => ResourceManager.GetString(j.a(138538), b);
        
        public static string err_outdated_mobilesheets_old => ResourceManager.GetString(j.a(138702), b);
        
        public static string err_recv_tracks_1 => ResourceManager.GetString(j.a(138736), b);
        
        public static string err_recv_tracks_2 => ResourceManager.GetString(j.a(138654), b);
        
        public static string err_recv_tracks_3 => ResourceManager.GetString(j.a(138636), b);
        
        public static string err_request_client_file => ResourceManager.GetString(j.a(138682), b);
        
        public static string err_save_set_db => ResourceManager.GetString(j.a(138658), b);
        
        public static string err_send_db => ResourceManager.GetString(j.a(138834), b);
        
        public static string err_send_device_db => ResourceManager.GetString(j.a(138822), b);
        
        public static string err_transfer_files => ResourceManager.GetString(j.a(138867), b);
        
        public static string err_transfer_files_mem => ResourceManager.GetString(j.a(138848), b);
        
        public static string err_transferring_files_msg => ResourceManager.GetString(j.a(138761), b);
        
        public static string err_transferring_files_msg_2 => ResourceManager.GetString(j.a(138798), b);
        
        public static string error_add_edit_song => ResourceManager.GetString(j.a(138961), b);
        
        public static string error_add_edit_title => ResourceManager.GetString(j.a(139005), b);
        
        public static string error_downloading => ResourceManager.GetString(j.a(138984), b);
        
        public static string error_embed_snipping => ResourceManager.GetString(j.a(138902), b);
        
        public static string error_extract_view_file => ResourceManager.GetString(j.a(138881), b);
        
        public static string error_init_msg => ResourceManager.GetString(j.a(138921), b);
        
        public static string error_opening_file => ResourceManager.GetString(j.a(139098), b);
        
        public static string error_reading_pdf_msg => ResourceManager.GetString(j.a(139079), b);
        
        public static string error_reading_pdf_title => ResourceManager.GetString(j.a(139121), b);
        
        public static string error_saving_file => ResourceManager.GetString(j.a(139033), b);
        
        public static string error_str => ResourceManager.GetString(j.a(139015), b);
        
        public static string error_sync_read => ResourceManager.GetString(j.a(139069), b);
        
        public static string error_sync_write => ResourceManager.GetString(j.a(139053), b);
        
        public static string errorExportingAnnotations => ResourceManager.GetString(j.a(139228), b);
        
        public static string errReplacedPath => ResourceManager.GetString(j.a(139202), b);
        
        public static string exit => ResourceManager.GetString(j.a(139250), b);
        
        public static string exit_confirm => ResourceManager.GetString(j.a(139245), b);
        
        public static string expand => ResourceManager.GetString(j.a(136290), b);
        
        public static string expand_all_uid_Content => ResourceManager.GetString(j.a(136219), b);
        
        public static string export_activity_name => ResourceManager.GetString(j.a(136196), b);
        
        public static string export_dialog_title => ResourceManager.GetString(j.a(136239), b);
        
        public static string export_failed => ResourceManager.GetString(j.a(136411), b);
        
        public static string export_file_dlg => ResourceManager.GetString(j.a(136397), b);
        
        public static string export_file_failed => ResourceManager.GetString(j.a(136445), b);
        
        public static string export_file_success => ResourceManager.GetString(j.a(136426), b);
        
        public static string export_files_dialog_title => ResourceManager.GetString(j.a(136342), b);
        
        public static string export_select_dialog_title => ResourceManager.GetString(j.a(136380), b);
        
        public static string export_settings => ResourceManager.GetString(j.a(136353), b);
        
        public static string export_settings_title_pref => ResourceManager.GetString(j.a(136529), b);
        
        public static string export_success => ResourceManager.GetString(j.a(136566), b);
        
        public static string export_text_warning_uid_Text => ResourceManager.GetString(j.a(136551), b);
        
        public static string export_to_file => ResourceManager.GetString(j.a(136458), b);
        
        public static string exporting_file => ResourceManager.GetString(j.a(136507), b);
        
        public static string exporting_msg => ResourceManager.GetString(j.a(136492), b);
        
        public static string exporting_title => ResourceManager.GetString(j.a(136670), b);
        
        public static string ext_storage_unavail_title => ResourceManager.GetString(j.a(136654), b);
        
        public static string ext_storage_unavailable => ResourceManager.GetString(j.a(136692), b);
        
        public static string extract => ResourceManager.GetString(j.a(136604), b);
        
        public static string extract_all => ResourceManager.GetString(j.a(136596), b);
        
        public static string extract_audio => ResourceManager.GetString(j.a(136584), b);
        
        public static string extract_contents_title => ResourceManager.GetString(j.a(136634), b);
        
        public static string extract_db => ResourceManager.GetString(j.a(136611), b);
        
        public static string extract_db_song => ResourceManager.GetString(j.a(136792), b);
        
        public static string extract_failure_msg => ResourceManager.GetString(j.a(136776), b);
        
        public static string extract_failure_title => ResourceManager.GetString(j.a(136820), b);
        
        public static string extract_pdf_failure => ResourceManager.GetString(j.a(136734), b);
        
        public static string extract_pdf_successful => ResourceManager.GetString(j.a(136714), b);
        
        public static string extract_success_msg => ResourceManager.GetString(j.a(136755), b);
        
        public static string extract_success_title => ResourceManager.GetString(j.a(136927), b);
        
        public static string extracting_please_wait => ResourceManager.GetString(j.a(136905), b);
        
        public static string extracting_setlist => ResourceManager.GetString(j.a(136893), b);
        
        public static string extracting_song => ResourceManager.GetString(j.a(136874), b);
        
        public static string extracting_song_from_setlist => ResourceManager.GetString(j.a(137050), b);
        
        public static string face_gestures_disabled => ResourceManager.GetString(j.a(137085), b);
        
        public static string face_gestures_enabled => ResourceManager.GetString(j.a(137062), b);
        
        public static string fade_out_modes_0 => ResourceManager.GetString(j.a(136976), b);
        
        public static string fade_out_modes_1 => ResourceManager.GetString(j.a(137023), b);
        
        public static string fade_out_modes_2 => ResourceManager.GetString(j.a(137006), b);
        
        public static string fade_out_modes_count => ResourceManager.GetString(j.a(137181), b);
        
        public static string fade_tracks_uid_Content => ResourceManager.GetString(j.a(137160), b);
        
        public static string fadeOutCompletely_uid_Content => ResourceManager.GetString(j.a(135758), b);
        
        public static string fadeOutLabel_uid_Text => ResourceManager.GetString(j.a(135792), b);
        
        public static string fail_open_pdf => ResourceManager.GetString(j.a(135706), b);
        
        public static string failed_add_bkmk => ResourceManager.GetString(j.a(135692), b);
        
        public static string failed_add_group => ResourceManager.GetString(j.a(135740), b);
        
        public static string failed_attachment => ResourceManager.GetString(j.a(135723), b);
        
        public static string failed_copy_file => ResourceManager.GetString(j.a(135897), b);
        
        public static string failed_create_file => ResourceManager.GetString(j.a(135880), b);
        
        public static string failed_create_folder => ResourceManager.GetString(j.a(135925), b);
        
        public static string failed_create_socket_send => ResourceManager.GetString(j.a(135904), b);
        
        public static string failed_create_socket_send_title => ResourceManager.GetString(j.a(135814), b);
        
        public static string failed_del_file => ResourceManager.GetString(j.a(135846), b);
        
        public static string failed_extract_db => ResourceManager.GetString(j.a(136022), b);
        
        public static string failed_lic_check_title => ResourceManager.GetString(j.a(136004), b);
        
        public static string failed_open_db => ResourceManager.GetString(j.a(136045), b);
        
        public static string failed_ret_song => ResourceManager.GetString(j.a(135966), b);
        
        public static string failed_retrieve_song => ResourceManager.GetString(j.a(134688), b);
        
        public static string failed_sync_backup => ResourceManager.GetString(j.a(134859), b);
        
        public static string failed_to_clear_songs => ResourceManager.GetString(j.a(134904), b);
        
        public static string failed_to_connect => ResourceManager.GetString(j.a(134882), b);
        
        public static string failed_to_move_db => ResourceManager.GetString(j.a(135003), b);
        
        public static string failed_update_bkmk => ResourceManager.GetString(j.a(133265), b);
        
        public static string favorites => ResourceManager.GetString(j.a(133310), b);
        
        public static string fieldsLabel => ResourceManager.GetString(j.a(133300), b);
        
        public static string fieldsTab => ResourceManager.GetString(j.a(133288), b);
        
        public static string file_add_error => ResourceManager.GetString(j.a(133470), b);
        
        public static string file_changes_detected => ResourceManager.GetString(j.a(133455), b);
        
        public static string file_conflict => ResourceManager.GetString(j.a(133497), b);
        
        public static string file_dialog_name => ResourceManager.GetString(j.a(133483), b);
        
        public static string file_does_not_exist => ResourceManager.GetString(j.a(133402), b);
        
        public static string file_exists => ResourceManager.GetString(j.a(133382), b);
        
        public static string file_exists_replace_new => ResourceManager.GetString(j.a(133434), b);
        
        public static string file_export_canceled => ResourceManager.GetString(j.a(133410), b);
        
        public static string file_export_overwrite => ResourceManager.GetString(j.a(133581), b);
        
        public static string file_export_overwrite_title => ResourceManager.GetString(j.a(133623), b);
        
        public static string file_import_failed => ResourceManager.GetString(j.a(133531), b);
        
        public static string file_is_read_only => ResourceManager.GetString(j.a(133512), b);
        
        public static string file_label_uid_Text => ResourceManager.GetString(j.a(133558), b);
        
        public static string file_locked_msg => ResourceManager.GetString(j.a(133538), b);
        
        public static string file_locked_title => ResourceManager.GetString(j.a(133714), b);
        
        public static string file_menu => ResourceManager.GetString(j.a(133696), b);
        
        public static string file_name => ResourceManager.GetString(j.a(133750), b);
        
        public static string file_name_conflict_msg_one => ResourceManager.GetString(j.a(133740), b);
        
        public static string file_name_conflict_msg_other => ResourceManager.GetString(j.a(133649), b);
        
        public static string file_name_conflict_title => ResourceManager.GetString(j.a(133684), b);
        
        public static string file_name_not_found_ns => ResourceManager.GetString(j.a(133851), b);
        
        public static string file_names => ResourceManager.GetString(j.a(133828), b);
        
        public static string file_not_found => ResourceManager.GetString(j.a(133881), b);
        
        public static string file_not_found_backup => ResourceManager.GetString(j.a(133866), b);
        
        public static string file_not_under_storage => ResourceManager.GetString(j.a(133780), b);
        
        public static string file_order_label => ResourceManager.GetString(j.a(133821), b);
        
        public static string file_overwrite_msg => ResourceManager.GetString(j.a(133804), b);
        
        public static string file_path_url => ResourceManager.GetString(j.a(133977), b);
        
        public static string file_paths => ResourceManager.GetString(j.a(133963), b);
        
        public static string file_paths_upper => ResourceManager.GetString(j.a(133952), b);
        
        public static string file_read_only_embedded => ResourceManager.GetString(j.a(133999), b);
        
        public static string file_size_zero => ResourceManager.GetString(j.a(132597), b);
        
        public static string file_sizes => ResourceManager.GetString(j.a(133116), b);
        
        public static string file_successfully_transferred => ResourceManager.GetString(j.a(133105), b);
        
        public static string file_type_lbl => ResourceManager.GetString(j.a(133011), b);
        
        public static string file_write_success => ResourceManager.GetString(j.a(132997), b);
        
        public static string files_last_modified => ResourceManager.GetString(j.a(133042), b);
        
        public static string files_to_import => ResourceManager.GetString(j.a(131166), b);
        
        public static string filesLabel_uid_Text => ResourceManager.GetString(j.a(131150), b);
        
        public static string filesTab => ResourceManager.GetString(j.a(131194), b);
        
        public static string fileToReplaceLabel_uid_Text => ResourceManager.GetString(j.a(131185), b);
        
        public static string fill => ResourceManager.GetString(j.a(131093), b);
        
        public static string fill_colors_0 => ResourceManager.GetString(j.a(131088), b);
        
        public static string fill_colors_1 => ResourceManager.GetString(j.a(131074), b);
        
        public static string fill_colors_2 => ResourceManager.GetString(j.a(131124), b);
        
        public static string fill_colors_3 => ResourceManager.GetString(j.a(131110), b);
        
        public static string fill_colors_4 => ResourceManager.GetString(j.a(131288), b);
        
        public static string fill_colors_5 => ResourceManager.GetString(j.a(131274), b);
        
        public static string fill_colors_6 => ResourceManager.GetString(j.a(131324), b);
        
        public static string fill_colors_7 => ResourceManager.GetString(j.a(131310), b);
        
        public static string fill_colors_count => ResourceManager.GetString(j.a(131296), b);
        
        public static string fillLabel_uid_Text => ResourceManager.GetString(j.a(131214), b);
        
        public static string filter_audio_choices_0 => ResourceManager.GetString(j.a(131259), b);
        
        public static string filter_audio_choices_1 => ResourceManager.GetString(j.a(131236), b);
        
        public static string filter_audio_choices_2 => ResourceManager.GetString(j.a(131405), b);
        
        public static string filter_audio_choices_count => ResourceManager.GetString(j.a(131446), b);
        
        public static string filter_metronome_choices_0 => ResourceManager.GetString(j.a(131355), b);
        
        public static string filter_metronome_choices_1 => ResourceManager.GetString(j.a(131328), b);
        
        public static string filter_metronome_choices_2 => ResourceManager.GetString(j.a(131365), b);
        
        public static string filter_metronome_choices_count => ResourceManager.GetString(j.a(131530), b);
        
        public static string filterAny => ResourceManager.GetString(j.a(131563), b);
        
        public static string filterLabel_uid_Text => ResourceManager.GetString(j.a(131553), b);
        
        public static string find_missing_files_activity_name => ResourceManager.GetString(j.a(131468), b);
        
        public static string find_missing_files_pref => ResourceManager.GetString(j.a(131499), b);
        
        public static string find_missing_files_title => ResourceManager.GetString(j.a(131667), b);
        
        public static string find_missing_files_title_one => ResourceManager.GetString(j.a(131706), b);
        
        public static string find_missing_files_title_other => ResourceManager.GetString(j.a(131613), b);
        
        public static string find_song_in_setlist => ResourceManager.GetString(j.a(131646), b);
        
        public static string find_song_title => ResourceManager.GetString(j.a(131625), b);
        
        public static string fit_page_width => ResourceManager.GetString(j.a(131801), b);
        
        public static string fix_broken_files_pref => ResourceManager.GetString(j.a(131786), b);
        
        public static string fix_file_paths_activity_name => ResourceManager.GetString(j.a(131828), b);
        
        public static string flat => ResourceManager.GetString(j.a(131735), b);
        
        public static string folder_label_uid_Text => ResourceManager.GetString(j.a(131730), b);
        
        public static string folder_mappings => ResourceManager.GetString(j.a(131772), b);
        
        public static string folder_selection_error => ResourceManager.GetString(j.a(131756), b);
        
        public static string folder_settings => ResourceManager.GetString(j.a(131925), b);
        
        public static string font => ResourceManager.GetString(j.a(131909), b);
        
        public static string font_settings => ResourceManager.GetString(j.a(131904), b);
        
        public static string fontLabel_uid_Text => ResourceManager.GetString(j.a(131954), b);
        
        public static string fonts_0 => ResourceManager.GetString(j.a(131871), b);
        
        public static string fonts_1 => ResourceManager.GetString(j.a(131863), b);
        
        public static string fonts_2 => ResourceManager.GetString(j.a(131855), b);
        
        public static string fonts_3 => ResourceManager.GetString(j.a(131847), b);
        
        public static string fonts_4 => ResourceManager.GetString(j.a(131903), b);
        
        public static string fonts_5 => ResourceManager.GetString(j.a(131895), b);
        
        public static string fonts_6 => ResourceManager.GetString(j.a(131887), b);
        
        public static string fonts_7 => ResourceManager.GetString(j.a(131879), b);
        
        public static string fonts_8 => ResourceManager.GetString(j.a(132063), b);
        
        public static string fonts_9 => ResourceManager.GetString(j.a(132055), b);
        
        public static string fonts_count => ResourceManager.GetString(j.a(132047), b);
        
        public static string force_orientation_values_0 => ResourceManager.GetString(j.a(132035), b);
        
        public static string force_orientation_values_1 => ResourceManager.GetString(j.a(132072), b);
        
        public static string force_orientation_values_2 => ResourceManager.GetString(j.a(131981), b);
        
        public static string force_orientation_values_3 => ResourceManager.GetString(j.a(132018), b);
        
        public static string force_orientation_values_4 => ResourceManager.GetString(j.a(146519), b);
        
        public static string force_orientation_values_count => ResourceManager.GetString(j.a(146556), b);
        
        public static string force_orientations_0 => ResourceManager.GetString(j.a(146461), b);
        
        public static string force_orientations_1 => ResourceManager.GetString(j.a(146440), b);
        
        public static string force_orientations_2 => ResourceManager.GetString(j.a(146483), b);
        
        public static string force_orientations_3 => ResourceManager.GetString(j.a(146654), b);
        
        public static string force_orientations_4 => ResourceManager.GetString(j.a(146633), b);
        
        public static string force_orientations_count => ResourceManager.GetString(j.a(146676), b);
        
        public static string fore_colors_0 => ResourceManager.GetString(j.a(146587), b);
        
        public static string fore_colors_1 => ResourceManager.GetString(j.a(146573), b);
        
        public static string fore_colors_2 => ResourceManager.GetString(j.a(146623), b);
        
        public static string fore_colors_3 => ResourceManager.GetString(j.a(146609), b);
        
        public static string fore_colors_4 => ResourceManager.GetString(j.a(146595), b);
        
        public static string fore_colors_5 => ResourceManager.GetString(j.a(147407), b);
        
        public static string fore_colors_6 => ResourceManager.GetString(j.a(147393), b);
        
        public static string fore_colors_count => ResourceManager.GetString(j.a(147443), b);
        
        public static string free_bkmk_limit => ResourceManager.GetString(j.a(147425), b);
        
        public static string free_bkmk_title => ResourceManager.GetString(j.a(147345), b);
        
        public static string free_link_limit => ResourceManager.GetString(j.a(147329), b);
        
        public static string free_link_max => ResourceManager.GetString(j.a(147377), b);
        
        public static string free_link_title => ResourceManager.GetString(j.a(147363), b);
        
        public static string free_song_limit => ResourceManager.GetString(j.a(145491), b);
        
        public static string free_song_limit_reached => ResourceManager.GetString(j.a(145475), b);
        
        public static string free_song_title => ResourceManager.GetString(j.a(145515), b);
        
        public static string free_version_allow_msg => ResourceManager.GetString(j.a(145435), b);
        
        public static string free_version_allow_title => ResourceManager.GetString(j.a(145412), b);
        
        public static string free_version_warning => ResourceManager.GetString(j.a(146114), b);
        
        public static string freeform => ResourceManager.GetString(j.a(146157), b);
        
        public static string from_lbl => ResourceManager.GetString(j.a(146148), b);
        
        public static string from_pc => ResourceManager.GetString(j.a(146075), b);
        
        public static string from_tablet => ResourceManager.GetString(j.a(146067), b);
        
        public static string full_manual_uid_Content => ResourceManager.GetString(j.a(146055), b);
        
        public static string full_screen_pref => ResourceManager.GetString(j.a(146095), b);
        
        public static string fullCommandTypes_0 => ResourceManager.GetString(j.a(146270), b);
        
        public static string fullCommandTypes_1 => ResourceManager.GetString(j.a(146251), b);
        
        public static string fullCommandTypes_10 => ResourceManager.GetString(j.a(146296), b);
        
        public static string fullCommandTypes_11 => ResourceManager.GetString(j.a(146276), b);
        
        public static string fullCommandTypes_12 => ResourceManager.GetString(j.a(146192), b);
        
        public static string fullCommandTypes_13 => ResourceManager.GetString(j.a(146236), b);
        
        public static string fullCommandTypes_14 => ResourceManager.GetString(j.a(146216), b);
        
        public static string fullCommandTypes_2 => ResourceManager.GetString(j.a(146388), b);
        
        public static string fullCommandTypes_3 => ResourceManager.GetString(j.a(146369), b);
        
        public static string fullCommandTypes_4 => ResourceManager.GetString(j.a(146414), b);
        
        public static string fullCommandTypes_5 => ResourceManager.GetString(j.a(146331), b);
        
        public static string fullCommandTypes_6 => ResourceManager.GetString(j.a(146312), b);
        
        public static string fullCommandTypes_7 => ResourceManager.GetString(j.a(146357), b);
        
        public static string fullCommandTypes_8 => ResourceManager.GetString(j.a(146338), b);
        
        public static string fullCommandTypes_9 => ResourceManager.GetString(j.a(144463), b);
        
        public static string fullCommandTypes_count => ResourceManager.GetString(j.a(144508), b);
        
        public static string gen_share_file_msg => ResourceManager.GetString(j.a(144485), b);
        
        public static string gen_share_file_title => ResourceManager.GetString(j.a(144402), b);
        
        public static string gen_share_progress_msg => ResourceManager.GetString(j.a(144445), b);
        
        public static string generate_list_format_title => ResourceManager.GetString(j.a(144422), b);
        
        public static string generate_unique_song_id => ResourceManager.GetString(j.a(144587), b);
        
        public static string generating_image_for_page => ResourceManager.GetString(j.a(144627), b);
        
        public static string generating_images_title => ResourceManager.GetString(j.a(144537), b);
        
        public static string genosButtonLabel => ResourceManager.GetString(j.a(144513), b);
        
        public static string genosFileLabel => ResourceManager.GetString(j.a(144560), b);
        
        public static string genre => ResourceManager.GetString(j.a(144545), b);
        
        public static string genre_uid_Content => ResourceManager.GetString(j.a(144731), b);
        
        public static string genreLabel_uid_Text => ResourceManager.GetString(j.a(144713), b);
        
        public static string genres => ResourceManager.GetString(j.a(144757), b);
        
        public static string genres_uid_Content => ResourceManager.GetString(j.a(144750), b);
        
        public static string genresLabel => ResourceManager.GetString(j.a(144667), b);
    }
}
