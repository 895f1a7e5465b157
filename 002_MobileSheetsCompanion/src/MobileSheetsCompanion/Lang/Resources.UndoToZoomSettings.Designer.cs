namespace MobileSheetsCompanion.Lang {
    public partial class Resources {
        
        public static string undo {
            get {
                return ResourceManager.GetString(j.a(263343), b);
            }
        }
        
        public static string unknown {
            get {
                return ResourceManager.GetString(j.a(263338), b);
            }
        }
        
        public static string unnamed {
            get {
                return ResourceManager.GetString(j.a(263330), b);
            }
        }
        
        public static string unsupported_file_type {
            get {
                return ResourceManager.GetString(j.a(263514), b);
            }
        }
        
        public static string unusual_conn_problems {
            get {
                return ResourceManager.GetString(j.a(263492), b);
            }
        }
        
        public static string unusual_conn_problems_title {
            get {
                return ResourceManager.GetString(j.a(263534), b);
            }
        }
        
        public static string update {
            get {
                return ResourceManager.GetString(j.a(263442), b);
            }
        }
        
        public static string update_available {
            get {
                return ResourceManager.GetString(j.a(263435), b);
            }
        }
        
        public static string update_available_msg {
            get {
                return ResourceManager.GetString(j.a(263482), b);
            }
        }
        
        public static string update_available_msg2 {
            get {
                return ResourceManager.GetString(j.a(263461), b);
            }
        }
        
        public static string update_pdf_page_order {
            get {
                return ResourceManager.GetString(j.a(263631), b);
            }
        }
        
        public static string update_to_current {
            get {
                return ResourceManager.GetString(j.a(263673), b);
            }
        }
        
        public static string updated_song_successfully {
            get {
                return ResourceManager.GetString(j.a(263655), b);
            }
        }
        
        public static string updateSongTitle_uid_Content {
            get {
                return ResourceManager.GetString(j.a(263565), b);
            }
        }
        
        public static string updating_database {
            get {
                return ResourceManager.GetString(j.a(263601), b);
            }
        }
        
        public static string updating_group_msg {
            get {
                return ResourceManager.GetString(j.a(263775), b);
            }
        }
        
        public static string updating_setlist {
            get {
                return ResourceManager.GetString(j.a(263756), b);
            }
        }
        
        public static string updating_song_ann_msg {
            get {
                return ResourceManager.GetString(j.a(263803), b);
            }
        }
        
        public static string updating_song_meta_msg {
            get {
                return ResourceManager.GetString(j.a(263781), b);
            }
        }
        
        public static string updating_song_midi_msg {
            get {
                return ResourceManager.GetString(j.a(263694), b);
            }
        }
        
        public static string upgrade_complete {
            get {
                return ResourceManager.GetString(j.a(263735), b);
            }
        }
        
        public static string upgrading_db {
            get {
                return ResourceManager.GetString(j.a(263718), b);
            }
        }
        
        public static string upload_failed {
            get {
                return ResourceManager.GetString(j.a(263897), b);
            }
        }
        
        public static string uploading_file_cloud {
            get {
                return ResourceManager.GetString(j.a(263883), b);
            }
        }
        
        public static string url_label_uid_Text {
            get {
                return ResourceManager.GetString(j.a(263926), b);
            }
        }
        
        public static string usb_debug_msg {
            get {
                return ResourceManager.GetString(j.a(263907), b);
            }
        }
        
        public static string usb_debug_title {
            get {
                return ResourceManager.GetString(j.a(263829), b);
            }
        }
        
        public static string usb_device_attached {
            get {
                return ResourceManager.GetString(j.a(263813), b);
            }
        }
        
        public static string usb_device_detached {
            get {
                return ResourceManager.GetString(j.a(263857), b);
            }
        }
        
        public static string usb_instruction_eight {
            get {
                return ResourceManager.GetString(j.a(264029), b);
            }
        }
        
        public static string usb_instruction_eleven {
            get {
                return ResourceManager.GetString(j.a(264007), b);
            }
        }
        
        public static string usb_instruction_five {
            get {
                return ResourceManager.GetString(j.a(264048), b);
            }
        }
        
        public static string usb_instruction_four {
            get {
                return ResourceManager.GetString(j.a(263963), b);
            }
        }
        
        public static string usb_instruction_nine {
            get {
                return ResourceManager.GetString(j.a(263942), b);
            }
        }
        
        public static string usb_instruction_one {
            get {
                return ResourceManager.GetString(j.a(263985), b);
            }
        }
        
        public static string usb_instruction_seven {
            get {
                return ResourceManager.GetString(j.a(264157), b);
            }
        }
        
        public static string usb_instruction_six {
            get {
                return ResourceManager.GetString(j.a(264135), b);
            }
        }
        
        public static string usb_instruction_ten {
            get {
                return ResourceManager.GetString(j.a(264179), b);
            }
        }
        
        public static string usb_instruction_thirteen {
            get {
                return ResourceManager.GetString(j.a(264095), b);
            }
        }
        
        public static string usb_instruction_three {
            get {
                return ResourceManager.GetString(j.a(264070), b);
            }
        }
        
        public static string usb_instruction_twelve {
            get {
                return ResourceManager.GetString(j.a(264112), b);
            }
        }
        
        public static string usb_instruction_two {
            get {
                return ResourceManager.GetString(j.a(262233), b);
            }
        }
        
        public static string usb_tab_debugging {
            get {
                return ResourceManager.GetString(j.a(262213), b);
            }
        }
        
        public static string usb_tab_drivers {
            get {
                return ResourceManager.GetString(j.a(262259), b);
            }
        }
        
        public static string usb_tab_initiate_connection {
            get {
                return ResourceManager.GetString(j.a(262243), b);
            }
        }
        
        public static string use_classical_terminology_title {
            get {
                return ResourceManager.GetString(j.a(262151), b);
            }
        }
        
        public static string use_display_settings {
            get {
                return ResourceManager.GetString(j.a(262183), b);
            }
        }
        
        public static string use_mono_output_uid_Content {
            get {
                return ResourceManager.GetString(j.a(262354), b);
            }
        }
        
        public static string use_opengl_ann_pref {
            get {
                return ResourceManager.GetString(j.a(262390), b);
            }
        }
        
        public static string use_original_file {
            get {
                return ResourceManager.GetString(j.a(262370), b);
            }
        }
        
        public static string use_quick_import {
            get {
                return ResourceManager.GetString(j.a(262288), b);
            }
        }
        
        public static string use_selection_merges_uid_Content {
            get {
                return ResourceManager.GetString(j.a(262335), b);
            }
        }
        
        public static string use_single_page_mode {
            get {
                return ResourceManager.GetString(j.a(262494), b);
            }
        }
        
        public static string use_storage_location_in_backup {
            get {
                return ResourceManager.GetString(j.a(262473), b);
            }
        }
        
        public static string use_wifi {
            get {
                return ResourceManager.GetString(j.a(262506), b);
            }
        }
        
        public static string useMine_uid_Content {
            get {
                return ResourceManager.GetString(j.a(262497), b);
            }
        }
        
        public static string user {
            get {
                return ResourceManager.GetString(j.a(262413), b);
            }
        }
        
        public static string user_actions_0 {
            get {
                return ResourceManager.GetString(j.a(262408), b);
            }
        }
        
        public static string user_actions_1 {
            get {
                return ResourceManager.GetString(j.a(262457), b);
            }
        }
        
        public static string user_actions_10 {
            get {
                return ResourceManager.GetString(j.a(262442), b);
            }
        }
        
        public static string user_actions_11 {
            get {
                return ResourceManager.GetString(j.a(262618), b);
            }
        }
        
        public static string user_actions_12 {
            get {
                return ResourceManager.GetString(j.a(262602), b);
            }
        }
        
        public static string user_actions_2 {
            get {
                return ResourceManager.GetString(j.a(262650), b);
            }
        }
        
        public static string user_actions_3 {
            get {
                return ResourceManager.GetString(j.a(262635), b);
            }
        }
        
        public static string user_actions_4 {
            get {
                return ResourceManager.GetString(j.a(262556), b);
            }
        }
        
        public static string user_actions_5 {
            get {
                return ResourceManager.GetString(j.a(262541), b);
            }
        }
        
        public static string user_actions_6 {
            get {
                return ResourceManager.GetString(j.a(262590), b);
            }
        }
        
        public static string user_actions_7 {
            get {
                return ResourceManager.GetString(j.a(262575), b);
            }
        }
        
        public static string user_actions_8 {
            get {
                return ResourceManager.GetString(j.a(262560), b);
            }
        }
        
        public static string user_actions_9 {
            get {
                return ResourceManager.GetString(j.a(262737), b);
            }
        }
        
        public static string user_actions_count {
            get {
                return ResourceManager.GetString(j.a(262722), b);
            }
        }
        
        public static string user_guide_activity_name {
            get {
                return ResourceManager.GetString(j.a(262767), b);
            }
        }
        
        public static string user_guide_cached_name {
            get {
                return ResourceManager.GetString(j.a(262678), b);
            }
        }
        
        public static string user_guide_url {
            get {
                return ResourceManager.GetString(j.a(262719), b);
            }
        }
        
        public static string user_guide_version_file {
            get {
                return ResourceManager.GetString(j.a(262704), b);
            }
        }
        
        public static string useTheirs_uid_Content {
            get {
                return ResourceManager.GetString(j.a(262872), b);
            }
        }
        
        public static string using_latest_version {
            get {
                return ResourceManager.GetString(j.a(262850), b);
            }
        }
        
        public static string valueLabel_uid_Content {
            get {
                return ResourceManager.GetString(j.a(262893), b);
            }
        }
        
        public static string version_title {
            get {
                return ResourceManager.GetString(j.a(262806), b);
            }
        }
        
        public static string vertical_offset_label_uid_Text {
            get {
                return ResourceManager.GetString(j.a(262792), b);
            }
        }
        
        public static string vertical_zoom {
            get {
                return ResourceManager.GetString(j.a(262825), b);
            }
        }
        
        public static string view_extract_backup {
            get {
                return ResourceManager.GetString(j.a(263003), b);
            }
        }
        
        public static string view_file_information {
            get {
                return ResourceManager.GetString(j.a(262983), b);
            }
        }
        
        public static string view_help_online {
            get {
                return ResourceManager.GetString(j.a(263025), b);
            }
        }
        
        public static string view_license {
            get {
                return ResourceManager.GetString(j.a(263008), b);
            }
        }
        
        public static string view_license_summary {
            get {
                return ResourceManager.GetString(j.a(262931), b);
            }
        }
        
        public static string view_page {
            get {
                return ResourceManager.GetString(j.a(262974), b);
            }
        }
        
        public static string viewManualButton_uid_Content {
            get {
                return ResourceManager.GetString(j.a(262964), b);
            }
        }
        
        public static string visible_label {
            get {
                return ResourceManager.GetString(j.a(263127), b);
            }
        }
        
        public static string voice_hint {
            get {
                return ResourceManager.GetString(j.a(263113), b);
            }
        }
        
        public static string voice_rec_msg {
            get {
                return ResourceManager.GetString(j.a(263166), b);
            }
        }
        
        public static string volumeLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(263152), b);
            }
        }
        
        public static string wait_files_transferring {
            get {
                return ResourceManager.GetString(j.a(263067), b);
            }
        }
        
        public static string wait_for_conn {
            get {
                return ResourceManager.GetString(j.a(263043), b);
            }
        }
        
        public static string wait_for_usb_conn {
            get {
                return ResourceManager.GetString(j.a(263093), b);
            }
        }
        
        public static string waiting_for_client {
            get {
                return ResourceManager.GetString(j.a(263075), b);
            }
        }
        
        public static string waiting_for_group {
            get {
                return ResourceManager.GetString(j.a(277584), b);
            }
        }
        
        public static string waiting_for_registration_message {
            get {
                return ResourceManager.GetString(j.a(277630), b);
            }
        }
        
        public static string waiting_for_storage {
            get {
                return ResourceManager.GetString(j.a(277533), b);
            }
        }
        
        public static string waiting_for_storage_title {
            get {
                return ResourceManager.GetString(j.a(277513), b);
            }
        }
        
        public static string waiting_pc_conn {
            get {
                return ResourceManager.GetString(j.a(277551), b);
            }
        }
        
        public static string wake_lock_pref {
            get {
                return ResourceManager.GetString(j.a(277727), b);
            }
        }
        
        public static string wakelock_modes_0 {
            get {
                return ResourceManager.GetString(j.a(277712), b);
            }
        }
        
        public static string wakelock_modes_1 {
            get {
                return ResourceManager.GetString(j.a(277759), b);
            }
        }
        
        public static string wakelock_modes_2 {
            get {
                return ResourceManager.GetString(j.a(277742), b);
            }
        }
        
        public static string wakelock_modes_count {
            get {
                return ResourceManager.GetString(j.a(277661), b);
            }
        }
        
        public static string wakelock_values_0 {
            get {
                return ResourceManager.GetString(j.a(277640), b);
            }
        }
        
        public static string wakelock_values_1 {
            get {
                return ResourceManager.GetString(j.a(277686), b);
            }
        }
        
        public static string wakelock_values_2 {
            get {
                return ResourceManager.GetString(j.a(277668), b);
            }
        }
        
        public static string wakelock_values_count {
            get {
                return ResourceManager.GetString(j.a(277842), b);
            }
        }
        
        public static string warn_companion_cancel_restore {
            get {
                return ResourceManager.GetString(j.a(277884), b);
            }
        }
        
        public static string warn_connected_before_exit {
            get {
                return ResourceManager.GetString(j.a(277790), b);
            }
        }
        
        public static string warn_connected_title {
            get {
                return ResourceManager.GetString(j.a(277763), b);
            }
        }
        
        public static string warn_merge_in_progress {
            get {
                return ResourceManager.GetString(j.a(277806), b);
            }
        }
        
        public static string warning_battery_consumption_uid_Text {
            get {
                return ResourceManager.GetString(j.a(277975), b);
            }
        }
        
        public static string warningAnnDupPage {
            get {
                return ResourceManager.GetString(j.a(278002), b);
            }
        }
        
        public static string wifi_not_enabled {
            get {
                return ResourceManager.GetString(j.a(277984), b);
            }
        }
        
        public static string wifi_not_enabled_pdf {
            get {
                return ResourceManager.GetString(j.a(277903), b);
            }
        }
        
        public static string wifi_not_enabled_title {
            get {
                return ResourceManager.GetString(j.a(277946), b);
            }
        }
        
        public static string wireless_companion_err {
            get {
                return ResourceManager.GetString(j.a(277923), b);
            }
        }
        
        public static string wireless_companion_err_title {
            get {
                return ResourceManager.GetString(j.a(278092), b);
            }
        }
        
        public static string write_annotations_to_file {
            get {
                return ResourceManager.GetString(j.a(278127), b);
            }
        }
        
        public static string write_out_share {
            get {
                return ResourceManager.GetString(j.a(278037), b);
            }
        }
        
        public static string writeAnnLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(278021), b);
            }
        }
        
        public static string writeAnnOptions_0 {
            get {
                return ResourceManager.GetString(j.a(278062), b);
            }
        }
        
        public static string writeAnnOptions_1 {
            get {
                return ResourceManager.GetString(j.a(278236), b);
            }
        }
        
        public static string writeAnnOptions_2 {
            get {
                return ResourceManager.GetString(j.a(278218), b);
            }
        }
        
        public static string writeAnnOptions_count {
            get {
                return ResourceManager.GetString(j.a(278264), b);
            }
        }
        
        public static string writeAnnOptionsImg_0 {
            get {
                return ResourceManager.GetString(j.a(278242), b);
            }
        }
        
        public static string writeAnnOptionsImg_1 {
            get {
                return ResourceManager.GetString(j.a(278157), b);
            }
        }
        
        public static string writeAnnOptionsImg_count {
            get {
                return ResourceManager.GetString(j.a(278200), b);
            }
        }
        
        public static string writingToFileMsg {
            get {
                return ResourceManager.GetString(j.a(278367), b);
            }
        }
        
        public static string writingToFileTitle {
            get {
                return ResourceManager.GetString(j.a(278350), b);
            }
        }
        
        public static string wrong_folder_pick_new {
            get {
                return ResourceManager.GetString(j.a(278395), b);
            }
        }
        
        public static string wrong_folder_picked {
            get {
                return ResourceManager.GetString(j.a(278373), b);
            }
        }
        
        public static string year {
            get {
                return ResourceManager.GetString(j.a(278289), b);
            }
        }
        
        public static string year_uid_Content {
            get {
                return ResourceManager.GetString(j.a(278284), b);
            }
        }
        
        public static string years {
            get {
                return ResourceManager.GetString(j.a(278331), b);
            }
        }
        
        public static string years_uid_Content {
            get {
                return ResourceManager.GetString(j.a(278325), b);
            }
        }
        
        public static string yearsLabel {
            get {
                return ResourceManager.GetString(j.a(278307), b);
            }
        }
        
        public static string yearsLabel_uid_ct_Content {
            get {
                return ResourceManager.GetString(j.a(278488), b);
            }
        }
        
        public static string yearsLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(278526), b);
            }
        }
        
        public static string yesterday {
            get {
                return ResourceManager.GetString(j.a(278506), b);
            }
        }
        
        public static string yesText {
            get {
                return ResourceManager.GetString(j.a(278496), b);
            }
        }
        
        public static string zero {
            get {
                return ResourceManager.GetString(j.a(278424), b);
            }
        }
        
        public static string zoom_label {
            get {
                return ResourceManager.GetString(j.a(278419), b);
            }
        }
        
        public static string zoom_less_than_uid_Content {
            get {
                return ResourceManager.GetString(j.a(278408), b);
            }
        }
        
        public static string zoom_pan_settings {
            get {
                return ResourceManager.GetString(j.a(278445), b);
            }
        }
        
        public static string zoom_pan_title {
            get {
                return ResourceManager.GetString(j.a(276571), b);
            }
        }
        
        public static string zoom_settings_label_uid_Text {
            get {
                return ResourceManager.GetString(j.a(276556), b);
            }
        }
    }
}
