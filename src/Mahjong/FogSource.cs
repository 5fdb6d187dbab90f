/*
 * Models one seat at the mahjong table. It owns that seat's RoundState, a HandAnalyzer for its
 * tiles and a SafetyTracker, and it hands every play decision to the TilePool given in SetPlayer.
 * The table drives it through Setup and SetPlayer, then through each round: StartRound, Deal,
 * repeated Draw or DrawReplacement, Discard, CheckWin and the call handlers, and finally EndRound.
 * Pool, character and table are dereferenced without checks, so SetPlayer and Setup must run
 * before StartRound. Alongside play it tallies the unseen tile copies and its own discards, keeps
 * character-skill flags that can carry from one round into the next, and redraws its seat's
 * labels, tiles and discards through the shared Game scenes.
 */
using System;


namespace Mahjong
{
	public class FogSource
	{
		/// <summary>
		/// Set by Setup; StartRound reads KyokuNumber from it, and the skill and call-bonus code
		/// uses it to find the other three seats.
		/// </summary>
		private GameTable table;
		private MahjongCore.RoundState state;
		private int dealIndex;
		private HandAnalyzer hand;
		private SafetyTracker safety;
		private int seat;
		private int order;
		/// <summary>
		/// Chooses where GetRemainingCount gets its numbers: this seat's own estimate, the real
		/// wall, or 0 in any other mode.
		/// </summary>
		private ArrangeMode arrangeMode;
		/// <summary>
		/// bonusActive, flushBonus and concealedBonus are set by ApplyCharacterSkill. EndRound may
		/// leave them set, and the next StartRound then applies their bonuses and clears
		/// bonusActive.
		/// </summary>
		private bool bonusActive;
		private bool flushBonus;
		private bool concealedBonus;
		private bool showDanger;
		private bool showWaits;
		private bool showTiles;
		private bool showSafety;
		private bool earlyBonus;
		private bool midBonus;
		private bool lateBonus;
		private bool finalBonus;
		private bool kanPending;
		private bool readHands;
		/// <summary>
		/// Last values peeked from the wall for seat 0 in Draw (fourth and seventh tile). They are
		/// zeroed by skill 6 and ResetFlags.
		/// </summary>
		private int waitCount;
		private int tileCount;
		/// <summary>
		/// Draws left on a stop effect. Skill 6 sets it to 5, and Draw counts it down, releasing
		/// the other seats at zero.
		/// </summary>
		private int stopTurns;
		private bool stopHeld;
		private int penaltyLevel;
		private bool hasBigWinds;
		private TilePool pool;
		private HighSchool school;
		private Character character;
		public StarEffect effect;
		public ImageWidget image;
		public MessageLabel nameLabel;
		public SpriteEntry windSprite;
		public MessageLabel scoreLabel;
		public MessageBanner shantenBanner;
		public HandDisplay waitDisplay;

		////////////////////////////////////////////////////////////
		// プロパティ
		public SafetyTracker Safety { get { return safety; } set { this.safety = value; } }
		public bool RedManUnseen { get { return redManUnseen; } }
		public bool RedPinUnseen { get { return redPinUnseen; } }
		public bool RedSouUnseen { get { return redSouUnseen; } }
		public ArrangeMode Arrange { get { return arrangeMode; } set { this.arrangeMode = value; } }
		public bool HasBigWinds { get { return hasBigWinds; } set { this.hasBigWinds = value; } }
		public int PenaltyLevel { get { return penaltyLevel; } set { this.penaltyLevel = value; } }
		public int StopTurns { get { return stopTurns; } }
		public bool StopHeld { get { return stopHeld; } set { this.stopHeld = value; } }
		public bool KanPending { get { return kanPending; } set { this.kanPending = value; } }
		public bool BonusActive { get { return bonusActive; } set { this.bonusActive = value; } }
		public bool FlushBonus { get { return flushBonus; } set { this.flushBonus = value; } }
		public bool ConcealedBonus { get { return concealedBonus; } set { this.concealedBonus = value; } }
		public bool ShowDanger { get { return showDanger; } set { this.showDanger = value; } }
		public bool ShowWaits { get { return showWaits; } set { this.showWaits = value; } }
		public bool ShowTiles { get { return showTiles; } set { this.showTiles = value; } }
		public bool ShowSafety { get { return showSafety; } set { this.showSafety = value; } }
		public bool EarlyBonus { get { return earlyBonus; } set { this.earlyBonus = value; } }
		public bool MidBonus { get { return midBonus; } set { this.midBonus = value; } }
		public bool LateBonus { get { return lateBonus; } set { this.lateBonus = value; } }
		public bool FinalBonus { get { return finalBonus; } set { this.finalBonus = value; } }
		public int SkillPower { get { return CurrentCharacter.AdjustedOffsetY; } }

		////////////////////////////////////////////////////////////
		// メンバ変数
		private int[] discardCounts = new int[47];
		/// <summary>
		/// This seat's estimate of unseen copies per tile index. StartRound and RecountRemaining
		/// reset it to 4 for each tile, and MarkSeen lowers it.
		/// </summary>
		private int[] remainingCounts = new int[47];
		/// <summary>
		/// Start true and are cleared by MarkSeen when raw index 50, 51 or 52 is seen; StartRound
		/// and RecountRemaining set them back to true.
		/// </summary>
		private bool redManUnseen = true;
		private bool redPinUnseen = true;
		private bool redSouUnseen = true;

		/// <summary>
		/// The display ids start at their seat 0 values (8, 275, 12); Setup moves them to the real
		/// seat.
		/// </summary>
		public FogSource()
		{
			seat = 0;
			table = null;
			nameLabel = new MessageLabel(8);
			windSprite = new SpriteEntry(275);
			scoreLabel = new MessageLabel(12);
			hand = new HandAnalyzer();
			state = new MahjongCore.RoundState();
			// Arrays must be allocated before the Reset calls in Setup and StartRound.
			state.AllocateArrays();
			safety = new SafetyTracker(this);
		}

		/// <summary>
		/// Each display id is a base plus the seat, so for seat 2 the name label is 8+2=10, the
		/// wind sprite 277 and the score label 14.
		/// </summary>
		public void Setup(int seatIndex, GameTable gameTable)
		{
			seat = seatIndex;
			order = 0;
			table = gameTable;
			nameLabel.displayId = 8 + seat;
			windSprite.displayId = 275 + seat;
			scoreLabel.displayId = 12 + seat;
			// The seat index is cast straight to a wind, so seat 0 starts as the first wind value.
			state.Reset((MahjongCore.Wind2)seat);
		}

		/// <summary>
		/// Writes the same value into all four entries of Scores, not only this seat's own entry at
		/// index 0.
		/// </summary>
		public void SetScores(int score)
		{
			this.Scores[0] = score;
			this.Scores[1] = score;
			this.Scores[2] = score;
			this.Scores[3] = score;
		}

		public void SetSeat(int seatIndex)
		{
			seat = seatIndex;
		}

		public void Idle()
		{
		}

		/// <summary>
		/// Hands thinking to the pool. Any exception is logged with the class and method name and
		/// then rethrown, the same pattern used by StartRound, Deal, Draw and the refresh methods.
		/// </summary>
		public void Think()
		{
			try
			{
				pool.Think();
			}
			catch (System.Exception e)
			{
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}

		/// <summary>
		/// The steps run in order. The state is reset before the pool's StartRound so the pool sees
		/// fresh round state. Skill bonuses left from the last round are applied and then consumed.
		/// The unseen-tile tally is refilled last, so Deal must come after this call.
		/// </summary>
		public void StartRound(int index)
		{
			try
			{
				hand.Clear();
				dealIndex = index;
				state.Reset(this.SeatWind);

				pool.StartRound(this);

				this.IsKan = false;
				this.IsFirstTurn = true;
				this.IsFuriten = false;
				hasBigWinds = false;

				// Only this round's discard tally is cleared here; remainingCounts is refilled at
				// the end of the method.
				for (int i = 0; i < discardCounts.Length; i++)
				{
					discardCounts[i] = 0;
				}

				this.SetEffectStage(CallKind.None);

				safety.Reset();

				// Abilities are applied after the safety reset. The stop and penalty counters are
				// zeroed after it, so this call's effect on those fields does not last.
				Game.abilities.ApplyAbilities(this);

				stopHeld = false;
				kanPending = false;
				penaltyLevel = 0;

				stopTurns = 0;
				character.ClearStop();

				// KyokuNumber 0 to 3 gives +100, 4 to 7 gives -100, and 8 or more gives nothing;
				// for example, round 5 falls in the second branch.
				if (earlyBonus)
				{
					if (this.table.KyokuNumber < 4)
					{
						character.LogBonusChange(100, 0, 0, 0, 0);
					}
					else if (this.table.KyokuNumber < 8)
					{
						character.LogBonusChange(-100, 0, 0, 0, 0);
					}
				}

				// Applies only while KyokuNumber is 4 to 7, the same range as the second
				// early-bonus branch.
				if (midBonus)
				{
					if (this.table.KyokuNumber > 3 && this.table.KyokuNumber < 8)
					{
						character.LogBonusChange(100, 10, 0, 0, 0);
					}
				}

				// bonusActive is still true here only if EndRound kept it because a flush or
				// concealed bonus was set in the last round. Clearing it at the end makes that
				// bonus apply to a single round.
				if (this.bonusActive)
				{
					if (this.flushBonus)
					{
						character.LogBonusChange(10, 20, 0, 0, 0);
						if (this.Seat == 0)
						{
							Game.abilities.SetAbilityLine3(this, "");
						}
					}
					if (this.concealedBonus)
					{
						character.LogBonusChange(250, 60, 100, 100, 10);
						if (this.Seat == 0)
						{
							Game.abilities.SetAbilityLine2(this, "");
						}
					}

					// For seat 0, a character with skill uses left gets its instant-ability flag
					// turned back off once the carried bonus is spent.
					if (seat == 0 && character.AdjustedOffsetY > 0)
					{
						Game.abilities.InstantAbility = false;
					}

					this.bonusActive = false;
				}

				// Each tile in AllTiles starts with 4 unseen copies. Slots not in AllTiles keep
				// their old values.
				for (int i = 0; i < MahjongCore.TileData.AllTiles.Length; i++)
				{
					remainingCounts[MahjongCore.TileData.AllTiles[i]] = 4;
				}
				redManUnseen = redPinUnseen = redSouUnseen = true;
			}
			catch (System.Exception e)
			{
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}
		/// <summary>
		/// Stores the school, character and pool, then lets the pool attach itself to the global
		/// game table and this seat; it must run before any method that uses pool or character.
		/// </summary>
		public void SetPlayer(HighSchool playerSchool, Character playerCharacter, TilePool playerPool, int seatIndex)
		{
			school = playerSchool;
			character = playerCharacter;
			pool = playerPool;
			seat = seatIndex;
			pool.OnEnter(Game.gameTable, this);
		}
		/// <summary>
		/// Only the first 13 entries of tiles are counted as seen, even if the array is longer.
		/// After that the hand is loaded and analyzed so that shanten and waits are ready.
		/// </summary>
		public void Deal(int[] tiles)
		{
			try
			{
				for (int i = 0; i < 13; i++)
				{
					this.MarkSeen(tiles[i]);
				}
				hand.SetTiles(tiles);
				hand.Analyze(0);
			}
			catch (System.Exception e)
			{
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}

		}

		/// <summary>
		/// Returns -1 while Outcome is None; otherwise returns the tracker's safety value for the
		/// normalized tile.
		/// </summary>
		public int GetSafety(int tile)
		{
			if (this.Outcome == MahjongCore.CallState2.None) return -1;

			tile = MahjongCore.Rules.Normalize(tile);

			return safety.GetSafety(tile);
		}
		public int GetDiscardCount(int tile)
		{
			int index = MahjongCore.Rules.Normalize(tile);

			return discardCounts[index];
		}
		/// <summary>
		/// In Estimated mode the answer is this seat's own tally. In Actual mode it is the wall's
		/// true count. Any other mode returns 0, so in that mode IsWaitExhausted treats every wait
		/// as used up.
		/// </summary>
		public int GetRemainingCount(int tile)
		{
			int index = MahjongCore.Rules.Normalize(tile);

			if (this.arrangeMode == ArrangeMode.Estimated)
			{
				return remainingCounts[index];
			}
			else if (this.arrangeMode == ArrangeMode.Actual)
			{
				return Game.tileWall.GetTileCount(index);
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Rebuilds the tally from this seat's hand alone: every tile in AllTiles goes back to 4,
		/// and then up to 14 hand tiles are marked as seen.
		/// </summary>
		public void RecountRemaining()
		{
			for (int i = 0; i < MahjongCore.TileData.AllTiles.Length; i++)
			{
				remainingCounts[MahjongCore.TileData.AllTiles[i]] = 4;
			}
			redManUnseen = redPinUnseen = redSouUnseen = true;

			for (int i = 0; i < 14; i++)
			{
				if (this.Tiles[i] == 0) return; // 牌がなくなったら終了
				this.MarkSeen(this.Tiles[i]);
			}
		}

		public int Evaluate(int tile)
		{
			return 0;
		}

		/// <summary>
		/// Replays change nothing. Otherwise the raw tile is reduced modulo 64 before lookup, so
		/// any flag bits at 64 or above are dropped. For example, a DrawReplacement tile that has
		/// 262144 added still maps to its base index.
		/// </summary>
		public void MarkSeen(int tile)
		{
			if (Game.viewController.IsReplay() != true)
			{
				// The red flags are checked on the raw value mod 64, before IndexOf turns it into
				// a counting index.
				int index = tile % 64;
				if (index == 50)
				{
					redManUnseen = false;
				}
				else if (index == 51)
				{
					redPinUnseen = false;
				}
				else if (index == 52)
				{
					redSouUnseen = false;
				}

				index = MahjongCore.TileData.IndexOf[index];
				// A count never goes below zero. Seeing a fifth copy leaves the count at 0 and
				// writes the wall to the log instead.
				if (this.remainingCounts[index] > 0)
				{
					remainingCounts[index]--;
				}
				else
				{
					if (Game.showTutorial != false) Game.tileWall.VerifyWall(0);
					// Both log switches are forced on so that the two LogWall calls always write,
					// then put back to what they were.
					bool savedLog = Game.mahjongLog;
					bool savedWallLog = Game.wallLog;
					Game.mahjongLog = true;
					Game.wallLog = true;
					Game.tileWall.LogWall(1);
					Game.tileWall.LogWall(0);
					Game.mahjongLog = savedLog;
					Game.wallLog = savedWallLog;
				}
			}
		}

		/// <summary>
		/// Writes one line each for the three suits, using indices 1 to 9, 11 to 19 and 21 to 29,
		/// and one line for the HonorTiles indices.
		/// </summary>
		public void DumpRemaining() // デバッグ用
		{
			string line = "自マンズ =";
			for (int i = 1; i < 10; i++)
			{
				line = line + " " + remainingCounts[i];
			}
			DebugLog.AppendLogFile(line);

			line = "自ピンズ =";
			for (int i = 1; i < 10; i++)
			{
				line = line + " " + remainingCounts[i + 10];
			}
			DebugLog.AppendLogFile(line);

			line = "自ソーズ =";
			for (int i = 1; i < 10; i++)
			{
				line = line + " " + remainingCounts[i + 20];
			}
			DebugLog.AppendLogFile(line);

			line = "自字牌 =";
			for (int i = 0; i < MahjongCore.TileData.HonorTiles.Length; i++)
			{
				line = line + " " + remainingCounts[MahjongCore.TileData.HonorTiles[i]];
			}
			DebugLog.AppendLogFile(line);
		}

		/// <summary>
		/// Clears only the three skill-bonus flags. ResetFlags leaves these alone, and this method
		/// touches nothing else.
		/// </summary>
		public void ClearBonusFlags()
		{
			this.bonusActive = false;
			this.flushBonus = false;
			this.concealedBonus = false;
		}

		/// <summary>
		/// Clears the display, peek, stop, penalty and hand-reading state and sets the effect back
		/// to None. It does not clear bonusActive, flushBonus or concealedBonus.
		/// </summary>
		public void ResetFlags()
		{
			this.SetEffectStage(CallKind.None);

			this.showDanger = false;
			this.showWaits = false;
			this.showTiles = false;
			this.showSafety = false;
			this.earlyBonus = false;
			this.midBonus = false;
			this.lateBonus = false;
			this.finalBonus = false;
			this.kanPending = false;
			this.readHands = false;
			this.waitCount = 0;
			this.tileCount = 0;
			this.stopTurns = 0;
			this.stopHeld = false;
			this.penaltyLevel = 0;
			this.hasBigWinds = false;
		}

		/// <summary>
		/// Does nothing when the character has no skill uses left (AdjustedOffsetY &lt;= 0).
		/// Otherwise it counts a use and acts on the skill number in CurrentOffsetX. Most cases set
		/// bonusActive and then play Flash, reset, a 500 ms wait and Settle. Seat 0 also gets
		/// ability-display changes, and then the pool reacts. Numbers not listed, such as 7 or 10,
		/// only count the use and notify the pool.
		/// </summary>
		public void ApplyCharacterSkill()
		{
			int i = 0;
			int target = 0;
			int j = 0;
			int other = 0;

			if (character.AdjustedOffsetY <= 0) return;
			character.IncrementHits();
			int skill = character.CurrentOffsetX;
			switch (skill)
			{
				case 1:
					// Only sets flags; the flush bonus is applied by the next StartRound.
					flushBonus = true;
					bonusActive = true;
					break;

				case 2:
					bonusActive = true;
					Game.tableInputScene.StartAwakeningEffect();
					this.SetEffectStage(CallKind.Flash);
					Game.gameTable.ResetAfterAbort();
					FrameWait.WaitWithInput(500);
					this.SetEffectStage(CallKind.Settle);
					break;

				case 3:
					character.AddBonus(10);
					bonusActive = true;
					this.SetEffectStage(CallKind.Flash);
					Game.gameTable.ResetAfterAbort();
					FrameWait.WaitWithInput(500);
					this.SetEffectStage(CallKind.Settle);
					// AddBonus can use up the last skill use, so the instant-ability flag is set
					// again right away in that case.
					if (character.AdjustedOffsetY <= 0)
					{
						Game.abilities.InstantAbility = true;
					}
					break;

				case 5:
					bonusActive = true;
					readHands = true;
					if (this.CurrentCharacter.Kind == TileCodes.CardData.Card11)
					{
						Game.tableInputScene.StartFukuchiEffect();
						this.SetEffectStage(CallKind.Flash);
					}
					else
					{
						this.SetEffectStage(CallKind.Flash);
					}
					Game.gameTable.ResetAfterAbort();
					FrameWait.WaitWithInput(500);
					this.SetEffectStage(CallKind.Settle);
					break;
				// Zeroes the peek results and both side effects, then starts a stop that lasts 5
				// draws. LuckBonus is also set to 5, so Draw's peeks pause for those draws.
				case 6:
					waitCount = 0;
					tileCount = 0;
					Game.tileWall.ClearMarks();
					Game.actionScene.ShowLeftEffect(0);
					Game.actionScene.ShowRightEffect(0);
					stopTurns = 5;
					Game.abilities.LuckBonus = 5;
					// GetSeatAt with offsets 1 to 3 picks each of the other three seats.
					for (i = 1; i < 4; i++)
					{
						target = this.table.GetSeatAt(seat, i);
						this.table.Players[target].CurrentCharacter.ApplyStop();
					}
					Game.tableInputScene.StartAbilityEffect();
					bonusActive = true;
					this.SetEffectStage(CallKind.Flash);
					Game.gameTable.ResetAfterAbort();
					FrameWait.WaitWithInput(500);
					this.SetEffectStage(CallKind.Settle);
					break;
				case 8:
					bonusActive = true;
					this.SetEffectStage(CallKind.Flash);
					Game.gameTable.ResetAfterAbort();
					FrameWait.WaitWithInput(500);
					this.SetEffectStage(CallKind.Settle);
					break;
				case 9:
					// Net effect for 15 plus three times -5: this character gains 15 and each of
					// the other three loses 5.
					CurrentCharacter.AddBonus(15);
					for (j = 1; j < 4; j++)
					{
						other = this.table.GetSeatAt(seat, j);
						this.table.Players[other].CurrentCharacter.AddBonus(-5);
					}
					bonusActive = true;
					this.SetEffectStage(CallKind.Flash);
					Game.gameTable.ResetAfterAbort();
					FrameWait.WaitWithInput(500);
					this.SetEffectStage(CallKind.Settle);
					break;
				case 11:
					character.AddBonus(30);
					bonusActive = true;
					Game.mainForm.PlayWave(14, false);
					Game.tableInputScene.StartNyaEffect();
					this.SetEffectStage(CallKind.Flash);
					Game.gameTable.ResetAfterAbort();
					FrameWait.WaitWithInput(500);
					this.SetEffectStage(CallKind.Settle);
					if (character.AdjustedOffsetY <= 0)
					{
						Game.abilities.InstantAbility = true;
					}
					break;
				case 4:
				case 12:
					hasBigWinds = true;
					bonusActive = true;
					this.SetEffectStage(CallKind.Flash);
					Game.gameTable.ResetAfterAbort();
					FrameWait.WaitWithInput(500);
					this.SetEffectStage(CallKind.Settle);
					break;
				// Unlike the other cases, this one has no Flash, wait or Settle sequence. It sets
				// penalty level 3, refreshes all displayed hands and leaves the effect Faded.
				case 13:
					bonusActive = true;
					penaltyLevel = 3;
					Game.gameTable.UpdateDisplayHands();
					this.SetEffectStage(CallKind.Faded);
					Game.abilities.InstantAbility = true;
					break;
				// Only sets flags; the concealed bonus (250, 60, 100, 100, 10) is applied by the
				// next StartRound.
				case 14:
					bonusActive = true;
					concealedBonus = true;
					break;
			}

			// The ability flags and text lines under Game.abilities are shared UI state, so only
			// seat 0 changes them.
			if (seat == 0)
			{
				Game.actionScene.SetRemainingUses(character.AdjustedOffsetY);
				switch (character.CurrentOffsetX)
				{
					case 1:
						{
							Game.abilities.InstantAbility = true;
							Game.abilities.SetAbilityLine3(this, "");
							break;
						}
					case 2:
						{
							Game.abilities.InstantAbility = true;
							Game.abilities.CanSeeHands = true;
							Game.abilities.ReadsOpponentShanten = true;
							Game.abilities.CanSeeWaits = true;
							this.showTiles = true;
							Game.abilities.SetAbilityLine1(this, "");
							Game.abilities.SetAbilityLine3(this, "");
							// Same peek that Draw does for showTiles: the seventh wall tile's
							// value goes to the right-hand effect.
							int count = Game.tileWall.PeekSeventh();
							Game.actionScene.ShowRightEffect(count);
							Game.abilities.CanSeeDraws = true;
							Game.gameTable.RevealOpponentHands();
							break;
						}
					case 3:
						{
							Game.abilities.SetAbilityLine3(this, "");
							break;
						}
					case 5:
						{
							Game.abilities.InstantAbility = true;
							Game.abilities.ReadsOpponentWaits = true;
							Game.abilities.SetAbilityLine3(this, "");
							Game.gameTable.ResetAfterAbort();
							break;
						}
					case 6:
						{
							Game.abilities.InstantAbility = true;
							Game.abilities.SetAbilityLine3(this, "");
							break;
						}
					case 8:
						{
							Game.abilities.InstantAbility = true;
							Game.abilities.CanSeeHands = true;
							Game.abilities.ReadsOpponentShanten = true;
							Game.abilities.SetAbilityLine3(this, "");
							Game.abilities.CanSeeDraws = true;
							Game.gameTable.RevealOpponentHands();
							break;
						}
					case 9:
						{
							Game.abilities.SetAbilityLine3(this, "");
							break;
						}

					case 11:
						Game.abilities.SetAbilityLine3(this, "");
						break;

					case 4:
						Game.abilities.InstantAbility = true;
						Game.abilities.SetAbilityLine3(this, "");
						break;

					case 12:
						Game.abilities.InstantAbility = true;
						Game.abilities.SetAbilityLine3(this, "");
						break;

					case 13:
						Game.abilities.SetAbilityLine3(this, "");
						break;

					case 14:
						Game.abilities.InstantAbility = true;
						Game.abilities.SetAbilityLine3(this, "");
						break;
				}
			}

			this.pool.ApplySkill();

			// The check runs again after the pool's reaction, so a character whose last use is now
			// spent always ends with the instant-ability flag set.
			if (character.AdjustedOffsetY <= 0)
			{
				Game.abilities.InstantAbility = true;
			}

		}
		/// <summary>
		/// Only when bit 16 of the character flags is set, and only for chi, pon or any kind of
		/// kan: this seat gains 15 and each of the other three loses 5.
		/// </summary>
		public void ApplyCallBonus(MahjongCore.CallState call)
		{
			if ((CurrentCharacter.CurrentFlags & 16) > 0)
			{
				if ((call == MahjongCore.CallState.Chi) || (call == MahjongCore.CallState.Pon) || (call == MahjongCore.CallState.ClosedKan) || (call == MahjongCore.CallState.AddedKan) || (call == MahjongCore.CallState.OpenKan))
				{
					CurrentCharacter.AddBonus(15);
					for (int i = 1; i < 4; i++)
					{
						int other = this.table.GetSeatAt(seat, i);
						this.table.Players[other].CurrentCharacter.AddBonus(-5);
					}
					this.SetEffectStage(CallKind.Flash);
				}
			}
		}
		public void Analyze()
		{
			hand.Analyze(0);
		}



		/// <summary>
		/// Order matters. The tile is counted and placed in the hand, the stop countdown is
		/// advanced, seat 0 may peek the wall, and the displays are refreshed before the pool
		/// decides. After the decision, kan, ippatsu and riichi state are settled from the call
		/// that was chosen.
		/// </summary>
		public MahjongCore.CallState Draw(int tile)
		{
			try
			{
				this.TakenTile = tile;

				this.MarkSeen(tile);
				hand.SetDrawn(tile);

				// With a stop of 5, the fifth draw brings stopTurns to 0. That releases the other
				// three seats and ends the skill bonus.
				if (this.stopTurns > 0)
				{
					Game.abilities.LuckBonus -= 1;
					stopTurns--;

					if (stopTurns <= 0)
					{
						for (int i = 1; i < 4; i++)
						{
							int other = this.table.GetSeatAt(seat, i);
							this.table.Players[other].CurrentCharacter.ReleaseStop();
						}
						bonusActive = false;
						if (character.AdjustedOffsetY > 0)
						{
							Game.abilities.InstantAbility = false;
						}
						if (stopHeld == false)
						{
							this.SetEffectStage(CallKind.None);
						}
					}
				}

				// LuckBonus is shared through Game.abilities. While a stop is counting it down, no
				// peeks happen until it reaches 0.
				if (Game.abilities.LuckBonus <= 0)
				{
					if (seat == 0)
					{
						waitCount = 0;
						if (this.showWaits == true)
						{
							waitCount = Game.tileWall.PeekFourth();
							Game.actionScene.ShowLeftEffect(waitCount);
						}
						tileCount = 0;
						if (this.showTiles == true)
						{
							tileCount = Game.tileWall.PeekSeventh();
							Game.actionScene.ShowRightEffect(tileCount);
						}
					}
				}

				hand.Update(tile);

				this.RefreshDisplay();
				this.RefreshHand();

				// Clearing CanDiscard before Decide means CanRon, which treats CanDiscard as a
				// reason to allow ron, does not take that path while this draw is being decided.
				this.CanDiscard = false;
				MahjongCore.CallState call = this.pool.Decide(tile);


				// In a replay the pool's decision is dropped and Abort is returned, skipping the
				// state updates below.
				if (Game.viewController.IsReplay())
				{
					return MahjongCore.CallState.Abort;
				}

				if ((call != MahjongCore.CallState.ClosedKan) && (call != MahjongCore.CallState.AddedKan))
				{
					this.kanPending = false;
				}

				// Ippatsu lasts only until this draw: any call other than tsumo ends it and the
				// shared SuddenBonus flag.
				if ((call != MahjongCore.CallState.Tsumo) && (this.IsIppatsu == true))
				{
					this.IsIppatsu = false;
					Game.abilities.SuddenBonus = false;
				}

				if ((call == MahjongCore.CallState.OpenRiichi) || (call == MahjongCore.CallState.Riichi))
				{
					// A riichi call locks the hand around actionTile, which is stored in the
					// state's DrawCount field.
					hand.Lock(this.actionTile);
				}

				this.RefreshHand();

				return call;
			}
			catch (System.Exception e)
			{
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}

		/// <summary>
		/// Counts the discard, appends it to the Discards array at DiscardCount and then increments
		/// the count, clears the taken tile, recomputes safety and shanten, then redraws.
		/// </summary>
		public void Discard(int tile)
		{
			Game.mainForm.PlayWave(12, false);

			discardCounts[MahjongCore.Rules.Normalize(tile)]++;
			this.Discards[this.DiscardCount++] = tile;

			this.TakenTile = 0;

			safety.Recalculate();
			safety.DumpSafety();
			hand.Analyze(0);

			this.RefreshDisplay();
			this.RefreshHand();
		}

		/// <summary>
		/// After a Riichi action, 128 is ORed into the newest discard. Ron adds 512, and chi, pon
		/// or open kan add 256. Other calls add nothing.
		/// </summary>
		public void MarkDiscard(MahjongCore.CallState call)
		{
			if (this.action == MahjongCore.CallState.Riichi)
			{
				this.SetDiscardFlag(128);
			}

			switch (call)
			{
				case MahjongCore.CallState.Ron:
					this.SetDiscardFlag(512);
					break;

				case MahjongCore.CallState.Chi:
					this.SetDiscardFlag(256);
					break;

				case MahjongCore.CallState.Pon:
					this.SetDiscardFlag(256);
					break;

				case MahjongCore.CallState.OpenKan:
					this.SetDiscardFlag(256);
					break;

				default:
					break;
			}
		}
		/// <summary>
		/// Both flag methods change only the newest discard (index DiscardCount - 1), so at least
		/// one discard must exist first.
		/// </summary>
		public void SetDiscardFlag(int flag)
		{
			this.Discards[this.DiscardCount - 1] |= flag;
			this.RefreshHand();
		}
		public void ClearDiscardFlag(int flag)
		{
			this.Discards[this.DiscardCount - 1] &= ~flag;
			this.RefreshHand();
		}

		/// <summary>
		/// When kanPending is set, 262144 is added to the tile before it is stored and decided on.
		/// MarkSeen ignores that bit because it takes the value modulo 64.
		/// </summary>
		public MahjongCore.CallState DrawReplacement(int tile)
		{
			if (this.kanPending == true)
			{
				tile |= 262144;
			}
			this.MarkSeen(tile);
			state.TakenTile = tile;
			hand.SetDrawn(tile);
			hand.Update(tile);
			this.RefreshDisplay();
			this.RefreshHand();

			DebugLog.ReportWaitingTiles(this);
			// IsRinshan stays true only if the pool chooses tsumo, so the flag reaches the win
			// check and nothing else.
			this.IsRinshan = true;
			MahjongCore.CallState call = this.pool.Decide(tile);

			if (Game.viewController.IsReplay())
			{
				return MahjongCore.CallState.Abort;
			}

			if (call != MahjongCore.CallState.Tsumo)
			{
				this.IsRinshan = false;
			}

			// Only this path sets Outcome to Riichi and takes the 1000-point deposit from
			// Scores[0].
			if (call == MahjongCore.CallState.Riichi) // リーチ宣言牌ならリーチ宣言
			{
				this.Outcome = MahjongCore.CallState2.Riichi;
				this.Scores[0] -= 1000;
			}

			this.RefreshHand();

			return call;
		}

		/// <summary>
		/// Counts another seat's tile as seen and asks the pool about ron. If this seat is already
		/// in riichi and lets the tile pass, the tile becomes forced-safe and may make it furiten.
		/// </summary>
		public virtual MahjongCore.CallState CheckWin(FogSource from, int tile)
		{
			this.MarkSeen(tile);
			hand.Update(0);
			MahjongCore.CallState call = pool.DecideWin(from, tile);
			if ((this.Outcome != MahjongCore.CallState2.None) && (call != MahjongCore.CallState.Ron))
			{
				safety.AddForcedSafe(tile);
				this.UpdateFuriten(tile);
			}
			return call;
		}

		/// <summary>
		/// Clears the drawn-tile slot before asking the pool which tile to discard.
		/// </summary>
		public virtual int ChooseDiscard()
		{
			hand.SetDrawn(0);
			int tile = pool.ChooseDiscard();
			return tile;
		}

		/// <summary>
		/// Lets the pool read the call made by another seat. Only a seat with the skill-5
		/// hand-reading flag also updates its safety from the opponents' hands.
		/// </summary>
		public void AcceptCall(FogSource from)
		{
			pool.ReadCall(from);
			if (this.readHands == true)
			{
				safety.ReadOpponentHands();
			}
		}

		/// <summary>
		/// Marks the two run tiles other than the called one. For example, first=3 and called=4
		/// marks 3 and 5. The comparison uses the raw tile values.
		/// </summary>
		public void MarkChow(int called, int first)
		{
			if (called != first)
			{
				this.MarkSeen(first);
			}
			if (called != (first + 1))
			{
				this.MarkSeen(first + 1);
			}
			if (called != (first + 2))
			{
				this.MarkSeen(first + 2);
			}
		}
		public void MarkPair(int tile)
		{
			this.MarkSeen(tile);
			this.MarkSeen(tile);
		}
		/// <summary>
		/// MarkPair marks a tile twice, MarkPon three times and DeclareKan four times before asking
		/// the pool.
		/// </summary>
		public void MarkPon(int tile)
		{
			this.MarkSeen(tile);
			this.MarkSeen(tile);
			this.MarkSeen(tile);
		}

		public MahjongCore.CallState DeclareKan(int tile)
		{
			this.MarkSeen(tile);
			this.MarkSeen(tile);
			this.MarkSeen(tile);
			this.MarkSeen(tile);
			MahjongCore.CallState call = this.pool.DecideKan(tile);
			return call;
		}
		/// <summary>
		/// IsChankan is true only while the pool decides, so CanRon sees it during that decision
		/// and never afterward.
		/// </summary>
		public MahjongCore.CallState CheckRobbingKan(int tile)
		{
			this.MarkSeen(tile);
			this.IsChankan = true;
			MahjongCore.CallState call = this.pool.DecideRobbingKan(tile);
			this.IsChankan = false;
			return call;
		}
		/// <summary>
		/// Needs at least 4 tiles left in the wall, only closed kans as melds, and at least 1000
		/// points. It accepts Shanten 0 or lower, so a complete hand also passes.
		/// </summary>
		public bool CanRiichi()
		{
			// 山が４つ以上
			if (Game.tileWall.GetRemainingCount() < 4)
			{
				return false;
			}

			if (this.MeldCount != 0)
			{
				for (int i = 0; i < this.MeldCount; i++)
				{
					if (this.MeldKinds[i] != MahjongCore.MeldKind.ClosedKan)
					{
						return false;
					}
				}
			}

			if (this.Scores[0] < 1000)
			{
				return false;
			}

			if ((this.Shanten <= 0))
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Same checks as CanRiichi, but Shanten must be exactly 0 and at least one wait must still
		/// have an unseen copy.
		/// </summary>
		public bool CanDeclareRiichi()
		{
			// 山が４つ以上
			if (Game.tileWall.GetRemainingCount() < 4)
			{
				return false;
			}

			if (this.MeldCount != 0)
			{
				for (int i = 0; i < this.MeldCount; i++)
				{
					if (this.MeldKinds[i] != MahjongCore.MeldKind.ClosedKan)
					{
						return false;
					}
				}
			}

			// 持ち点  1000点以上
			if (this.Scores[0] < 1000)
			{
				return false;
			}

			// 向聴数＝０
			if ((this.Shanten == 0) && (this.IsWaitExhausted() == false))
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Only ever sets furiten when the tile is one of the waits; nothing here clears it.
		/// </summary>
		public void UpdateFuriten(int tile)
		{
			tile = MahjongCore.Rules.Normalize(tile);
			if (this.hand.IsWait(tile))
			{
				this.IsFuriten = true;
			}
		}

		/// <summary>
		/// A furiten seat never gets ron. If the tile is a wait, riichi, houtei, chankan or
		/// CanDiscard allows ron without a yaku check. Otherwise a full hand evaluation must find
		/// at least one yaku.
		/// </summary>
		public bool CanRon(int tile)
		{
			if (this.IsFuriten == false)
			{
				tile = MahjongCore.Rules.Normalize(tile);


				if (this.hand.IsWait(tile))
				{
					if ((this.Outcome != MahjongCore.CallState2.None || this.IsHoutei || this.IsChankan || this.CanDiscard))
					{
						return true;
					}
					if (this.HasYaku(tile) == true)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A hand above tenpai cannot win. If the tile is a wait, riichi, rinshan, haitei or kan
		/// allows the win, and so does having no melds at all. A hand with even one closed kan
		/// needs a yaku.
		/// </summary>
		public bool CanTsumo(int tile)
		{
			if (this.Shanten > 0)
			{
				return false;
			}

			tile = MahjongCore.Rules.Normalize(tile);

			if (this.hand.IsWait(tile))
			{
				if ((this.Outcome != MahjongCore.CallState2.None || this.IsRinshan || this.IsHaitei || this.IsKan))
				{
					return true;
				}
				if (this.MeldCount == 0)
				{
					return true;
				}
				if (this.HasYaku(tile) == true)
				{
					return true;
				}
			}

			return false;

		}

		/// <summary>
		/// Counts the tile indices whose closed-kan entry is nonzero, over all 47 slots.
		/// </summary>
		public int GetClosedKanCount()
		{
			int count = 0;
			for (int i = 0; i < 47; i++)
			{
				if (hand.closedKanTiles[i] != 0) count++;
			}
			return count;
		}
		public int GetAddedKanCount()
		{
			int count = 0;
			for (int i = 0; i < 47; i++)
			{
				if (hand.addedKanTiles[i] != 0) count++;
			}
			return count;
		}
		/// <summary>
		/// Both score getters return 0 when one tile or none is left in the wall, and the hand
		/// analyzer's value otherwise.
		/// </summary>
		public int GetCallScore()
		{
			if (Game.tileWall.GetRemainingCount() <= 1)
			{
				return 0;
			}

			return hand.CallScore;
		}
		public int GetDiscardScore()
		{
			if (Game.tileWall.GetRemainingCount() <= 1)
			{
				return 0;
			}

			return hand.DiscardScore;
		}
		/// <summary>
		/// Fails with one tile or none left in the wall, or when the tile is not in the hand. A
		/// tile index above 31 with 3 copies is accepted at once. Otherwise it simulates a closed
		/// kan of the tile on the shared work analyzer and returns true only if all 47 wait slots
		/// stay the same.
		/// </summary>
		public bool CanPon(int tile)
		{
			if (Game.tileWall.GetRemainingCount() <= 1)
			{
				return false;
			}

			tile = MahjongCore.Rules.Normalize(tile);

			if (this.hand.TileCounts[tile] == 0)
			{
				return false;
			}

			if ((tile > 31) && (this.TileKinds[tile] == 3))
			{
				return true;
			}

			// HandAnalyzer.Work is one shared scratch copy, so this check overwrites whatever was
			// in it before.
			HandAnalyzer.Work.CopyFrom(this.hand);

			tile = MahjongCore.Rules.Normalize(tile);
			HandAnalyzer.Work.Add(tile);

			int slot = HandAnalyzer.Work.MeldCount++;
			HandAnalyzer.Work.MeldKinds[slot] = MahjongCore.MeldKind.ClosedKan;
			HandAnalyzer.Work.MeldTiles[slot, 0] = tile;
			HandAnalyzer.Work.MeldSources[slot] = 0;


			for (int i = 0; i < 4; i++)
			{
				HandAnalyzer.Work.Remove(tile);
			}

			HandAnalyzer.Work.Analyze(0);

			for (int i = 0; i < 47; i++)
			{
				if (this.hand.WaitTiles[i] != HandAnalyzer.Work.WaitTiles[i])
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Only runs at tenpai. Any earlier discard that is now a wait sets furiten and stops the
		/// scan.
		/// </summary>
		public void CheckFuriten()
		{
			if (this.Shanten == 0)
			{
				for (int i = 0; i < this.DiscardCount; i++)
				{
					if (this.hand.IsWait(MahjongCore.Rules.Normalize(this.Discards[i])))
					{
						this.IsFuriten = true;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Writes its result into hand.WaitExhausted as a side effect. A hand with no waits at all
		/// also counts as exhausted.
		/// </summary>
		public bool IsWaitExhausted()
		{
			for (int i = 0; i < MahjongCore.TileData.AllTiles.Length; i++)
			{
				int tile = MahjongCore.TileData.AllTiles[i];

				if (this.hand.WaitTiles[tile] != 0)
				{
					if (this.GetRemainingCount(tile) > 0)
					{
						this.hand.WaitExhausted = false;
						return false;
					}
				}
			}

			this.hand.WaitExhausted = true;
			return true;
		}

		public virtual bool WantsWin()
		{
			return pool.WantsWin();
		}

		/// <summary>
		/// Runs a full score evaluation and tests only whether its yaku list is non-empty.
		/// </summary>
		private bool HasYaku(int tile)
		{
			ScoreResult result = Game.handEvaluator.Evaluate(this.table, this, tile);

			if (result.Yaku.Count > 0)
			{
				return true;
			}


			return false;
		}

		public void Wait()
		{
		}


		public void ResetAfterCall()
		{
			this.ClearBonusFlags();

			pool.ResetAfterCall();
		}

		/// <summary>
		/// The pool ends its round first. A flush or concealed bonus keeps bonusActive set so that
		/// the next StartRound applies it. Without either one, bonusActive is cleared along with
		/// seat 0's peek effects. Character bonuses and hand reading always reset.
		/// </summary>
		public void EndRound()
		{
			pool.EndRound();
			if ((this.flushBonus == false) && (this.concealedBonus == false))
			{
				this.bonusActive = false;
				if (this.seat == 0 && character.AdjustedOffsetY > 0)
				{
					Game.abilities.InstantAbility = false;
				}
				if (this.seat == 0)
				{
					Game.actionScene.ShowLeftEffect(0);
					Game.actionScene.ShowRightEffect(0);
				}
			}
			// Once bonusActive is false, both bonus kinds are dropped so that neither one leaks
			// into a later round.
			if (this.bonusActive == false)
			{
				this.flushBonus = false;
				this.concealedBonus = false;
			}
			character.ResetBonuses();
			this.readHands = false;
		}


		////////////////////////////////////////////////////////////

		/* 次回ツモ */
		public int NextDraw()
		{
			// Looks up the next draw position by casting the seat wind to an index into SeatOrder.
			return MahjongCore.TileData.SeatOrder[(int)this.SeatWind];
		}
		public void AddTile(int tile)
		{
			hand.Add(tile);
		}
		public void RemoveTile(int tile)
		{
			hand.Remove(tile);
		}

		public TilePool GetPool()
		{
			return pool;
		}

		public MahjongCore.RoundState GetState()
		{
			return state;
		}
		/* 手牌 */
		public HandAnalyzer GetHand() // 手牌
		{
			return hand;
		}
		public GameData.PlayMode GetPlayMode()
		{
			return pool.GetPlayMode();
		}


		/// <summary>
		/// effect is created by RefreshDisplay on its first call; until then this has no object to
		/// change.
		/// </summary>
		public void SetEffectStage(CallKind stage)
		{
			effect.EffectStage = stage;
		}

		/// <summary>
		/// Creates the star effect and image on the first call and sets them up again on later
		/// calls, then adds them, the name label, the wind sprite and the score label to the shared
		/// scene lists.
		/// </summary>
		public void RefreshDisplay()
		{
			try
			{
				if (this.effect == null)
				{
					effect = new StarEffect(seat, this.character);
					image = new ImageWidget(seat, this.character);
				}
				else
				{
					StarEffect star = this.effect;
					star.Setup(seat, this.character);
					ImageWidget picture = this.image;
					picture.Initialize(seat, character);
				}

				Game.tableInputScene.pictures.Add(this.effect);
				Game.callEffectScene.pictures.Add(this.image);

				this.nameLabel.displayId = 8 + this.seat;
				string name = this.character.Name;
				if (Game.viewController.GetSlot() == GameData.SlotKind.Tournament)
				{
					// Tournament slots put the first two characters of the school name in front of
					// the name, so the school name needs at least two characters.
					name = this.school.Name.Substring(0, 2) + "-" + name;
				}
				this.nameLabel.SetText(TextStyle.Large, name);
				Game.tableInputScene.labels.Add(this.nameLabel);

				this.windSprite.displayId = 275 + seat;

				bool isActive = false;
				// The wind sprite is highlighted only when this seat is the table's active seat.
				if (this.table.ActiveSeat == this.Seat)
				{
					isActive = true;
				}
				this.windSprite.SetWind(this.SeatWind, isActive);
				Game.tableInputScene.pictures.Add(this.windSprite);

				this.scoreLabel.displayId = 12 + this.seat;
				this.scoreLabel.SetText(TextStyle.Normal, this.FormatScore(this.state.Scores[0]));
				Game.tableInputScene.labels.Add(this.scoreLabel);
			}
			catch (System.Exception e)
			{
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}

		/* 和了時に手牌を倒して見せる／戻す */
		public void SetOpen(bool open)
		{
			// Switches this seat's tiles between face-up and standing, then redraws that seat with
			// an all-zero 15-tile array.
			if (open)
			{
				Game.tileTable.SeatTileModes[this.seat] = DrawMode.FaceUp;
			}
			else
			{
				Game.tileTable.SeatTileModes[this.seat] = DrawMode.Standing;
			}
			int[] previous = new int[15];	// 先頭が0なら前回の牌（選べる牌の印も）のまま描き直す
			if (this.seat == 0)
			{
				Game.tileTable.ShowTopScores(previous, 0);
			}
			else if (this.seat == 1)
			{
				Game.tileTable.ShowRightScores(previous, 0);
			}
			else if (this.seat == 2)
			{
				Game.tileTable.ShowBottomScores(previous, 0);
			}
			else if (this.seat == 3)
			{
				Game.tileTable.ShowLeftScores(previous, 0);
			}
		}

		/// <summary>
		/// Right-aligns the score in six characters; for example, 25000 becomes " 25000".
		/// </summary>
		private string FormatScore(int score)
		{
			string text = score.ToString();
			return text.PadLeft(6, ' ');
		}

		/// <summary>
		/// Redraws this seat's hand, its riichi marker when Outcome is not None, its melds when the
		/// first meld slot is filled, and its discards when there are any. It then makes sure the
		/// shanten banner and wait display exist and refreshes them.
		/// </summary>
		public void RefreshHand()
		{
			try
			{
				// Seat 0 draws from Tiles with TakenTile; the other seats draw from HiddenTiles
				// with the hand's DrawnTile.
				if (this.seat == 0)
				{
					Game.tileTable.ShowTopScores(this.Tiles, this.TakenTile);
				}
				else if (this.seat == 1)
				{
					Game.tileTable.ShowRightScores(this.HiddenTiles, this.DrawnTile);
				}
				else if (this.seat == 2)
				{
					Game.tileTable.ShowBottomScores(this.HiddenTiles, this.DrawnTile);
				}
				else if (this.seat == 3)
				{
					Game.tileTable.ShowLeftScores(this.HiddenTiles, this.DrawnTile);
				}

				if ((this.Outcome != MahjongCore.CallState2.None))
				{
					if (this.seat == 0)
					{
						Game.tileTable.ShowMarkerOne();
					}
					else if (this.seat == 1)
					{
						Game.tileTable.ShowMarkerTwo();
					}
					else if (this.seat == 2)
					{
						Game.tileTable.ShowMarkerThree();
					}
					else if (this.seat == 3)
					{
						Game.tileTable.ShowMarkerFour();
					}
				}

				if ((this.MeldKinds[0] != 0))
				{
					if (this.seat == 0)
					{
						Game.tileTable.LayoutSeat0Tiles();
					}
					else if (this.seat == 1)
					{
						Game.tileTable.LayoutSeat1Tiles();
					}
					else if (this.seat == 2)
					{
						Game.tileTable.LayoutSeat2Tiles();
					}
					else if (this.seat == 3)
					{
						Game.tileTable.LayoutSeat3Tiles();
					}
				}

				if (this.DiscardCount != 0)
				{
					if (this.seat == 0)
					{
						Game.tileTable.ShowSeat0Discards(this.Discards);
					}
					else if (this.seat == 1)
					{
						Game.tileTable.ShowSeat1Discards(this.Discards);
					}
					else if (this.seat == 2)
					{
						Game.tileTable.ShowSeat2Discards(this.Discards);
					}
					else if (this.seat == 3)
					{
						Game.tileTable.ShowSeat3Discards(this.Discards);
					}
				}

				// The banner and wait display are created here on first use with ids 11+seat and
				// 15+seat, before RefreshInfo reads them.
				if (this.shantenBanner == null)
				{
					this.shantenBanner = new MessageBanner(11 + this.seat);
					this.waitDisplay = new HandDisplay(15 + this.seat);
				}
				else
				{
					this.shantenBanner.displayId = 11 + this.seat;
					this.waitDisplay.displayId = 15 + this.seat;
				}
				this.RefreshInfo();
			}
			catch (System.Exception e)
			{
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}

		public void RefreshInfo()
		{
			try
			{
				if (Game.abilities.ReadsOpponentShanten == true)
				{
					string text;
					// Above 0 shows the shanten count, 0 and -1 each get their own label, and any
					// other value shows the error text.
					if (this.Shanten > 0)
					{
						text = "向聴数 = " + this.Shanten;
					}
					else if (this.Shanten == 0)
					{
						text = "テンパイ";
					}
					else if (this.Shanten == -1)
					{
						text = "あがり";
					}
					else
					{
						text = "向聴数エラー";
					}
					this.shantenBanner.displayId = 11 + this.seat;
					this.shantenBanner.Show(text);
					Game.callEffectScene.tooltips.Add(this.shantenBanner);
				}

				// The wait display is removed while the hand is above tenpai and shown from the
				// hand's wait table otherwise.
				if (Game.abilities.ReadsOpponentWaits == true)
				{
					if (this.Shanten > 0)
					{
						Game.callEffectScene.tooltips.Remove(this.waitDisplay);
					}
					else
					{
						this.waitDisplay.ShowWaits(this.hand.WaitTiles);
						Game.callEffectScene.tooltips.Add(this.waitDisplay);
					}
				}
			}
			catch (System.Exception e)
			{
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw e;
			}
		}

		public int DealIndex
		{
			get
			{
				return dealIndex;
			}
		}

		public int Seat
		{
			get
			{
				return seat;
			}
			set
			{
				seat = value;
			}
		}

		public int Order
		{
			get
			{
				return order;
			}
			set
			{
				order = value;
			}
		}

		public HandAnalyzer Hand
		{
			get
			{
				return hand;
			}
		}

		public int DrawnTile
		{
			get
			{
				return hand.DrawnTile;
			}
		}

		public int[] Tiles
		{
			get
			{
				return hand.Tiles;
			}
		}

		/// <summary>
		/// Returns the same array as Tiles, straight from the hand analyzer.
		/// </summary>
		public int[] HiddenTiles
		{
			get
			{
				return hand.Tiles;
			}
		}

		/// <summary>
		/// Exposes the hand's per-tile copy counts; CanPon reads this as the number of copies held.
		/// </summary>
		public int[] TileKinds
		{
			get
			{
				return hand.TileCounts;
			}
		}

		public int Shanten
		{
			get
			{
				return hand.Shanten;
			}
		}

		public TileTables.SeatStatus HandWind
		{
			get
			{
				return hand.Wind;
			}
		}

		public int MeldCount
		{
			get
			{
				return hand.MeldCount;
			}
			set
			{
				hand.MeldCount = value;
			}
		}

		/// <summary>
		/// True when every meld is a closed kan, which includes a hand with no melds at all.
		/// </summary>
		public bool IsConcealed
		{
			get
			{
				for (int i = 0; i < hand.MeldCount; i++)
				{
					if (hand.MeldKinds[i] != MahjongCore.MeldKind.ClosedKan) return false;
				}
				return true;
			}
		}

		public MahjongCore.MeldKind[] MeldKinds
		{
			get
			{
				return hand.MeldKinds;
			}
		}

		public int[,] MeldTiles
		{
			get
			{
				return hand.MeldTiles;
			}
		}

		public int[] MeldSources
		{
			get
			{
				return hand.MeldSources;
			}
		}

		public uint GetCharacterFlags()
		{
			return character.CurrentFlags;
		}
		public int GetCharacterOffset()
		{
			return character.CurrentOffsetX;
		}

		public TileCodes.TeamId Team
		{
			get
			{
				return school.School;
			}
		}

		public string SchoolDisplayName
		{
			get
			{
				return school.DisplayName;
			}
		}

		public Character CurrentCharacter
		{
			get
			{
				return character;
			}
			set
			{
				character = value;
			}
		}

		public string Name
		{
			get
			{
				return character.Name;
			}
		}

		public int ExtraA
		{
			get
			{
				return character.ExtraA;
			}
			set
			{
				character.ExtraA = value;
			}
		}

		public int ExtraB
		{
			get
			{
				return character.ExtraB;
			}
			set
			{
				character.ExtraB = value;
			}
		}

		public int ExtraC
		{
			get
			{
				return character.ExtraC;
			}
			set
			{
				character.ExtraC = value;
			}
		}

		////////////////////////////////////////////////////////////
		// プログラム側の状態
		public MahjongCore.Phase Phase
		{
			get
			{
				return state.Phase;
			}
			set
			{
				state.Phase = value;
			}
		}

		public int RoundNumber
		{
			get
			{
				return state.RoundNumber;
			}
			set
			{
				state.RoundNumber = value;
			}
		}

		public int[] Scores
		{
			get
			{
				return state.Scores;
			}
			set
			{
				state.Scores = value;
			}
		}

		public MahjongCore.Wind2 SeatWind
		{
			get
			{
				return state.SeatWind;
			}
			set
			{
				state.SeatWind = value;
			}
		}

		/// <summary>
		/// Finds the seat wind's tile by using the wind as an index into HonorTiles.
		/// </summary>
		public int SeatWindTile
		{
			get
			{
				return MahjongCore.TileData.HonorTiles[(int)state.SeatWind];
			}
		}

		public int TurnCount
		{
			get
			{
				return state.TurnCount;
			}
			set
			{
				state.TurnCount = value;
			}
		}

		public bool IsTsumo
		{
			get
			{
				return state.IsTsumo;
			}
			set
			{
				state.IsTsumo = value;
			}
		}

		public bool IsFuriten
		{
			get
			{
				return state.IsFuriten;
			}
			set
			{
				state.IsFuriten = value;
			}
		}

		public bool IsKan
		{
			get
			{
				return state.IsKan;
			}
			set
			{
				state.IsKan = value;
			}
		}

		public bool CanDiscard
		{
			get
			{
				return state.CanDiscard;
			}
			set
			{
				state.CanDiscard = value;
			}
		}

		public bool IsChankan
		{
			get
			{
				return state.IsChankan;
			}
			set
			{
				state.IsChankan = value;
			}
		}

		public bool IsRinshan
		{
			get
			{
				return state.IsRinshan;
			}
			set
			{
				state.IsRinshan = value;
			}
		}

		public bool IsHaitei
		{
			get
			{
				return state.IsHaitei;
			}
			set
			{
				state.IsHaitei = value;
			}
		}

		public bool IsHoutei
		{
			get
			{
				return state.IsHoutei;
			}
			set
			{
				state.IsHoutei = value;
			}
		}

		public bool IsFirstTurn
		{
			get
			{
				return state.IsFirstTurn;
			}
			set
			{
				state.IsFirstTurn = value;
			}
		}

		public MahjongCore.CallState2 Outcome
		{
			get
			{
				return state.Outcome;
			}
			set
			{
				state.Outcome = value;
			}
		}

		public bool IsIppatsu
		{
			get
			{
				return state.IsIppatsu;
			}
			set
			{
				state.IsIppatsu = value;
			}
		}

		/// <summary>
		/// Maps onto the state's CallState field; MarkDiscard reads it to check for a riichi
		/// action.
		/// </summary>
		public MahjongCore.CallState action
		{
			get
			{
				return state.CallState;
			}
			set
			{
				state.CallState = value;
			}
		}
		/// <summary>
		/// Maps onto the state's DrawCount field; Draw passes this value to hand.Lock on riichi.
		/// </summary>
		public int actionTile
		{
			get
			{
				return state.DrawCount;
			}
			set
			{
				state.DrawCount = value;
			}
		}
		/// <summary>
		/// Write-only; one value goes into all four entries of Melds.
		/// </summary>
		public int actionExtra
		{
			set
			{
				state.Melds[0] = value;
				state.Melds[1] = value;
				state.Melds[2] = value;
				state.Melds[3] = value;
			}
		}
		public int[] Melds
		{
			get
			{
				return state.Melds;
			}
			set
			{
				state.Melds = value;
			}
		}
		public int TakenTile
		{
			get
			{
				return state.TakenTile;
			}
			set
			{
				state.TakenTile = value;
			}
		}

		public int WaitCount
		{
			get
			{
				return waitCount;
			}
		}

		public int TileCount
		{
			get
			{
				return tileCount;
			}
		}

		/// <summary>
		/// Discard uses this as the next free slot in Discards and increments it after writing.
		/// </summary>
		public int DiscardCount
		{
			get
			{
				return state.DiscardCount;
			}
			set
			{
				state.DiscardCount = value;
			}
		}

		public int[] Discards
		{
			get
			{
				return state.Discards;
			}
			set
			{
				state.Discards = value;
			}
		}

	}
}
