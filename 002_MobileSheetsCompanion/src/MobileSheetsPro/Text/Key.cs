using System.Collections.Generic;

namespace MobileSheetsPro.Text
{
    /// <summary>
    /// A musical key: a root constant of Chord (-1 when unset) and whether it is minor.
    /// TotalKey packs both into one int (minor keys follow the 17 majors, as in Chord.USES_SHARPS).
    /// </summary>
    public class Key
    {
        private const int MINOR_OFFSET = 17;

        public int KeyValue { get; set; } = -1;

        public bool IsMinor { get; set; }

        public Key(int totalKey)
        {
            IsMinor = totalKey >= MINOR_OFFSET;
            KeyValue = IsMinor ? totalKey - MINOR_OFFSET : totalKey;
        }

        public Key(int keyValue, bool isMinor)
        {
            KeyValue = keyValue;
            IsMinor = isMinor;
        }

        public Key(Chord chord) : this(chord.RootNote, chord.IsMinor)
        {
        }

        public Key(Key key) : this(key.KeyValue, key.IsMinor)
        {
        }

        public int TotalKey => KeyValue < 0 ? -1 : KeyValue + (IsMinor ? MINOR_OFFSET : 0);

        /// <summary>
        /// Returns the root constant this key moves to when transposed by steps semitones.
        /// </summary>
        public int Transpose(int steps, bool useSharps)
        {
            if (KeyValue < 0 || KeyValue >= Chord.INDEX_LOOKUP.Length)
                return -1;
            int len = Chord.SHARP_LOOKUP.Length;
            int index = ((Chord.INDEX_LOOKUP[KeyValue] + steps) % len + len) % len;
            return useSharps ? Chord.SHARP_LOOKUP[index] : Chord.FLAT_LOOKUP[index];
        }

        public override string ToString()
        {
            if (KeyValue < 0)
                return "";
            return Chord.GetRootNoteStr((sbyte)KeyValue, false, true, 0) + (IsMinor ? "m" : "");
        }

        /// <summary>
        /// Estimates the key of a song from its chords: each major key scores the chords that are
        /// its diatonic triads (I ii iii IV V vi), with the first and last chord counting double as
        /// the tonic; the relative minor is taken when the song starts or ends on it.
        /// </summary>
        public static Key FindKey(List<Chord> chords)
        {
            if (chords == null || chords.Count == 0)
                return new Key(-1, false);

            int[] majorSteps = { 0, 5, 7 };
            int[] minorSteps = { 2, 4, 9 };
            int bestPitch = 0;
            int bestScore = -1;
            for (int tonic = 0; tonic < 12; tonic++)
            {
                int score = 0;
                foreach (Chord c in chords)
                {
                    int step = (Chord.INDEX_LOOKUP[c.RootNote] - tonic + 12) % 12;
                    if (System.Array.IndexOf(c.IsMinor ? minorSteps : majorSteps, step) >= 0)
                        score += 2;
                }
                foreach (Chord c in new[] { chords[0], chords[chords.Count - 1] })
                {
                    int step = (Chord.INDEX_LOOKUP[c.RootNote] - tonic + 12) % 12;
                    if ((step == 0 && !c.IsMinor) || (step == 9 && c.IsMinor))
                        score += 3;
                }
                if (score > bestScore)
                {
                    bestScore = score;
                    bestPitch = tonic;
                }
            }

            bool minor = false;
            int pitch = bestPitch;
            foreach (Chord c in new[] { chords[0], chords[chords.Count - 1] })
            {
                if (c.IsMinor && (Chord.INDEX_LOOKUP[c.RootNote] - bestPitch + 12) % 12 == 9)
                {
                    minor = true;
                    pitch = (bestPitch + 9) % 12;
                    break;
                }
            }

            // Spell the root as the song does when a chord has it, else as the key signature does.
            int root = -1;
            foreach (Chord c in chords)
            {
                if (Chord.INDEX_LOOKUP[c.RootNote] == pitch)
                {
                    root = c.RootNote;
                    break;
                }
            }
            if (root == -1)
            {
                int sharpRoot = Chord.SHARP_LOOKUP[pitch];
                root = Chord.USES_SHARPS[sharpRoot + (minor ? MINOR_OFFSET : 0)] ? sharpRoot : Chord.FLAT_LOOKUP[pitch];
            }
            return new Key(root, minor);
        }
    }
}
