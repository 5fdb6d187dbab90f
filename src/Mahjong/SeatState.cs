/*
 * Holds one round's shared state, a rule-based fold decision, action bit flags, a comparer that
 * ranks seats, and three DirectX display elements. SeatState forwards its properties into a
 * MahjongCore.GameState kept in a field, counts seen tiles per base kind, and in SubmitHandState
 * copies tiles from the wall into two display rows on the tile table. FoldDecider must be given a
 * player, stage and threshold through Start before ShouldFold is asked; once it answers true it
 * keeps returning true until Start or Attach clears it. MessageLabel, ScorePanel and TitleBadge
 * derive from DisplayBase and draw with a sprite and Direct3D fonts. MessageLabel takes a lock
 * while its text is set and drawn.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using System.Threading;
using System.Resources;
namespace Mahjong
{
    /*
     * 局情報
     * */
    public class SeatState
    {
        //----- フラグ情報
        private MahjongCore.GameState state;
        //----- 場の情報
        protected GameTable table;
        /// <summary>
        /// The FogSource array returned by table.GetPlayers() in Attach, indexed by seat number in
        /// SelectTile.
        /// </summary>
        protected FogSource[] handTiles;
        /// <summary>
        /// tileIndex, currentTile and currentWait are only assigned together in SelectTile, so they
        /// always describe the same seat.
        /// </summary>
        protected int tileIndex;
        protected FogSource currentTile;
        protected TilePool currentWait;
        /// <summary>
        /// One counter per base tile kind (47 slots). RecordTile caps each counter at 5, and Attach
        /// zeroes all of them.
        /// </summary>
        private int[] seenTiles = new int[47];
        public SeatState()
        {
            // state starts from its default value and Init prepares it. Every property below reads
            // or writes its fields directly.
            try
            {
                this.state = default(MahjongCore.GameState);
                this.state.Init();
            }
            catch (System.Exception exception)
            {
                // Logs this object's ToString and the method name, then rethrows so the caller
                // still sees the failure. The same pattern is used throughout the file.
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        /// <summary>
        /// Starts the counters over: East wind, round 0, no honba, no riichi sticks. Seat fields
        /// and seen-tile counts are left unchanged.
        /// </summary>
        public void ResetState()
        {
            this.Wind = MahjongCore.Wind2.East;
            this.KyokuNumber = 0;
            this.Honba = 0;
            this.RiichiSticks = 0;
        }
        /*
         * 局の情報初期化
         * */
        public void Attach(GameTable table)
        {
            try
            {
                // Reset runs first so that zeroing PendingDeposits below is not undone by it.
                this.state.Reset();
                this.table = table;
                this.handTiles = this.table.GetPlayers();
                this.PendingDeposits = 0;
                for (int i = 0; i < this.seenTiles.Length; i++)
                {
                    this.seenTiles[i] = 0;
                }
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        /// <summary>
        /// Counts a tile as seen. Nothing is counted during a replay. tile % 64 drops any bits
        /// above 63 (for example, 70 becomes 6), and BaseTile then maps that value to a kind index.
        /// Once a kind reaches 5, further calls for it are ignored.
        /// </summary>
        public void RecordTile(int tile)
        {
            if (!Game.viewController.IsReplay())
            {
                int kind = tile % 64;
                kind = TileTables.TileSets.BaseTile[kind];
                if (this.seenTiles[kind] < 5)
                {
                    this.seenTiles[kind]++;
                }
            }
        }
        /// <summary>
        /// Reads a seen count through TileUtil.Normalize, not through the % 64 and BaseTile mapping
        /// that RecordTile uses. The normalized value must fall inside the 47-slot array.
        /// </summary>
        public int GetTileCount(int tile)
        {
            tile = TileTables.TileUtil.Normalize(tile);
            return this.seenTiles[tile];
        }
        /// <summary>
        /// seat must be a valid index into handTiles, because no bounds check is made here.
        /// </summary>
        public void SelectTile(int seat)
        {
            this.tileIndex = seat;
            this.currentTile = this.handTiles[seat];
            this.currentWait = this.handTiles[seat].GetPool();
        }
        public void SubmitHandState()
        {
            try
            {
                // Shows the honba and riichi counters before the tile rows are arranged.
                Game.tileTable.ShowXMarkers(this.Honba, this.RiichiSticks);
                int i;
                // One 18-slot buffer serves both rows. Slots not written below stay 0.
                int[] array = new int[18];
                i = 0;
                // The first row gets PeekAfterWall(0..11) in slots 0–11. Slots 12–17 stay 0 when
                // it is passed to ArrangeHandRow.
                while (i < 12)
                {
                    array[i] = Game.tileWall.PeekAfterWall(i);
                    i++;
                }
                Game.tileTable.ArrangeHandRow(Game.tileWall.DoraCount, array);
                int i2;
                // DiceTotal % 6 picks the start offset in pairs: remainders 0 and 1 add 15, 2 and
                // 3 add 13, 4 and 5 add 11. StartIndex / 2 * 2 first rounds StartIndex down to an
                // even number. Example: StartIndex 37 and DiceTotal 8 give 8 % 6 = 2, so i2 = 36 +
                // 13 = 49.
                int num = Game.tileWall.DiceTotal % 6;
                if (num == 0)
                {
                    i2 = Game.tileWall.StartIndex / 2 * 2 + 15;
                }
                else if (num == 1)
                {
                    i2 = Game.tileWall.StartIndex / 2 * 2 + 15;
                }
                else if (num == 2)
                {
                    i2 = Game.tileWall.StartIndex / 2 * 2 + 13;
                }
                else if (num == 3)
                {
                    i2 = Game.tileWall.StartIndex / 2 * 2 + 13;
                }
                else if (num == 4)
                {
                    i2 = Game.tileWall.StartIndex / 2 * 2 + 11;
                }
                else
                {
                    i2 = Game.tileWall.StartIndex / 2 * 2 + 11;
                }
                // The start position is clamped so the reads below never begin past EndIndex.
                if (i2 >= Game.tileWall.EndIndex)
                {
                    i2 = Game.tileWall.EndIndex;
                }
                i = 0;
                // When i2 is even, slot 0 is blanked and copying starts at slot 1. With i2 = 50,
                // slot 1 gets Tiles[49] and slot 15 gets Tiles[35]. With i2 = 49, slot 0 gets
                // Tiles[49] and slot 15 gets Tiles[34].
                if (i2 % 2 == 0)
                {
                    array[0] = 0;
                    i = 1;
                }
                // Walks backwards through the wall from i2, filling slots up to 15. Slots 16 and
                // 17 stay 0.
                while (i < 16)
                {
                    if (i2 - i <= Game.tileWall.EndIndex)
                    {
                        array[i] = Game.tileWall.Tiles[i2 - i];
                    }
                    else
                    {
                        array[i] = 0;
                    }
                    i++;
                }
                Game.tileTable.ArrangeDiscardRow(true, array);
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        /// <summary>
        /// This property and those below are plain pass-throughs to the matching field of state,
        /// with no validation.
        /// </summary>
        public int KyokuNumber
        {
            get
            {
                return this.state.kyokuNumber;
            }
            set
            {
                this.state.kyokuNumber = value;
            }
        }
        public int FirstSeat
        {
            get
            {
                return this.state.firstSeat;
            }
            set
            {
                this.state.firstSeat = value;
            }
        }
        public int DealerSeat
        {
            get
            {
                return this.state.dealerSeat;
            }
            set
            {
                this.state.dealerSeat = value;
            }
        }
        public int DiceSeat
        {
            get
            {
                return this.state.diceSeat;
            }
            set
            {
                this.state.diceSeat = value;
            }
        }
        public int ActiveSeat
        {
            get
            {
                return this.state.activeSeat;
            }
            set
            {
                this.state.activeSeat = value;
            }
        }
        public MahjongCore.Wind2 Wind
        {
            get
            {
                return this.state.wind;
            }
            set
            {
                this.state.wind = value;
            }
        }
        public int Honba
        {
            get
            {
                return this.state.honba;
            }
            set
            {
                this.state.honba = value;
            }
        }
        public int RiichiSticks
        {
            get
            {
                return this.state.riichiSticks;
            }
            set
            {
                this.state.riichiSticks = value;
            }
        }
        /// <summary>
        /// Cleared to 0 by Attach on every new round.
        /// </summary>
        public int PendingDeposits
        {
            get
            {
                return this.state.pendingDeposits;
            }
            set
            {
                this.state.pendingDeposits = value;
            }
        }
    }
    /// <summary>
    /// Decides whether a seat should give up trying to win in the current deal. The decision is
    /// based on stage, rank, dealer role, points, tiles left in the wall and an expected hand
    /// value.
    /// </summary>
    public class FoldDecider
    {
        // 牌データ
        protected FogSource hand;
        // 全体情報
        private global::Game game;
        /// <summary>
        /// stage, rank and role are the three indexes into foldLimits: stage selects one of 5 rows,
        /// rank one of 4, and role one of 2.
        /// </summary>
        private DealStage stage;
        private SeatRole role;
        /// <summary>
        /// The player's Scores[0] as captured in Start. ShouldFold compares it with threshold when
        /// rank is 0.
        /// </summary>
        private int points;
        private int threshold;
        private int rank;
        private int seatScore;
        private int seatLimit;
        /// <summary>
        /// Sticky result. Once ShouldFold sets it to true, later calls return true at once until
        /// Start or Attach resets it.
        /// </summary>
        private bool folded;
        public bool Folded
        {
            get
            {
                return this.folded;
            }
            set
            {
                this.folded = value;
            }
        }
        /**
         * 鳴いた牌
         */
        private int[] calledTiles = new int[47];
        /// <summary>
        /// Not usable until Start has set hand, stage and rank, which ShouldFold and GetLimit read.
        /// </summary>
        public FoldDecider()
        {
        }
        public void Attach(global::Game game)
        {
            this.game = game;
            this.folded = false;
        }
        /// <summary>
        /// Per-deal setup. It clears the sticky fold and the called-tile counts, then derives role
        /// from the seat wind: East is Dealer, any other wind is NonDealer.
        /// </summary>
        public void Start(FogSource player, DealStage stage, int threshold)
        {
            this.folded = false;
            this.ClearCalled();
            this.hand = player;
            this.stage = stage;
            this.role = SeatRole.NonDealer;
            if (this.hand.SeatWind == MahjongCore.Wind2.East)
            {
                this.role = SeatRole.Dealer;
            }
            this.points = player.Scores[0];
            this.threshold = threshold;
            // DealIndex becomes the rank used to index rankTable and the second dimension of
            // foldLimits, so it must be 0–3.
            this.rank = player.DealIndex;
            this.seatScore = Game.rankTable.gaps[this.rank];
            this.seatLimit = Game.rankTable.gapRowA[this.rank];
        }
        /**
         * 鳴いた牌をクリア
         */
        private void ClearCalled()
        {
            for (int i = 0; i < this.calledTiles.Length; i++)
            {
                this.calledTiles[i] = 0;
            }
        }
        /// <summary>
        /// Starts from the foldLimits entry. For rank 0 that entry is returned unchanged. For
        /// higher ranks outside the last stage, gapRowA[rank] replaces it only when larger. In the
        /// last stage, gapRowA[rank] replaces it outright. Example: entry 2000 and gapRowA 1000
        /// give 2000 before the last stage but 1000 in it. With gapRowA 3000, both give 3000.
        /// </summary>
        public int GetLimit()
        {
            int limit = FoldDecider.foldLimits[(int)this.stage, this.rank, (int)this.role];
            if (this.rank > 0)
            {
                int rankLimit = Game.rankTable.gapRowA[this.rank];
                if (this.stage != DealStage.Last)
                {
                    if (rankLimit > limit)
                    {
                        limit = rankLimit;
                    }
                }
                else
                {
                    limit = rankLimit;
                }
            }
            return limit;
        }
        /// <summary>
        /// Only decides while gameTable.PendingDeposits &gt; 0. Otherwise it returns false and
        /// leaves folded unchanged. The three rules are checked in order, and the first that
        /// applies sets the result.
        /// </summary>
        public bool ShouldFold(int expectedValue)
        {
            if (this.folded)
            {
                return true;
            }
            bool flag = false;
            if (Game.gameTable.PendingDeposits > 0)
            {
                int num = Game.tileWall.GetRemainingCount();
                // Rule 1: the top-ranked seat folds once its points reach threshold.
                if (this.rank == 0 && this.points >= this.threshold)
                {
                    // Log lines are written only when Game.isTsumo is set, and they do not affect
                    // the result.
                    if (Game.isTsumo)
                    {
                        string text = FoldDecider.stageNames[(int)this.stage] + " " + FoldDecider.roleNames[(int)this.role] + " ";
                        DebugLog.AppendLogFile(string.Concat(new object[]
						{"--- オリ決定 top ",
						text,
						this.rank,
						" 持ち点=",
						this.points,
						"################"}));
                    }
                    flag = true;
                }
                else if (this.rank <= 2 && this.hand.Shanten >= 1 && num < 8)
                {
                    if (Game.isTsumo)
                    {
                        string text2 = FoldDecider.stageNames[(int)this.stage] + " " + FoldDecider.roleNames[(int)this.role] + " ";
                        DebugLog.AppendLogFile(string.Concat(new object[]
						{"--- オリ決定山 ",
						text2,
						this.rank,
						" 向聴数=",
						this.hand.Shanten,
						" 山残数=",
						num,
						"################"}));
                    }
                    flag = true;
                }
                else
                {
                    // Rule 3 reads foldLimits directly, not GetLimit, so rankTable does not raise
                    // the limit here. Example: a row holding {0, 2000} folds role index 1 at
                    // expectedValue ≤ 2000, but role index 0 only at ≤ 0.
                    int num2 = FoldDecider.foldLimits[(int)this.stage, this.rank, (int)this.role];
                    if (expectedValue <= num2)
                    {
                        if (Game.isTsumo)
                        {
                            string text3 = FoldDecider.stageNames[(int)this.stage] + " " + FoldDecider.roleNames[(int)this.role] + " ";
                            DebugLog.AppendLogFile(string.Concat(new object[]
							{"--- オリ決定 ",
							text3,
							this.rank,
							" 点=",
							expectedValue,
							" オリ点=",
							num2,
							"################"}));
                        }
                        flag = true;
                    }
                    // Override for rule 3 only: the top seat keeps playing with an expected value
                    // of 3900 or more when gaps[1] is at most 2000. Example: rank 0, expectedValue
                    // 3900 and gaps[1] 1500 give false, even against a 30000 limit.
                    if (this.rank == 0 && expectedValue >= 3900 && Game.rankTable.gaps[1] <= 2000)
                    {
                        flag = false;
                    }
                }
                // Storing the result makes a true answer sticky for the rest of the deal.
                this.folded = flag;
            }
            return flag;
        }
        /// <summary>
        /// Indexed [stage, rank, role], shaped 5 × 4 × 2, so the DealStage and SeatRole values cast
        /// to int must stay inside those ranges. In the last two stage rows, rank 0 holds 30000, so
        /// rule 3 folds the top seat for any expectedValue up to 30000 unless the override applies.
        /// </summary>
        private static int[,,] foldLimits = new int[,,]
		{
			{
				{
					2000,
					2000
				},
				{
					2000,
					2000
				},
				{
					2000,
					2000
				},
				{
					2000,
					2000
				}
			},
			{
				{
					3900,
					5200
				},
				{
					0,
					2000
				},
				{
					0,
					0
				},
				{
					0,
					0
				}
			},
			{
				{
					3900,
					5200
				},
				{
					0,
					2000
				},
				{
					0,
					0
				},
				{
					0,
					0
				}
			},
			{
				{
					30000,
					30000
				},
				{
					0,
					1000
				},
				{
					0,
					0
				},
				{
					0,
					0
				}
			},
			{
				{
					30000,
					30000
				},
				{
					0,
					0
				},
				{
					0,
					0
				},
				{
					0,
					0
				}
			}
		};
        /// <summary>
        /// Only used to label debug log lines. Its 5 entries match the first dimension of
        /// foldLimits.
        /// </summary>
        private static string[] stageNames = new string[]
		{
			"開始",
			"前半",
			"中半",
			"後半",
			"ラス"
		};
        /// <summary>
        /// Log labels indexed by (int)role, matching the 2 entries of the last foldLimits
        /// dimension.
        /// </summary>
        private static string[] roleNames = new string[]
		{
			"親",
			"子"
		};
    }
    /*
     * 小見出し用(開始人数項目、成績等計算状況)
     * */
    public class MessageLabel : DisplayBase
    {
        // 表示フォント
        private Microsoft.DirectX.Direct3D.Font font;
        // 色
        private System.Drawing.Color color;
        // 文字列
        private string text;
        private Microsoft.DirectX.Direct3D.DrawTextFormat format;
        /// <summary>
        /// Lock held by the SetText overloads and DrawText, so a draw never sees text, font,
        /// position, colour and format half-updated.
        /// </summary>
        private object sync = new object();
        /// <summary>
        /// drawOrder becomes displayId. font stays unset until a SetText overload with a TextStyle
        /// runs, and DrawText needs it once text is non-null.
        /// </summary>
        public MessageLabel(int drawOrder)
        {
            this.displayId = drawOrder;
        }
        public string GetText()
        {
            return this.text;
        }
        /// <summary>
        /// Replaces only the string. Font, position, colour and format stay as they were.
        /// </summary>
        public void SetText(string msg)
        {
            object obj;
            System.Threading.Monitor.Enter(obj = this.sync);
            try
            {
                this.text = msg;
            }
            finally
            {
                System.Threading.Monitor.Exit(obj);
            }
        }
        /// <summary>
        /// Stops any movement, then sets font and text before ArrangeTextBox so the layout sees the
        /// new values. location is then copied from the displayArea the layout produced. Colour
        /// resets to Beige and alignment to Left.
        /// </summary>
        public void SetText(TextStyle fontNo, string msg)
        {
            object obj;
            System.Threading.Monitor.Enter(obj = this.sync);
            try
            {
                this.StopMove();
                this.font = Game.fontTable.GetFont(fontNo);
                this.text = msg;
                Game.layout.ArrangeTextBox(this);
                this.location.X = this.displayArea.X;
                this.location.Y = this.displayArea.Y;
                this.color = System.Drawing.Color.Beige;
                this.format = Microsoft.DirectX.Direct3D.DrawTextFormat.Left;
            }
            finally
            {
                System.Threading.Monitor.Exit(obj);
            }
        }
        /// <summary>
        /// Like the two-argument overload, but it does not stop movement and it uses the given
        /// colour instead of Beige.
        /// </summary>
        public void SetText(TextStyle fontNo, System.Drawing.Color color, string msg)
        {
            object obj;
            System.Threading.Monitor.Enter(obj = this.sync);
            try
            {
                this.font = Game.fontTable.GetFont(fontNo);
                this.text = msg;
                Game.layout.ArrangeTextBox(this);
                this.location.X = this.displayArea.X;
                this.location.Y = this.displayArea.Y;
                this.color = color;
                this.format = Microsoft.DirectX.Direct3D.DrawTextFormat.Left;
            }
            finally
            {
                System.Threading.Monitor.Exit(obj);
            }
        }
        public void SetColor(System.Drawing.Color color)
        {
            this.color = color;
        }
        public void SetTextFormat(Microsoft.DirectX.Direct3D.DrawTextFormat format)
        {
            this.format = format;
        }
        /// <summary>
        /// Keeps location and displayArea aligned. DrawText copies location back into displayArea
        /// before each draw.
        /// </summary>
        public void SetBounds(int x, int y, int width, int height)
        {
            this.displayArea.X = (this.location.X = x);
            this.displayArea.Y = (this.location.Y = y);
            this.displayArea.Width = width;
            this.displayArea.Height = height;
        }
        /// <summary>
        /// Draws nothing while text is null. displayArea is refreshed from location first, so
        /// movement applied to location is reflected. Passing a null Sprite makes the font draw the
        /// text without a sprite batch.
        /// </summary>
        public override void DrawText()
        {
            try
            {
                if (this.text != null)
                {
                    object obj;
                    System.Threading.Monitor.Enter(obj = this.sync);
                    try
                    {
                        this.displayArea.X = this.location.X;
                        this.displayArea.Y = this.location.Y;
                        this.font.DrawText((Microsoft.DirectX.Direct3D.Sprite)null, this.text, this.displayArea, this.format, this.color);
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(obj);
                    }
                }
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        /// <summary>
        /// Logs the current text, then the base class details.
        /// </summary>
        public override void Describe()
        {
            try
            {
                string text = "----文字列 msg:" + this.text;
                Game.logger.LogStatus(text);
                base.Describe();
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
    }
    /// <summary>
    /// Single-bit action codes that can be combined. RonKanMask is Kakan | Daiminkan | Ron (256 +
    /// 128 + 1), ClaimMask is Ryukyoku | Kakan | Ron (512 + 256 + 1), and WinMask is Daiminkan |
    /// Ron (128 + 1).
    /// </summary>
    public class ActionFlags
    {
        public const int Ron = 1;
        public const int Pon = 2;
        public const int Kan = 4;
        public const int Riichi = 8;
        public const int Tsumo = 16;
        public const int Chi = 32;
        public const int Ankan = 64;
        public const int Daiminkan = 128;
        public const int Kakan = 256;
        public const int Ryukyoku = 512;
        public const int RonKanMask = 385;
        public const int ClaimMask = 769;
        public const int WinMask = 129;
        public const int None = 0;
        public ActionFlags()
        {
        }
    }
    /// <summary>
    /// Orders boxed seat indices by Scores[0], highest first. Equal scores are ordered by
    /// GetDealerSeatOffset, smaller first. Example: 30000 sorts before 25000, and for two seats on
    /// 25000 an offset of 0 sorts before an offset of 2.
    /// </summary>
    public class HandComparer : IComparer
    {
        public int Compare(object a, object b)
        {
            // a and b must be boxed int seat indices. Any other type fails the cast.
            FogSource tu = Game.gameTable.GetPlayers()[(int)a];
            FogSource tu2 = Game.gameTable.GetPlayers()[(int)b];
            if (tu.Scores[0] < tu2.Scores[0])
            {
                return 1;
            }
            if (tu.Scores[0] > tu2.Scores[0])
            {
                return -1;
            }
            int tNum = tu.Seat;
            int tNum2 = tu2.Seat;
            int tTurn = Game.gameTable.GetDealerSeatOffset(tNum);
            int tTurn2 = Game.gameTable.GetDealerSeatOffset(tNum2);
            if (tTurn > tTurn2)
            {
                return 1;
            }
            if (tTurn < tTurn2)
            {
                return -1;
            }
            return 0;
        }
    }
    /*
     * 点数表示
     */
    public class ScorePanel : DisplayBase
    {
        //表示フォント
        private Microsoft.DirectX.Direct3D.Font largeFont;
        private Microsoft.DirectX.Direct3D.Font smallFont;
        //色
        private System.Drawing.Color textColor;
        private System.Drawing.Rectangle titleRect;
        private System.Drawing.Rectangle rankRect;
        private System.Drawing.Rectangle scoreRect;
        private string title;
        private string subScore;
        private string rankText;
        private string scoreText;
        /// <summary>
        /// bounds is the source rectangle cut from the texture, and displayArea is the on-screen
        /// size. Both, along with the position, come from the spriteKey parameters.
        /// </summary>
        public ScorePanel(int drawOrder, ParameterSet spriteKey)
        {
            try
            {
                this.displayId = this.displayId;
                this.textColor = System.Drawing.Color.White;
                this.title = null;
                this.subScore = null;
                this.bounds = new System.Drawing.Rectangle(0, 0, spriteKey.GetInt(ConfigField.SourceWidth), spriteKey.GetInt(ConfigField.SourceHeight));
                this.displayArea = new System.Drawing.Rectangle(0, 0, spriteKey.GetInt(ConfigField.Width), spriteKey.GetInt(ConfigField.Height));
                this.location.X = spriteKey.GetInt(ConfigField.X);
                this.location.Y = spriteKey.GetInt(ConfigField.Y);
                this.displayId = drawOrder;
                this.texture = TextureCache.LoadTexture(spriteKey.GetString(ConfigField.TextureFile), spriteKey.GetInt(ConfigField.TextureIndex));
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        /// <summary>
        /// A null title blanks all four strings, so DrawText shows only the sprite. Fonts and the
        /// three text rectangles are recomputed on every call, relative to the current location.
        /// </summary>
        public void SetPlayer(string title, int subValue, int rank, int score)
        {
            if (title != null)
            {
                this.title = title;
                this.FormatValues(subValue, rank, score);
            }
            else
            {
                this.title = null;
                this.subScore = null;
                this.rankText = null;
                this.scoreText = null;
            }
            this.largeFont = Game.fontTable.GetFont(TextStyle.Large);
            this.smallFont = Game.fontTable.GetFont(TextStyle.Small);
            // The title row is 32 pixels high with a 10-pixel inset on each side. The subScore is
            // also drawn right-aligned in this rectangle.
            this.titleRect.X = this.location.X + 10;
            this.titleRect.Y = this.location.Y;
            this.titleRect.Width = this.displayArea.Width - 20;
            this.titleRect.Height = 32;
            // The rank and score rectangles cover the same area 43 pixels below the top. Rank is
            // drawn left-aligned and score right-aligned, so both fit on one line.
            this.rankRect.X = this.location.X + 10;
            this.rankRect.Y = this.location.Y + 43;
            this.rankRect.Width = this.displayArea.Width - 20;
            this.rankRect.Height = 30;
            this.scoreRect.X = this.location.X + 10;
            this.scoreRect.Y = this.location.Y + 43;
            this.scoreRect.Width = this.displayArea.Width - 20;
            this.scoreRect.Height = 30;
        }
        /// <summary>
        /// Values below -10000 mean hide, so -10001 gives a null subScore or score. A rank of 0 or
        /// less hides the rank line. A score from -10000 to -1 is shown as 0: -500 becomes "0".
        /// </summary>
        private void FormatValues(int subValue, int rank, int score)
        {
            if (subValue < -10000)
            {
                this.subScore = null;
            }
            else
            {
                this.subScore = subValue.ToString();
            }
            if (rank <= 0)
            {
                this.rankText = null;
            }
            else
            {
                this.rankText = "順位 : " + rank.ToString();
            }
            if (score < -10000)
            {
                this.scoreText = null;
                return;
            }
            if (score < 0)
            {
                score = 0;
            }
            this.scoreText = score.ToString();
        }
        public override void DrawSprite()
        {
            try
            {
                // Draws the texture's bounds area at location with no rotation centre. tint is
                // passed as the colour, cast from uint to int.
                Game.sceneManager.sprite.Draw(this.texture, this.bounds, new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3((float)this.location.X, (float)this.location.Y, 0f), (int)this.tint);
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        public override void DrawText()
        {
            try
            {
                // Each string is drawn only if non-null, so hidden values from FormatValues simply
                // leave gaps.
                if (this.title != null)
                {
                    this.largeFont.DrawText((Microsoft.DirectX.Direct3D.Sprite)null, this.title, this.titleRect, Microsoft.DirectX.Direct3D.DrawTextFormat.VerticalCenter, this.textColor);
                }
                if (this.subScore != null)
                {
                    this.largeFont.DrawText((Microsoft.DirectX.Direct3D.Sprite)null, this.subScore, this.titleRect, Microsoft.DirectX.Direct3D.DrawTextFormat.Right | Microsoft.DirectX.Direct3D.DrawTextFormat.VerticalCenter, this.textColor);
                }
                if (this.rankText != null)
                {
                    this.smallFont.DrawText((Microsoft.DirectX.Direct3D.Sprite)null, this.rankText, this.rankRect, Microsoft.DirectX.Direct3D.DrawTextFormat.Left, this.textColor);
                }
                if (this.scoreText != null)
                {
                    this.largeFont.DrawText((Microsoft.DirectX.Direct3D.Sprite)null, this.scoreText, this.scoreRect, Microsoft.DirectX.Direct3D.DrawTextFormat.Right, this.textColor);
                }
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        public override void Describe()
        {
            try
            {
                string text = "----文字列 msg:" + this.title;
                Game.logger.LogStatus(text);
                base.Describe();
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
    }
    /*
     * 画面表示用
     * */
    public class TitleBadge : DisplayBase
    {
        // ライオン等の絵柄
        private Character character;
        // メッセージ
        private string caption;
        private string secondaryText;
        private GameData.OpCode action;
        private Microsoft.DirectX.Direct3D.Font nameFont;
        private Microsoft.DirectX.Direct3D.Font starFont;
        private int stars;
        private Character pendingCharacter;
        /// <summary>
        /// Looks up the Character for kind in the game config, stores the click action, and leaves
        /// the rest of the setup to Setup.
        /// </summary>
        public TitleBadge(int drawOrder, TileCodes.CardData kind, GameData.OpCode action, int x, int y)
        {
            Character character = Game.config.GetById(kind);
            this.action = action;
            this.Setup(drawOrder, character, x, y);
        }
        /// <summary>
        /// Stops movement and reloads the fonts, caption, texture and rectangles from character.
        /// Any secondary text is cleared. action and stars are not touched, so they carry over from
        /// before.
        /// </summary>
        public void Setup(int drawOrder, Character character, int x, int y)
        {
            try
            {
                this.StopMove();
                this.displayId = drawOrder;
                this.character = character;
                this.nameFont = Game.fontTable.GetFont(TextStyle.Medium);
                this.starFont = Game.fontTable.GetFont(TextStyle.Tiny);
                this.caption = character.Name;
                this.secondaryText = null;
                this.texture = character.MainTexture;
                this.bounds = character.MainRect;
                this.displayArea = character.MainRectCopy;
                this.location.X = x;
                this.location.Y = y;
                // In fixed-layout mode the given x and y are replaced by the Demo column cell for
                // this draw order, and displayId is shifted by 279.
                if (Game.viewController.UseFixedLayout())
                {
                    // デモ再生
                    this.location = Game.layout.LocateCell(drawOrder, Column.Demo);
                    this.displayId = 279 + drawOrder;
                }
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        /// <summary>
        /// Defers the character swap to the next Update, which applies it once and clears it.
        /// </summary>
        public void SetPendingInfo(Character character)
        {
            this.pendingCharacter = character;
        }
        public void SetAction(GameData.OpCode action)
        {
            this.action = action;
        }
        public void SetStars(int stars)
        {
            this.stars = stars;
        }
        public void SetSecondaryText(string msg)
        {
            this.secondaryText = msg;
        }
        public override void Suspend()
        {
            base.Suspend();
        }
        /// <summary>
        /// Applies any pending character first. Then, only for a clickable badge (action not None),
        /// it sets tint to 0xFFFFFF00 while the pointer is inside the display area (edges included)
        /// and to uint.MaxValue otherwise. A badge with no action keeps its current tint.
        /// </summary>
        public override void Update(double elapsed)
        {
            base.Update(elapsed);
            if (this.pendingCharacter != null)
            {
                this.character = this.pendingCharacter;
                this.texture = this.pendingCharacter.MainTexture;
                this.bounds = this.pendingCharacter.MainRect;
                this.displayArea = this.pendingCharacter.MainRectCopy;
                this.caption = this.pendingCharacter.Name;
                this.pendingCharacter = null;
            }
            if (this.action != GameData.OpCode.None)
            {
                System.Drawing.Point point = Game.mouse.GetPosition();
                if (point.X >= this.location.X && point.X <= this.location.X + this.displayArea.Width && point.Y >= this.location.Y && point.Y <= this.location.Y + this.displayArea.Height)
                {
                    this.tint = uint.MaxValue - 255u;
                    return;
                }
                this.tint = uint.MaxValue;
            }
        }
        public override void DrawSprite()
        {
            try
            {
                Game.sceneManager.sprite.Draw(this.texture, this.bounds, new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3((float)this.location.X, (float)this.location.Y, 0f), (int)this.tint);
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        /// <summary>
        /// Secondary text takes precedence. When it is set, the caption and stars are not drawn.
        /// Both texts sit 71 pixels below the badge's top edge.
        /// </summary>
        public override void DrawText()
        {
            try
            {
                if (this.secondaryText != null)
                {
                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(this.location.X, this.location.Y + 71, 70, 30);
                    this.nameFont.DrawText((Microsoft.DirectX.Direct3D.Sprite)null, this.secondaryText, rect, Microsoft.DirectX.Direct3D.DrawTextFormat.Right, System.Drawing.Color.Wheat);
                }
                else if (this.caption != null)
                {
                    System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle(this.location.X, this.location.Y + 71, 200, 30);
                    this.nameFont.DrawText((Microsoft.DirectX.Direct3D.Sprite)null, this.caption, rect2, Microsoft.DirectX.Direct3D.DrawTextFormat.Left, System.Drawing.Color.Wheat);
                    if (this.stars > 0)
                    {
                        // The star count is drawn twice: black at (+5, +2), then gold at (+3, 0),
                        // giving the gold text a drop shadow.
                        System.Drawing.Rectangle rect3 = new System.Drawing.Rectangle(this.location.X + 5, this.location.Y + 2, 70, 20);
                        this.starFont.DrawText((Microsoft.DirectX.Direct3D.Sprite)null, "★" + this.stars, rect3, Microsoft.DirectX.Direct3D.DrawTextFormat.Left, System.Drawing.Color.Black);
                        rect3 = new System.Drawing.Rectangle(this.location.X + 3, this.location.Y, 70, 20);
                        this.starFont.DrawText((Microsoft.DirectX.Direct3D.Sprite)null, "★" + this.stars, rect3, Microsoft.DirectX.Direct3D.DrawTextFormat.Left, System.Drawing.Color.Gold);
                    }
                }
            }
            catch (System.Exception exception)
            {
                ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw exception;
            }
        }
        /// <summary>
        /// When the badge has an action and the pointer is inside its display area (same test as
        /// Update), the action is pushed to the view controller and the click is consumed, so it is
        /// not handled again. Finish is then returned. Otherwise the result is Continue.
        /// </summary>
        public override GameData.UpdateResult Process(Placement direction)
        {
            if (this.action != GameData.OpCode.None)
            {
                System.Drawing.Point point = Game.mouse.GetPosition();
                if (point.X >= this.location.X && point.X <= this.location.X + this.displayArea.Width && point.Y >= this.location.Y && point.Y <= this.location.Y + this.displayArea.Height)
                {
                    Game.viewController.PushCommand(this.action);
                    Game.mouse.ClearClick();
                    return GameData.UpdateResult.Finish;
                }
            }
            return GameData.UpdateResult.Continue;
        }
    }
}
