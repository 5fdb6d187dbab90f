/*
 * Computes shanten counts (how many tiles a hand is from ready) for a mahjong hand held as
 * per-tile counts, in three forms: four melds plus a pair, thirteen orphans and seven pairs.
 * LoadTable must run first, because SetHand only fills TileCounts and CalculateShanten depends on
 * the loaded table. CalculateShanten tries each possible pair and calls ExtractBlocks, which turns
 * each suit into a key with MakeKey and looks it up with SearchTable. ExtractBlocks sums two
 * candidate meld/partial splits into shared fields, and CalculateFromBlocks turns each split into
 * a count. Per-suit caches keep the last lookup across calls, and RunTestFile checks all three
 * counts against expected values read from a file.
 */
using System.Text;
using System.Runtime.CompilerServices;
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace Mahjong
{
    /// <summary>
    /// 向聴数計算クラス
    /// </summary>
    public class ShantenCalculator
    {
        /// <summary>
        /// Holds the loaded table: RawBytes receives the file, and SearchTable reads Entries as
        /// ascending keys, each followed by its packed value.
        /// </summary>
        private TableStore table;  // 向聴数計算テーブル読込み用の構造体

        /// <summary>
        /// Count per tile index, filled by SetHand; the suits sit at 1–9, 11–19 and 21–29 (see
        /// ExtractBlocks). CalculateShanten subtracts a pair here only for the length of one trial,
        /// then restores it.
        /// </summary>
        public int[] TileCounts = new int[47];  // 対子以外の牌だけの数を数えた配列

        // 向聴計算に使う変数
        private int pairIndex;
        /// <summary>
        /// Last key found per suit, kept across calls so a suit that did not change skips the
        /// binary search. These fields start at 0, which never matches because a key of 0 is
        /// skipped before the comparison.
        /// </summary>
        private int lastManzuKey, lastPinzuKey, lastSouzuKey;
        /// <summary>
        /// Table values that go with the last*Key fields; they are set only after a successful
        /// lookup.
        /// </summary>
        private int lastManzuResult, lastPinzuResult, lastSouzuResult;
        /// <summary>
        /// Two alternative splits, A and B, each a meld count and a partial count. ExtractBlocks
        /// accumulates them over the three suits and honors, and CalculateShanten scores both.
        /// </summary>
        private int mentsuA, taatsuA, mentsuB, taatsuB;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShantenCalculator()
        {
            // 向聴数計算テーブル読込み用の構造体のインスタンラズ
            table = new TableStore();
            // The buffer has a fixed size of 3013824 bytes; until LoadTable fills it, SearchTable
            // has nothing meaningful to search.
            table.RawBytes = new Byte[3013824];
        }

        /// <summary>
        /// BF1.5ファイルの読み込み
        /// </summary>
        public void LoadTable(String f)
        {
            try
            {
                // The path given is resolved through DebugLog.LocalPath before the file is opened.
                FileStream fs = new FileStream(DebugLog.LocalPath(f), FileMode.Open, FileAccess.Read);
                // This is a single Read call of the full buffer size into RawBytes.
                fs.Read(table.RawBytes, 0, 3013824);
                fs.Close();
                // 753456 is 3013824 divided by 4, so the entry count matches 4-byte values. The
                // swap must run after the read and before any search.
                DebugLog.SwapByteOrder(table.Entries, 753456);
            }
            catch (Exception e)
            {
                // On any failure, the code sets the form's error text, logs the error and
                // rethrows, so the caller sees that loading failed.
                Game.mainForm.ErrorMessage = "tlist.bf1ファイル読込でエラー発生";
                ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
                throw e;
            }
        }

        /// <summary>
        /// BFデータ検索
        /// </summary>
        private int SearchTable(int key)
        {
            try
            {
                //** 2分探索
                int found;
                int top, bottom, mid;
                // The entries are (key, value) pairs at positions 2i and 2i+1. 753456 entries make
                // 376728 pairs, so 376727 is the last pair index.
                top = 376727;
                bottom = 0;
                found = -2;
                // A key below the first key or above the last key returns -1 without searching.
                if ((key >= table.Entries[bottom * 2]) && (key <= table.Entries[top * 2]))
                {
                    while (found == -2)
                    {
                        mid = (top + bottom) / 2;
                        if (table.Entries[mid * 2] == key)
                        {
                            found = mid;
                        }
                        else if ((top - bottom == 1) && (table.Entries[top * 2] == key))
                        {
                            found = top;
                        }
                        else if (top - bottom == 1)
                        {
                            // When the bounds are adjacent and neither of them matched, the search
                            // ends with found set to -1.
                            found = -1;
                        }
                        else if (key < table.Entries[mid * 2])
                        {
                            // The bounds move to mid itself rather than mid±1, so the loop relies
                            // on the adjacent-bounds checks to stop. For example, with bottom 0
                            // and top 1, mid is 0 and top is checked separately.
                            top = mid;
                        }
                        else if (table.Entries[mid * 2] < key)
                        {
                            bottom = mid;
                        };
                    }

                    // Returns the value stored right after the matched key; ExtractBlocks reads it
                    // as four decimal digits.
                    return table.Entries[found * 2 + 1];
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception e)
            {
                ErrorLog.LogExceptionMessage(this.ToString(), MethodBase.GetCurrentMethod().Name, "一般手向聴計算で例外");
                throw e;
            }
        }

        /// <summary>
        /// 一般手の向聴数を計算（テーブル使用版）
        /// </summary>
        public int CalculateShanten(int[] hand, int meldsets)
        {
            try
            {
                // 14 is above every value that CalculateFromBlocks's listed rows return (at most
                // 8), so the first real result always replaces it.
                int ret = 14;
                int ret1, ret2;

                // 作業変数
                this.pairIndex = 0;

                // 抜き出し用配列へコピー
                for (int i = 0; i < 47; i++)
                {
                    // RunTestFile passes TileCounts itself, in which case each element is copied
                    // onto itself.
                    this.TileCounts[i] = hand[i];
                }

                for (int i = 0; i < 47; i++)
                {
                    // Each tile with two or more copies is tried as the pair in turn.
                    if (this.TileCounts[i] >= 2)
                    {
                        // A nonzero pairIndex tells CalculateFromBlocks that a pair was taken out.
                        // Index 0 doubles as the no-pair marker, so a pair counts only at a
                        // nonzero index.
                        this.pairIndex = i;
                        this.TileCounts[i] = this.TileCounts[i] - 2;

                        // 順子と刻子の抜き出し
                        this.ExtractBlocks();

                        // Both splits are scored, with meldsets added as melds that are already
                        // complete.
                        ret1 = this.CalculateFromBlocks(this.mentsuA + meldsets, this.taatsuA);
                        ret2 = this.CalculateFromBlocks(this.mentsuB + meldsets, this.taatsuB);
                        // Keeps the better of splits A and B for this pair.
                        if (ret1 > ret2)
                        {
                            ret1 = ret2;
                        }

                        if (ret > ret1)
                        {
                            ret = ret1;
                        }

                        // 次の対子の為に初期値に戻す
                        this.pairIndex = 0;
                        // Putting the pair back lets the next candidate, and
                        // CalculateThirteenOrphans and CalculateSevenPairs later on, see the full
                        // hand.
                        this.TileCounts[i] = this.TileCounts[i] + 2;
                    }
                }

                // 対子のない向聴数
                this.pairIndex = 0;
                // The pairless case is scored with every tile in place; the result is the minimum
                // over it and all the pair trials.
                this.ExtractBlocks();
                ret1 = this.CalculateFromBlocks(this.mentsuA + meldsets, this.taatsuA);
                ret2 = this.CalculateFromBlocks(this.mentsuB + meldsets, this.taatsuB);

                if (ret1 > ret2)
                {
                    ret1 = ret2;
                }

                if (ret > ret1)
                {
                    ret = ret1;
                }

                return ret;
            }
            catch (Exception e)
            {
                ErrorLog.LogExceptionMessage(this.ToString(), MethodBase.GetCurrentMethod().Name, "一般手向聴計算で例外");
                throw e;
            }
        }

        /// <summary>
        /// 一般手の向聴数を計算の為の関数
        /// </summary>
        private int CalculateFromBlocks(int melds, int partials)
        {
            int neededMelds = 4;
            // For example, 2 melds give neededMelds 2; with meldsets added by the caller, melds
            // already includes the called melds.
            neededMelds = neededMelds - melds;
            
            // Each listed row in this branch equals 2×neededMelds − min(partials, neededMelds) −
            // 1. For example, neededMelds 3 with 2 partials gives 6 − 2 − 1 = 3.
            if (this.pairIndex != 0)
            {
                // 対子ありの場合
                if (neededMelds == 0)
                {
                    // -1 means the hand is complete: four melds and a pair.
                    return -1;
                }
                else if ((neededMelds == 1) && (partials == 0))
                {
                    return 1;
                }
                else if ((neededMelds == 1) && (partials == 1))
                {
                    return 0;
                }
                else if ((neededMelds == 2) && (partials == 0))
                {
                    return 3;
                }
                else if ((neededMelds == 2) && (partials == 1))
                {
                    return 2;
                }
                else if ((neededMelds == 2) && (partials >= 2))
                {
                    return 1;
                }
                else if ((neededMelds == 3) && (partials == 0))
                {
                    return 5;
                }
                else if ((neededMelds == 3) && (partials == 1))
                {
                    return 4;
                }
                else if ((neededMelds == 3) && (partials == 2))
                {
                    return 3;
                }
                else if ((neededMelds == 3) && (partials >= 3))
                {
                    return 2;
                }
                else if ((neededMelds == 4) && (partials == 0))
                {
                    return 7;
                }
                else if ((neededMelds == 4) && (partials == 1))
                {
                    return 6;
                }
                else if ((neededMelds == 4) && (partials == 2))
                {
                    return 5;
                }
                else if ((neededMelds == 4) && (partials == 3))
                {
                    return 4;
                }
                else if ((neededMelds == 4) && (partials >= 4))
                {
                    return 3;
                }
            }
            else
            {
                // 対子なしの場合
                if (neededMelds == 0)
                {
                    // Each listed row in this branch equals 2×neededMelds − min(partials,
                    // neededMelds). For example, neededMelds 2 with 1 partial gives 4 − 1 = 3.
                    return 0;
                }
                else if ((neededMelds == 1) && (partials == 0))
                {
                    return 2;
                }
                else if ((neededMelds == 1) && (partials >= 1))
                {
                    return 1;
                }
                else if ((neededMelds == 2) && (partials == 0))
                {
                    return 4;
                }
                else if ((neededMelds == 2) && (partials == 1))
                {
                    return 3;
                }
                else if ((neededMelds == 2) && (partials >= 2))
                {
                    return 2;
                }
                else if ((neededMelds == 3) && (partials == 0))
                {
                    return 6;
                }
                else if ((neededMelds == 3) && (partials == 1))
                {
                    return 5;
                }
                else if ((neededMelds == 3) && (partials == 2))
                {
                    return 4;
                }
                else if ((neededMelds == 3) && (partials >= 3))
                {
                    return 3;
                }
                else if ((neededMelds == 4) && (partials == 0))
                {
                    return 8;
                }
                else if ((neededMelds == 4) && (partials == 1))
                {
                    return 7;
                }
                else if ((neededMelds == 4) && (partials == 2))
                {
                    return 6;
                }
                else if ((neededMelds == 4) && (partials == 3))
                {
                    return 5;
                }
                else if ((neededMelds == 4) && (partials >= 4))
                {
                    return 4;
                }
            }
            // Combinations that no row lists, such as a negative neededMelds, fall through and
            // return neededMelds itself.
            return neededMelds;
        }

        /// <summary>
        /// 一般手の向聴数を計算の為の関数
        /// </summary>
        private void ExtractBlocks()
        {
            try
            {
                // These are reset because every suit and the honors add to them with +=.
                this.mentsuA = 0;   // 順子数
                this.taatsuA = 0;   // 対子数
                this.mentsuB = 0;   // 順子数
                this.taatsuB = 0;   // 対子数
                // This is a scratch copy of one suit, because MakeKey clears entries in the array
                // it receives.
                int[] ar = new int[9];
                int keycode;
                int ret;

                // マンズのブロック，順子と刻子の抜き出し
                for (int j = 0; j < 9; j++)
                {
                    // The first suit is taken from TileCounts indexes 1 to 9.
                    ar[j] = this.TileCounts[j + 1];
                }
                keycode = this.MakeKey(ar);
                // A key of 0 means the suit is empty after isolated singles are removed. It then
                // adds nothing and leaves the cache alone.
                if (keycode != 0)
                {
                    if (keycode != this.lastManzuKey)
                    {
                        ret = this.SearchTable(keycode);
                        // On a failed lookup, the code logs the hand and treats the value as 0, so
                        // the suit adds nothing. The cache is not updated, so the next call
                        // searches again.
                        if (ret < 0)
                        {
                            TileFormatter.LogDiscard(this.TileCounts, 0, this.pairIndex);
                            Game.logger.LogStatus("### マンズ牌の検索ミス発生 key = " + keycode + " rtn=" + ret);
                            ret = 0;
                        }
                        else
                        {
                            this.lastManzuKey = keycode;
                            this.lastManzuResult = ret;
                        }
                    }
                    else
                    {
                        ret = this.lastManzuResult;
                    }

                    // The value is split into four decimal digits. For example, 2130 adds 2 melds
                    // and 1 partial to split A, and 3 melds and 0 partials to split B.
                    this.mentsuA = this.mentsuA + (ret / 1000);
                    this.taatsuA = this.taatsuA + ((ret / 100) % 10);
                    this.mentsuB = this.mentsuB + ((ret / 10) % 10);
                    this.taatsuB = this.taatsuB + (ret % 10);
                }

                // ピンズのブロック，順子と刻子の抜き出し
                for (int j = 0; j < 9; j++)
                {
                    // The second suit is taken from indexes 11 to 19.
                    ar[j] = this.TileCounts[j + 11];
                }

                keycode = this.MakeKey(ar);
                if (keycode != 0)
                {
                    if (keycode != this.lastPinzuKey)
                    {
                        ret = this.SearchTable(keycode);
                        if (ret < 0)
                        {
                            TileFormatter.LogDiscard(this.TileCounts, 0, this.pairIndex);
                            Game.logger.LogStatus("### ピンズ牌の検索ミス発生 key = " + keycode + " rtn=" + ret);
                            ret = 0;
                        }
                        else
                        {
                            this.lastPinzuKey = keycode;
                            this.lastPinzuResult = ret;
                        }
                    }
                    else
                    {
                        ret = this.lastPinzuResult;
                    }

                    this.mentsuA = this.mentsuA + (ret / 1000);
                    this.taatsuA = this.taatsuA + ((ret / 100) % 10);
                    this.mentsuB = this.mentsuB + ((ret / 10) % 10);
                    this.taatsuB = this.taatsuB + (ret % 10);
                }

                // ソウズのブロック，順子と刻子の抜き出し
                for (int j = 0; j < 9; j++)
                {
                    // The third suit is taken from indexes 21 to 29.
                    ar[j] = this.TileCounts[j + 21];
                }

                keycode = this.MakeKey(ar);
                if (keycode != 0)
                {
                    if (keycode != this.lastSouzuKey)
                    {
                        ret = this.SearchTable(keycode);
                        if (ret < 0)
                        {
                            TileFormatter.LogDiscard(this.TileCounts, 0, this.pairIndex);
                            Game.logger.LogStatus("### ソウズ牌の検索ミス発生 key = " + keycode + " rtn=" + ret);
                            ret = 0;
                        }
                        else
                        {
                            this.lastSouzuKey = keycode;
                            this.lastSouzuResult = ret;
                        }
                    }
                    else
                    {
                        ret = this.lastSouzuResult;
                    }

                    this.mentsuA = this.mentsuA + (ret / 1000);
                    this.taatsuA = this.taatsuA + ((ret / 100) % 10);
                    this.mentsuB = this.mentsuB + ((ret / 10) % 10);
                    this.taatsuB = this.taatsuB + (ret % 10);
                }

                // [2,2,2,2]の外側の字牌
                for (int j = 0; j < 7; j++)
                {
                    // Honor tiles cannot form runs, so only each tile's own count matters here,
                    // read through the seven indexes in HonorTiles. A count of 2 is a partial in
                    // both splits, and a count of 1 adds nothing.
                    if (TileCounts[TileTables.TileSets.HonorTiles[j]] == 2)
                    {
                        this.taatsuA++;
                        this.taatsuB++;
                    }
                    else if (TileCounts[TileTables.TileSets.HonorTiles[j]] == 3)
                    {
                        // A triplet counts as a meld in split A, but only as a partial in split B.
                        this.mentsuA++;
                        this.taatsuB++;
                    }
                    else if (TileCounts[TileTables.TileSets.HonorTiles[j]] == 4)
                    {
                        // Four copies count as one meld in split A and as two partials in split B.
                        this.mentsuA++;
                        this.taatsuB = this.taatsuB + 2;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.LogExceptionMessage(this.ToString(), MethodBase.GetCurrentMethod().Name, "一般手向聴計算で例外");
                throw e;
            }
        }

        /// <summary>
        /// 一般手の向聴数を計算の為の関数
        /// </summary>
        private int MakeKey(int[] counts)
        {
            try
            {
                // A tile is cleared when its count is exactly 1 and no tile lies within two places
                // on either side, with shorter windows at the suit ends. Pairs and larger counts
                // are kept. For example, 1,0,0,1,1,0,0,0,0 loses its first tile.
                int ret = 0;

                // 内側からブロックを抜き出す
                if ((counts[0] == 1) && (counts[1] == 0) && (counts[2] == 0))
                {
                    // 1-234-99
                    counts[0] = 0;
                }
                // Positions 1 and 7 check one place on their outer side and two on their inner
                // side.
                if ((counts[0] == 0) && (counts[1] == 1) && (counts[2] == 0) && (counts[3] == 0))
                {
                    // 12-345-99
                    counts[1] = 0;
                }

                if ((counts[0] == 0) && (counts[1] == 0) && (counts[2] == 1) && (counts[3] == 0) && (counts[4] == 0))
                {
                    // 123-456-789
                    counts[2] = 0;
                }

                // Positions 3 to 6 need both neighbours on each side to be empty.
                if ((counts[1] == 0) && (counts[2] == 0) && (counts[3] == 1) && (counts[4] == 0) && (counts[5] == 0))
                {
                    // ?23-456-789
                    counts[3] = 0;
                }

                if ((counts[2] == 0) && (counts[3] == 0) && (counts[4] == 1) && (counts[5] == 0) && (counts[6] == 0))
                {
                    //  ?34-567-88?   ?34-567-899?
                    counts[4] = 0;
                }

                if ((counts[3] == 0) && (counts[4] == 0) && (counts[5] == 1) && (counts[6] == 0) && (counts[7] == 0))
                {
                    // ?45-678-99
                    counts[5] = 0;
                }

                if ((counts[4] == 0) && (counts[5] == 0) && (counts[6] == 1) && (counts[7] == 0) && (counts[8] == 0))
                {
                    // ?56-789-99
                    counts[6] = 0;
                }

                if ((counts[5] == 0) && (counts[6] == 0) && (counts[7] == 1) && (counts[8] == 0))
                {
                    // ?67-789-
                    counts[7] = 0;
                }

                if ((counts[6] == 0) && (counts[7] == 0) && (counts[8] == 1))
                {
                    // ?88-789-
                    counts[8] = 0;
                }

                // Position 0 becomes the highest decimal digit and position 8 the units. For
                // example, 0,0,0,1,1,0,0,0,0 gives key 110000. Nine digits of 0 to 9 stay below
                // int.MaxValue.
                ret = (counts[0] * 100000000) + (counts[1] * 10000000) + (counts[2] * 1000000);
                ret = ret + (counts[3] * 100000) + (counts[4] * 10000) + (counts[5] * 1000) +
                      (counts[6] * 100) + (counts[7] * 10) + (counts[8]);

                return ret;
            }
            catch (Exception e)
            {
                ErrorLog.LogExceptionMessage(this.ToString(), MethodBase.GetCurrentMethod().Name, "一般手向聴計算で例外");
                throw e;
            }
        }

        /// <summary>
        /// 向聴数のテスト
        /// </summary>
        public bool RunTestFile(String fileName)
        {
            // Becomes true on any format problem or any mismatch, and stays true.
            bool error = false;
            // This array is reused from line to line, so each line replaces only the positions it
            // fills.
            int[] hand = new int[14];
            // These defaults are reset for every line and are used when a line supplies fewer
            // fields.
            int expectedNormal = 14;
            int expectedOrphans = 14;
            int expectedPairs = 6;
            StreamReader reader = null;

            try
            {
                reader = new StreamReader(fileName, System.Text.Encoding.GetEncoding("Shift_JIS"));

                String line = "";
                int pos = 0;

                // ファイルがなくなるまで、一行ずつ読み込む
                while ((line = reader.ReadLine()) != null)
                {
                    int len = line.Length;
                    String token = "";
                    expectedNormal = 14;
                    expectedOrphans = 14;
                    expectedPairs = 6;
                    pos = 0;

                    for (int i = 0; i < len; i++)
                    {
                        // Digits and '-' build the current token, so negative expected values such
                        // as -1 can be read.
                        if ((line[i] >= '0') && (line[i] <= '9'))
                        {
                            token = token + line[i];
                        }
                        else if (line[i] == '-')
                        {
                            token = token + line[i];
                        }
                        else if (line[i] == ' ')
                        {
                            // A space ends a token. The first 14 tokens are indexes into AllTiles,
                            // which gives the tile codes that SetHand expects.
                            if (pos < 14)
                            {
                                hand[pos++] = TileTables.TileSets.AllTiles[Int32.Parse(token)];
                            }
                            else if (pos == 14)
                            {
                                // The 15th token is the expected four-melds-and-a-pair count, and
                                // the 16th is the expected thirteen-orphans count.
                                expectedNormal = Int32.Parse(token);
                                pos++;
                            }
                            else if (pos == 15)
                            {
                                expectedOrphans = Int32.Parse(token);
                                pos++;
                            }
                            else
                            {
                                // Any space-terminated token after the 16th is reported as a
                                // format error.
                                Game.logger.LogStatus("### " + fileName + " ファイルが書式が異常です = " + line);
                                error = true;
                            }
                            token = "";
                        }
                        else
                        {
                            // Any other character is reported, but the line is still processed and
                            // the character is dropped.
                            Game.logger.LogStatus("### " + fileName + " ファイルが書式が異常です = " + line);
                            error = true;
                        }
                    }
                    // The last token has no trailing space, so it is read as the seven-pairs value
                    // only when exactly 16 fields came before it.
                    if (pos == 16)
                    {
                        expectedPairs = Int32.Parse(token);
                    }

                    this.SetHand(hand);

                    // 一般手(4面子1雀頭)
                    int ret = this.CalculateShanten(this.TileCounts, 0);
                    if (ret != expectedNormal)
                    {
                        TileFormatter.LogHand(hand, 0, 0);
                        TileFormatter.LogDiscard(TileCounts, 0, 0);
                        Game.logger.LogStatus("### 一般手の向聴数がエラー 正解 = " + expectedNormal + " err = " + ret);
                        error = true;
                    }

                    // 国士無双
                    ret = this.CalculateThirteenOrphans();
                    if (ret != expectedOrphans)
                    {
                        TileFormatter.LogHand(hand, 0, 0);
                        TileFormatter.LogDiscard(TileCounts, 0, 0);
                        Game.logger.LogStatus("### 国士の向聴数がエラー 正解 = " + expectedOrphans + " err = " + ret);
                        error = true;
                    }

                    // 七対子
                    ret = this.CalculateSevenPairs();
                    if (ret != expectedPairs)
                    {
                        TileFormatter.LogHand(hand, 0, 0);
                        TileFormatter.LogDiscard(TileCounts, 0, 0);
                        Game.logger.LogStatus("### チイトイの向聴数がエラー 正解 = " + expectedPairs + " err = " + ret);
                        error = true;
                    }
                }
                reader.Close();
            }
            catch (Exception e)
            {
                Game.mainForm.ErrorMessage = "向聴数テストデータ読込でエラー発生";
                // The reader is closed on the error path too, before the error is logged and
                // rethrown.
                if (reader != null)
                {
                    reader.Close();
                }
                ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
                throw e;
            }

            // True means at least one line failed to parse or gave a result that differs from its
            // expected value.
            return error;
        }

        /// <summary>
        /// 国士無双の向聴数を計算
        /// </summary>
        public int CalculateThirteenOrphans()
        {
            // ans counts how many of the 13 orphan kinds are present, and two flags whether any of
            // them has a second copy.
            int ans = 0;
            int two = 0;
            int ret;
            for (int i = 0; i < 13; i++)
            {
                if (TileCounts[TileTables.TileSets.OrphanTiles[i]] != 0)
                {
                    ans++;
                }

                if (TileCounts[TileTables.TileSets.OrphanTiles[i]] > 1)
                {
                    two = 1;
                }
            }

            // For example, 12 kinds plus one pair gives 13 − 12 − 1 = 0, and all 13 kinds plus one
            // duplicate gives -1.
            ret = 13;
            if (ans <= 13)
            {
                ret = ret - ans;
                ret = ret - two;
            }

            return ret;
        }


        /// <summary>
        /// 七対子の向聴数を計算
        /// </summary>
        public int CalculateSevenPairs()
        {
            int ans = 0;
            int two = 0;
            int ret;

            // ret serves only as the loop index over the 34 kinds here and is reassigned below.
            for (ret = 0; ret < 34; ret++)
            {
                // Three or four copies still count as a single pair, since seven pairs needs
                // distinct kinds.
                if (TileCounts[TileTables.TileSets.AllTiles[ret]] > 1)
                {
                    two++;
                }
                else if (TileCounts[TileTables.TileSets.AllTiles[ret]] == 1)
                {
                    ans++;
                }
            }

            // For example, six pairs and two singles give 6 − 6 = 0 with ans 2, so no adjustment
            // applies.
            ret = 6;
            if (two <= 7)
            {
                ret = ret - two;
            }

            // Each listed case sets ret to 2×ret + 1 − ans, covering hands with too few single
            // kinds to reach seven distinct pairs. For example, counts 2,2,2,3,4,1 give two 5 and
            // ans 1, so ret 1 becomes 2.
            if ((ret == 0) && (ans == 0))
            {
                ret = 1;
            }
            else if ((ret == 1) && (ans == 0))
            {
                ret = 3;
            }
            else if ((ret == 1) && (ans == 1))
            {
                ret = 2;
            }
            else if ((ret == 2) && (ans == 0))
            {
                ret = 5;
            }
            else if ((ret == 2) && (ans == 1))
            {
                ret = 4;
            }
            else if ((ret == 2) && (ans == 2))
            {
                ret = 3;
            }
            else if ((ret == 3) && (ans == 1))
            {
                ret = 6;
            }
            else if ((ret == 3) && (ans == 2))
            {
                ret = 5;
            }
            else if ((ret == 3) && (ans == 3))
            {
                ret = 4;
            }

            return ret;
        }


        /// <summary>
        /// 手牌配列から手牌ヒストグラムへの変換
        /// </summary>
        public void SetHand(int[] hand)
        {
            // Clears all 47 counts first, because each call rebuilds the counts from scratch.
            for (int i = 0; i < 47; i++)
            {
                this.TileCounts[i] = 0;
            }

            for (int i = 0; i < 14; i++)
            {
                int j = hand[i];
                // A code of 0 marks an empty slot and is skipped, so hands with fewer than 14
                // tiles can be padded with 0.
                if (j != 0)
                {
                    // BaseTile maps a tile code to its count index. A result of 0 is logged and
                    // that tile is not counted.
                    int k = TileTables.TileSets.BaseTile[j];
                    if (k != 0)
                    {
                        this.TileCounts[k]++;
                    }
                    else
                    {
                        Game.logger.LogStatus("### 手牌to手牌ヒスト処理エラー = " + k);
                    }
                }
            }
        }

    }
} // Namespace ends
