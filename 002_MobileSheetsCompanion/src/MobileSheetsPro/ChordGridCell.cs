/*
 * Models one cell of a chord grid. It holds a bar type code from the constants below, up to two
 * chords, a volta label and an end bar type. All of these are plain stored values. The two
 * computed flags at the end classify the cell's BarType.
 */
using MobileSheetsPro.Text;

namespace MobileSheetsPro
{
    using System.Diagnostics;

    public class ChordGridCell
    {
        /// <summary>
        /// Codes stored in BarType and EndBarType. Both fields start at BAR_TYPE_NONE (0).
        /// </summary>
        public const int BAR_TYPE_NONE = 0;
        public const int BAR_TYPE_SINGLE = 1;
        public const int BAR_TYPE_DOUBLE = 2;
        public const int BAR_TYPE_END = 3;
        public const int BAR_TYPE_START_REPEAT = 4;
        public const int BAR_TYPE_STOP_REPEAT = 5;
        public const int BAR_TYPE_STOP_START_REPEAT = 6;
        public const int BAR_TYPE_VOLTA = 7;
        public const int BAR_TYPE_VOLTA2 = 8;
        public const int BAR_TYPE_REPEAT = 9;
        public const int BAR_TYPE_DOUBLE_REPEAT = 10;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int barType = 0;

        public int BarType
        {
            [DebuggerHidden]
            get => this.barType;
            [DebuggerHidden]
            set => this.barType = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Chord chord;

        public Chord Chord
        {
            [DebuggerHidden]
            get => this.chord;
            [DebuggerHidden]
            set => this.chord = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Chord secondChord;

        public Chord SecondChord
        {
            [DebuggerHidden]
            get => this.secondChord;
            [DebuggerHidden]
            set => this.secondChord = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string voltaNumber = "";

        public string VoltaNumber
        {
            [DebuggerHidden]
            get => this.voltaNumber;
            [DebuggerHidden]
            set => this.voltaNumber = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int endBarType = 0;

        public int EndBarType
        {
            [DebuggerHidden]
            get => this.endBarType;
            [DebuggerHidden]
            set => this.endBarType = value;
        }

        /// <summary>
        /// Stores the arguments without checking them, so any int and a null chord are kept as
        /// given. EndBarType stays 0 and VoltaNumber stays empty until they are set.
        /// </summary>
        public ChordGridCell(int barType, Chord chord, Chord secondChord)
        {
            this.BarType = barType;
            this.Chord = chord;
            this.SecondChord = secondChord;
        }

        /// <summary>
        /// Excludes only codes 0, 9 and 10. For example, BAR_TYPE_SINGLE (1) gives true and
        /// BAR_TYPE_REPEAT (9) gives false. Any int outside 0–10 also gives true.
        /// </summary>
        public bool AllowFullVolta => 
            BarType != BAR_TYPE_NONE && BarType != BAR_TYPE_REPEAT && BarType != BAR_TYPE_DOUBLE_REPEAT;

        /// <summary>
        /// Only codes 7 and 8 count. EndBarType is never consulted.
        /// </summary>
        public bool IsVolta => BarType == BAR_TYPE_VOLTA || BarType == BAR_TYPE_VOLTA2;
    }
}
