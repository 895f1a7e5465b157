namespace MobileSheetsCompanion.Lang {
    public partial class Resources {
        
        public static string revert_all_changes_prompt {
            get {
                return ResourceManager.GetString(j.a(242317), b);
            }
        }
        
        public static string right_label_uid_Text {
            get {
                return ResourceManager.GetString(j.a(242355), b);
            }
        }
        
        public static string right_wink {
            get {
                return ResourceManager.GetString(j.a(242526), b);
            }
        }
        
        public static string right_wink_desc {
            get {
                return ResourceManager.GetString(j.a(242515), b);
            }
        }
        
        public static string right_wink_label {
            get {
                return ResourceManager.GetString(j.a(242499), b);
            }
        }
        
        public static string rotate {
            get {
                return ResourceManager.GetString(j.a(242546), b);
            }
        }
        
        public static string rotate_90 {
            get {
                return ResourceManager.GetString(j.a(242539), b);
            }
        }
        
        public static string rotate_all_ccw {
            get {
                return ResourceManager.GetString(j.a(242529), b);
            }
        }
        
        public static string rotate_all_cw {
            get {
                return ResourceManager.GetString(j.a(242450), b);
            }
        }
        
        public static string rotate_one_ccw {
            get {
                return ResourceManager.GetString(j.a(242436), b);
            }
        }
        
        public static string rotate_one_cw {
            get {
                return ResourceManager.GetString(j.a(242485), b);
            }
        }
        
        public static string rotatingMsg {
            get {
                return ResourceManager.GetString(j.a(242471), b);
            }
        }
        
        public static string rotatingTitle {
            get {
                return ResourceManager.GetString(j.a(242651), b);
            }
        }
        
        public static string rotationLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(242637), b);
            }
        }
        
        public static string rotations_0 {
            get {
                return ResourceManager.GetString(j.a(242678), b);
            }
        }
        
        public static string rotations_1 {
            get {
                return ResourceManager.GetString(j.a(242666), b);
            }
        }
        
        public static string rotations_2 {
            get {
                return ResourceManager.GetString(j.a(242590), b);
            }
        }
        
        public static string rotations_3 {
            get {
                return ResourceManager.GetString(j.a(242578), b);
            }
        }
        
        public static string rotations_count {
            get {
                return ResourceManager.GetString(j.a(242566), b);
            }
        }
        
        public static string rounded {
            get {
                return ResourceManager.GetString(j.a(242614), b);
            }
        }
        
        public static string rowColors_0 {
            get {
                return ResourceManager.GetString(j.a(242606), b);
            }
        }
        
        public static string rowColors_1 {
            get {
                return ResourceManager.GetString(j.a(242594), b);
            }
        }
        
        public static string rowColors_2 {
            get {
                return ResourceManager.GetString(j.a(240726), b);
            }
        }
        
        public static string rowColors_3 {
            get {
                return ResourceManager.GetString(j.a(240714), b);
            }
        }
        
        public static string rowColors_count {
            get {
                return ResourceManager.GetString(j.a(240766), b);
            }
        }
        
        public static string rowColorValues_0 {
            get {
                return ResourceManager.GetString(j.a(240750), b);
            }
        }
        
        public static string rowColorValues_1 {
            get {
                return ResourceManager.GetString(j.a(240669), b);
            }
        }
        
        public static string rowColorValues_2 {
            get {
                return ResourceManager.GetString(j.a(240652), b);
            }
        }
        
        public static string rowColorValues_3 {
            get {
                return ResourceManager.GetString(j.a(240699), b);
            }
        }
        
        public static string rowColorValues_count {
            get {
                return ResourceManager.GetString(j.a(240682), b);
            }
        }
        
        public static string rtlLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(240853), b);
            }
        }
        
        public static string same_song_link {
            get {
                return ResourceManager.GetString(j.a(240835), b);
            }
        }
        
        public static string save_and_exit {
            get {
                return ResourceManager.GetString(j.a(240884), b);
            }
        }
        
        public static string save_as_manual_order {
            get {
                return ResourceManager.GetString(j.a(240870), b);
            }
        }
        
        public static string save_as_new_song {
            get {
                return ResourceManager.GetString(j.a(240785), b);
            }
        }
        
        public static string save_changes {
            get {
                return ResourceManager.GetString(j.a(240768), b);
            }
        }
        
        public static string save_edit_next {
            get {
                return ResourceManager.GetString(j.a(240819), b);
            }
        }
        
        public static string save_files_pc {
            get {
                return ResourceManager.GetString(j.a(240804), b);
            }
        }
        
        public static string save_filters_tt {
            get {
                return ResourceManager.GetString(j.a(240982), b);
            }
        }
        
        public static string save_password_uid_Content {
            get {
                return ResourceManager.GetString(j.a(240966), b);
            }
        }
        
        public static string save_prompt {
            get {
                return ResourceManager.GetString(j.a(241004), b);
            }
        }
        
        public static string save_successful {
            get {
                return ResourceManager.GetString(j.a(240992), b);
            }
        }
        
        public static string saveText {
            get {
                return ResourceManager.GetString(j.a(240912), b);
            }
        }
        
        public static string saving_annotations_msg {
            get {
                return ResourceManager.GetString(j.a(240903), b);
            }
        }
        
        public static string saving_annotations_title {
            get {
                return ResourceManager.GetString(j.a(240944), b);
            }
        }
        
        public static string saving_msg {
            get {
                return ResourceManager.GetString(j.a(241111), b);
            }
        }
        
        public static string saving_msg_2 {
            get {
                return ResourceManager.GetString(j.a(241100), b);
            }
        }
        
        public static string saving_title {
            get {
                return ResourceManager.GetString(j.a(241151), b);
            }
        }
        
        public static string scale_mode_label_uid_Text {
            get {
                return ResourceManager.GetString(j.a(241138), b);
            }
        }
        
        public static string scale_modes_0 {
            get {
                return ResourceManager.GetString(j.a(241048), b);
            }
        }
        
        public static string scale_modes_1 {
            get {
                return ResourceManager.GetString(j.a(241034), b);
            }
        }
        
        public static string scale_modes_2 {
            get {
                return ResourceManager.GetString(j.a(241084), b);
            }
        }
        
        public static string scale_modes_3 {
            get {
                return ResourceManager.GetString(j.a(241070), b);
            }
        }
        
        public static string scale_modes_count {
            get {
                return ResourceManager.GetString(j.a(241056), b);
            }
        }
        
        public static string scale_modes_title {
            get {
                return ResourceManager.GetString(j.a(241230), b);
            }
        }
        
        public static string scale_tools_landscape {
            get {
                return ResourceManager.GetString(j.a(241276), b);
            }
        }
        
        public static string scan_for_pedals_uid_Content {
            get {
                return ResourceManager.GetString(j.a(241254), b);
            }
        }
        
        public static string scanning_failed {
            get {
                return ResourceManager.GetString(j.a(241162), b);
            }
        }
        
        public static string screen_cpu_header {
            get {
                return ResourceManager.GetString(j.a(240298), b);
            }
        }
        
        public static string scroll_settings {
            get {
                return ResourceManager.GetString(j.a(240472), b);
            }
        }
        
        public static string scrollBehaviors_0 {
            get {
                return ResourceManager.GetString(j.a(240456), b);
            }
        }
        
        public static string scrollBehaviors_1 {
            get {
                return ResourceManager.GetString(j.a(240502), b);
            }
        }
        
        public static string scrollBehaviors_2 {
            get {
                return ResourceManager.GetString(j.a(240484), b);
            }
        }
        
        public static string scrollBehaviors_3 {
            get {
                return ResourceManager.GetString(j.a(240402), b);
            }
        }
        
        public static string scrollBehaviors_count {
            get {
                return ResourceManager.GetString(j.a(240384), b);
            }
        }
        
        public static string scrollBetweenSongs_uid_Content {
            get {
                return ResourceManager.GetString(j.a(240426), b);
            }
        }
        
        public static string scrolling_not_supported {
            get {
                return ResourceManager.GetString(j.a(240587), b);
            }
        }
        
        public static string scrollOnLoad_uid_Content {
            get {
                return ResourceManager.GetString(j.a(238948), b);
            }
        }
        
        public static string scrollPercentOptions_0 {
            get {
                return ResourceManager.GetString(j.a(238859), b);
            }
        }
        
        public static string scrollPercentOptions_1 {
            get {
                return ResourceManager.GetString(j.a(238900), b);
            }
        }
        
        public static string scrollPercentOptions_count {
            get {
                return ResourceManager.GetString(j.a(239069), b);
            }
        }
        
        public static string scrollSpeeds_0 {
            get {
                return ResourceManager.GetString(j.a(239042), b);
            }
        }
        
        public static string scrollSpeeds_1 {
            get {
                return ResourceManager.GetString(j.a(239091), b);
            }
        }
        
        public static string scrollSpeeds_2 {
            get {
                return ResourceManager.GetString(j.a(239076), b);
            }
        }
        
        public static string scrollSpeeds_3 {
            get {
                return ResourceManager.GetString(j.a(238997), b);
            }
        }
        
        public static string scrollSpeeds_4 {
            get {
                return ResourceManager.GetString(j.a(238982), b);
            }
        }
        
        public static string scrollSpeeds_5 {
            get {
                return ResourceManager.GetString(j.a(239031), b);
            }
        }
        
        public static string scrollSpeeds_6 {
            get {
                return ResourceManager.GetString(j.a(239016), b);
            }
        }
        
        public static string scrollSpeeds_7 {
            get {
                return ResourceManager.GetString(j.a(239193), b);
            }
        }
        
        public static string scrollSpeeds_8 {
            get {
                return ResourceManager.GetString(j.a(239178), b);
            }
        }
        
        public static string scrollSpeeds_9 {
            get {
                return ResourceManager.GetString(j.a(239227), b);
            }
        }
        
        public static string scrollSpeeds_count {
            get {
                return ResourceManager.GetString(j.a(239212), b);
            }
        }
        
        public static string sd_cant_access {
            get {
                return ResourceManager.GetString(j.a(239129), b);
            }
        }
        
        public static string sd_cant_load {
            get {
                return ResourceManager.GetString(j.a(239114), b);
            }
        }
        
        public static string search {
            get {
                return ResourceManager.GetString(j.a(239165), b);
            }
        }
        
        public static string search_library {
            get {
                return ResourceManager.GetString(j.a(239158), b);
            }
        }
        
        public static string search_switch_uid_Text {
            get {
                return ResourceManager.GetString(j.a(239143), b);
            }
        }
        
        public static string searching_new_files {
            get {
                return ResourceManager.GetString(j.a(239312), b);
            }
        }
        
        public static string searchLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(237617), b);
            }
        }
        
        public static string searchSongsLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(237788), b);
            }
        }
        
        public static string seconds_uid_Text {
            get {
                return ResourceManager.GetString(j.a(237762), b);
            }
        }
        
        public static string secondsLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(237809), b);
            }
        }
        
        public static string sel_backup_invalid {
            get {
                return ResourceManager.GetString(j.a(237723), b);
            }
        }
        
        public static string sel_file_invalid {
            get {
                return ResourceManager.GetString(j.a(237704), b);
            }
        }
        
        public static string sel_set_first {
            get {
                return ResourceManager.GetString(j.a(237751), b);
            }
        }
        
        public static string select {
            get {
                return ResourceManager.GetString(j.a(237737), b);
            }
        }
        
        public static string select_action {
            get {
                return ResourceManager.GetString(j.a(237730), b);
            }
        }
        
        public static string select_all_uid_Content {
            get {
                return ResourceManager.GetString(j.a(237908), b);
            }
        }
        
        public static string select_audio_dialog_title {
            get {
                return ResourceManager.GetString(j.a(237922), b);
            }
        }
        
        public static string select_audio_file {
            get {
                return ResourceManager.GetString(j.a(237832), b);
            }
        }
        
        public static string select_backup {
            get {
                return ResourceManager.GetString(j.a(237878), b);
            }
        }
        
        public static string select_backup_dest_uid_Text {
            get {
                return ResourceManager.GetString(j.a(237864), b);
            }
        }
        
        public static string select_backup_uid_Text {
            get {
                return ResourceManager.GetString(j.a(238028), b);
            }
        }
        
        public static string select_batch_folders {
            get {
                return ResourceManager.GetString(j.a(238069), b);
            }
        }
        
        public static string select_batch_folders_uid_Text {
            get {
                return ResourceManager.GetString(j.a(238048), b);
            }
        }
        
        public static string select_blank_count {
            get {
                return ResourceManager.GetString(j.a(237954), b);
            }
        }
        
        public static string select_collection_title {
            get {
                return ResourceManager.GetString(j.a(237999), b);
            }
        }
        
        public static string select_commands_first {
            get {
                return ResourceManager.GetString(j.a(238167), b);
            }
        }
        
        public static string select_confirm {
            get {
                return ResourceManager.GetString(j.a(238145), b);
            }
        }
        
        public static string select_database_backup {
            get {
                return ResourceManager.GetString(j.a(238194), b);
            }
        }
        
        public static string select_destination {
            get {
                return ResourceManager.GetString(j.a(238107), b);
            }
        }
        
        public static string select_edit_target {
            get {
                return ResourceManager.GetString(j.a(238088), b);
            }
        }
        
        public static string select_file {
            get {
                return ResourceManager.GetString(j.a(238133), b);
            }
        }
        
        public static string select_file_location_uid_Text {
            get {
                return ResourceManager.GetString(j.a(238121), b);
            }
        }
        
        public static string select_file_picker {
            get {
                return ResourceManager.GetString(j.a(285794), b);
            }
        }
        
        public static string select_file_to_replace {
            get {
                return ResourceManager.GetString(j.a(285711), b);
            }
        }
        
        public static string select_item {
            get {
                return ResourceManager.GetString(j.a(285752), b);
            }
        }
        
        public static string select_library_backup_file {
            get {
                return ResourceManager.GetString(j.a(285740), b);
            }
        }
        
        public static string select_merge_folder_uid_Text {
            get {
                return ResourceManager.GetString(j.a(285905), b);
            }
        }
        
        public static string select_none_uid_Content {
            get {
                return ResourceManager.GetString(j.a(285940), b);
            }
        }
        
        public static string select_output {
            get {
                return ResourceManager.GetString(j.a(285852), b);
            }
        }
        
        public static string select_pdf {
            get {
                return ResourceManager.GetString(j.a(285838), b);
            }
        }
        
        public static string select_pdf_for_csv {
            get {
                return ResourceManager.GetString(j.a(285827), b);
            }
        }
        
        public static string select_playback_pos {
            get {
                return ResourceManager.GetString(j.a(285872), b);
            }
        }
        
        public static string select_pref_term_title {
            get {
                return ResourceManager.GetString(j.a(286044), b);
            }
        }
        
        public static string select_preferred_terminology_uid_Text {
            get {
                return ResourceManager.GetString(j.a(286021), b);
            }
        }
        
        public static string select_setlist_title {
            get {
                return ResourceManager.GetString(j.a(285963), b);
            }
        }
        
        public static string select_settings_file_label_uid_Text {
            get {
                return ResourceManager.GetString(j.a(286525), b);
            }
        }
        
        public static string select_song_title {
            get {
                return ResourceManager.GetString(j.a(286672), b);
            }
        }
        
        public static string select_sort_title {
            get {
                return ResourceManager.GetString(j.a(286718), b);
            }
        }
        
        public static string select_stamps_text_after {
            get {
                return ResourceManager.GetString(j.a(286700), b);
            }
        }
        
        public static string select_target_song {
            get {
                return ResourceManager.GetString(j.a(286611), b);
            }
        }
        
        public static string select_template_title {
            get {
                return ResourceManager.GetString(j.a(286592), b);
            }
        }
        
        public static string selected_file_information {
            get {
                return ResourceManager.GetString(j.a(286634), b);
            }
        }
        
        public static string selected_songs_no_collection {
            get {
                return ResourceManager.GetString(j.a(284752), b);
            }
        }
        
        public static string selected_songs_no_setlist {
            get {
                return ResourceManager.GetString(j.a(284787), b);
            }
        }
        
        public static string selected_tracks_label {
            get {
                return ResourceManager.GetString(j.a(284697), b);
            }
        }
        
        public static string selectReplaceMsg {
            get {
                return ResourceManager.GetString(j.a(284675), b);
            }
        }
        
        public static string send_ack_pc {
            get {
                return ResourceManager.GetString(j.a(284722), b);
            }
        }
        
        public static string send_email_title {
            get {
                return ResourceManager.GetString(j.a(284710), b);
            }
        }
        
        public static string send_file_msg {
            get {
                return ResourceManager.GetString(j.a(284885), b);
            }
        }
        
        public static string send_pc_files_song {
            get {
                return ResourceManager.GetString(j.a(284871), b);
            }
        }
        
        public static string send_pc_music {
            get {
                return ResourceManager.GetString(j.a(284916), b);
            }
        }
        
        public static string send_pc_music_err {
            get {
                return ResourceManager.GetString(j.a(284902), b);
            }
        }
        
        public static string send_text_uid_Content {
            get {
                return ResourceManager.GetString(j.a(284820), b);
            }
        }
        
        public static string sending_broadcast {
            get {
                return ResourceManager.GetString(j.a(284862), b);
            }
        }
        
        public static string sending_cancel_ack {
            get {
                return ResourceManager.GetString(j.a(284844), b);
            }
        }
        
        public static string sending_changes {
            get {
                return ResourceManager.GetString(j.a(285017), b);
            }
        }
        
        public static string sending_database_changes {
            get {
                return ResourceManager.GetString(j.a(285001), b);
            }
        }
        
        public static string sending_db {
            get {
                return ResourceManager.GetString(j.a(285040), b);
            }
        }
        
        public static string sending_device_db {
            get {
                return ResourceManager.GetString(j.a(285029), b);
            }
        }
        
        public static string sending_file_msg_text {
            get {
                return ResourceManager.GetString(j.a(284947), b);
            }
        }
        
        public static string sending_file_status {
            get {
                return ResourceManager.GetString(j.a(284989), b);
            }
        }
        
        public static string sending_pc_err_list {
            get {
                return ResourceManager.GetString(j.a(283951), b);
            }
        }
        
        public static string sending_pc_paths {
            get {
                return ResourceManager.GetString(j.a(284123), b);
            }
        }
        
        public static string sending_pc_paths_err {
            get {
                return ResourceManager.GetString(j.a(284106), b);
            }
        }
        
        public static string sending_stamp_file {
            get {
                return ResourceManager.GetString(j.a(284149), b);
            }
        }
        
        public static string sending_track_msg {
            get {
                return ResourceManager.GetString(j.a(284130), b);
            }
        }
        
        public static string sendOnLoad {
            get {
                return ResourceManager.GetString(j.a(284048), b);
            }
        }
        
        public static string sendOnLoadLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(284037), b);
            }
        }
        
        public static string sent_files_db_good {
            get {
                return ResourceManager.GetString(j.a(284076), b);
            }
        }
        
        public static string separate_songs_book_mode_uid_Content {
            get {
                return ResourceManager.GetString(j.a(284249), b);
            }
        }
        
        public static string server_file_conflict {
            get {
                return ResourceManager.GetString(j.a(284276), b);
            }
        }
        
        public static string set_active_btn_uid_Content {
            get {
                return ResourceManager.GetString(j.a(284191), b);
            }
        }
        
        public static string set_db_song_error {
            get {
                return ResourceManager.GetString(j.a(284164), b);
            }
        }
        
        public static string set_first_half_page {
            get {
                return ResourceManager.GetString(j.a(284210), b);
            }
        }
        
        public static string set_page_size {
            get {
                return ResourceManager.GetString(j.a(284382), b);
            }
        }
        
        public static string set_second_half_page {
            get {
                return ResourceManager.GetString(j.a(284368), b);
            }
        }
        
        public static string set_to_screen {
            get {
                return ResourceManager.GetString(j.a(284411), b);
            }
        }
        
        public static string setAsDefault_uid_Content {
            get {
                return ResourceManager.GetString(j.a(284397), b);
            }
        }
        
        public static string setlist {
            get {
                return ResourceManager.GetString(j.a(284308), b);
            }
        }
        
        public static string setlist_changes_lost {
            get {
                return ResourceManager.GetString(j.a(284300), b);
            }
        }
        
        public static string setlist_empty {
            get {
                return ResourceManager.GetString(j.a(284343), b);
            }
        }
        
        public static string setlist_failed {
            get {
                return ResourceManager.GetString(j.a(284329), b);
            }
        }
        
        public static string setlist_match_found {
            get {
                return ResourceManager.GetString(j.a(282637), b);
            }
        }
        
        public static string setlist_match_title {
            get {
                return ResourceManager.GetString(j.a(282681), b);
            }
        }
        
        public static string setlist_name_not_found {
            get {
                return ResourceManager.GetString(j.a(282661), b);
            }
        }
        
        public static string setlist_successful {
            get {
                return ResourceManager.GetString(j.a(282830), b);
            }
        }
        
        public static string setlist_uid_ct_Content {
            get {
                return ResourceManager.GetString(j.a(282875), b);
            }
        }
        
        public static string setlist_uid_Text {
            get {
                return ResourceManager.GetString(j.a(282852), b);
            }
        }
        
        public static string setlists {
            get {
                return ResourceManager.GetString(j.a(282771), b);
            }
        }
        
        public static string setlists_uid_Content {
            get {
                return ResourceManager.GetString(j.a(282762), b);
            }
        }
        
        public static string setlistsLabel_uid_ct_Content {
            get {
                return ResourceManager.GetString(j.a(282805), b);
            }
        }
        
        public static string setlistsLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(282968), b);
            }
        }
        
        public static string settings_activity_name {
            get {
                return ResourceManager.GetString(j.a(282945), b);
            }
        }
        
        public static string settings_applied {
            get {
                return ResourceManager.GetString(j.a(282986), b);
            }
        }
        
        public static string settings_applied_to_songs {
            get {
                return ResourceManager.GetString(j.a(282905), b);
            }
        }
        
        public static string settings_file_label_uid_Text {
            get {
                return ResourceManager.GetString(j.a(282943), b);
            }
        }
        
        public static string settings_value {
            get {
                return ResourceManager.GetString(j.a(282914), b);
            }
        }
        
        public static string settingsLabel {
            get {
                return ResourceManager.GetString(j.a(281806), b);
            }
        }
        
        public static string shapes {
            get {
                return ResourceManager.GetString(j.a(281792), b);
            }
        }
        
        public static string share_file_failure {
            get {
                return ResourceManager.GetString(j.a(281849), b);
            }
        }
        
        public static string share_msf_title {
            get {
                return ResourceManager.GetString(j.a(281830), b);
            }
        }
        
        public static string share_options_title {
            get {
                return ResourceManager.GetString(j.a(281750), b);
            }
        }
        
        public static string share_setlist_title {
            get {
                return ResourceManager.GetString(j.a(281730), b);
            }
        }
        
        public static string share_song_list {
            get {
                return ResourceManager.GetString(j.a(281774), b);
            }
        }
        
        public static string share_title {
            get {
                return ResourceManager.GetString(j.a(281950), b);
            }
        }
        
        public static string shared_with_me {
            get {
                return ResourceManager.GetString(j.a(281938), b);
            }
        }
        
        public static string sharing_not_supported {
            get {
                return ResourceManager.GetString(j.a(281923), b);
            }
        }
        
        public static string sharp {
            get {
                return ResourceManager.GetString(j.a(281965), b);
            }
        }
        
        public static string sharpen_image {
            get {
                return ResourceManager.GetString(j.a(281959), b);
            }
        }
        
        public static string sharpenTitle {
            get {
                return ResourceManager.GetString(j.a(281881), b);
            }
        }
        
        public static string short_user_guide_uid_Content {
            get {
                return ResourceManager.GetString(j.a(281868), b);
            }
        }
        
        public static string show_annotations {
            get {
                return ResourceManager.GetString(j.a(281903), b);
            }
        }
        
        public static string show_bookmarks {
            get {
                return ResourceManager.GetString(j.a(282078), b);
            }
        }
        
        public static string show_grid_uid_Content {
            get {
                return ResourceManager.GetString(j.a(282063), b);
            }
        }
        
        public static string show_highlight_settings {
            get {
                return ResourceManager.GetString(j.a(282105), b);
            }
        }
        
        public static string show_letter_list_title {
            get {
                return ResourceManager.GetString(j.a(282081), b);
            }
        }
        
        public static string show_library_window {
            get {
                return ResourceManager.GetString(j.a(281994), b);
            }
        }
        
        public static string show_list {
            get {
                return ResourceManager.GetString(j.a(282590), b);
            }
        }
        
        public static string show_page_turn_arrows {
            get {
                return ResourceManager.GetString(j.a(282580), b);
            }
        }
        
        public static string show_pen_settings {
            get {
                return ResourceManager.GetString(j.a(282622), b);
            }
        }
        
        public static string show_setlist_title_uid_Content {
            get {
                return ResourceManager.GetString(j.a(282604), b);
            }
        }
        
        public static string show_stamp_settings {
            get {
                return ResourceManager.GetString(j.a(282509), b);
            }
        }
        
        public static string show_toolbox {
            get {
                return ResourceManager.GetString(j.a(282553), b);
            }
        }
        
        public static string showArtistWithTitle_uid_Content {
            get {
                return ResourceManager.GetString(j.a(282540), b);
            }
        }
        
        public static string showNextUpLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(280652), b);
            }
        }
        
        public static string showPdfBookmarks_uid_Content {
            get {
                return ResourceManager.GetString(j.a(280691), b);
            }
        }
        
        public static string showTimeOnPage_uid_Content {
            get {
                return ResourceManager.GetString(j.a(280598), b);
            }
        }
        
        public static string sig {
            get {
                return ResourceManager.GetString(j.a(280635), b);
            }
        }
        
        public static string sig_uid_Content {
            get {
                return ResourceManager.GetString(j.a(280631), b);
            }
        }
        
        public static string signatureLabel {
            get {
                return ResourceManager.GetString(j.a(280615), b);
            }
        }
        
        public static string signatureLabelShort {
            get {
                return ResourceManager.GetString(j.a(280792), b);
            }
        }
        
        public static string signatures {
            get {
                return ResourceManager.GetString(j.a(280772), b);
            }
        }
        
        public static string signatures_uid_Content {
            get {
                return ResourceManager.GetString(j.a(280825), b);
            }
        }
        
        public static string signaturesLabel {
            get {
                return ResourceManager.GetString(j.a(280802), b);
            }
        }
        
        public static string signaturesLabel_uid_ct_Content {
            get {
                return ResourceManager.GetString(j.a(280722), b);
            }
        }
        
        public static string signaturesLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(280755), b);
            }
        }
        
        public static string simple {
            get {
                return ResourceManager.GetString(j.a(280922), b);
            }
        }
        
        public static string simpleCopyOptions_0 {
            get {
                return ResourceManager.GetString(j.a(280915), b);
            }
        }
        
        public static string simpleCopyOptions_1 {
            get {
                return ResourceManager.GetString(j.a(280959), b);
            }
        }
        
        public static string simpleCopyOptions_count {
            get {
                return ResourceManager.GetString(j.a(280939), b);
            }
        }
        
        public static string size {
            get {
                return ResourceManager.GetString(j.a(280851), b);
            }
        }
        
        public static string sizeLabel_uid_Text {
            get {
                return ResourceManager.GetString(j.a(280846), b);
            }
        }
        
        public static string skip {
            get {
                return ResourceManager.GetString(j.a(280891), b);
            }
        }
        
        public static string skip_bad_data {
            get {
                return ResourceManager.GetString(j.a(280886), b);
            }
        }
        
        public static string skip_count_in {
            get {
                return ResourceManager.GetString(j.a(281384), b);
            }
        }
        
        public static string skip_file {
            get {
                return ResourceManager.GetString(j.a(281562), b);
            }
        }
        
        public static string skip_uid_Content {
            get {
                return ResourceManager.GetString(j.a(281552), b);
            }
        }
        
        public static string skipped_song {
            get {
                return ResourceManager.GetString(j.a(281599), b);
            }
        }
        
        public static string skipping_file {
            get {
                return ResourceManager.GetString(j.a(281586), b);
            }
        }
        
        public static string sliderOptions_0 {
            get {
                return ResourceManager.GetString(j.a(281572), b);
            }
        }
        
        public static string sliderOptions_1 {
            get {
                return ResourceManager.GetString(j.a(281492), b);
            }
        }
        
        public static string sliderOptions_2 {
            get {
                return ResourceManager.GetString(j.a(281476), b);
            }
        }
        
        public static string sliderOptions_count {
            get {
                return ResourceManager.GetString(j.a(281524), b);
            }
        }
        
        public static string sliderOptionValues_0 {
            get {
                return ResourceManager.GetString(j.a(281504), b);
            }
        }
        
        public static string sliderOptionValues_1 {
            get {
                return ResourceManager.GetString(j.a(279627), b);
            }
        }
        
        public static string sliderOptionValues_2 {
            get {
                return ResourceManager.GetString(j.a(279670), b);
            }
        }
        
        public static string sliderOptionValues_count {
            get {
                return ResourceManager.GetString(j.a(280112), b);
            }
        }
        
        public static string smart_button {
            get {
                return ResourceManager.GetString(j.a(280279), b);
            }
        }
        
        public static string smart_button_actions_0 {
            get {
                return ResourceManager.GetString(j.a(280266), b);
            }
        }
        
        public static string smart_button_actions_1 {
            get {
                return ResourceManager.GetString(j.a(280307), b);
            }
        }
        
        public static string smart_button_actions_10 {
            get {
                return ResourceManager.GetString(j.a(280220), b);
            }
        }
        
        public static string smart_button_actions_11 {
            get {
                return ResourceManager.GetString(j.a(280196), b);
            }
        }
        
        public static string smart_button_actions_12 {
            get {
                return ResourceManager.GetString(j.a(280236), b);
            }
        }
        
        public static string smart_button_actions_13 {
            get {
                return ResourceManager.GetString(j.a(280404), b);
            }
        }
        
        public static string smart_button_actions_14 {
            get {
                return ResourceManager.GetString(j.a(280444), b);
            }
        }
        
        public static string smart_button_actions_15 {
            get {
                return ResourceManager.GetString(j.a(280420), b);
            }
        }
        
        public static string smart_button_actions_16 {
            get {
                return ResourceManager.GetString(j.a(280332), b);
            }
        }
        
        public static string smart_button_actions_17 {
            get {
                return ResourceManager.GetString(j.a(280372), b);
            }
        }
        
        public static string smart_button_actions_2 {
            get {
                return ResourceManager.GetString(j.a(280540), b);
            }
        }
        
        public static string smart_button_actions_3 {
            get {
                return ResourceManager.GetString(j.a(280517), b);
            }
        }
        
        public static string smart_button_actions_4 {
            get {
                return ResourceManager.GetString(j.a(280558), b);
            }
        }
        
        public static string smart_button_actions_5 {
            get {
                return ResourceManager.GetString(j.a(280471), b);
            }
        }
        
        public static string smart_button_actions_6 {
            get {
                return ResourceManager.GetString(j.a(280448), b);
            }
        }
        
        public static string smart_button_actions_7 {
            get {
                return ResourceManager.GetString(j.a(280489), b);
            }
        }
        
        public static string smart_button_actions_8 {
            get {
                return ResourceManager.GetString(j.a(278649), b);
            }
        }
        
        public static string smart_button_actions_9 {
            get {
                return ResourceManager.GetString(j.a(278822), b);
            }
        }
        
        public static string smart_button_actions_count {
            get {
                return ResourceManager.GetString(j.a(278991), b);
            }
        }
        
        public static string smart_button_size_uid_Text {
            get {
                return ResourceManager.GetString(j.a(279028), b);
            }
        }
        
        public static string smart_button_sizes_0 {
            get {
                return ResourceManager.GetString(j.a(278937), b);
            }
        }
        
        public static string smart_button_sizes_1 {
            get {
                return ResourceManager.GetString(j.a(278916), b);
            }
        }
        
        public static string smart_button_sizes_2 {
            get {
                return ResourceManager.GetString(j.a(278959), b);
            }
        }
        
        public static string smart_button_sizes_3 {
            get {
                return ResourceManager.GetString(j.a(279130), b);
            }
        }
        
        public static string smart_button_sizes_4 {
            get {
                return ResourceManager.GetString(j.a(279109), b);
            }
        }
        
        public static string smart_button_sizes_5 {
            get {
                return ResourceManager.GetString(j.a(279152), b);
            }
        }
        
        public static string smart_button_sizes_6 {
            get {
                return ResourceManager.GetString(j.a(279067), b);
            }
        }
        
        public static string smart_button_sizes_count {
            get {
                return ResourceManager.GetString(j.a(279046), b);
            }
        }
    }
}
