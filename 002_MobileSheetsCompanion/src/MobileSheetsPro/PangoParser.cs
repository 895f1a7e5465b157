/*
 * Turns one line of text that may hold Pango-style tags and bracketed chords into a PangoLine made
 * of formatted spans. SplitLine walks the characters with a ParserState that holds the position,
 * the pending text (curWord) and a stack of open elements and chords. On '<' it calls ParseTag,
 * which closes or opens an element and hands attributes to ParseSpanAttributes. Pending text is
 * flushed into the span list whenever the formatting changes, and it takes the formatting of the
 * top of the stack. When a tag cannot be parsed, the position is restored and the '<' is kept as
 * text.
 */
using MobileSheets.Services.Navigation;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace MobileSheetsPro
{
    /**
    * For more info about the Pango Markup Language, see: https://docs.gtk.org/Pango/pango_markup.html
    * However, the parser does not support all of the tags listed there.
    * Supported tags are:
    * <b>, <big>, <i>, <s>, <sub>, <sup>, <small>, <tt>, <u>, <span> with attributes:
    *  font, font_size, font_family, font_weight, font_features, font_style, size, weight,
    *  foreground, fgcolor, color, background, bgcolor, alpha, background_alpha,
    *  underline, strikethrough, strikethrough_color, underline_color, overline, overline_color
    */
    public class PangoParser
    {
        /// <summary>
        /// The private constructor keeps callers from creating instances; parsing goes through the
        /// static methods.
        /// </summary>
        private PangoParser()
        {
        }

        /// <summary>
        /// Mutable cursor shared by SplitLine, ParseTag and ParseSpanAttributes; each of them
        /// advances pos and reads or flushes curWord.
        /// </summary>
        public class ParserState
        {
            /// <summary>
            /// Text read since the last flush that has not yet been given to a span.
            /// </summary>
            public StringBuilder curWord = new StringBuilder();
            /// <summary>
            /// Open elements and chords. The top gives the formatting for new text. A chord span
            /// can be on it twice when a tag opens inside that chord.
            /// </summary>
            public Stack<PangoSpanElement> spanStack = new ();

            public bool inChord = false;
            /// <summary>
            /// Set when a chord starts with "[*". Tags inside such a chord become ordinary nested
            /// elements instead of restyling the chord span.
            /// </summary>
            public bool inAnnotation = false;

            public int pos = 0;

            /// <summary>
            /// SplitLine sets this to the PangoLine's own list, so every Add here goes straight
            /// into the result.
            /// </summary>
            public List<PangoSpan> spans;
            public char[] chars;
            public int len;
            public StringBuilder builder;

            public ParserState(char[] chars)
            {
                this.chars = chars;
                this.len = chars.Length;
                this.builder = new StringBuilder(len);
            }

            /// <summary>
            /// True when a character follows the current one; with len 3, pos 1 gives true and pos
            /// 2 gives false.
            /// </summary>
            public bool HasNext()
            {
                return pos + 1 < len;
            }

            public bool AtEnd()
            {
                return pos >= len;
            }

            public char Current()
            {
                return chars[pos];
            }
        }

        /// <summary>
        /// Any character whose code is at or below a space counts as blank, so "\t ab" gives "ab".
        /// The same instance is returned when nothing is trimmed.
        /// </summary>
        public static string TrimStart(string str)
        {
            int len = str.Length;
            int st = 0;
            while (st < len && !(str[st] > ' '))
            {
                st++;
            }
            return st > 0 ? str.Substring(st) : str;
        }

        /// <summary>
        /// Same blank rule as TrimStart from the right; "ab  " gives "ab", and an empty or
        /// all-blank string gives "".
        /// </summary>
        public static string TrimEnd(string str)
        {
            int len = str.Length;
            while (len > 0 && !(str[len - 1] > ' '))
            {
                len--;
            }
            return len > 0 ? str.Substring(0, len) : "";
        }

        /// <summary>
        /// The height flag and density are passed into every span created here, so all spans of the
        /// line share them.
        /// </summary>
        public static PangoLine SplitLine(string line, bool useNewHeightMeasurement, double density)
        {
            PangoLine pl = new PangoLine(density);
            // When the line lacks the string returned by j.a(43583), the whole line becomes one
            // unformatted span without any parsing.
            if (!line.Contains(j.a(43583))) {
                pl.Add(new PangoSpanElement(TrimEnd(line), useNewHeightMeasurement, density));
                return pl;
            }

            PangoParser.ParserState state = new PangoParser.ParserState(line.ToCharArray());
            state.spans = pl.Spans;
            while (state.pos < state.len)
            {
                char c = state.Current();

                // A '<' is tried as a tag only if another character follows; a final '<' falls
                // through to plain text.
                if (c == '<' && state.HasNext())
                {
                    int old = state.pos;
                    state.pos++;
                    // On failure pos goes back to just after '<' and the '<' joins the text. The
                    // continue skips the pos++ below, because pos already points at the next
                    // character.
                    if (!ParseTag(state, useNewHeightMeasurement, density))
                    {
                        state.pos = old + 1;
                        state.curWord.Append(c); // not a tag after all
                        continue;
                    }
                    else
                    {
                        // ParseTag leaves pos on the closing '>', which the pos++ at the end of
                        // the loop steps past.
                        state.curWord.Clear();
                    }
                }
                else if (c == '[')
                {
                    // chord found
                    if (state.HasNext())
                    {
                        state.pos++;
                        state.inChord = true;
                        // pos now sits on the character after '['; a '*' there marks an
                        // annotation.
                        state.inAnnotation = state.Current() == '*';
                        PangoSpan newSpan;
                        // Text read before the chord is flushed with the formatting of the
                        // enclosing element. An annotation copies that formatting, while a regular
                        // chord starts from default formatting.
                        if(state.spanStack.Count > 0) {
                            PangoSpan lastSpan = state.spanStack.Peek().CloneSpan();
                            lastSpan.Text = state.curWord.ToString();
                            if (lastSpan.Text.Length > 0)
                            {
                                state.spans.Add(lastSpan);
                            }

                            if (state.inAnnotation)
                            {
                                newSpan = lastSpan.CloneSpan();
                                newSpan.Text = "";
                            }
                            else
                            {
                                newSpan = new PangoSpanElement(density);
                                newSpan.UseNewHeightMeasurement = useNewHeightMeasurement;
                            }
                        }else {
                            newSpan = new PangoSpanElement(density);
                            newSpan.UseNewHeightMeasurement = useNewHeightMeasurement;
                            string text = state.curWord.ToString();
                            if (text.Length > 0)
                            {
                                state.spans.Add(new PangoSpanElement(text, useNewHeightMeasurement, density));
                            }
                        }

                        newSpan.InChord = true;
                        state.curWord.Clear();
                        state.spanStack.Push((PangoSpanElement)newSpan);
                        // Chord text keeps its brackets, so it starts with '['. The character
                        // after it is appended here and skipped by the pos++ below. If it is '<',
                        // the loop continues without advancing so that the tag is parsed next. A
                        // '[' at the very end of the line is not added to any text.
                        state.curWord.Append(c);

                        if (state.Current() != '<') state.curWord.Append(state.Current());
                        else continue;
                    }
                }
                else if (c == ']')
                {
                    // Outside a chord, ']' simply stays in the text.
                    state.curWord.Append(c);
                    if (state.inChord)
                    {
                        state.inChord = false;
                        if (state.curWord.Length > 0)
                        {
                            string chord = state.curWord.ToString();
                            if (chord.Length > 0)
                            {
                                // The chord span receives the whole bracketed text, e.g. "[Am]".
                                state.spanStack.Peek().AddText(chord);

                                // finish the span
                                var lastChord = state.spanStack.Pop();
                                // A closing tag inside the chord may already have added this same
                                // object (ParseTag adds the popped span), so it is added only if
                                // it is not already the last entry.
                                if (state.spans.Count == 0 || state.spans[state.spans.Count - 1] != lastChord) {
                                    state.spans.Add(lastChord);
                                }
                                state.curWord.Clear();
                            }else {
                                state.spanStack.Pop();
                            }

                        }else {
                            state.spanStack.Pop();
                        }

                        if (state.spanStack.Count > 0)
                        {
                            // After a nested chord closes, the chord state of the span below it is
                            // restored.
                            state.inChord = state.spanStack.Peek().InChord;
                        }
                        state.curWord.Clear();
                    }
                }
                else
                {
                    state.curWord.Append(c);
                }
                state.pos++;
            }

            // Leftover text takes the formatting of the innermost open span, so tags left unclosed
            // still apply to the end of the line.
            if (state.curWord.Length > 0)
            {
                if (state.spanStack.Count > 0)
                {
                    PangoSpan last = state.spanStack.Peek().CloneSpan();
                    last.Text = state.curWord.ToString();
                    if (last.Text.Length > 0)
                    {
                        pl.Spans.Add(last);
                    }
                }
                else
                {
                    pl.Spans.Add(new PangoSpanElement(state.curWord.ToString(), useNewHeightMeasurement, density));
                }
            }

            // Only the last span is trimmed, which removes trailing blanks of the line. The loop
            // steps i back after each RemoveAt, so the element shifted into that index is checked
            // too.
            if(pl.Spans.Count > 0) {
                pl.Last().Text = TrimEnd(pl.Last().Text);
                for(int i=0; i<pl.Spans.Count; i++) {
                    if (pl.Spans[i].Text.Length == 0)
                    {
                        pl.Spans.RemoveAt(i);
                        i--;
                    }
                }
                pl.RefreshMaps();
                return pl;
            }else {
                // Nothing was produced, e.g. for "<b></b>": the element is opened and closed with
                // no text, so its span is dropped. The raw line is then kept as plain text.
                pl.Add(new PangoSpanElement(TrimEnd(line), useNewHeightMeasurement, density));
                return pl;
            }
        }

        /// <summary>
        /// Entered with pos on the character after '&lt;'. On success pos is left on the closing
        /// '&gt;'. False tells SplitLine to treat the '&lt;' as text.
        /// </summary>
        private static bool ParseTag(ParserState s, bool useNewHeightMeasurement, double density)
        {
            if (s.AtEnd()) return false;

            char c = s.Current();

            if (c == '/' && s.HasNext())
            {
                s.pos++;
                StringBuilder el = new StringBuilder();
                // Reads the closing name up to '>'; a missing '>' fails the tag.
                while (s.pos < s.len && s.Current() != '>')
                {
                    el.Append(s.Current());
                    s.pos++;
                }
                if (s.AtEnd()) return false;

                string elem = el.ToString();

                // Inside a regular chord any closing tag closes the top span. Otherwise the name
                // must match the top element, so "</i>" while "b" is on top fails and becomes
                // text.
                if (s.spanStack.Count > 0 && ((s.inChord && !s.inAnnotation) || s.spanStack.Peek().Element.Equals(elem)))
                {
                    // An element that received no text is popped without adding a span.
                    if (s.curWord.Length > 0)
                    {
                        s.spanStack.Peek().AddText(s.curWord.ToString());
                        s.spans.Add(s.spanStack.Pop());
                    }else {
                        s.spanStack.Pop();
                    }
                    s.curWord.Clear();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Text before an opening tag is flushed first. Inside a regular chord it goes into
                // the chord span, because the chord's text must stay in one span.
                if (s.inChord && !s.inAnnotation)
                { // put this text in the chord span and not the element
                    var lastChord = s.spanStack.Peek();
                    lastChord.AddText(s.curWord.ToString());
                }
                else if (s.spanStack.Count > 0)
                {
                    // This can add an empty span when no text is pending; SplitLine removes empty
                    // spans at the end.
                    PangoSpan last = s.spanStack.Peek().CloneSpan();
                    last.Text = s.curWord.ToString();
                    s.spans.Add(last);
                }
                else if(s.curWord.Length > 0)
                { // add text before span
                    s.spans.Add(new PangoSpanElement(s.curWord.ToString(), useNewHeightMeasurement, density));
                }

                s.curWord.Clear();

                // The element name runs up to whitespace or '>', and c follows the current
                // character. Reaching the end of the line means the tag never closed.
                while (!s.AtEnd() && !char.IsWhiteSpace(s.Current()) && s.Current() != '>')
                {
                    s.curWord.Append(c);
                    s.pos++;
                    if (!s.AtEnd())
                        c = s.Current();
                }
                if (s.AtEnd()) { s.curWord.Clear(); return false; }

                PangoSpanElement ps;

                // In a regular chord the chord span itself is restyled and pushed again, so the
                // formatting applies to the chord text.
                if (s.inChord && !s.inAnnotation)
                {
                    ps = s.spanStack.Peek();
                }
                else if (s.spanStack.Count > 0)
                {
                    // A nested element clones the outer one, so formatting stacks; for example
                    // <b><i>x gives bold italic x.
                    ps = (PangoSpanElement)s.spanStack.Peek().CloneSpan();
                    ps.UseNewHeightMeasurement = useNewHeightMeasurement;
                }
                else
                {
                    ps = new PangoSpanElement(density);
                    ps.UseNewHeightMeasurement = useNewHeightMeasurement;
                }
                ps.Element = s.curWord.ToString();
                s.curWord.Clear();
                // Names not listed, such as "span", keep the inherited formatting and rely only on
                // their attributes.
                switch (ps.Element)
                {
                    case "b": ps.TextWeight = PangoSpan.Weight.Bold; break;
                    case "big": ps.FontSizeMultiplier = PangoSpan.GetFontSizeMultiplier(PangoSpan.BigFactor); break;
                    case "i": case "em": ps.TextStyle = PangoSpan.Style.Italic; break;
                    case "s": ps.Strikethrough = true; break;
                    // sub lowers and sup raises the text by the same multiplier, each at the small
                    // size.
                    case "sub": ps.FontSizeMultiplier = PangoSpan.GetFontSizeMultiplier(PangoSpan.SmallFactor); ps.VerticalOffsetMultiplier = -0.3; break;
                    case "sup": ps.FontSizeMultiplier = PangoSpan.GetFontSizeMultiplier(PangoSpan.SmallFactor); ps.VerticalOffsetMultiplier = 0.3; break;
                    case "small": ps.FontSizeMultiplier = PangoSpan.GetFontSizeMultiplier(PangoSpan.SmallFactor); break;
                    case "tt": ps.FontFamily = PangoSpan.MonospaceDefaultFont; break;
                    case "u": ps.TextUnderline = PangoSpan.Underline.Single; break;
                }

                // The element is pushed before its attributes are read; a failure there removes it
                // again, since the caller writes the '<' as text.
                s.spanStack.Push(ps);
                if (ParseSpanAttributes(s, ps)) return true;
                s.spanStack.Pop();
                s.curWord.Clear();
                return false;
            }
        }

        /// <summary>
        /// Entered with pos on the whitespace or '&gt;' that ended the element name. On success pos
        /// is on the closing '&gt;'. False makes ParseTag pop the element again.
        /// </summary>
        private static bool ParseSpanAttributes(ParserState s, PangoSpan ps)
        {
            if (s.AtEnd()) return false;

            if (s.Current() == '>') return true;
            // Steps past the whitespace that ended the element name.
            s.pos++;

            while (!s.AtEnd() && s.Current() != '>')
            { // attribute
                s.curWord.Clear();
                string attrValue = "";
                bool needsClosure = false;
                // skip spaces
                while (!s.AtEnd() && char.IsWhiteSpace(s.Current()))
                {
                    s.pos++;
                }
                if (s.AtEnd()) return false;

                //read to = or >
                while (!s.AtEnd() && s.Current() != '=' && !char.IsWhiteSpace(s.Current()))
                {
                    // A name that runs into '>' without '=' is a bare attribute.
                    if (s.Current() == '>')
                    {
                        if (s.curWord.ToString().Equals(PangoSpan.ELEM_STRIKETHROUGH))
                        { // strikethrough is valid without a value
                            attrValue = PangoSpan.TRUE;
                            needsClosure = true;
                            break;
                        }
                        else
                        {
                            // Any other bare name ends the tag there; the tag is accepted and that
                            // name is ignored.
                            return true;
                        }
                    }
                    s.curWord.Append(s.Current());
                    s.pos++;
                }

                if (s.AtEnd()) return false;

                // Whitespace between a name and '=' fails the whole tag, e.g. size ="x", unless
                // the name is the bare strikethrough.
                if (s.Current() != '=')
                {
                    if (s.curWord.ToString().Equals(PangoSpan.ELEM_STRIKETHROUGH)) // strikethrough is valid without a value
                    {
                        attrValue = PangoSpan.TRUE;
                        needsClosure = true;
                    }
                    else {
                        return false; // found skip spaces but didn't find =
                    }
                }

                string attr = s.curWord.ToString();
                s.curWord.Clear();
                if (!needsClosure) {
                    s.pos++; // skip =
                    // skip spaces:
                    while (!s.AtEnd() && char.IsWhiteSpace(s.Current()))
                    {
                        s.pos++;
                    }
                    if (s.AtEnd()) return false;

                    // Either quote character opens a quoted value.
                    bool quote = s.Current() == '"' || s.Current() == '\'';

                    // read either attr value to space or attr value in quotes
                    if (quote)
                    {
                        s.pos++;
                        // Either quote character also ends the value, whichever comes first, so
                        // "it's" stops at the apostrophe.
                        while (!s.AtEnd() && s.Current() != '"' && s.Current() != '\'')
                        {
                            s.curWord.Append(s.Current());
                            s.pos++;
                        }
                        // Steps past the closing quote when there is one.
                        if (!s.AtEnd()) s.pos++;
                    }
                    else
                    {
                        // An unquoted value runs to whitespace or '>'; the '>' is left for the
                        // outer loop to see.
                        while (!s.AtEnd() && !char.IsWhiteSpace(s.Current()) && s.Current() != '>')
                        {
                            s.curWord.Append(s.Current());
                            s.pos++;
                        }
                    }

                    if (attr.Equals(PangoSpan.ATTR_URL)) {
                        attrValue = s.curWord.ToString(); // don't lowercase
                    }else {
                        // Values are lowercased, so color="Red" arrives as "red". Attribute names
                        // are not lowercased, so they must match the constants exactly.
                        attrValue = s.curWord.ToString().ToLowerInvariant();
                    }
                }
                

                // Unknown attribute names fall to default and are ignored without failing the tag.
                switch (attr)
                {
                    case PangoSpan.ATTR_FONT: ps.SetFont(attrValue); break;
                    case PangoSpan.ATTR_FONTFAMILY: ps.FontFamily = attrValue; break;
                    case PangoSpan.ATTR_SIZE: case PangoSpan.ATTR_FONTSIZE: ps.SetFontSizeStr(attrValue); break;
                    case PangoSpan.ATTR_FONTSTYLE: ps.SetStyleStr(attrValue); break;
                    case PangoSpan.ATTR_FONTWEIGHT: case PangoSpan.ATTR_WEIGHT: ps.SetWeightStr(attrValue); break;
                    case PangoSpan.ATTR_FONTVARIANT: break; // not supported
                    case PangoSpan.ATTR_FONTSTRETCH:
                    case PangoSpan.ATTR_STRETCH: ps.SetStretchStr(attrValue); break;
                    case PangoSpan.ATTR_FONTFEATURES: ps.FontFeatures = attrValue; break;
                    case PangoSpan.ATTR_FONTCOLOR: case PangoSpan.ATTR_FGCOLOR: case PangoSpan.ATTR_COLOR: ps.SetColorStr(attrValue); break;
                    case PangoSpan.ATTR_BGCOLOR: case PangoSpan.ATTR_BACKGROUND: ps.SetBackgroundStr(attrValue); break;
                    case PangoSpan.ATTR_ALPHA: case PangoSpan.ATTR_FGALPHA: ps.SetAlphaStr(attrValue); break;
                    case PangoSpan.ATTR_BGALPHA: case PangoSpan.ATTR_BACKGROUND_ALPHA: ps.SetBackgroundAlphaStr(attrValue); break;
                    case PangoSpan.ATTR_UNDERLINE: ps.SetUnderlineStr(attrValue); break;
                    case PangoSpan.ATTR_UNDERLINE_COLOR: ps.SetUnderlineColor(attrValue); break;
                    case PangoSpan.ATTR_OVERLINE: if (attrValue.Equals(PangoSpan.TRUE)) { ps.Overline = true; } break;
                    case PangoSpan.ATTR_OVERLINE_COLOR: ps.SetOverlineColor(attrValue); break;
                    case PangoSpan.ATTR_RISE: ps.SetVerticalOffsetStr(attrValue, false); break;
                    case PangoSpan.ATTR_RISE_MOD: ps.SetVerticalOffsetStr(attrValue, true); break;
                    // Only the two numeric flag values change the span; any other scale value
                    // leaves it untouched.
                    case PangoSpan.ATTR_SCALE: if (attrValue.Equals(PangoSpan.TRUE_NUM)){
                            ps.FontSizeMultiplier = PangoSpan.GetFontSizeMultiplier(PangoSpan.BigFactor);
                            ps.SetVerticalOffsetStr(PangoSpan.LargeFactor, false);
                        }else if (attrValue.Equals(PangoSpan.FALSE_NUM))
                        {
                            ps.FontSizeMultiplier = PangoSpan.GetFontSizeMultiplier(PangoSpan.BigFactor);
                            ps.SetVerticalOffsetStr(PangoSpan.NormalFactor, false);
                        }
                        break;
                    case PangoSpan.ATTR_STRIKETHROUGH_COLOR: ps.SetStrikethroughColor(attrValue); break;
                    case PangoSpan.ATTR_LETTER_SPACING: ps.SetLetterSpacing(attrValue); break;
                    // Any value other than the numeric true flag sets NotBreakable to false.
                    case PangoSpan.ATTR_NOT_BREAKABLE: ps.NotBreakable = attrValue.Equals(PangoSpan.TRUE_NUM); break;
                    case PangoSpan.ATTR_TRANSFORM: ps.SetTextTransform(attrValue); break;
                    case PangoSpan.ATTR_URL: ps.Url = attrValue; break;
                    // Reached with the value TRUE for a bare strikethrough, or with the given
                    // value when one is written.
                    case PangoSpan.ELEM_STRIKETHROUGH: ps.Strikethrough = attrValue.Equals(PangoSpan.TRUE); break;
                    default: break;
                }
                // A bare strikethrough takes no value, so parsing moves on to any attributes
                // written after it in the same tag.
                if (needsClosure)
                {
                    continue;
                }
            }
            return true;
        }

    }
}
