/*
 * Encodes the text in qg as a row of segment pairs and paints it, either on one line or stacked in
 * rows of rowPairs pairs. paintBarcode calls Rss14Encode, which packs the text into 12-bit words
 * in a byte buffer and fills one 21-element array per pair: left character, finder, right
 * character. Each character comes from createPattern, and a mod-211 running sum becomes a check
 * character placed in the first pair. paintBarcode flattens those arrays and hands them to
 * paintNonStackedBarcode or paintStackedBarcode. These lay the elements into module maps, mark
 * finder cells in a second map, build separator lines with buildSeparator and buildRowSeparators,
 * and call renderRSS. rowPairs is shared state: Rss14Encode clamps it before the stacked painter
 * sizes its rows from it.
 */
using System.Drawing;
using System;
namespace Barcodes.RSS
{
    public class RSSExpanded : RSSLimited
    {
        /// <summary>
        /// Modulus of the running sum in createPattern, and the multiplier of the character count
        /// in the check value at the end of Rss14Encode.
        /// </summary>
        private const int EXPSYMBOLS = 211;
        /// <summary>
        /// Row count of the pairs array; times 3 it is the byte buffer length, 36 bytes, enough for
        /// the 24 12-bit words getIthRSSword reads.
        /// </summary>
        private const int EXPOWIDTH = 12;
        /// <summary>
        /// Elements per segment pair: the left character at 0..7, the finder at 8..12 and the right
        /// character at 13..20.
        /// </summary>
        private const int EXPEHEIGHT = 21;
        /// <summary>
        /// Cells per pair used to size the separator buffer in paintBarcode.
        /// </summary>
        private const int EXPOLEFT = 49;
        /// <summary>
        /// Pairs per stacked row. It is internal, so code elsewhere in the assembly can write it
        /// directly, and neither setter checks it; Rss14Encode clamps it to 1..10 before
        /// paintStackedBarcode reads it.
        /// </summary>
        internal int rowPairs = 2;
        /// <summary>
        /// Two weights per finder code od, which runs from 2 to 13. Entry 2 * (od - 2) weights a
        /// pair's left character and the next entry its right one, so od 13 reaches the last index,
        /// 23.
        /// </summary>
        private static  int[] RSS_EXP_OFFSET;
        /// <summary>
        /// One row per sequenceIndex; each entry is a finder number, negative when the finder is drawn
        /// reversed. Row r has room for r + 2 entries before padding zeros, and a zero would index
        /// FINDER_WIDTHS at -1.
        /// </summary>
        private static  int[][] FINDER_SEQUENCE;
        /// <summary>
        /// Three widths for each finder number 1 to 6. Every row sums to 13, and the paint methods
        /// test for that sum to find where a finder's own widths lie.
        /// </summary>
        private static  int[][] FINDER_WIDTHS;


		/// <summary>
		/// Sets the bar type that paintBarcode checks, and starts in the single-line format.
		/// </summary>
		public RSSExpanded()
		{
            barType = BarCode.RSSEXPANDED;
            CurrentFormat = FORMAT_EXPANDED;
		}

        /// <summary>
        ///  number of segment pairs in each row if using the stacked format.  The default value is 2 pairs (ie. 4 symbol characters). Allowed values are 1 to 10
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Format"),System.ComponentModel.DescriptionAttribute(" number of segment pairs in each row if using the stacked format.  The default value is 2 pairs (ie. 4 symbol characters). Allowed values are 1 to 10")]
        public int StackedRowWidth
        {
            get
            {
                return rowPairs;
            }
            // No range check here; the value is clamped at the next encode.
            set
            {
                rowPairs = value;
            }
        }

        static RSSExpanded()
        {
            RSS_EXP_OFFSET = new int[] {  
            0,  1,  20,  189,  193,  62,  185,  113,  150,  46,  76,  43,  
            16,  109,  70,  134,  148,  6,  120,  79,  103,  161,  55,  45,
            };

            FINDER_WIDTHS = new int[][] {
                new int[] {1, 8, 4}, new int[] {3, 6, 4}, new int[] {3, 4, 6}, 
                new int[] {3, 2, 8}, new int[] {2, 6, 5}, new int[] {2, 2, 9}
            };

            FINDER_SEQUENCE = new int[][] {
                 new int[] { 1, -1,  0, 0,  0, 0,  0, 0,  0, 0,  0 },
                 new int[] { 1, -2,  2, 0,  0, 0,  0, 0,  0, 0,  0 },
                 new int[] { 1, -3,  2, -4, 0,  0,  0, 0,  0, 0,  0 },
                 new int[] { 1, -5,  2, -4,  3, 0,  0, 0,  0, 0,  0 },
                 new int[] { 1, -5,  2, -4,  4, -6, 0, 0,  0, 0,  0 },
                 new int[] { 1, -5,  2, -4,  5, -6, 6, 0,  0, 0,  0 },
                 new int[] { 1, -1,  2, -2,  3, -3, 4, -4, 0, 0,  0 },
                 new int[] { 1, -1,  2, -2,  3, -3, 4, -5, 5, 0,  0 },
                 new int[] { 1, -1,  2, -2,  3, -3, 4, -5, 6, -6, 0 },
                 new int[] { 1, -1,  2, -2,  3, -4, 4, -5, 5, -6, 6 }
            };
        }

        /// <summary>
        /// Fills bars[0], bars[1], … with one pair each and returns the number of characters
        /// including the check character, or 0 when the text is rejected. bars needs (llength + 2)
        /// / 2 rows of at least 21 entries.
        /// </summary>
        protected int Rss14Encode(string data, int[][] bars, bool ccFlag)
        {
            int retcheck;
            int parity;
            int totalWeight = 0;
            int index;
            int od;
            int compositePrefix = 0;
            // Zero-filled byte buffer that the zb calls fill and getIthRSSword reads.
            byte[] bytes = new byte[EXPOWIDTH * 3];
            m encoder = new m();
            int symbolFlag = 1;

            // Clamps to 1..10 and stores the clamped value back, so that the encoder and
            // paintStackedBarcode use the same row width.
            if (rowPairs < 1) rowPairs = 1;
            if (rowPairs > 10) rowPairs = 10;

            // yv is 22 in the single-line format and twice the row width in pairs when stacked. It
            // is set before the first zb call.
            encoder.yv = 22;
            if (FORMAT_EXPANDED_STACKED == CurrentFormat)
                encoder.yv = rowPairs * 2;

            // A nonzero result from zb(data) also returns 0, which paintBarcode turns into zero
            // segments.
            retcheck = encoder.zb(data);
            // Any '^' found after index 0 rejects the input. findCaret returns 0 both when there
            // is no '^' and when the text starts with one, so a leading '^' is not caught here.
            if (retcheck != 0 || (retcheck = findCaret(data)) != 0)
            {
                return 0;
            }
            else
            {
                int ccData = 0;
                if (ccFlag) ccData = 1;
                // The flag argument is 1 only when ccFlag is set.
                encoder.zb(bytes, 0, 1, ccData, symbolFlag);
            }

            int llength;
            // Packs the data into bytes and returns the character count. A negative result stops
            // encoding. Later steps use this count both for the finder sequence and to decide the
            // right-half presence for each pair.
            if ((llength = encoder.zb(data, bytes, symbolFlag)) < 0)
                return 0;

            // At most one of the next three adjustments applies. The first needs bit 64 set; the
            // second needs bits 64 and 32 clear; the third needs 32 and 16 set with 64 and 8
            // clear. Each one leaves a bit in place that rules out the later tests. Each writes
            // whether llength + 1 is odd and whether llength exceeds 13; for llength 6 with bit 64
            // set, 32 is ORed in.
            if ((bytes[0] & 64) == 64)
                bytes[0] |= (byte)((((llength + 1) & 1) << 5) + ((llength > 13) ? 16 : 0));

            if ((bytes[0] & 96) == 0)
                bytes[0] |= (byte)((((llength + 1) & 1) << 4) + ((llength > 13) ? 8 : 0));

            if ((bytes[0] & 120) == 48)
                bytes[0] |= (byte)((((llength + 1) & 1) << 1) + ((llength > 13) ? 1 : 0));

            // Selects the FINDER_SEQUENCE row. For llength 6, sequenceIndex = 2 and the loop runs (6 + 2) /
            // 2 = 4 times.
            int sequenceIndex = (llength - 2) / 2;
            index = 0;
            while (index < (llength + 2) / 2)
            {
                // od turns the signed finder into a single index: finder 2 gives 4 and finder -2
                // gives 5.
                int finder = FINDER_SEQUENCE[sequenceIndex][index];
                od = (finder >= 0) ? finder * 2 : (-finder) * 2 + 1;

                // The left character of pair 0 is skipped here and written at the end as the check
                // character.
                if (index > 0)
                {
                    totalWeight = RSS_EXP_OFFSET[2 * (od - 2)];
                    // Pair index holds word index * 2 - 1 on its left and word index * 2 on its
                    // right, so pair 0's right side takes word 0.
                    parity = getIthRSSword(bytes, index * 2 - 1);
                    compositePrefix = createPattern(bars[index], 0, parity, compositePrefix, totalWeight, true);
                }

                // A negative finder writes its widths reversed at 12, 11 and 10 with the two 1s at
                // 9 and 8. A positive one writes them at 8, 9 and 10 with the 1s at 11 and 12.
                if (finder < 0)
                {
                    bars[index][12] = FINDER_WIDTHS[-finder - 1][0];
                    bars[index][11] = FINDER_WIDTHS[-finder - 1][1];
                    bars[index][10] = FINDER_WIDTHS[-finder - 1][2];
                    bars[index][9] = 1;
                    bars[index][8] = 1;
                }
                else
                {
                    bars[index][8] = FINDER_WIDTHS[finder - 1][0];
                    bars[index][9] = FINDER_WIDTHS[finder - 1][1];
                    bars[index][10] = FINDER_WIDTHS[finder - 1][2];
                    bars[index][11] = 1;
                    bars[index][12] = 1;
                }

                // The right side is filled only while words remain. For llength 4 the loop runs 3
                // times, and pair 2 (4 > 4 is false) ends after its finder, giving 5 characters
                // with the check.
                if (llength > index * 2)
                {
                    totalWeight = RSS_EXP_OFFSET[2 * (od - 2) + 1];
                    parity = getIthRSSword(bytes, index * 2);
                    // compositePrefix carries the mod-211 sum across the data characters in order,
                    // left before right.
                    compositePrefix = createPattern(bars[index], 13, parity, compositePrefix, totalWeight, false);
                }

                index++;
            }

            // The check value is (llength - 3) * 211 plus the accumulated sum; for llength 6 and a
            // sum of 50 that is 683. It is written forward into pair 0's left character, and the
            // sum this call returns is dropped.
            createPattern(bars[0], 0, (llength - 3) * EXPSYMBOLS + compositePrefix, 0, totalWeight, true);

            // The count includes the check character; paintBarcode uses it to split the pairs.
            return llength + 1;
        }

        /// <summary>
        /// A C# byte is unsigned, so the result is b's value in 0..255.
        /// </summary>
        protected int byteToInt(byte b)
        {
            int i = b;
            if (i < 0)
                i += 256;
            return i;
        }

        /// <summary>
        /// Lays out segmentPairs pairs in rows of rowPairs. Each data row takes four map rows: the
        /// data line and the three separator lines under it.
        /// </summary>
        protected void paintStackedBarcode(Graphics g, int[] linPattern, int segmentPairs)
        {
            bool isForward = true;
            int elementArray = 0;
            int x = 0;
            int row = 0;
            int isRow = 0;
            int linIndex;
            int linearClmn;
            int d;
            // 49 cells per pair plus two guard cells on each side.
            int aSize = rowPairs * 49 + 2 + 2;
            // 100 map rows at 4 per data row allow at most 25 data rows.
            int[][] aluMap = BarCode.apq(aSize, 100, BarCode.qf);
            int[][] slMap = BarCode.apq(aSize, 100, BarCode.qf);
            int[] rowHeights = new int[100];
            bool[] negative = new bool[100];
            int segs = 0;
            int isRows = 0;
            bool moved;

            while (segs < segmentPairs)
            {
                // Heights and flags for the three lines below the current data row are set before
                // row advances.
                rowHeights[row + 1] = rb;
                rowHeights[row + 2] = rb;
                rowHeights[row + 3] = rb;

                negative[row + 1] = false;
                negative[row + 2] = false;
                negative[row + 3] = false;

                // The first data row stays at map row 0; each later one lies 4 rows below the one
                // before.
                if (segs > 0) row += 4;

                isRow++;

                moved = false;

                negative[row] = false;  // by default

                // With an even rowPairs, every even-numbered data row is flagged for reversal.
                if (((rowPairs & 1) == 0) && (!isOdd(isRow)))
                    negative[row] = true;

                x = 0;

                // With an odd number of pairs a row ends with a bar, so the colours go on from
                // the row above: even-numbered rows start with a bar.
                isForward = !isOdd(rowPairs) || isOdd(isRow);
                // A flagged last row that is short by an odd number of pairs is left unreversed
                // and starts with one extra module instead. Example: with rowPairs 2 and
                // segmentPairs 3, the second row has segs 2; 2 + 2 > 3 holds, and 3 - 4 = -1 is
                // odd, so the row is unflagged.
                if ((negative[row]) && (segs + rowPairs > segmentPairs) && (isOdd(segmentPairs - (segs + rowPairs))))
                {
                    negative[row] = false;
                    x += BarCode.rr(aluMap, mirrorPosition(x, moved, aluMap[0].GetLength(0)), row, 1, !isForward, moved, BarCode.qc);
                }

                // Two single-module guard elements open the row, with the flag flipped between
                // them.
                x += BarCode.rr(aluMap, mirrorPosition(x, moved, aluMap[0].GetLength(0)), row, 1, !isForward, moved, BarCode.qc);
                isForward = !isForward;
                x += BarCode.rr(aluMap, mirrorPosition(x, moved, aluMap[0].GetLength(0)), row, 1, !isForward, moved, BarCode.qc);
                isForward = !isForward;

                // Both counters advance together, so a row ends after rowPairs pairs or when the
                // pairs run out.
                for (linIndex = 0; linIndex < rowPairs && segs < segmentPairs; segs++, linIndex++)
                {
                    linearClmn = elementArray;

                    for (d = 0; d < EXPEHEIGHT; d++)
                    {
                        // Widths 8..10 of a forward finder, or 10..12 of a reversed one, sum to 13
                        // only where they are the finder's own three widths. So these writes mark
                        // just the finder elements in slMap. They do not advance x, so they mark
                        // the same cells as the aluMap write below.
                        if ((d >= 8) && (d < 11) && (linPattern[linearClmn + 8] + linPattern[linearClmn + 9] + linPattern[linearClmn + 10]) == 13)
                            BarCode.rr(slMap, mirrorPosition(x, moved, aluMap[0].GetLength(0)), row, linPattern[elementArray], !isForward, moved, BarCode.qc)
                   ;
                        if ((d >= 10) && (d < 13) && (linPattern[linearClmn + 10] + linPattern[linearClmn + 11] + linPattern[linearClmn + 12] == 13))
                            BarCode.rr(slMap, mirrorPosition(x, moved, aluMap[0].GetLength(0)), row, linPattern[elementArray], !isForward, moved, BarCode.qc)
                 ;
                        // Each rr result advances x and the flag flips, so successive elements
                        // alternate.
                        x += BarCode.rr(aluMap, mirrorPosition(x, moved, aluMap[0].GetLength(0)), row, linPattern[elementArray], !isForward, moved, BarCode.qc);
                        isForward = !isForward;
                        elementArray++;
                    }
                }

                // Two single-module elements close the row.
                x += BarCode.rr(aluMap, mirrorPosition(x, moved, aluMap[0].GetLength(0)), row, 1, !isForward, moved, BarCode.qc);
                isForward = !isForward;

                x += BarCode.rr(aluMap, mirrorPosition(x, moved, aluMap[0].GetLength(0)), row, 1, !isForward, moved, BarCode.qc);
                isForward = !isForward;

                // postSeparator
                if (row >= 4)
                    buildRowSeparators(aluMap, slMap, row - 4);

                // The data line gets height qv, while its three following lines were given rb.
                rowHeights[row] = qv;

                isRows++;
            }
            int k;

            // Reverses finished rows together with the separator line above and below and the
            // finder marks. Only even-indexed rows are ever flagged, so for row 0 the k - 1 access
            // is never reached. Only the modules the data line uses are reversed, so a short last
            // row stays at the left edge.
            for (k = 0; k <= row; k += 4)
                if (negative[k])
                {
                    // The first qf cell marks where the row's written cells end; a full row has
                    // none and uses aSize.
                    int used = System.Array.IndexOf(aluMap[k], BarCode.qf);
                    if (used < 0) used = aSize;
                    reverseArray(aluMap[k], used);
                    reverseArray(aluMap[k - 1], used);
                    reverseArray(aluMap[k + 1], used);
                    reverseArray(slMap[k], used);
                }

            // The top data row gets its own separator line, built from row 0 and its finder marks.
            int[] separator = new int[aluMap[0].GetLength(0)];
            buildSeparator(aluMap[0], slMap[0], separator);

            renderRSS(g, aluMap, separator, true, true, 4);
        }

        /// <summary>
        /// Reverses the first used entries in place and leaves the rest: used 3 turns [a, b, c, d]
        /// into [c, b, a, d]. The copy is needed because entries are overwritten while they are
        /// still being read.
        /// </summary>
        protected void reverseArray(int[] a, int used)
        {
            int[] orig = new int[a.GetLength(0)];
            int i;

            for (i = 0; i < a.GetLength(0); i++)
                orig[i] = a[i];

            for (i = 0; i < used; i++)
                a[i] = orig[used - (i + 1)];
        }

        /// <summary>
        /// Puts all segments on one map line: two opening modules, 21 alternating elements per
        /// segment, two closing modules, and then a separator built from the finder marks.
        /// </summary>
        protected void paintNonStackedBarcode(Graphics g, int[] linPattern, int segments)
        {
            int[][] aluMap = BarCode.apq(segments * 49 + 4, 1, BarCode.qf);
            int[][] slMap = BarCode.apq(aluMap[0].GetLength(0), 1, BarCode.qf);

            int linIndex = 0;

            currentX = qp;
            currentY = qq; 

            linIndex += BarCode.rr(aluMap, linIndex, 0, 1, false);
            linIndex += BarCode.rr(aluMap, linIndex, 0, 1, true);

            bool showBackwards = true;
            int lineIndex = 0;

            int row;
            for (row = 0; row < segments; row++)
            {
                int linearClmn = lineIndex;

                int d;
                for (d = 0; d < EXPEHEIGHT; d++)
                {
                    // Uses the same finder-sum test as the stacked painter. The slMap writes use
                    // linIndex without advancing it.
                    if ((d >= 8) && (d < 11) && (linPattern[linearClmn + 8] + linPattern[linearClmn + 9] + linPattern[linearClmn + 10]) == 13)
                        BarCode.rr(slMap, linIndex, 0, linPattern[lineIndex], !showBackwards)
                   ;

                    if ((d >= 10) && (d < 13) && (linPattern[linearClmn + 10] + linPattern[linearClmn + 11] + linPattern[linearClmn + 12] == 13))
                        BarCode.rr(slMap, linIndex, 0, linPattern[lineIndex], !showBackwards)
                 ;

                    linIndex += BarCode.rr(aluMap, linIndex, 0, linPattern[lineIndex], !showBackwards);
                    lineIndex++;
                    showBackwards = !showBackwards;
                }
            }


            linIndex += BarCode.rr(aluMap, linIndex, 0, 1, !showBackwards);
            linIndex += BarCode.rr(aluMap, linIndex, 0, 1, showBackwards);

            int[] separator = new int[aluMap[0].GetLength(0)];
            buildSeparator(aluMap[0], slMap[0], separator);

            renderRSS(g, aluMap, separator, true, true, 4);
        }

        protected override void paintBarcode(Graphics g)
        {
            int cs, i;
            int len = 0;
            int index = 0;
            int lastIndex;

            // The base class paints first; the rest runs only for the expanded bar type.
            base.paintBarcode(g);

            if (barType != BarCode.RSSEXPANDED) return;

            // Any other format value is reset to the single-line format and kept.
            if (CurrentFormat != FORMAT_EXPANDED && CurrentFormat != FORMAT_EXPANDED_STACKED)
                CurrentFormat = FORMAT_EXPANDED;

            // A non-empty qh sets linkFlag, which Rss14Encode receives as ccFlag.
            if (qh.Length > 0)
                linkFlag = true;

            else
                linkFlag = false;

            currentX = qp;
            currentY = qq;

            // qv is raised to at least 34 times rb.
            if (qv < rb * 34)
                qv = rb * 34;

            int[][] pairs = BarCode.rr(EXPOWIDTH, EXPEHEIGHT);
            // 12 pairs of 21 elements plus 4 gives 256 entries.
            int[] widths = new int[EXPOWIDTH * EXPEHEIGHT + 4];

            int[] separator = new int[EXPOWIDTH * EXPOLEFT + 2];

            cs = Rss14Encode(qg, pairs, linkFlag);

            lastIndex = 0;
            len = 0;
            i = 0;

            // Copies 21 elements per full pair. With cs 7 the loop takes i = 0, 2 and 4, copies 63
            // widths and stops at i = 6.
            for (; i < (cs - 1); i += 2)
            {
                len++;
                
                index = 0;
                for (; index < EXPEHEIGHT; index++)
                    widths[lastIndex++] = pairs[i / 2][index];
            }

            // An odd cs leaves one character. Its 13 elements, character plus finder, are copied
            // and count as one more segment, so cs 7 gives len 4. A cs of 0 copies nothing and
            // gives len 0.
            if (1 == cs - i)
            {
                len++;

                index = 0;
                for (; index < 13; index++)
                    widths[lastIndex++] = pairs[i / 2][index];
            }

            if (FORMAT_EXPANDED_STACKED != CurrentFormat)
                paintNonStackedBarcode(g, widths, len);

            else
                paintStackedBarcode(g, widths, len);

        }

        /// <summary>
        /// Tests the low bit, so negative odd numbers such as -1 also return true.
        /// </summary>
        protected bool isOdd(int i)
        {
            if ((i & 1) != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Converts value into 8 widths, written at offset either in order (forward true) or
        /// reversed. It adds each width times a weight that runs through powers of 9 mod 211
        /// starting at weight for one group and at 3 * weight for the other, and returns the
        /// running checkSum.
        /// </summary>
        private int createPattern(int[] bars, int offset, int value, int checkSum, int weight, bool forward)
        {
            int z;
            int k1, k2, k3, k4;
            long val1 = 0;
            long val2 = 0;
            int[] vals;
            int a;
            // Each row is one value group. Columns 0 and 1 go to getRSSwidths for the odd elements
            // and 2 and 3 for the even ones; column 4 is the divisor that splits value, and
            // columns 5 and 6 bound the group's values.
            int[][] COMBIN_SUM = new int[][] {
                    new int[] {  12,   7,  5,   2,  4,       0,   347 },
                    new int[] {  10,   5,  7,   4,  20,    348,  1387 },
                    new int[] {   8,   4,  9,   5,  52,   1388,  2947 },
                    new int[] {   6,   3, 11,   6, 104,   2948,  3987 },
                    new int[] {   4,   1, 13,   8, 204,   3988,  4191 }
            };

            int sum = checkSum;
            int oddWeight = weight;

            // For example, weight = 100 gives evenWeight = 300 % 211 = 89.
            int evenWeight = (weight * 3) % EXPSYMBOLS;

            int j = 0;
            // Finds the group whose value range contains value. Values above 4191 are clamped into the
            // last group.
            for (; value > COMBIN_SUM[j][6] && j < 4; j++)
            {
                // DO Nothing
            }
            // val1 is the odd-element index and val2 the even-element index within the group, with
            // the group's first value subtracted first.
            val1 = (value - COMBIN_SUM[j][5]) / COMBIN_SUM[j][4];
            // Example: value 500 passes 347 and stops at group 1, since 500 <= 1387. Then 500 -
            // 348 = 152 gives val1 = 152 / 20 = 7 and val2 = 152 % 20 = 12.
            val2 = (value - COMBIN_SUM[j][5]) % COMBIN_SUM[j][4];

            k1 = COMBIN_SUM[j][0];
            k2 = COMBIN_SUM[j][1];
            vals = getRSSwidths((int)val1, k1, 4, k2, 0);

            for (a = 0; a < 4; a++)
            {
                // Forward puts the odd elements at offset + 0, 2, 4 and 6; reversed puts them at
                // offset + 7, 5, 3 and 1.
                if (forward) bars[a * 2 + offset] = vals[a];
                else bars[7 - (a * 2) + offset] = vals[a];

                sum += oddWeight * vals[a];
                sum %= EXPSYMBOLS;
                oddWeight = (oddWeight * 9) % EXPSYMBOLS;
            }

            k3 = COMBIN_SUM[j][2];
            k4 = COMBIN_SUM[j][3];
            vals = getRSSwidths((int)val2, k3, 4, k4, 1);

            for (z = 0; z < 4; z++)
            {
                // Even elements go to offset + 1, 3, 5 and 7 forward, or 6, 4, 2 and 0 reversed,
                // filling the slots the odd ones left.
                if (forward) bars[1 + z * 2 + offset] = vals[z];
                else bars[6 - (z * 2) + offset] = vals[z];

                sum += evenWeight * vals[z];
                sum %= EXPSYMBOLS;
                evenWeight = (evenWeight * 9) % EXPSYMBOLS;
            }

            return sum;
        }

        /// <summary>
        /// Reads the 12-bit word number word. Three bytes hold two words: an even word takes the
        /// first 12 bits and an odd word the last 12. For example, word 3 uses bytes 4 and 5.
        /// </summary>
        private int getIthRSSword(byte[] bytes, int word)
        {
            int value;
            int start = (word * 3)/2;

            if ((word & 1) != 0)
            {
                // An odd word takes the low nibble of byte start and then the whole next byte.
                value = (byteToInt(bytes[start]) & 0x0f); 
                value = (value << 8) + byteToInt(bytes[start + 1]);
            }

            else
            {
                // An even word such as word 2 starts at byte 3, taking all of it plus the high
                // nibble of byte 4.
                value = byteToInt(bytes[start]);
                value = (value << 4) + (byteToInt(bytes[start + 1]) >> 4);
            }

            return value;
        }

        /// <summary>
        /// Returns the index of the first '^', or 0 when there is none.
        /// </summary>
        private int findCaret(string data)
        {
            int i;

            for (i = 0; i < data.Length; i++)
                if (data[i] == '^')
                    return i;

            return 0;
        }

        /// <summary>
        /// Counts x from the right edge when mirrored: width 10 and x 2 give 7.
        /// </summary>
        private int mirrorPosition(int x, bool mirrored, int width) 
        {
            if (mirrored)
                return width - (x + 1);
            return x;
        }

        /// <summary>
        /// Builds the three lines between data rows row and row + 4. Lines row + 1 and row + 3 are inverse
        /// copies of the neighbouring data line, with finder spots set to alternate. Line row + 2
        /// alternates throughout. Each scan stops once the data four modules ahead is unused.
        /// </summary>
        private void buildRowSeparators(int[][] map, int[][] finderMap, int row)  
        {
            int y = row + 1;
            int w;
            int x;
            bool isForward = false;

            w = map[0].GetLength(0);

            // Cells 0..3 and the last four are skipped. The loop stops at the first cell whose
            // data cell four places to the right is qf.
            for (int x1 = 4; x1 < w - 4; x1++)
            {
                if (map[row][x1 + 4] == BarCode.qf)
                {
                    break;
                }

                // For a finder cell, a qc mark passes false; other finder cells pass whether the
                // cell to their left on this line equals qb.
                if (finderMap[row][x1] != BarCode.qf)
                {
                    if (finderMap[row][x1] == BarCode.qc)
                        BarCode.rr(map, x1, y, 1, false);
                    else
                        BarCode.rr(map, x1, y, 1, map[y][x1 - 1] == BarCode.qb);
                }
                else
                {
                    // Outside finders the line follows the data cell above: qb passes true,
                    // anything else false.
                    if (map[row][x1] == BarCode.qb)
                        BarCode.rr(map, x1, y, 1, true);
                    else
                        BarCode.rr(map, x1, y, 1, false);
                }
            }

            y = row + 2;
            isForward = false;
            // The middle line alternates from false at cell 4 to the last four cells, with no
            // early stop.
            for (x = 4; x < w - 4; x++)
            {
                BarCode.rr(map, x, y, 1, isForward);
                isForward = !isForward;
            }

            y = row + 3;
            for (x = 4; x < w - 4; x++)
            	{
                // The bottom line follows the same rules against the data row below, row + 4, and
                // its scan ends the method by returning.
                if (map[row + 4][x + 4] == BarCode.qf)
                    return;

                if (finderMap[row + 4][x] != BarCode.qf)
                {
                    if (finderMap[row + 4][x] == BarCode.qc)
                        BarCode.rr(map, x, y, 1, false);
                    else
                        BarCode.rr(map, x, y, 1, map[y][x - 1] == BarCode.qb);
                }
                else
                {
                    if (map[row+4][x] == BarCode.qb)
                        BarCode.rr(map, x, y, 1, true);
                    else
                        BarCode.rr(map, x, y, 1, false);
                }
            }
          
            return;          
        }

        /// <summary>
        /// Writes one value per cell of line into separator, forming the line above a single data
        /// row.
        /// </summary>
        private void buildSeparator(int[] line, int[] finders, int[] separator)
        {
            int w, i;
            w = line.GetLength(0);

            for (i = 4; i < w - 4; i++)
            {
                // Stops where the data four cells ahead is qf; cells before 4 and after the stop
                // keep the array's initial 0.
                if (line[i + 4] == BarCode.qf)
                    return;

                if (finders[i] != BarCode.qf)
                {
                    // A qc finder mark gives qb; other finder cells take the opposite of the
                    // previous separator cell, so the line alternates across the finder.
                    if (finders[i] == BarCode.qc)
                        separator[i] = BarCode.qb;
                    else
                        separator[i] = (separator[i - 1] == BarCode.qc ? BarCode.qb : BarCode.qc);
                }
                else
                {
                    // Outside finders each cell is the opposite of line: qb becomes qc, anything
                    // else becomes qb.
                    if (line[i] == BarCode.qb)
                        separator[i] = BarCode.qc;
                    else
                        separator[i] = BarCode.qb;
                }
            }

            return;

        }


    }


}
