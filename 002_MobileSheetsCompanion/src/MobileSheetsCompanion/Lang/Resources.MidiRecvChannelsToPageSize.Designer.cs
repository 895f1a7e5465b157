namespace MobileSheetsCompanion.Lang {
    using System;
    
    
    public partial class Resources {
        
        ///   Looks up a localized string similar to Piano.
        public static string midiRecvChannelsValues_2 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_2", b);
            }
        }
        
        ///   Looks up a localized string similar to Piano 1.
        public static string midiRecvChannelsValues_3 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_3", b);
            }
        }
        
        ///   Looks up a localized string similar to Piano 2.
        public static string midiRecvChannelsValues_4 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_4", b);
            }
        }
        
        ///   Looks up a localized string similar to Glockenspiel.
        public static string midiRecvChannelsValues_5 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_5", b);
            }
        }
        
        ///   Looks up a localized string similar to Lead Guitar.
        public static string midiRecvChannelsValues_6 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_6", b);
            }
        }
        
        ///   Looks up a localized string similar to Organ.
        public static string midiRecvChannelsValues_7 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_7", b);
            }
        }
        
        ///   Looks up a localized string similar to Classic Guitar.
        public static string midiRecvChannelsValues_8 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_8", b);
            }
        }
        
        ///   Looks up a localized string similar to Violin.
        public static string midiRecvChannelsValues_9 {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_9", b);
            }
        }
        
        ///   Looks up a localized string similar to 10.
        public static string midiRecvChannelsValues_count {
            get {
                return ResourceManager.GetString("midiRecvChannelsValues_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Disabled.
        public static string midiSendChannels_0 {
            get {
                return ResourceManager.GetString("midiSendChannels_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Piano.
        public static string midiSendChannels_1 {
            get {
                return ResourceManager.GetString("midiSendChannels_1", b);
            }
        }
        
        ///   Looks up a localized string similar to String Ensemble 2.
        public static string midiSendChannels_10 {
            get {
                return ResourceManager.GetString("midiSendChannels_10", b);
            }
        }
        
        ///   Looks up a localized string similar to Bass + Lead.
        public static string midiSendChannels_11 {
            get {
                return ResourceManager.GetString("midiSendChannels_11", b);
            }
        }
        
        ///   Looks up a localized string similar to Rhythm.
        public static string midiSendChannels_12 {
            get {
                return ResourceManager.GetString("midiSendChannels_12", b);
            }
        }
        
        ///   Looks up a localized string similar to Tinkle Bell.
        public static string midiSendChannels_13 {
            get {
                return ResourceManager.GetString("midiSendChannels_13", b);
            }
        }
        
        ///   Looks up a localized string similar to DVC Split.
        public static string midiSendChannels_14 {
            get {
                return ResourceManager.GetString("midiSendChannels_14", b);
            }
        }
        
        ///   Looks up a localized string similar to QWERTY Split.
        public static string midiSendChannels_15 {
            get {
                return ResourceManager.GetString("midiSendChannels_15", b);
            }
        }
        
        ///   Looks up a localized string similar to SFX 1.
        public static string midiSendChannels_2 {
            get {
                return ResourceManager.GetString("midiSendChannels_2", b);
            }
        }
        
        ///   Looks up a localized string similar to Dual Bass + Piano.
        public static string midiSendChannels_3 {
            get {
                return ResourceManager.GetString("midiSendChannels_3", b);
            }
        }
        
        ///   Looks up a localized string similar to Dual Bass + Lead Piano.
        public static string midiSendChannels_4 {
            get {
                return ResourceManager.GetString("midiSendChannels_4", b);
            }
        }
        
        ///   Looks up a localized string similar to Dual Bass + Classic Guitar.
        public static string midiSendChannels_5 {
            get {
                return ResourceManager.GetString("midiSendChannels_5", b);
            }
        }
        
        ///   Looks up a localized string similar to Dual Bass + Rhythm.
        public static string midiSendChannels_6 {
            get {
                return ResourceManager.GetString("midiSendChannels_6", b);
            }
        }
        
        ///   Looks up a localized string similar to SFX 1 (Robot).
        public static string midiSendChannels_7 {
            get {
                return ResourceManager.GetString("midiSendChannels_7", b);
            }
        }
        
        ///   Looks up a localized string similar to SFX 2 (Vibe).
        public static string midiSendChannels_8 {
            get {
                return ResourceManager.GetString("midiSendChannels_8", b);
            }
        }
        
        ///   Looks up a localized string similar to String Ensemble 1.
        public static string midiSendChannels_9 {
            get {
                return ResourceManager.GetString("midiSendChannels_9", b);
            }
        }
        
        ///   Looks up a localized string similar to 16.
        public static string midiSendChannels_count {
            get {
                return ResourceManager.GetString("midiSendChannels_count", b);
            }
        }
        
        ///   Looks up a localized string similar to MIDI.
        public static string midiTab {
            get {
                return ResourceManager.GetString("midiTab", b);
            }
        }
        
        ///   Looks up a localized string similar to Mine..
        public static string mine_uid_Text {
            get {
                return ResourceManager.GetString("mine_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Minor.
        public static string minor {
            get {
                return ResourceManager.GetString("minor", b);
            }
        }
        
        ///   Looks up a localized string similar to Min:.
        public static string minutesLabel_uid_Text {
            get {
                return ResourceManager.GetString("minutesLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Miscellaneous.
        public static string misc_header {
            get {
                return ResourceManager.GetString("misc_header", b);
            }
        }
        
        ///   Looks up a localized string similar to Miscellaneous Preferences.
        public static string misc_preferences {
            get {
                return ResourceManager.GetString("misc_preferences", b);
            }
        }
        
        ///   Looks up a localized string similar to Bulk Missing File Swap.
        public static string missing_file_swap {
            get {
                return ResourceManager.GetString("missing_file_swap", b);
            }
        }
        
        ///   Looks up a localized string similar to Mobile Sheets Songs.
        public static string mobile_img {
            get {
                return ResourceManager.GetString("mobile_img", b);
            }
        }
        
        ///   Looks up a localized string similar to Import, Export, or Delete Mobile Sheets songs.
        public static string mobilesheets_manage_summary {
            get {
                return ResourceManager.GetString("mobilesheets_manage_summary", b);
            }
        }
        
        ///   Looks up a localized string similar to Mobile Sheets Manager.
        public static string mobilesheets_manage_title {
            get {
                return ResourceManager.GetString("mobilesheets_manage_title", b);
            }
        }
        
        ///   Looks up a localized string similar to Mode:.
        public static string modeLabel_uid_Text {
            get {
                return ResourceManager.GetString("modeLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Modern.
        public static string modern_uid_Content {
            get {
                return ResourceManager.GetString("modern_uid_Content", b);
            }
        }
        
        ///   Looks up a localized string similar to PDF Sheets.
        public static string modes_0 {
            get {
                return ResourceManager.GetString("modes_0", b);
            }
        }
        
        ///   Looks up a localized string similar to WebView.
        public static string modes_1 {
            get {
                return ResourceManager.GetString("modes_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Play Along.
        public static string modes_2 {
            get {
                return ResourceManager.GetString("modes_2", b);
            }
        }
        
        ///   Looks up a localized string similar to 3.
        public static string modes_count {
            get {
                return ResourceManager.GetString("modes_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Modify alphabetical sort.
        public static string modify_alpha_sort {
            get {
                return ResourceManager.GetString("modify_alpha_sort", b);
            }
        }
        
        ///   Looks up a localized string similar to More.
        public static string more {
            get {
                return ResourceManager.GetString("more", b);
            }
        }
        
        ///   Looks up a localized string similar to Treat left mouse click as pedal press.
        public static string mouse_as_pedal_pref {
            get {
                return ResourceManager.GetString("mouse_as_pedal_pref", b);
            }
        }
        
        ///   Looks up a localized string similar to Swap left and right mouse buttons.
        public static string mouse_click_swap_pref {
            get {
                return ResourceManager.GetString("mouse_click_swap_pref", b);
            }
        }
        
        ///   Looks up a localized string similar to Mouse Preferences.
        public static string mouse_preferences {
            get {
                return ResourceManager.GetString("mouse_preferences", b);
            }
        }
        
        ///   Looks up a localized string similar to Move Lips Left.
        public static string move_lips_left {
            get {
                return ResourceManager.GetString("move_lips_left", b);
            }
        }
        
        ///   Looks up a localized string similar to Open lips partway while keeping mouth open. With a keyboard or hotkey, this will be triggered by the &apos;&lt;&apos; key in &apos;Key Mappings&apos;..
        public static string move_lips_left_desc {
            get {
                return ResourceManager.GetString("move_lips_left_desc", b);
            }
        }
        
        ///   Looks up a localized string similar to Move Lips Left:.
        public static string move_lips_left_label {
            get {
                return ResourceManager.GetString("move_lips_left_label", b);
            }
        }
        
        ///   Looks up a localized string similar to Move Lips Right.
        public static string move_lips_right {
            get {
                return ResourceManager.GetString("move_lips_right", b);
            }
        }
        
        ///   Looks up a localized string similar to Close the lips partway while keeping mouth open. With a keyboard or hotkey, this will be triggered by the &apos;&gt;&apos; key in &apos;Key Mappings&apos;..
        public static string move_lips_right_desc {
            get {
                return ResourceManager.GetString("move_lips_right_desc", b);
            }
        }
        
        ///   Looks up a localized string similar to Move Lips Right:.
        public static string move_lips_right_label {
            get {
                return ResourceManager.GetString("move_lips_right_label", b);
            }
        }
        
        ///   Looks up a localized string similar to Please make sure nothing else is using Mobile Sheets&apos;s local directory..
        public static string moving_files_msg {
            get {
                return ResourceManager.GetString("moving_files_msg", b);
            }
        }
        
        ///   Looks up a localized string similar to Moving Files to New Location.
        public static string moving_files_title {
            get {
                return ResourceManager.GetString("moving_files_title", b);
            }
        }
        
        ///   Looks up a localized string similar to MSB:.
        public static string msbLabel_uid_Content {
            get {
                return ResourceManager.GetString("msbLabel_uid_Content", b);
            }
        }
        
        ///   Looks up a localized string similar to There was an error importing a database from a Mobile Sheets file..
        public static string msf_import_db_error {
            get {
                return ResourceManager.GetString("msf_import_db_error", b);
            }
        }
        
        ///   Looks up a localized string similar to There was an error importing Mobile Sheets file.
        /// {0}.
        public static string msf_import_error {
            get {
                return ResourceManager.GetString("msf_import_error", b);
            }
        }
        
        ///   Looks up a localized string similar to Importing Mobile Sheets setlist.
        public static string msf_import_setlist {
            get {
                return ResourceManager.GetString("msf_import_setlist", b);
            }
        }
        
        ///   Looks up a localized string similar to There was an error importing the Mobile Sheets setlist.
        /// {0}.
        public static string msf_import_setlist_failed {
            get {
                return ResourceManager.GetString("msf_import_setlist_failed", b);
            }
        }
        
        ///   Looks up a localized string similar to There was an error importing this Mobile Sheets song. The file may be corrupt..
        public static string msf_import_song_failed {
            get {
                return ResourceManager.GetString("msf_import_song_failed", b);
            }
        }
        
        ///   Looks up a localized string similar to Mobile Sheets file imported. Please restart the application..
        public static string msf_import_success {
            get {
                return ResourceManager.GetString("msf_import_success", b);
            }
        }
        
        ///   Looks up a localized string similar to This does not appear to be a valid Mobile Sheets file (.msf)..
        public static string msf_not_valid {
            get {
                return ResourceManager.GetString("msf_not_valid", b);
            }
        }
        
        ///   Looks up a localized string similar to There was a version mismatch between the database and this export file..
        public static string msf_version_mismatch {
            get {
                return ResourceManager.GetString("msf_version_mismatch", b);
            }
        }
        
        ///   Looks up a localized string similar to Enables displaying multiple filter buttons to be selected at the same time. Only intended for use due to accidentally pressing multiple filters..
        public static string multi_select_tt {
            get {
                return ResourceManager.GetString("multi_select_tt", b);
            }
        }
        
        ///   Looks up a localized string similar to Multiple Song Import.
        public static string multiChoiceTitle_Title {
            get {
                return ResourceManager.GetString("multiChoiceTitle_Title", b);
            }
        }
        
        ///   Looks up a localized string similar to Importing {0} songs..
        public static string multiple_songs_lbl_1 {
            get {
                return ResourceManager.GetString("multiple_songs_lbl_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Importing {0} Mobile Sheets songs..
        public static string multiple_songs_lbl_2 {
            get {
                return ResourceManager.GetString("multiple_songs_lbl_2", b);
            }
        }
        
        ///   Looks up a localized string similar to Please select a Mobile Sheets Backup file (Mobile_Sheets_Backup_.csv)..
        public static string must_select_csv {
            get {
                return ResourceManager.GetString("must_select_csv", b);
            }
        }
        
        ///   Looks up a localized string similar to My Drive.
        public static string my_drive {
            get {
                return ResourceManager.GetString("my_drive", b);
            }
        }
        
        ///   Looks up a localized string similar to Name.
        public static string name {
            get {
                return ResourceManager.GetString("name", b);
            }
        }
        
        ///   Looks up a localized string similar to Name:.
        public static string nameLabel_uid_Text {
            get {
                return ResourceManager.GetString("nameLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to New Bookmark.
        public static string new_bookmark {
            get {
                return ResourceManager.GetString("new_bookmark", b);
            }
        }
        
        ///   Looks up a localized string similar to That name is already in use with another bookmark..
        public static string new_bookmark_used {
            get {
                return ResourceManager.GetString("new_bookmark_used", b);
            }
        }
        
        ///   Looks up a localized string similar to New Device Group.
        public static string new_device_group_title {
            get {
                return ResourceManager.GetString("new_device_group_title", b);
            }
        }
        
        ///   Looks up a localized string similar to New Group.
        public static string new_filter_title {
            get {
                return ResourceManager.GetString("new_filter_title", b);
            }
        }
        
        ///   Looks up a localized string similar to New group name:.
        public static string new_group_name {
            get {
                return ResourceManager.GetString("new_group_name", b);
            }
        }
        
        ///   Looks up a localized string similar to New leader:.
        public static string new_leader_uid_Content {
            get {
                return ResourceManager.GetString("new_leader_uid_Content", b);
            }
        }
        
        ///   Looks up a localized string similar to New MIDI Action.
        public static string new_midi_action_dialog_title {
            get {
                return ResourceManager.GetString("new_midi_action_dialog_title", b);
            }
        }
        
        ///   Looks up a localized string similar to New Smart Button.
        public static string new_smart_button_title {
            get {
                return ResourceManager.GetString("new_smart_button_title", b);
            }
        }
        
        ///   Looks up a localized string similar to New song editor.
        public static string new_song_edit_title {
            get {
                return ResourceManager.GetString("new_song_edit_title", b);
            }
        }
        
        ///   Looks up a localized string similar to New Song.
        public static string new_song_title {
            get {
                return ResourceManager.GetString("new_song_title", b);
            }
        }
        
        ///   Looks up a localized string similar to New File:.
        public static string newFileLabel_uid_Text {
            get {
                return ResourceManager.GetString("newFileLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Auto.
        public static string next_back_colors_0 {
            get {
                return ResourceManager.GetString("next_back_colors_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Black.
        public static string next_back_colors_1 {
            get {
                return ResourceManager.GetString("next_back_colors_1", b);
            }
        }
        
        ///   Looks up a localized string similar to White.
        public static string next_back_colors_2 {
            get {
                return ResourceManager.GetString("next_back_colors_2", b);
            }
        }
        
        ///   Looks up a localized string similar to Red.
        public static string next_back_colors_3 {
            get {
                return ResourceManager.GetString("next_back_colors_3", b);
            }
        }
        
        ///   Looks up a localized string similar to Green.
        public static string next_back_colors_4 {
            get {
                return ResourceManager.GetString("next_back_colors_4", b);
            }
        }
        
        ///   Looks up a localized string similar to Blue.
        public static string next_back_colors_5 {
            get {
                return ResourceManager.GetString("next_back_colors_5", b);
            }
        }
        
        ///   Looks up a localized string similar to Yellow.
        public static string next_back_colors_6 {
            get {
                return ResourceManager.GetString("next_back_colors_6", b);
            }
        }
        
        ///   Looks up a localized string similar to Orange.
        public static string next_back_colors_7 {
            get {
                return ResourceManager.GetString("next_back_colors_7", b);
            }
        }
        
        ///   Looks up a localized string similar to Light Brown.
        public static string next_back_colors_8 {
            get {
                return ResourceManager.GetString("next_back_colors_8", b);
            }
        }
        
        ///   Looks up a localized string similar to Dark Brown.
        public static string next_back_colors_9 {
            get {
                return ResourceManager.GetString("next_back_colors_9", b);
            }
        }
        
        ///   Looks up a localized string similar to 10.
        public static string next_back_colors_count {
            get {
                return ResourceManager.GetString("next_back_colors_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Next Page.
        public static string next_page {
            get {
                return ResourceManager.GetString("next_page", b);
            }
        }
        
        ///   Looks up a localized string similar to Next Song.
        public static string next_song {
            get {
                return ResourceManager.GetString("next_song", b);
            }
        }
        
        ///   Looks up a localized string similar to Auto.
        public static string next_text_colors_0 {
            get {
                return ResourceManager.GetString("next_text_colors_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Black.
        public static string next_text_colors_1 {
            get {
                return ResourceManager.GetString("next_text_colors_1", b);
            }
        }
        
        ///   Looks up a localized string similar to White.
        public static string next_text_colors_2 {
            get {
                return ResourceManager.GetString("next_text_colors_2", b);
            }
        }
        
        ///   Looks up a localized string similar to Red.
        public static string next_text_colors_3 {
            get {
                return ResourceManager.GetString("next_text_colors_3", b);
            }
        }
        
        ///   Looks up a localized string similar to Green.
        public static string next_text_colors_4 {
            get {
                return ResourceManager.GetString("next_text_colors_4", b);
            }
        }
        
        ///   Looks up a localized string similar to Blue.
        public static string next_text_colors_5 {
            get {
                return ResourceManager.GetString("next_text_colors_5", b);
            }
        }
        
        ///   Looks up a localized string similar to Yellow.
        public static string next_text_colors_6 {
            get {
                return ResourceManager.GetString("next_text_colors_6", b);
            }
        }
        
        ///   Looks up a localized string similar to Orange.
        public static string next_text_colors_7 {
            get {
                return ResourceManager.GetString("next_text_colors_7", b);
            }
        }
        
        ///   Looks up a localized string similar to 8.
        public static string next_text_colors_count {
            get {
                return ResourceManager.GetString("next_text_colors_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Next Track.
        public static string next_track {
            get {
                return ResourceManager.GetString("next_track", b);
            }
        }
        
        ///   Looks up a localized string similar to Next Up:.
        public static string next_uid_Content {
            get {
                return ResourceManager.GetString("next_uid_Content", b);
            }
        }
        
        ///   Looks up a localized string similar to Top to Bottom Pop-up.
        public static string next_up_fade_modes_0 {
            get {
                return ResourceManager.GetString("next_up_fade_modes_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Bottom to Top Pop-up.
        public static string next_up_fade_modes_1 {
            get {
                return ResourceManager.GetString("next_up_fade_modes_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Left to Right Pop-up.
        public static string next_up_fade_modes_2 {
            get {
                return ResourceManager.GetString("next_up_fade_modes_2", b);
            }
        }
        
        ///   Looks up a localized string similar to Fade in.
        public static string next_up_fade_modes_3 {
            get {
                return ResourceManager.GetString("next_up_fade_modes_3", b);
            }
        }
        
        ///   Looks up a localized string similar to Fade in and out.
        public static string next_up_fade_modes_4 {
            get {
                return ResourceManager.GetString("next_up_fade_modes_4", b);
            }
        }
        
        ///   Looks up a localized string similar to None.
        public static string next_up_fade_modes_5 {
            get {
                return ResourceManager.GetString("next_up_fade_modes_5", b);
            }
        }
        
        ///   Looks up a localized string similar to 6.
        public static string next_up_fade_modes_count {
            get {
                return ResourceManager.GetString("next_up_fade_modes_count", b);
            }
        }
        
        ///   Looks up a localized string similar to W/header.
        public static string next_up_modes_0 {
            get {
                return ResourceManager.GetString("next_up_modes_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Above.
        public static string next_up_modes_1 {
            get {
                return ResourceManager.GetString("next_up_modes_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Below.
        public static string next_up_modes_2 {
            get {
                return ResourceManager.GetString("next_up_modes_2", b);
            }
        }
        
        ///   Looks up a localized string similar to 3.
        public static string next_up_modes_count {
            get {
                return ResourceManager.GetString("next_up_modes_count", b);
            }
        }
        
        ///   Looks up a localized string similar to W/header.
        public static string next_up_modes_values_0 {
            get {
                return ResourceManager.GetString("next_up_modes_values_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Above.
        public static string next_up_modes_values_1 {
            get {
                return ResourceManager.GetString("next_up_modes_values_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Below.
        public static string next_up_modes_values_2 {
            get {
                return ResourceManager.GetString("next_up_modes_values_2", b);
            }
        }
        
        ///   Looks up a localized string similar to 3.
        public static string next_up_modes_values_count {
            get {
                return ResourceManager.GetString("next_up_modes_values_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Large.
        public static string next_up_text_sizes_0 {
            get {
                return ResourceManager.GetString("next_up_text_sizes_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Medium.
        public static string next_up_text_sizes_1 {
            get {
                return ResourceManager.GetString("next_up_text_sizes_1", b);
            }
        }
        
        ///   Looks up a localized string similar to 100%.
        public static string next_up_text_sizes_2 {
            get {
                return ResourceManager.GetString("next_up_text_sizes_2", b);
            }
        }
        
        ///   Looks up a localized string similar to 90%.
        public static string next_up_text_sizes_3 {
            get {
                return ResourceManager.GetString("next_up_text_sizes_3", b);
            }
        }
        
        ///   Looks up a localized string similar to 110%.
        public static string next_up_text_sizes_4 {
            get {
                return ResourceManager.GetString("next_up_text_sizes_4", b);
            }
        }
        
        ///   Looks up a localized string similar to 50%.
        public static string next_up_text_sizes_5 {
            get {
                return ResourceManager.GetString("next_up_text_sizes_5", b);
            }
        }
        
        ///   Looks up a localized string similar to 70%.
        public static string next_up_text_sizes_6 {
            get {
                return ResourceManager.GetString("next_up_text_sizes_6", b);
            }
        }
        
        ///   Looks up a localized string similar to 9.
        public static string next_up_text_sizes_count {
            get {
                return ResourceManager.GetString("next_up_text_sizes_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Next Song Title.
        public static string nextSongTitle {
            get {
                return ResourceManager.GetString("nextSongTitle", b);
            }
        }
        
        ///   Looks up a localized string similar to Fade:.
        public static string nextUpFadeLabel_uid_Text {
            get {
                return ResourceManager.GetString("nextUpFadeLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Text Size:.
        public static string nextUpTextSizeLabel_uid_Text {
            get {
                return ResourceManager.GetString("nextUpTextSizeLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Night mode.
        public static string night_mode_pref {
            get {
                return ResourceManager.GetString("night_mode_pref", b);
            }
        }
        
        ///   Looks up a localized string similar to New.
        public static string nnew {
            get {
                return ResourceManager.GetString("nnew", b);
            }
        }
        
        ///   Looks up a localized string similar to No Application Installed.
        public static string no_app_found {
            get {
                return ResourceManager.GetString("no_app_found", b);
            }
        }
        
        ///   Looks up a localized string similar to No songs were found in the provided backup file..
        public static string no_backup_songs {
            get {
                return ResourceManager.GetString("no_backup_songs", b);
            }
        }
        
        ///   Looks up a localized string similar to Music Sync and Batch Import features are not included in the free version. Please upgrade..
        public static string no_backup_unlic {
            get {
                return ResourceManager.GetString("no_backup_unlic", b);
            }
        }
        
        ///   Looks up a localized string similar to No backups available.
        public static string no_backups_available {
            get {
                return ResourceManager.GetString("no_backups_available", b);
            }
        }
        
        ///   Looks up a localized string similar to Batch import requires a Mobile Sheets Companion license..
        public static string no_batch_license {
            get {
                return ResourceManager.GetString("no_batch_license", b);
            }
        }
        
        ///   Looks up a localized string similar to No Cloud library found for this login..
        public static string no_cloud_library_found {
            get {
                return ResourceManager.GetString("no_cloud_library_found", b);
            }
        }
        
        ///   Looks up a localized string similar to No valid calibration string...
        public static string no_conn {
            get {
                return ResourceManager.GetString("no_conn", b);
            }
        }
        
        ///   Looks up a localized string similar to No connection.
        public static string no_conn_title {
            get {
                return ResourceManager.GetString("no_conn_title", b);
            }
        }
        
        ///   Looks up a localized string similar to No Data.
        public static string no_data {
            get {
                return ResourceManager.GetString("no_data", b);
            }
        }
        
        ///   Looks up a localized string similar to No, Don&apos;t Ask Again.
        public static string no_dont_ask {
            get {
                return ResourceManager.GetString("no_dont_ask", b);
            }
        }
        
        ///   Looks up a localized string similar to Could not get file(s) for this entry..
        public static string no_files_err {
            get {
                return ResourceManager.GetString("no_files_err", b);
            }
        }
        
        ///   Looks up a localized string similar to Are you sure all files are included in the provided zip?.
        public static string no_files_invalid {
            get {
                return ResourceManager.GetString("no_files_invalid", b);
            }
        }
        
        ///   Looks up a localized string similar to It looks like the directories in the zip does not match with what was in the database for this song..
        public static string no_files_missing {
            get {
                return ResourceManager.GetString("no_files_missing", b);
            }
        }
        
        ///   Looks up a localized string similar to Without an internet connection, access to your Cloud library will not be possible..
        public static string no_internet_connection {
            get {
                return ResourceManager.GetString("no_internet_connection", b);
            }
        }
        
        ///   Looks up a localized string similar to No Mobile Sheets manual found..
        public static string no_manual_available {
            get {
                return ResourceManager.GetString("no_manual_available", b);
            }
        }
        
        ///   Looks up a localized string similar to No matches found.
        public static string no_matches_found {
            get {
                return ResourceManager.GetString("no_matches_found", b);
            }
        }
        
        ///   Looks up a localized string similar to Without a network connection, Google Drive access will not be possible..
        public static string no_network_available {
            get {
                return ResourceManager.GetString("no_network_available", b);
            }
        }
        
        ///   Looks up a localized string similar to Select a folder.
        public static string no_range_specified {
            get {
                return ResourceManager.GetString("no_range_specified", b);
            }
        }
        
        ///   Looks up a localized string similar to You don&apos;t seem to have rights to the specified file..
        public static string no_rights_to_file {
            get {
                return ResourceManager.GetString("no_rights_to_file", b);
            }
        }
        
        ///   Looks up a localized string similar to No song has been found..
        public static string no_song_found {
            get {
                return ResourceManager.GetString("no_song_found", b);
            }
        }
        
        ///   Looks up a localized string similar to Sync your songs using a music sync provider.
        public static string no_sync_library {
            get {
                return ResourceManager.GetString("no_sync_library", b);
            }
        }
        
        ///   Looks up a localized string similar to Please enter a title for the song..
        public static string no_title_err {
            get {
                return ResourceManager.GetString("no_title_err", b);
            }
        }
        
        ///   Looks up a localized string similar to No Update Available.
        public static string no_update_available_title {
            get {
                return ResourceManager.GetString("no_update_available_title", b);
            }
        }
        
        ///   Looks up a localized string similar to No updates available..
        public static string no_updates_available {
            get {
                return ResourceManager.GetString("no_updates_available", b);
            }
        }
        
        ///   Looks up a localized string similar to (Unavailable due to hub connection).
        public static string no_voice_rec {
            get {
                return ResourceManager.GetString("no_voice_rec", b);
            }
        }
        
        ///   Looks up a localized string similar to Voice recognition is not available on this device..
        public static string no_voice_rec_func {
            get {
                return ResourceManager.GetString("no_voice_rec_func", b);
            }
        }
        
        ///   Looks up a localized string similar to None.
        public static string none {
            get {
                return ResourceManager.GetString("none", b);
            }
        }
        
        ///   Looks up a localized string similar to Section is not accessible in book mode..
        public static string not_accessible_book_mode {
            get {
                return ResourceManager.GetString("not_accessible_book_mode", b);
            }
        }
        
        ///   Looks up a localized string similar to You will be unable to sync your songs because you are in an offline session..
        public static string not_connected_tablet {
            get {
                return ResourceManager.GetString("not_connected_tablet", b);
            }
        }
        
        ///   Looks up a localized string similar to Song is not croppable because no images have been found..
        public static string not_croppable {
            get {
                return ResourceManager.GetString("not_croppable", b);
            }
        }
        
        ///   Looks up a localized string similar to Not Specified.
        public static string not_specified_text {
            get {
                return ResourceManager.GetString("not_specified_text", b);
            }
        }
        
        ///   Looks up a localized string similar to Not a valid backup file..
        public static string not_valid_backup {
            get {
                return ResourceManager.GetString("not_valid_backup", b);
            }
        }
        
        ///   Looks up a localized string similar to Note: Because you are using the same source database every time, this does not modify anything in the existing library, so it can be run as many times as needed for testing..
        public static string note_song_library_delete_uid_Text {
            get {
                return ResourceManager.GetString("note_song_library_delete_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Notes:.
        public static string notes_uid_Text {
            get {
                return ResourceManager.GetString("notes_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Notes:.
        public static string notesLabel {
            get {
                return ResourceManager.GetString("notesLabel", b);
            }
        }
        
        ///   Looks up a localized string similar to Beats.
        public static string noteTypes_0 {
            get {
                return ResourceManager.GetString("noteTypes_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Closed.
        public static string noteTypes_1 {
            get {
                return ResourceManager.GetString("noteTypes_1", b);
            }
        }
        
        ///   Looks up a localized string similar to 2.
        public static string noteTypes_count {
            get {
                return ResourceManager.GetString("noteTypes_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Type:.
        public static string noteTypesLabel_uid_Text {
            get {
                return ResourceManager.GetString("noteTypesLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to No Text.
        public static string noText {
            get {
                return ResourceManager.GetString("noText", b);
            }
        }
        
        ///   Looks up a localized string similar to Number of Songs.
        public static string num_of_songs {
            get {
                return ResourceManager.GetString("num_of_songs", b);
            }
        }
        
        ///   Looks up a localized string similar to Number keyboard.
        public static string number_keyboard_pref {
            get {
                return ResourceManager.GetString("number_keyboard_pref", b);
            }
        }
        
        ///   Looks up a localized string similar to Enter Number:.
        public static string numberLabel {
            get {
                return ResourceManager.GetString("numberLabel", b);
            }
        }
        
        ///   Looks up a localized string similar to Number:.
        public static string numberLabel_uid_Text {
            get {
                return ResourceManager.GetString("numberLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Num Counts:.
        public static string numCounts_uid_Text {
            get {
                return ResourceManager.GetString("numCounts_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Off.
        public static string off {
            get {
                return ResourceManager.GetString("off", b);
            }
        }
        
        ///   Looks up a localized string similar to OK.
        public static string okText {
            get {
                return ResourceManager.GetString("okText", b);
            }
        }
        
        ///   Looks up a localized string similar to OK.
        public static string okText_uid_Content {
            get {
                return ResourceManager.GetString("okText_uid_Content", b);
            }
        }
        
        ///   Looks up a localized string similar to On.
        public static string on {
            get {
                return ResourceManager.GetString("on", b);
            }
        }
        
        ///   Looks up a localized string similar to OneDrive.
        public static string one_drive_label {
            get {
                return ResourceManager.GetString("one_drive_label", b);
            }
        }
        
        ///   Looks up a localized string similar to Switch the music library sync provider to Microsoft OneDrive. You must restart the app after changing this..
        public static string onedrive_switch_summary {
            get {
                return ResourceManager.GetString("onedrive_switch_summary", b);
            }
        }
        
        ///   Looks up a localized string similar to Use OneDrive?.
        public static string onedrive_switch_title {
            get {
                return ResourceManager.GetString("onedrive_switch_title", b);
            }
        }
        
        public static string oneToSixteen_0 {
            get {
                return ResourceManager.GetString("oneToSixteen_0", b);
            }
        }
        
        ///   Looks up a localized string similar to 1.
        public static string oneToSixteen_1 {
            get {
                return ResourceManager.GetString("oneToSixteen_1", b);
            }
        }
        
        ///   Looks up a localized string similar to 10.
        public static string oneToSixteen_10 {
            get {
                return ResourceManager.GetString("oneToSixteen_10", b);
            }
        }
        
        ///   Looks up a localized string similar to 11.
        public static string oneToSixteen_11 {
            get {
                return ResourceManager.GetString("oneToSixteen_11", b);
            }
        }
        
        ///   Looks up a localized string similar to 12.
        public static string oneToSixteen_12 {
            get {
                return ResourceManager.GetString("oneToSixteen_12", b);
            }
        }
        
        ///   Looks up a localized string similar to 13.
        public static string oneToSixteen_13 {
            get {
                return ResourceManager.GetString("oneToSixteen_13", b);
            }
        }
        
        ///   Looks up a localized string similar to 14.
        public static string oneToSixteen_14 {
            get {
                return ResourceManager.GetString("oneToSixteen_14", b);
            }
        }
        
        ///   Looks up a localized string similar to 15.
        public static string oneToSixteen_15 {
            get {
                return ResourceManager.GetString("oneToSixteen_15", b);
            }
        }
        
        ///   Looks up a localized string similar to 2.
        public static string oneToSixteen_2 {
            get {
                return ResourceManager.GetString("oneToSixteen_2", b);
            }
        }
        
        ///   Looks up a localized string similar to 3.
        public static string oneToSixteen_3 {
            get {
                return ResourceManager.GetString("oneToSixteen_3", b);
            }
        }
        
        ///   Looks up a localized string similar to 4.
        public static string oneToSixteen_4 {
            get {
                return ResourceManager.GetString("oneToSixteen_4", b);
            }
        }
        
        ///   Looks up a localized string similar to 5.
        public static string oneToSixteen_5 {
            get {
                return ResourceManager.GetString("oneToSixteen_5", b);
            }
        }
        
        ///   Looks up a localized string similar to 6.
        public static string oneToSixteen_6 {
            get {
                return ResourceManager.GetString("oneToSixteen_6", b);
            }
        }
        
        ///   Looks up a localized string similar to 7.
        public static string oneToSixteen_7 {
            get {
                return ResourceManager.GetString("oneToSixteen_7", b);
            }
        }
        
        ///   Looks up a localized string similar to 8.
        public static string oneToSixteen_8 {
            get {
                return ResourceManager.GetString("oneToSixteen_8", b);
            }
        }
        
        ///   Looks up a localized string similar to 9.
        public static string oneToSixteen_9 {
            get {
                return ResourceManager.GetString("oneToSixteen_9", b);
            }
        }
        
        ///   Looks up a localized string similar to 16.
        public static string oneToSixteen_count {
            get {
                return ResourceManager.GetString("oneToSixteen_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Song only allows one chord sheet for Mobile Sheets Pro..
        public static string only_one_chord_pro {
            get {
                return ResourceManager.GetString("only_one_chord_pro", b);
            }
        }
        
        ///   Looks up a localized string similar to Song only allows one text overlay..
        public static string only_one_text {
            get {
                return ResourceManager.GetString("only_one_text", b);
            }
        }
        
        ///   Looks up a localized string similar to Only show dialog if status is different.
        public static string only_show_status_dif_uid_Content {
            get {
                return ResourceManager.GetString("only_show_status_dif_uid_Content", b);
            }
        }
        
        ///   Looks up a localized string similar to Opacity.
        public static string opacity {
            get {
                return ResourceManager.GetString("opacity", b);
            }
        }
        
        ///   Looks up a localized string similar to Opacity:.
        public static string opacityLabel_uid_Text {
            get {
                return ResourceManager.GetString("opacityLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Open your musical Bookmark?.
        public static string open_bookmark_confirm {
            get {
                return ResourceManager.GetString("open_bookmark_confirm", b);
            }
        }
        
        ///   Looks up a localized string similar to Open in external editor.
        public static string open_in_external {
            get {
                return ResourceManager.GetString("open_in_external", b);
            }
        }
        
        ///   Looks up a localized string similar to Open Mouth.
        public static string open_mouth {
            get {
                return ResourceManager.GetString("open_mouth", b);
            }
        }
        
        ///   Looks up a localized string similar to An optional desciptive name of the mouth state (open mouth wide, open mouth). Hotkey defaults to &apos;.&apos; for this mouth state..
        public static string open_mouth_desc {
            get {
                return ResourceManager.GetString("open_mouth_desc", b);
            }
        }
        
        ///   Looks up a localized string similar to Open Mouth:.
        public static string open_mouth_label {
            get {
                return ResourceManager.GetString("open_mouth_label", b);
            }
        }
        
        ///   Looks up a localized string similar to Open your musical song?.
        public static string open_song_confirm {
            get {
                return ResourceManager.GetString("open_song_confirm", b);
            }
        }
        
        ///   Looks up a localized string similar to Order:.
        public static string orderLabel_uid_Text {
            get {
                return ResourceManager.GetString("orderLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Orientation.
        public static string orientation {
            get {
                return ResourceManager.GetString("orientation", b);
            }
        }
        
        ///   Looks up a localized string similar to Orientation:.
        public static string orientation_label_uid_Text {
            get {
                return ResourceManager.GetString("orientation_label_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Lock Orientation.
        public static string orientation_lock {
            get {
                return ResourceManager.GetString("orientation_lock", b);
            }
        }
        
        ///   Looks up a localized string similar to Lock Orientation.
        public static string orientation_lock_pref {
            get {
                return ResourceManager.GetString("orientation_lock_pref", b);
            }
        }
        
        ///   Looks up a localized string similar to No Rotation.
        public static string orientations_0 {
            get {
                return ResourceManager.GetString("orientations_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Vertical Rotation.
        public static string orientations_1 {
            get {
                return ResourceManager.GetString("orientations_1", b);
            }
        }
        
        ///   Looks up a localized string similar to 4.
        public static string orientations_count {
            get {
                return ResourceManager.GetString("orientations_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Original key:.
        public static string original_key {
            get {
                return ResourceManager.GetString("original_key", b);
            }
        }
        
        ///   Looks up a localized string similar to Original key:.
        public static string original_key_uid_Text {
            get {
                return ResourceManager.GetString("original_key_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Other Tools.
        public static string other_tools {
            get {
                return ResourceManager.GetString("other_tools", b);
            }
        }
        
        ///   Looks up a localized string similar to An out of memory error has occurred..
        public static string out_of_mem {
            get {
                return ResourceManager.GetString("out_of_mem", b);
            }
        }
        
        ///   Looks up a localized string similar to A postMessage rachmaninoff packet was received on the companion app but Mobile Sheets is older than the version we can support. Please upgrade Mobile Sheets. If your companion is Neos, please upgrade that..
        public static string outdated_mobilesheets_msg {
            get {
                return ResourceManager.GetString("outdated_mobilesheets_msg", b);
            }
        }
        
        ///   Looks up a localized string similar to Outdated Mobile Sheets.
        public static string outdated_mobilesheets_msg_title {
            get {
                return ResourceManager.GetString("outdated_mobilesheets_msg_title", b);
            }
        }
        
        ///   Looks up a localized string similar to MIDI OUT.
        public static string output {
            get {
                return ResourceManager.GetString("output", b);
            }
        }
        
        ///   Looks up a localized string similar to MIDI OUT:.
        public static string output_label_uid_Text {
            get {
                return ResourceManager.GetString("output_label_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to MIDI Out device:.
        public static string outputPortLabel_uid_Text {
            get {
                return ResourceManager.GetString("outputPortLabel_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Overlay Click Function.
        public static string overlay_click_pref {
            get {
                return ResourceManager.GetString("overlay_click_pref", b);
            }
        }
        
        ///   Looks up a localized string similar to Overlay Display Preferences.
        public static string overlay_display_preferences {
            get {
                return ResourceManager.GetString("overlay_display_preferences", b);
            }
        }
        
        ///   Looks up a localized string similar to Off.
        public static string overlayModesArray_0 {
            get {
                return ResourceManager.GetString("overlayModesArray_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Display overlay only.
        public static string overlayModesArray_1 {
            get {
                return ResourceManager.GetString("overlayModesArray_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Display song and overlay.
        public static string overlayModesArray_2 {
            get {
                return ResourceManager.GetString("overlayModesArray_2", b);
            }
        }
        
        ///   Looks up a localized string similar to 3.
        public static string overlayModesArray_count {
            get {
                return ResourceManager.GetString("overlayModesArray_count", b);
            }
        }
        
        ///   Looks up a localized string similar to 0.
        public static string overlayModesValues_0 {
            get {
                return ResourceManager.GetString("overlayModesValues_0", b);
            }
        }
        
        ///   Looks up a localized string similar to 1.
        public static string overlayModesValues_1 {
            get {
                return ResourceManager.GetString("overlayModesValues_1", b);
            }
        }
        
        ///   Looks up a localized string similar to 2.
        public static string overlayModesValues_2 {
            get {
                return ResourceManager.GetString("overlayModesValues_2", b);
            }
        }
        
        ///   Looks up a localized string similar to 3.
        public static string overlayModesValues_count {
            get {
                return ResourceManager.GetString("overlayModesValues_count", b);
            }
        }
        
        ///   Looks up a localized string similar to The filter {0} already exists. Would you like to overwrite it?.
        public static string overwrite_filter_prompt {
            get {
                return ResourceManager.GetString("overwrite_filter_prompt", b);
            }
        }
        
        ///   Looks up a localized string similar to Packaging song.
        public static string packaging_song {
            get {
                return ResourceManager.GetString("packaging_song", b);
            }
        }
        
        ///   Looks up a localized string similar to Packing song.
        public static string packing_song {
            get {
                return ResourceManager.GetString("packing_song", b);
            }
        }
        
        ///   Looks up a localized string similar to Page Alignment:.
        public static string page_alignment_label_uid_Text {
            get {
                return ResourceManager.GetString("page_alignment_label_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Fit Width.
        public static string page_alignment_values_0 {
            get {
                return ResourceManager.GetString("page_alignment_values_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Fit Height.
        public static string page_alignment_values_1 {
            get {
                return ResourceManager.GetString("page_alignment_values_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Fit Page.
        public static string page_alignment_values_2 {
            get {
                return ResourceManager.GetString("page_alignment_values_2", b);
            }
        }
        
        ///   Looks up a localized string similar to 3.
        public static string page_alignment_values_count {
            get {
                return ResourceManager.GetString("page_alignment_values_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Use Page Alignment.
        public static string page_alignments_0 {
            get {
                return ResourceManager.GetString("page_alignments_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Fit Width.
        public static string page_alignments_1 {
            get {
                return ResourceManager.GetString("page_alignments_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Fit Height.
        public static string page_alignments_2 {
            get {
                return ResourceManager.GetString("page_alignments_2", b);
            }
        }
        
        ///   Looks up a localized string similar to 3.
        public static string page_alignments_count {
            get {
                return ResourceManager.GetString("page_alignments_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Page Colors:.
        public static string page_color_tone_label_uid_Text {
            get {
                return ResourceManager.GetString("page_color_tone_label_uid_Text", b);
            }
        }
        
        ///   Looks up a localized string similar to Normal.
        public static string page_color_tone_values_0 {
            get {
                return ResourceManager.GetString("page_color_tone_values_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Invert.
        public static string page_color_tone_values_1 {
            get {
                return ResourceManager.GetString("page_color_tone_values_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Color Tone.
        public static string page_color_tone_values_2 {
            get {
                return ResourceManager.GetString("page_color_tone_values_2", b);
            }
        }
        
        ///   Looks up a localized string similar to Background Filter.
        public static string page_color_tone_values_3 {
            get {
                return ResourceManager.GetString("page_color_tone_values_3", b);
            }
        }
        
        ///   Looks up a localized string similar to Sepia.
        public static string page_color_tone_values_4 {
            get {
                return ResourceManager.GetString("page_color_tone_values_4", b);
            }
        }
        
        ///   Looks up a localized string similar to 5.
        public static string page_color_tone_values_count {
            get {
                return ResourceManager.GetString("page_color_tone_values_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Normal.
        public static string page_color_tones_0 {
            get {
                return ResourceManager.GetString("page_color_tones_0", b);
            }
        }
        
        ///   Looks up a localized string similar to Invert.
        public static string page_color_tones_1 {
            get {
                return ResourceManager.GetString("page_color_tones_1", b);
            }
        }
        
        ///   Looks up a localized string similar to Color Tone.
        public static string page_color_tones_2 {
            get {
                return ResourceManager.GetString("page_color_tones_2", b);
            }
        }
        
        ///   Looks up a localized string similar to Background Filter.
        public static string page_color_tones_3 {
            get {
                return ResourceManager.GetString("page_color_tones_3", b);
            }
        }
        
        ///   Looks up a localized string similar to Sepia.
        public static string page_color_tones_4 {
            get {
                return ResourceManager.GetString("page_color_tones_4", b);
            }
        }
        
        ///   Looks up a localized string similar to 5.
        public static string page_color_tones_count {
            get {
                return ResourceManager.GetString("page_color_tones_count", b);
            }
        }
        
        ///   Looks up a localized string similar to Height:.
        public static string page_height_label {
            get {
                return ResourceManager.GetString("page_height_label", b);
            }
        }
        
        ///   Looks up a localized string similar to Page Number:.
        public static string page_num_label {
            get {
                return ResourceManager.GetString("page_num_label", b);
            }
        }
        
        ///   Looks up a localized string similar to WARNING: The original playlist file could not be updated as it has been modified since it was loaded..
        public static string page_order_file_conflict {
            get {
                return ResourceManager.GetString("page_order_file_conflict", b);
            }
        }
        
        ///   Looks up a localized string similar to Playlist file modified..
        public static string page_order_file_modified {
            get {
                return ResourceManager.GetString("page_order_file_modified", b);
            }
        }
        
        ///   Looks up a localized string similar to Page Order Editor.
        public static string page_order_title {
            get {
                return ResourceManager.GetString("page_order_title", b);
            }
        }
        
        ///   Looks up a localized string similar to Page number is out of bounds..
        public static string page_out_of_bounds {
            get {
                return ResourceManager.GetString("page_out_of_bounds", b);
            }
        }
        
        ///   Looks up a localized string similar to Scaling Mode:.
        public static string page_scaling_mode_label {
            get {
                return ResourceManager.GetString("page_scaling_mode_label", b);
            }
        }
        
        ///   Looks up a localized string similar to Enter page size (e.g., 8.5 x 11 inches, or 216 x 279 mm):.
        public static string page_size_instructions {
            get {
                return ResourceManager.GetString("page_size_instructions", b);
            }
        }
        
        ///   Looks up a localized string similar to Page size (Print, PDF, or Share).
        public static string page_size_title {
            get {
                return ResourceManager.GetString("page_size_title", b);
            }
        }
    }
}
