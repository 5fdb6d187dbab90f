/*
 * Runs the individual tournament as a loop of rounds, each played as a table game. It ranks 82
 * characters by a running score kept in ExtraA, with the rank in ExtraB. Execute builds the roster
 * from the config or the record file, then for each round seats four characters, plays it through
 * PlayRound and acts on the returned OpCode. PlayRound plays until the table clears IsTestPending
 * and writes the round, seats and all scores to the record file. It then updates ranks through
 * AdjustSamplePoints and shows elimination or qualification news. The rank and score strings for
 * display read the same sorted list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using static Mahjong.GameData;
using TileCodes;
using MahjongCore;

namespace Mahjong
{
	/// <summary>試合のほうのクラス</summary>
	public class IndividualTournament : MatchBase
	{
		/// <summary>
		/// Rounds up to 20 form the preliminary stage and rounds 21 to 30 the final stage.
		/// PlayRound checks the player's rank at rounds 20 and 30.
		/// </summary>
		private const int PrelimLastRound = 20;
		private const int RoundsPerStage = 10;
		private const int FinalLastRound = 30;
		private const int SeatCount = 4;
		/// <summary>
		/// Number of character ids, 0 to 81. Every loop over the character list and the record
		/// scores uses it.
		/// </summary>
		private const int CharacterCount = 82;
		private int round;
		private List<Character> characters;
		private string titleText;
		private int stage;
		private int stageRound;
		/// <summary>
		/// Per-seat bonus from the latest AdjustSamplePoints call. The four entries sum to zero.
		/// </summary>
		int[] scoreDeltas;
		private CardData[] seatKinds;
		private Character[] seatCharacters;

		/// <summary>コンストラクタ</summary>
		public IndividualTournament()
		{
			this.seatKinds = new CardData[SeatCount];
			this.seatCharacters = new Character[SeatCount];
			this.scoreDeltas = new int[SeatCount];
			this.characters = new List<Character>();
		}

		/// <summary>大会を初期化する</summary>
		private void InitTournament()
		{
			try
			{
				// characters is filled only once per instance, in id order. Later calls reuse the
				// same objects.
				if (this.characters.Count == 0)
				{
					for (int i = 0; i < CharacterCount; i++)
					{
						Character character = Game.config.GetById((CardData)i);
						this.characters.Add(character);
					}
				}
				// A new game resets the order, gives the player's id order 10000, starts at round
				// 1 and zeroes the scores. A loaded game restores everything from the record file
				// instead.
				if (Game.viewController.loadedGame == false)
				{
					Game.config.ResetOrder(0);
					Game.config.SetOrder((int)Game.viewController.player, 10000);
					this.round = 1;
					this.seatKinds[0] = Game.viewController.player;
					this.seatCharacters[0] = Game.config.GetById(this.seatKinds[0]);
					this.ResetSamplePoints();
				}
				else
				{
					this.CopyMainData();
					Game.config.SetOrder((int)Game.viewController.player, 10000);
				}
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodInfo.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>サンプル点を決める</summary>
		private void ResetSamplePoints()
		{
			for (int i = 0; i < CharacterCount; i++)
			{
				Character character = this.characters[i];
				character.ExtraA = 0;
				// Characters that must not compete get -1000 so the descending sort puts them at
				// the bottom. These are the None and Empty kinds, anyone ranked below 30th in
				// stage 1, and the three extra kinds until their unlock flag is set.
				if (character.Kind == CardData.None || character.Kind == CardData.Empty)
				{
					character.ExtraA = -1000;
				}
				else if (this.stage == 1 && character.ExtraB > 30)
				{
					character.ExtraA = -1000;
				}
				if (character.Kind == CardData.Card78 && Game.saveData.extraUnlocked1 == 0)
				{
					character.ExtraA = -1000;
				}
				if (character.Kind == CardData.Card79 && Game.saveData.extraUnlocked2 == 0)
				{
					character.ExtraA = -1000;
				}
				if (character.Kind == CardData.Card80 && Game.saveData.extraUnlocked3 == 0)
				{
					character.ExtraA = -1000;
				}
			}
			// Sorting only reorders the list. The ranks in ExtraB are not refreshed here.
			this.characters.Sort(new Comparison<Character>(this.CompareScore));
		}

		/// <summary>MAINのデータを自分にコピーする</summary>
		private void CopyMainData()
		{
			Game.viewController.SetDifficulty(Game.recordFile.Difficulty);
			this.round = Game.recordFile.Round;
			// The player kind and seat 0 both come from record slot 0.
			Game.viewController.player = Game.recordFile.GetCharacterKind(0);
			for (int i = 0; i < 4; i++)
			{
				this.seatKinds[i] = Game.recordFile.GetCharacterKind(i);
				this.seatCharacters[i] = Game.recordFile.GetCharacter(i);
			}
			// Scores are read by id, so entry j is replaced by the id-j character whatever the
			// previous sort order was. The sort and rank loop afterwards restore ranking order,
			// with ranks starting at 1.
			for (int j = 0; j < CharacterCount; j++)
			{
				int score = Game.recordFile.GetScore(j);
				Character character = Game.config.GetById((CardData)j);
				character.ExtraA = score;
				this.characters[j] = character;
			}
			this.characters.Sort(new Comparison<Character>(this.CompareScore));
			for (int k = 0; k < CharacterCount; k++)
			{
				Character ranked = this.characters[k];
				ranked.ExtraB = k + 1;
			}
		}

		/// <summary>ソート用の比較関数</summary>
		/// <param name="chara1">比較する要素</param>
		/// <param name="chara2">比較する要素</param>
		/// <returns>比較結果</returns>
		private int CompareScore(Character chara1, Character chara2)
		{
			// Sorts descending by ExtraA: a positive result puts chara2 first. Ties have no
			// defined order, because List.Sort is unstable.
			return chara2.ExtraA - chara1.ExtraA;
		}

		/// <summary>試合を行う</summary>
		public override void Execute()
		{
			try
			{
				// Music starts only when requested, and the request is then cleared.
				if (Game.viewController.IsBgmRequested())
				{
					Game.mainForm.PlayMusic("sound\\bgml013.mp3", true);
					Game.viewController.ClearBgmRequest();
				}
				Game.viewController.HideTable = false;
				Game.gameTable.InitializePlayers();
				this.InitTournament();
				bool quit = false;
				while (this.round <= FinalLastRound)
				{
					if (Game.viewController.IsClosing())
					{
						break;
					}
					if (this.round < 19)
					{
						this.round = 19;
					}
					this.seatKinds[0] = CardData.Card2;
					this.seatKinds[1] = CardData.Card6;
					this.seatKinds[2] = CardData.Card11;
					this.seatKinds[3] = CardData.Card17;
					for (int i = 0; i < 4; i++)
					{
						this.seatCharacters[i] = Game.config.GetById(this.seatKinds[i]);
					}
					Game.recordFile.Round = this.round;
					Game.viewController.round = this.round;
					this.stage = 0;
					// Round 20 gives stage 0 with stageRound 19, shown as the 20th preliminary
					// round. Round 21 gives stage 1 with stageRound 0, shown as the first final
					// round, and also calls PrepareTurn for the player.
					this.stageRound = this.round - 1;
					if (this.round >= 21)
					{
						this.stage = 1;
						this.stageRound = this.round - 21;
						Game.config.PrepareTurn(Game.viewController.player);
					}
					Game.gameTable.ApplyPlayerAction(null, this.seatCharacters[0], Game.pool1, 0);
					Game.gameTable.ApplyPlayerAction(null, this.seatCharacters[1], Game.pool2, 1);
					Game.gameTable.ApplyPlayerAction(null, this.seatCharacters[2], Game.pool3, 2);
					Game.gameTable.ApplyPlayerAction(null, this.seatCharacters[3], Game.pool4, 3);
					for (int j = 0; j < 4; j++)
					{
						// Every round starts each seat at 25000, with seat 0 first.
						Game.gameTable.SetPlayerSeatValue(j, 25000);
					}
					Game.gameTable.FirstSeat = 0;
					Game.tableInputScene.OnUnload();
					Game.callEffectScene.OnUnload();
					Game.choiceMenuScreen.OnUnload();
					Game.actionScene.OnUnload();
					// Scores are reset and seats decided only at round 1 and round 21.
					if (this.round == 1 || this.round == 21)
					{
						this.ResetSamplePoints();
						Game.actionScene.SetButtonMask(129);
						this.DecideSeats();
					}
					this.DecideDealer();
					Game.gameTable.ResetCounters();
					OpCode roundResult = this.PlayRound();
					if (Game.viewController.IsClosing())
					{
						Game.gameTable.ResetHandViews();
						break;
					}
					if (roundResult != OpCode.Cancel && roundResult != OpCode.Skip)
					{
						// Load and Retry both step the round back, so the increment at the end of
						// the pass replays the same round. Save, Cancel and Skip fall through to
						// the next round.
						if (roundResult == OpCode.Load)
						{
							this.CopyMainData();
							this.round -= 1;
						}
						else if (roundResult != OpCode.Save)
						{
							if (roundResult == OpCode.Quit)
							{
								quit = true;
							}
							else if (roundResult == OpCode.Retry)
							{
								this.round -= 1;
							}
						}
					}
					Game.gameTable.ResetHandViews();
					if (quit)
					{
						break;
					}
					if (this.round > 20)
					{
						break;
					}
					this.round += 1;
				}
				// Only a run that ends past round 30 without quitting awards a star to seat 0's
				// kind and saves. Every other exit goes to the menu.
				if (!quit)
				{
					if (this.round >= 31)
					{
						Game.saveData.AddStar(this.seatKinds[0]);
						Game.saveData.Save();
						Game.viewController.RequestExit(ExitCode.Champion);
					}
					else
					{
						Game.viewController.RequestExit(ExitCode.Menu);
					}
				}
				else
				{
					Game.viewController.RequestExit(ExitCode.Menu);
				}
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodInfo.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>メインの戦闘処理</summary>
		private OpCode PlayRound()
		{
			OpCode result;
			try
			{
				Game.gameTable.ResetForNewGame();
				result = OpCode.None;
				this.titleText = "【　個人戦　";
				string label = "個人";
				string stageName;
				if (this.stage == 0)
				{
					stageName = "予選";
				}
				else
				{
					stageName = "本線";
				}
				this.titleText = string.Concat(new object[]
				{
					this.titleText,
					stageName,
					" ",
					this.stageRound + 1,
					" 回戦目 "
				});
				label = string.Concat(new object[]
				{
					label,
					stageName,
					this.stageRound + 1,
					"回戦"
				});
				Game.choiceMenuScreen.SetPrefix(this.titleText);
				Game.actionScene.RefreshAbilityPanel(label);
				result = Game.choiceMenuScreen.ShowMessage("開始　】");
				// Cancelling the start message returns at once, skipping the records, the ranking
				// and the riichi accumulation at the end.
				if (result == OpCode.Cancel)
				{
					return result;
				}
				Game.gameTable.IsTestPending = true;
				// RunRound repeats while the table keeps IsTestPending set. Stage 0 plays an
				// EastRound game with roundLength 4, and stage 1 plays a HalfGame with roundLength
				// 8.
				while (Game.gameTable.IsTestPending && !Game.viewController.IsClosing())
				{
					Game.tableInputScene.OnUnload();
					Game.callEffectScene.OnUnload();
					Game.choiceMenuScreen.OnUnload();
					Game.actionScene.OnUnload();
					if (this.stage == 0)
					{
						Game.viewController.roundLength = 4;
						Game.gameTable.RunRound(EndRule.EastRound);
					}
					else
					{
						Game.viewController.roundLength = 8;
						Game.gameTable.RunRound(EndRule.HalfGame);
					}
					if (Game.viewController.IsClosing())
					{
						break;
					}
				}
				// After a close request, nothing is recorded or ranked.
				if (!Game.viewController.IsClosing())
				{
					Game.recordFile.Round = this.round;
					Game.recordFile.Difficulty = Game.viewController.GetDifficulty();
					for (int i = 0; i < 4; i++)
					{
						Game.recordFile.SetCharacterKind(i, this.seatCharacters[i].Kind);
					}
					// Scores are adjusted before they are copied, so the record file holds this
					// round's totals.
					this.AdjustSamplePoints();
					for (int j = 0; j < CharacterCount; j++)
					{
						Character character = Game.config.GetById((CardData)j);
						int score = character.ExtraA;
						Game.recordFile.SetScore(j, score);
					}
					Game.actionScene.RefreshRankings();
					Game.choiceMenuScreen.SetPrefix(this.titleText);
					result = Game.choiceMenuScreen.ShowIndividualResult("", this.round);
					// Cancel on the result screen becomes Quit. Each listed answer sets
					// IsTestPending again for the next call.
					if (result == OpCode.Cancel)
					{
						Game.gameTable.IsTestPending = true;
						result = OpCode.Quit;
					}
					else if (result == OpCode.Skip)
					{
						Game.gameTable.IsTestPending = true;
					}
					else if (result == OpCode.Load)
					{
						Game.gameTable.IsTestPending = true;
					}
					else if (result == OpCode.Save)
					{
						Game.gameTable.IsTestPending = true;
					}
					else if (result == OpCode.Retry)
					{
						Game.gameTable.IsTestPending = true;
					}
					if (result != OpCode.Quit && result != OpCode.Retry)
					{
						OpCode newsResult = OpCode.None;
						// At round 20, a player ranked below 30th gets the loss news and ends the
						// run; otherwise the qualification news plays, and its result can still
						// turn into Quit. At round 30, anything but first place ends the run.
						if (this.round == PrelimLastRound)
						{
							if (this.seatCharacters[0].ExtraB > 30)
							{
								this.ShowNews("個人戦予選敗退");
								Game.viewController.RequestExit(ExitCode.Menu);
								return OpCode.Quit;
							}
							newsResult = this.ShowNews("個人戦予選勝利");
						}
						else if (this.round == FinalLastRound && this.seatCharacters[0].ExtraB != 1)
						{
							this.ShowNews("個人戦本戦敗退");
							Game.viewController.RequestExit(ExitCode.Menu);
							return OpCode.Quit;
						}
						if (newsResult == OpCode.ReturnToTitle || newsResult == OpCode.Exit)
						{
							result = OpCode.Quit;
						}
					}
				}
				Game.gameTable.AccumulateRiichiAndCount();
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodInfo.GetCurrentMethod().Name);
				throw ex;
			}
			return result;
		}

		/// <summary>特優賞獲得者を得る</summary>
		/// <returns>特優賞獲得者</returns>
		public Character GetLeader()
		{
			// Valid after a sort, when characters[0] holds the highest ExtraA.
			return this.characters[0];
		}

		/// <summary>順位表示文字列を得る</summary>
		/// <param name="index">降順</param>
		/// <returns>順位表示文字列</returns>
		public string FormatRankLine(int index)
		{
			string result;
			if (index < 0)
			{
				result = this.seatCharacters[0].ExtraB.ToString().PadLeft(2) + "位　" + this.seatCharacters[0].Name;
			}
			else
			{
				result = this.characters[index].ExtraB.ToString().PadLeft(2) + "位　" + this.characters[index].Name;
			}
			return result;
		}

		/// <summary>獲得点数表示文字列を得る</summary>
		/// <param name="index">降順</param>
		/// <returns>獲得点数表示文字列</returns>
		public string FormatScoreLine(int index)
		{
			string result;
			if (index < 0)
			{
				result = this.seatCharacters[0].ExtraA.ToString() + "点";
			}
			else
			{
				result = this.characters[index].ExtraA.ToString() + "点";
			}
			return result;
		}

		/// <summary>サンプル点を調整する</summary>
		private void AdjustSamplePoints()
		{
			for (int i = 0; i < CharacterCount; i++)
			{
				Character character = this.characters[i];
				CardData kind = character.Kind;
				// Only characters not seated this round get a random change. Next(0, 30) gives 0
				// to 29, so delta is -14 to 15, plus CritValue in stage 0 or DodgeValue in stage
				// 1.
				if (kind != this.seatKinds[0] && kind != this.seatKinds[1] && kind != this.seatKinds[2] && kind != this.seatKinds[3])
				{
					int delta = Game.random.Next(0, 30);
					int bonus = character.CritValue;
					if (this.stage == 1)
					{
						bonus = character.DodgeValue;
					}
					delta = delta - 14 + bonus;
					character.ExtraA += delta;
				}
			}
			// Seats 1 to 3 get a bonus from their rank score, and seat 0 gets the negative of
			// their sum so the four bonuses cancel. Example: results 32600, 25500 and 20000 give
			// 3, -5 and -10, so seat 0 gets 12.
			for (int j = 1; j < 4; j++)
			{
				int rankScore = Game.actionScene.GetRankScore(j);
				this.scoreDeltas[j] = this.CalcScoreDelta(rankScore);
				Game.actionScene.AddSeatBonus(j, this.scoreDeltas[j]);
			}
			this.scoreDeltas[0] = -(this.scoreDeltas[1] + this.scoreDeltas[2] + this.scoreDeltas[3]);
			Game.actionScene.AddSeatBonus(0, this.scoreDeltas[0]);
			this.characters.Sort(new Comparison<Character>(this.CompareScore));
			for (int k = 0; k < CharacterCount; k++)
			{
				Character ranked = this.characters[k];
				ranked.ExtraB = k + 1;
			}
		}

		/// <summary>結果から：点を計算</summary>
		/// <param name="score">結果点</param>
		/// <returns>加減点</returns>
		private int CalcScoreDelta(int score)
		{
			// A negative result counts as 0, which gives -30. Each full 1000 above 30000 adds 1,
			// and a remainder of 600 or more rounds up: 32600 gives 3, and 25500 gives -5.
			if (score < 0)
			{
				score = 0;
			}
			int result = 0;
			int thousands = score / 1000;
			result = thousands - 30;
			if (score % 1000 >= 600)
			{
				result++;
			}
			return result;
		}

		/// <summary>ニュース処理</summary>
		/// <param name="title">ニュースの題名</param>
		/// <returns>操作結果</returns>
		private OpCode ShowNews(string title)
		{
			OpCode result;
			try
			{
				// Other scenes are disabled and the buttons masked while the scenario plays.
				Game.sceneManager.quinary = Game.pointsBank;
				Game.sceneManager.primary.SetEnabled(false);
				Game.sceneManager.quaternary.SetEnabled(false);
				Game.actionScene.SetButtonMask(0);
				Game.mouse.GetPlacement();
				Game.pointsBank.Reset();
				Game.pointsBank.Show();
				OpCode newsResult = Game.matchController.PlayScenario("", title, true);
				// Exit or ReturnToTitle leaves the scenes disabled. Otherwise they are re-enabled
				// with null checks, and the button mask is set only when the quaternary scene
				// exists.
				if (newsResult != OpCode.Exit && newsResult != OpCode.ReturnToTitle)
				{
					Game.pointsBank.Toggle();
					if (Game.sceneManager.primary != null)
					{
						Game.sceneManager.primary.SetEnabled(true);
					}
					if (Game.sceneManager.quaternary != null)
					{
						Game.sceneManager.quaternary.SetEnabled(true);
						Game.actionScene.SetButtonMask(769);
					}
				}
				result = newsResult;
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodInfo.GetCurrentMethod().Name);
				throw ex;
			}
			return result;
		}
	}
}
