/*
 * Holds the user-configurable settings for the main canvas view as static members of
 * DisplayConfig, with groups of integer constants that name the choices for each multi-option
 * setting. Every setting starts at a built-in default. HandleChanges then overwrites most of them
 * from a PreferenceDocument. It reads booleans and ints directly, and it maps stored option
 * strings to the matching constant by comparing them with strings from Strings.INSTANCE. Because
 * all state is static and shared, readers see the built-in defaults until HandleChanges runs, and
 * each later call replaces the values in place.
 */
namespace MobileSheetsPro;

using System;
using Utility;

/*
 * This class holds all of the user configurable variables that control the main (canvas) view.
 * */
public class DisplayConfig
{
    /// <summary>
    /// Values held by PageSliderVisibility. HandleChanges produces HIDDEN or ALWAYS only from their
    /// specific option strings, and any other string gives OVERLAY.
    /// </summary>
    public const int PAGE_SLIDER_HIDDEN = 0;
    public const int PAGE_SLIDER_OVERLAY = 1;
    public const int PAGE_SLIDER_ALWAYS = 2;

    /// <summary>
    /// Values held by OverlayMode, chosen in HandleChanges from the overlay-mode option string.
    /// </summary>
    public const int OVERLAY_SINGLE_TAP = 0;
    public const int OVERLAY_LONG_PRESS = 1;
    public const int OVERLAY_SWIPE = 2;

    /// <summary>
    /// Values held by BkColor. HandleChanges gives WHITE only for the white option string, and
    /// everything else gives BLACK.
    /// </summary>
    public const int BACKGROUND_COLOR_BLACK = 0;
    public const int BACKGROUND_COLOR_WHITE = 1;

    /// <summary>
    /// Values held by ShowNextUp, mapped from the next-up option string in HandleChanges.
    /// </summary>
    public const int SHOW_NEXT_UP_NEVER = 0;
    public const int SHOW_NEXT_UP_BEFORE_NEXT_SONG = 1;
    public const int SHOW_NEXT_UP_ALWAYS = 2;

    /// <summary>
    /// Values held by PageColorTone, mapped from one of five option strings in HandleChanges.
    /// </summary>
    public const int PAGE_COLOR_TONE_NONE = 0;
    public const int PAGE_COLOR_TONE_SEPIA = 1;
    public const int PAGE_COLOR_TONE_GRAY = 2;
    public const int PAGE_COLOR_TONE_COOL = 3;
    public const int PAGE_COLOR_TONE_CUSTOM = 4;

    /// <summary>
    /// Values for ApplyZoomSetting and ApplyPanSetting. Both are read as raw ints from preferences,
    /// so a stored number outside 0 to 3 is kept as is.
    /// </summary>
    public const int APPLY_CURRENT_PAGE_ONLY = 0;
    public const int APPLY_ALL_PAGES_CURRENT_FILE = 1;
    public const int APPLY_ALL_PAGES_ALL_FILES = 2;
    public const int APPLY_ALL_PAGES_IN_SETLIST = 3;

    /// <summary>
    /// Values for QuickActionBoxLocation, which is also read as a raw int without a range check.
    /// </summary>
    public const int QAB_DISABLED = 0;
    public const int QAB_TOP_LEFT_CORNER = 1;
    public const int QAB_TOP_RIGHT_CORNER = 2;
    public const int QAB_BOTTOM_LEFT_CORNER = 3;
    public const int QAB_BOTTOM_RIGHT_CORNER = 4;

    /// <summary>
    /// Values held by PageAlignment, mapped from the alignment option string in HandleChanges.
    /// </summary>
    public const int PAGE_ALIGNMENT_TOP = 0;
    public const int PAGE_ALIGNMENT_CENTER = 1;
    public const int PAGE_ALIGNMENT_BOTTOM = 2;

    /// <summary>
    /// These constants are not referenced within this class. CapoPosition and ClockPosition hold
    /// raw ints read straight from preferences.
    /// </summary>
    public const int CAPO_TOP_LEFT = 0;
    public const int CAPO_TOP_RIGHT = 1;
    public const int CAPO_BOTTOM_LEFT = 2;
    public const int CAPO_BOTTOM_RIGHT = 3;

    /// <summary>
    /// Values held by ForceOrientation, mapped from one of five orientation option strings in
    /// HandleChanges.
    /// </summary>
    public const int FORCE_ORIENTATION_NONE = 0;
    public const int FORCE_ORIENTATION_PORTRAIT = 1;
    public const int FORCE_ORIENTATION_LANDSCAPE = 2;
    public const int FORCE_ORIENTATION_FLIPPED_PORTRAIT = 3;
    public const int FORCE_ORIENTATION_FLIPPED_LANDSCAPE = 4;

    /// <summary>
    /// Values for ImageQuality, which starts at HIGH and is not changed by HandleChanges.
    /// </summary>
    public const int IMAGE_QUALITY_LOW = 0;
    public const int IMAGE_QUALITY_NORMAL = 1;
    public const int IMAGE_QUALITY_HIGH = 2;

    public static bool UseHalfPageTurn { get; set; } = false;

    /// <summary>
    /// Read from the half-page-turn indicator preference, with true as the fallback when the key is
    /// absent.
    /// </summary>
    public static bool ShowPreview { get; set; } = true;

    public static bool OnlyPreviewPages { get; set; } = false;

    /// <summary>
    /// Starts true, but HandleChanges falls back to false when the key is absent, so the value
    /// before the first call can differ from the value after it.
    /// </summary>
    public static bool ShowHalfPageLand { get; set; } = true;

    public static bool UseVertHalfPageTurns { get; set; } = false;

    /// <summary>
    /// This is a mutable static field, not a const. It serves both as the initial LinkRadiusDefault
    /// and as the fallback inside HandleChanges, so changing it at run time changes that fallback
    /// too.
    /// </summary>
    public static int DEFAULT_LINK_RADIUS = 28;

    // Background color
    public static int BkColor { get; set; } = BACKGROUND_COLOR_BLACK;

    //colors
    public static int AnnBackColor = CommonUtils.ToInt32Unchecked(0xffaaaaaa);
    /// <summary>
    /// The hex literals exceed int.MaxValue, so ToInt32Unchecked reinterprets their bits as a
    /// signed int. With a top byte of 0xff, each result is negative.
    /// </summary>
    public static int Sepia = CommonUtils.ToInt32Unchecked(0xfffff2d1);
    public static int Gray = CommonUtils.ToInt32Unchecked(0xffd9d9d9);
    public static int Cool = CommonUtils.ToInt32Unchecked(0xffdedeff);

    // Repeat songs
    public static bool RepeatSongs { get; set; } = false;

    // Performance mode
    public static bool PerformanceMode { get; set; } = false;

    // Night mode
    public static bool NightMode { get; set; } = false;

    // Use dark theme
    public static bool UseDarkTheme { get; set; } = false;

    // Show Next-up setting
    public static int ShowNextUp { get; set; } = DisplayConfig.SHOW_NEXT_UP_NEVER;

    // Page color tone
    public static int PageColorTone { get; set; } = PAGE_COLOR_TONE_NONE;
    /// <summary>
    /// HandleChanges reads this on every call, whatever PageColorTone is set to.
    /// </summary>
    public static int CustomColorTone { get; set; } = Colors.WHITE;

    // Link radius default value
    public static int LinkRadiusDefault { get; set; } = DEFAULT_LINK_RADIUS;

    // Pinch to zoom
    public static bool EnablePinchZoom { get; set; } = true;

    // The display engine's adapters zoom when pinch zoom is on.
    public static bool SupportZoom => EnablePinchZoom;

    /// <summary>
    /// Not read by HandleChanges, so it keeps its initial value unless set elsewhere.
    /// </summary>
    public static bool ConvertTwoPageToScroll { get; set; } = false;

    // Allow zooming out to less than 100%
    public static bool AllowZoomOutLessThan100 { get; set; } = false;

    // High quality zoom
    public static bool HighQualityZoomEnabled { get; set; } = false;

    // Reset pan offset and zoom after each song.
    public static bool ResetPanAndZoomOnLoad { get; set; } = false;

    // Half page slider color
    public static int DefaultHalfPageSliderColor = CommonUtils.ToInt32Unchecked(0xff7fb9e6);
    /// <summary>
    /// Copied from DefaultHalfPageSliderColor when the type is initialized. HandleChanges uses the
    /// current DefaultHalfPageSliderColor as its fallback, and both are public fields that can be
    /// reassigned.
    /// </summary>
    public static int HalfPageSliderColor = DefaultHalfPageSliderColor;

    // Which pages zoom and pan changes apply to
    public static int ApplyZoomSetting { get; set; } = APPLY_ALL_PAGES_CURRENT_FILE;
    /// <summary>
    /// Defaults differ from ApplyZoomSetting: zoom applies to all pages of the current file, while
    /// pan applies only to the current page.
    /// </summary>
    public static int ApplyPanSetting { get; set; } = APPLY_CURRENT_PAGE_ONLY;

    // Page alignment
    public static int PageAlignment { get; set; } = PAGE_ALIGNMENT_TOP;

    // Formatting titles
    public static bool UseTitleFormatting { get; set; } = true;

    // Align first page to the top
    public static bool AlignFirstToTop { get; set; } = false;

    // Hide cursor in performance mode
    public static bool HideCursorInPerf { get; set; } = false;

    /// <summary>
    /// Not backed by a preference. HandleChanges leaves it untouched, so it holds whatever was last
    /// assigned.
    /// </summary>
    public static bool CursorIsVisible { get; set; } = true;

    // Force orientation
    public static int ForceOrientation { get; set; } = FORCE_ORIENTATION_NONE;

    // Scroll between songs
    public static bool ScrollBetweenSongs { get; set; } = false;

    // Show the half page indicator on all pages.
    public static bool ShowHalfPageIndicatorAllPages { get; set; } = false;

    // Remove gaps between pages
    public static bool RemoveGaps { get; set; } = false;

    // Setting for whether or not the device supports open GL
    public static bool SupportsOpenGL { get; set; } = false;

    // Use open GL
    public static bool UseOpenGL { get; set; } = true;

    // Bicubic interpolation
    public static bool UseBicubic { get; set; } = false;

    // Page slider bar
    public static int PageSliderVisibility { get; set; } = PAGE_SLIDER_OVERLAY;

    // Always show the title bar
    public static bool AlwaysShowTitleBar { get; set; } = false;

    // Show the caption title bar
    public static bool ShowCaptionTitleBar { get; set; } = false;

    // Separate Songs In Two Page Mode
    public static bool SeparateSongsInTwoPageMode { get; set; } = false;

    // Overlay mode to show the software button overlay.
    public static int OverlayMode { get; set; } = OVERLAY_SINGLE_TAP;

    // Turn pages immediately?
    public static bool InstantPageTurns { get; set; } = false;

    // Where to draw the quick action box
    public static int QuickActionBoxLocation { get; set; } = QAB_BOTTOM_RIGHT_CORNER;

    // Song notes text size
    public static int SongNotesTextSize { get; set; } = 24;
    /// <summary>
    /// A raw int read from preferences with 0 as the fallback, and no range check.
    /// </summary>
    public static int SongNotesTextAlignment { get; set; } = 0;

    // Draw highlight behind annotations
    public static bool DrawHighlightBehind { get; set; } = false;

    // Image quality
    public static int ImageQuality { get; set; } = IMAGE_QUALITY_HIGH;

    /// <summary>
    /// Every capo setting below is reloaded in HandleChanges, with fallbacks equal to these initial
    /// values.
    /// </summary>
    public static bool ShowCapoOnScore { get; set; } = false;
    public static int CapoPosition { get; set; } = 1;
    public static bool ShowCapoOnNextUpBar { get; set; } = false;
    public static int CapoTextSize { get; set; } = 16;
    public static bool CapoBold { get; set; } = false;
    public static bool CapoItalic { get; set; } = false;
    public static int CapoColor { get; set; } = Colors.BLACK;
    public static int CapoBackgroundColor { get; set; } = Colors.WHITE;

    /// <summary>
    /// Every clock setting below is reloaded in HandleChanges, with fallbacks equal to these
    /// initial values.
    /// </summary>
    public static bool ShowClockOnScore { get; set; } = false;
    public static int ClockPosition { get; set; } = 1;
    public static int ClockTextSize { get; set; } = 16;
    public static bool ClockBold { get; set; } = false;
    public static bool ClockItalic { get; set; } = false;
    /// <summary>
    /// A public field rather than a property like its neighbours. HandleChanges still assigns it
    /// with the other clock settings.
    /// </summary>
    public static int ClockColor = Colors.BLACK;
    public static int ClockBackgroundColor { get; set; } = Colors.WHITE;

    /// <summary>
    /// Density is a double initialized from a float literal. Neither Density nor Dpi is set by
    /// HandleChanges.
    /// </summary>
    public static double Density { get; set; } = 1.0f;
    public static float Dpi { get; set; } = 96;

    /// <summary>
    /// Reloads every preference-backed setting from prefs, which must not be null. For the next-up,
    /// tone, orientation, overlay and alignment choices, a stored string that matches no option
    /// leaves the previous value in place. The page slider and background colour instead fall back
    /// to OVERLAY and BLACK. For example, an unrecognized orientation string keeps the last
    /// ForceOrientation, while an unrecognized background string forces BLACK.
    /// </summary>
    public static void HandleChanges(PreferenceDocument prefs)
    {
        // Boolean prefs
        UseHalfPageTurn = prefs.GetBoolean(Strings.INSTANCE.getPLAY_USE_HALF_PAGE_TURNS_KEY(), false);
        UseVertHalfPageTurns = prefs.GetBoolean(Strings.INSTANCE.getPLAY_USE_VERTICAL_HALF_PAGE_KEY(), false);
        ShowPreview = prefs.GetBoolean(Strings.INSTANCE.getPLAY_SHOW_HALF_PAGE_TURN_INDICATOR_KEY(), true);
        OnlyPreviewPages = prefs.GetBoolean(Strings.INSTANCE.getPLAY_ONLY_USE_HALF_PAGE_ON_MULTIPAGE_KEY(), false);
        // The fallback here is false, unlike the initializer of true.
        ShowHalfPageLand = prefs.GetBoolean(Strings.INSTANCE.getPLAY_USE_HALF_PAGE_IN_LAND_KEY(), false);
        AlwaysShowTitleBar = prefs.GetBoolean(Strings.INSTANCE.getPLAY_ALWAYS_HIDE_TITLE_BAR_KEY(), false);
        ShowCaptionTitleBar = prefs.GetBoolean(Strings.INSTANCE.getPLAY_SHOW_CAPTION_TITLE_BAR_KEY(), false);
        PerformanceMode = prefs.GetBoolean(Strings.INSTANCE.getGENERAL_PERFORMANCE_MODE_KEY(), false);
        // Stored as an int preference, so whatever number was saved is used unchanged.
        ApplyZoomSetting = prefs.GetInt(Strings.INSTANCE.getPLAY_SHOW_ZOOM_APPLY_KEY(), APPLY_ALL_PAGES_CURRENT_FILE);
        ApplyPanSetting = prefs.GetInt(Strings.INSTANCE.getPLAY_SHOW_PAN_APPLY_KEY(), APPLY_CURRENT_PAGE_ONLY);
        RepeatSongs = prefs.GetBoolean(Strings.INSTANCE.getPLAY_REPEAT_SONG_KEY(), false);
        InstantPageTurns = prefs.GetBoolean(Strings.INSTANCE.getPLAY_INSTANT_PAGE_TURNS_KEY(), false);
        SeparateSongsInTwoPageMode = prefs.GetBoolean(Strings.INSTANCE.getPLAY_SEPARATE_SONGS_TWO_PAGE_KEY(), false);
        UseTitleFormatting = prefs.GetBoolean(Strings.INSTANCE.getPLAY_USE_TITLE_FORMATTING_KEY(), true);
        QuickActionBoxLocation = prefs.GetInt(Strings.INSTANCE.getPLAY_QUICK_BOX_KEY(), QAB_BOTTOM_RIGHT_CORNER);
        SongNotesTextSize = prefs.GetInt(Strings.INSTANCE.getPLAY_ANNOTATION_TEXT_SIZE_KEY(), 24);
        SongNotesTextAlignment = prefs.GetInt(Strings.INSTANCE.getPLAY_ANNOTATION_TEXT_ALIGNMENT_KEY(), 0);
        AlignFirstToTop = prefs.GetBoolean(Strings.INSTANCE.getButtons_align_first_to_top(), false);
        HideCursorInPerf = prefs.GetBoolean(Strings.INSTANCE.getPLAY_HIDE_CURSOR_IN_PERF(), false);
        DrawHighlightBehind = prefs.GetBoolean(Strings.INSTANCE.getPLAY_DRAW_HIGHLIGHT_BEHIND(), false);
        ScrollBetweenSongs = prefs.GetBoolean(Strings.INSTANCE.getPLAY_SCROLL_BETWEEN_SONGS_KEY(), false);
        ShowHalfPageIndicatorAllPages = prefs.GetBoolean(Strings.INSTANCE.getPLAY_SHOW_HALF_PAGE_INDICATOR_ALL_PAGES_KEY(), false);
        // The fallback is the current DefaultHalfPageSliderColor, not a fixed literal.
        HalfPageSliderColor = prefs.GetInt(Strings.INSTANCE.getPLAY_HALF_PAGE_SLIDER_COLOR(), DefaultHalfPageSliderColor);
        RemoveGaps = prefs.GetBoolean(Strings.INSTANCE.getPLAY_REMOVE_GAPS_KEY(), false);
        // Read without consulting SupportsOpenGL, which this method never sets.
        UseOpenGL = prefs.GetBoolean(Strings.INSTANCE.getPLAY_USE_OPEN_GL_KEY(), true);
        UseBicubic = prefs.GetBoolean(Strings.INSTANCE.getPLAY_BICUBIC_KEY(), false);

        //Capo:
        ShowCapoOnScore = prefs.GetBoolean(Strings.INSTANCE.getPlay_capo_show_key(), false);
        // A raw int with fallback 1, and not checked against any range.
        CapoPosition = prefs.GetInt(Strings.INSTANCE.getPlay_capo_position_key(), 1);
        ShowCapoOnNextUpBar = prefs.GetBoolean(Strings.INSTANCE.getPLAY_SHOW_CAPO_NEXT_UP_KEY(), false);
        CapoTextSize = prefs.GetInt(Strings.INSTANCE.getPlay_PDF_capo_text_size_key(), 16);
        CapoBold = prefs.GetBoolean(Strings.INSTANCE.getPlay_PDF_capo_text_bold_key(), false);
        CapoItalic = prefs.GetBoolean(Strings.INSTANCE.getPlay_PDF_capo_text_italic_key(), false);
        CapoColor = prefs.GetInt(Strings.INSTANCE.getPlay_PDF_capo_text_color_key(), Colors.BLACK);
        CapoBackgroundColor = prefs.GetInt(Strings.INSTANCE.getPlay_PDF_capo_bg_color_key(), Colors.WHITE);

        //Clock:
        ShowClockOnScore = prefs.GetBoolean(Strings.INSTANCE.getPlay_clock_show_key(), false);
        ClockPosition = prefs.GetInt(Strings.INSTANCE.getPlay_clock_position_key(), 1);
        ClockTextSize = prefs.GetInt(Strings.INSTANCE.getPlay_PDF_clock_text_size_key(), 16);
        ClockBold = prefs.GetBoolean(Strings.INSTANCE.getPlay_PDF_clock_text_bold_key(), false);
        ClockItalic = prefs.GetBoolean(Strings.INSTANCE.getPlay_PDF_clock_text_italic_key(), false);
        ClockColor = prefs.GetInt(Strings.INSTANCE.getPlay_PDF_clock_text_color_key(), Colors.BLACK);
        ClockBackgroundColor = prefs.GetInt(Strings.INSTANCE.getPlay_PDF_clock_bg_color_key(), Colors.WHITE);
        // SupportZoom reads this value, so reloading it also changes SupportZoom.
        EnablePinchZoom = prefs.GetBoolean(Strings.INSTANCE.getPlay_pinch_to_zoom_key(), true);
        AllowZoomOutLessThan100 = prefs.GetBoolean(Strings.INSTANCE.getPlay_zoom_less_than_100_key(), false);
        HighQualityZoomEnabled = prefs.GetBoolean(Strings.INSTANCE.getPlay_high_quality_zoom_key(), false);
        ResetPanAndZoomOnLoad = prefs.GetBoolean(Strings.INSTANCE.getPlay_reset_zoom_and_pan_key(), false);

        // Next-up visibility
        String nextUpColorTone = prefs.GetString(Strings.INSTANCE.getPLAY_SHOW_NEXT_UP_KEY(), Strings.INSTANCE.getPLAY_SHOW_NEXT_UP_NEVER());
        // Exact string matches only. If the stored string matches none of the three options,
        // ShowNextUp keeps its previous value.
        if(nextUpColorTone.Equals(Strings.INSTANCE.getPLAY_SHOW_NEXT_UP_NEVER()))
            ShowNextUp = SHOW_NEXT_UP_NEVER;
        else if(nextUpColorTone.Equals(Strings.INSTANCE.getPLAY_SHOW_NEXT_UP_PRE_SONG()))
            ShowNextUp = SHOW_NEXT_UP_BEFORE_NEXT_SONG;
        else if(nextUpColorTone.Equals(Strings.INSTANCE.getPLAY_SHOW_NEXT_UP_ALWAYS()))
            ShowNextUp = SHOW_NEXT_UP_ALWAYS;

        // Custom page color tone
        CustomColorTone = prefs.GetInt(Strings.INSTANCE.getPLAY_PAGE_COLOR_TONE_CUSTOM_COLOR(), Colors.WHITE);

        // Page color tone
        String pageColorTone = prefs.GetString(Strings.INSTANCE.getPLAY_PAGE_COLOR_TONE_KEY(), Strings.INSTANCE.getPLAY_PAGE_COLOR_TONE_NONE());
        // If the stored tone matches none of the five option strings, PageColorTone keeps its
        // previous value.
        if(pageColorTone.Equals(Strings.INSTANCE.getPLAY_PAGE_COLOR_TONE_NONE()))
            PageColorTone = PAGE_COLOR_TONE_NONE;
        else if(pageColorTone.Equals(Strings.INSTANCE.getPLAY_PAGE_COLOR_TONE_SEPIA()))
            PageColorTone = PAGE_COLOR_TONE_SEPIA;
        else if(pageColorTone.Equals(Strings.INSTANCE.getPLAY_PAGE_COLOR_TONE_GRAY()))
            PageColorTone = PAGE_COLOR_TONE_GRAY;
        else if(pageColorTone.Equals(Strings.INSTANCE.getPLAY_PAGE_COLOR_TONE_COOL()))
            PageColorTone = PAGE_COLOR_TONE_COOL;
        else if(pageColorTone.Equals(Strings.INSTANCE.getPLAY_PAGE_COLOR_TONE_CUSTOM()))
            PageColorTone = PAGE_COLOR_TONE_CUSTOM;

        // Force orientation
        String orientation = prefs.GetString(Strings.INSTANCE.getForce_orientation_key(), Strings.INSTANCE.getForce_orientation_none());
        // If the stored orientation matches none of the five option strings, ForceOrientation
        // keeps its previous value.
        if(orientation.Equals(Strings.INSTANCE.getForce_orientation_none()))
            ForceOrientation = FORCE_ORIENTATION_NONE;
        else if(orientation.Equals(Strings.INSTANCE.getForce_orientation_portrait()))
            ForceOrientation = FORCE_ORIENTATION_PORTRAIT;
        else if(orientation.Equals(Strings.INSTANCE.getForce_orientation_landscape()))
            ForceOrientation = FORCE_ORIENTATION_LANDSCAPE;
        else if(orientation.Equals(Strings.INSTANCE.getForce_orientation_flipped_portrait()))
            ForceOrientation = FORCE_ORIENTATION_FLIPPED_PORTRAIT;
        else if(orientation.Equals(Strings.INSTANCE.getForce_orientation_flipped_landscape()))
            ForceOrientation = FORCE_ORIENTATION_FLIPPED_LANDSCAPE;

        // Link radius
        LinkRadiusDefault = DEFAULT_LINK_RADIUS;
        // LinkRadiusDefault is reset to DEFAULT_LINK_RADIUS just above, so a failed parse cannot
        // leave an older value behind. Traces: "40" gives 40; "abc" fails TryParse and stays at
        // 28; "0" or "-5" parse, then the check below restores 28.
        int linkRadius = 0;
        if(Int32.TryParse(prefs.GetString(Strings.INSTANCE.getGeneral_link_radius_key(), DEFAULT_LINK_RADIUS.ToString()), out linkRadius))
            LinkRadiusDefault = linkRadius;
        // Use default if conversion yields a non-positive value
        if(LinkRadiusDefault <= 0)
            LinkRadiusDefault = DEFAULT_LINK_RADIUS;

        // Page slider
        String pageSliderOption = prefs.GetString(Strings.INSTANCE.getPlay_page_slider_key(), Strings.INSTANCE.getPlay_page_slider_default());
        // Starts at OVERLAY, so any string other than the never or always option, including an
        // unrecognized one, ends as OVERLAY.
        int visibility = PAGE_SLIDER_OVERLAY; // Default value
        if(pageSliderOption.Equals(Strings.INSTANCE.getPlay_page_slider_never()))
            visibility = DisplayConfig.PAGE_SLIDER_HIDDEN;
        else if(pageSliderOption.Equals(Strings.INSTANCE.getPlay_page_slider_always()))
            visibility = DisplayConfig.PAGE_SLIDER_ALWAYS;
        // Assigned once after the choice is made, so the property is always set to one of the
        // three slider constants.
        PageSliderVisibility = visibility;

        // Background color
        String bkColor = prefs.GetString(Strings.INSTANCE.getPlay_background_color_key(), Strings.INSTANCE.getPlay_background_color_default());
        // Only an exact match with the white option string gives WHITE, and anything else gives
        // BLACK.
        if(bkColor.Equals(Strings.INSTANCE.getPlay_background_color_white()))
            BkColor = DisplayConfig.BACKGROUND_COLOR_WHITE;
        else // Default is black
            BkColor = DisplayConfig.BACKGROUND_COLOR_BLACK;

        // Software overlay
        String overlay = prefs.GetString(Strings.INSTANCE.getPlay_overlay_mode_key(), Strings.INSTANCE.getPlay_overlay_mode_single_tap());
        // If the stored overlay string matches none of the three options, OverlayMode keeps its
        // previous value.
        if(overlay.Equals(Strings.INSTANCE.getPlay_overlay_mode_single_tap()))
            OverlayMode = DisplayConfig.OVERLAY_SINGLE_TAP;
        else if(overlay.Equals(Strings.INSTANCE.getPlay_overlay_mode_long_press()))
            OverlayMode = DisplayConfig.OVERLAY_LONG_PRESS;
        else if(overlay.Equals(Strings.INSTANCE.getPlay_overlay_mode_swipe()))
            OverlayMode = DisplayConfig.OVERLAY_SWIPE;

        // Page alignment
        String alignment = prefs.GetString(Strings.INSTANCE.getPlay_page_alignment_key(), Strings.INSTANCE.getPlay_page_alignment_top());
        // If the stored alignment string matches none of the three options, PageAlignment keeps
        // its previous value.
        if(alignment.Equals(Strings.INSTANCE.getPlay_page_alignment_top()))
            PageAlignment = PAGE_ALIGNMENT_TOP;
        else if(alignment.Equals(Strings.INSTANCE.getPlay_page_alignment_center()))
            PageAlignment = PAGE_ALIGNMENT_CENTER;
        else if(alignment.Equals(Strings.INSTANCE.getPlay_page_alignment_bottom()))
            PageAlignment = PAGE_ALIGNMENT_BOTTOM;
    }
}
