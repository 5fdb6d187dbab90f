/*
 * Runs a team tournament of fifteen stages: three matches of five members, with points kept per
 * school slot in Game.saveFile. Execute loops over the stages. For each one it reloads the four
 * slots, seats the players, plays one game through PlayGame, then acts on a Load or Retry result
 * or on the last member's result. InitTeam starts a new run or calls LoadTeam. EndMatch decides
 * whether slot 0, the player's school, advances, is eliminated or wins the title. Stages are
 * 1-based, so the member index is (stage-1)%5 and the match index is (stage-1)/5.
 */
using System;
using System.Reflection;

namespace Mahjong
{
	/// <summary>団体戦の試合を進めるクラス（3試合×先鋒～大将、持ち点は高校ごとに引き継ぐ）</summary>
	public class TeamBattleMatch : MatchBase
	{
		private const int MemberCount = 5;
		private const int TeamCount = 4;
		private const int LastStage = 15;
		private const int StartPoints = 100000;
		private static string[] memberNames = { "先鋒", "次鋒", "中堅", "副将", "大将" };
		private static string[] matchNames = { "1回戦", "準決勝", "決勝" };
		private int stage;
		private string titleText;
		private TileCodes.TeamId team;
		private TileCodes.CardData[] order = new TileCodes.CardData[MemberCount];
		private HighSchool[] schools = new HighSchool[TeamCount];
		private int[] startPoints = new int[TeamCount];

		/// <summary>団体戦を行う</summary>
		public override void Execute()
		{
			try
			{
				if (Game.viewController.IsBgmRequested())
				{
					Game.mainForm.PlayMusic("sound\\bgml013.mp3", true);
					Game.viewController.ClearBgmRequest();
				}
				Game.viewController.HideTable = false;
				Game.gameTable.InitializePlayers();
				this.InitTeam();
				while (this.stage <= LastStage)
				{
					if (Game.viewController.IsClosing())
					{
						break;
					}
					// Stage 7 gives member index 1 in the second match.
					int member = (this.stage - 1) % MemberCount;
					Game.saveFile.Stage = this.stage;
					Game.viewController.teamStage = this.stage;
					for (int slot = 0; slot < TeamCount; slot++)
					{
						// Slots and starting points are reread every stage, so changes from
						// PlayGame, LoadTeam or Retry take effect here.
						this.schools[slot] = Game.saveFile.GetSlotInfo(this.stage, slot);
						this.startPoints[slot] = Game.saveFile.GetScore(slot);
					}
					// Slot 0 is the player's school and uses the chosen order. The other three
					// slots use their own school's member for this position.
					Game.gameTable.ApplyPlayerAction(this.schools[0], Game.config.GetById(this.order[member]), Game.pool1, 0);
					Game.gameTable.ApplyPlayerAction(this.schools[1], this.schools[1].GetMember(member), Game.pool2, 1);
					Game.gameTable.ApplyPlayerAction(this.schools[2], this.schools[2].GetMember(member), Game.pool3, 2);
					Game.gameTable.ApplyPlayerAction(this.schools[3], this.schools[3].GetMember(member), Game.pool4, 3);
					for (int seat = 0; seat < TeamCount; seat++)
					{
						Game.gameTable.SetPlayerSeatValue(seat, this.startPoints[seat]);
					}
					Game.gameTable.FirstSeat = 0;
					Game.tableInputScene.OnUnload();
					Game.callEffectScene.OnUnload();
					Game.choiceMenuScreen.OnUnload();
					Game.actionScene.OnUnload();
					// Seats are drawn only for the first member of a match. Later members keep
					// those seats and only redraw the dealer.
					if (member == 0)
					{
						Game.actionScene.SetButtonMask(129);
						this.DecideSeats();
					}
					this.DecideDealer();
					Game.gameTable.ResetCounters();
					GameData.OpCode result = this.PlayGame(member);
					Game.gameTable.ResetHandViews();
					if (Game.viewController.IsClosing())
					{
						break;
					}
					// Load resumes at the saved stage without advancing. Retry restores the points
					// from before this game and replays the same stage.
					if (result == GameData.OpCode.Load)
					{
						// ロードしたところから
						this.LoadTeam();
					}
					else if (result == GameData.OpCode.Retry)
					{
						// 持ち点を戻してやり直し
						for (int slot = 0; slot < TeamCount; slot++)
						{
							Game.saveFile.SetScore(slot, this.startPoints[slot]);
						}
					}
					else if (member == MemberCount - 1 && !this.EndMatch())
					{
						break;
					}
					else
					{
						// Also reached when EndMatch returns true after the fifth member, so stage
						// 5 moves on to stage 6, the first game of the next match.
						this.stage += 1;
					}
				}
				// Every way out of the loop, including a closing view, requests a return to the
				// menu.
				Game.viewController.RequestExit(ExitCode.Menu);
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>団体戦を初期化する（新規またはロード）</summary>
		private void InitTeam()
		{
			if (Game.viewController.loadRequested)
			{
				this.LoadTeam();
				return;
			}
			this.team = Game.viewController.team;
			for (int i = 0; i < MemberCount; i++)
			{
				this.order[i] = Game.viewController.members[i];
				Game.saveFile.SetCharacterKind(i, this.order[i]);
			}
			Game.saveFile.Difficulty = Game.viewController.GetDifficulty();
			// 各試合の対戦校を決める
			for (int match = 0; match < 3; match++)
			{
				// 自校以外の4校から1校を外す
				int skip = Game.random.Next(0, TeamCount);
				// skip is 0–3 and counts only the four other schools, so three of them fill slots
				// 1–3. For example, skip 2 leaves out the third other school in TeamId order.
				int count = 0;
				int slot = 1;
				// The slot layout is stored at the first stage of each match: 1, 6 and 11.
				Game.saveFile.SetSlot(match * MemberCount + 1, 0, this.team);
				for (TileCodes.TeamId other = TileCodes.TeamId.Team0; other <= TileCodes.TeamId.Team4; other++)
				{
					if (other != this.team)
					{
						if (count != skip)
						{
							Game.saveFile.SetSlot(match * MemberCount + 1, slot, other);
							slot++;
						}
						count++;
					}
				}
			}
			for (int slot = 0; slot < TeamCount; slot++)
			{
				Game.saveFile.SetScore(slot, StartPoints);
			}
			this.stage = 1;
		}

		/// <summary>セーブデータ（Game.saveFile）から続ける</summary>
		private void LoadTeam()
		{
			this.stage = Game.saveFile.Stage;
			Game.viewController.SetDifficulty(Game.saveFile.Difficulty);
			this.team = Game.saveFile.GetSlot(this.stage, 0);
			for (int i = 0; i < MemberCount; i++)
			{
				this.order[i] = Game.saveFile.GetCharacterKind(i);
			}
			Game.viewController.SetTeam(this.team, this.order);
			// Loading at a match's first stage (1, 6 or 11) resets all points to the start value.
			if ((this.stage - 1) % MemberCount == 0)
			{
				// 試合の始めは持ち点を戻す
				for (int slot = 0; slot < TeamCount; slot++)
				{
					Game.saveFile.SetScore(slot, StartPoints);
				}
			}
		}

		/// <summary>1人分の対局</summary>
		private GameData.OpCode PlayGame(int member)
		{
			GameData.OpCode result;
			try
			{
				Game.gameTable.ResetForNewGame();
				string caption = matchNames[(this.stage - 1) / MemberCount] + " " + memberNames[member] + "戦";
				this.titleText = "【　団体戦　" + caption + " ";
				Game.choiceMenuScreen.SetPrefix(this.titleText);
				Game.actionScene.RefreshAbilityPanel(caption);
				result = Game.choiceMenuScreen.ShowMessage("開始　】");
				Game.gameTable.IsTestPending = true;
				// RunRound repeats while the game table keeps IsTestPending set; a closing view
				// also stops the loop.
				while (Game.gameTable.IsTestPending && !Game.viewController.IsClosing())
				{
					Game.tableInputScene.OnUnload();
					Game.callEffectScene.OnUnload();
					Game.choiceMenuScreen.OnUnload();
					Game.actionScene.OnUnload();
					Game.gameTable.RunRound(EndRule.HalfGame);
				}
				if (!Game.viewController.IsClosing())
				{
					// 高校の持ち点を記録する
					for (int rank = 0; rank < TeamCount; rank++)
					{
						// Results come in rank order, so each one is matched back to its slot by
						// school.
						TileCodes.TeamId school = Game.actionScene.GetRankTeam(rank);
						for (int slot = 0; slot < TeamCount; slot++)
						{
							if (this.schools[slot].School == school)
							{
								Game.saveFile.SetScore(slot, Game.actionScene.GetRankScore(rank));
							}
						}
					}
					// The saved stage points to the next game, so a later load resumes after this
					// one.
					Game.saveFile.Stage = this.stage + 1;
					Game.actionScene.RefreshRankings();
					Game.choiceMenuScreen.SetPrefix(this.titleText);
					result = Game.choiceMenuScreen.ShowTeamResult("", this.stage);
				}
				Game.gameTable.AccumulateRiichiAndCount();
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
			return result;
		}

		/// <summary>1試合の終わり：1位なら次の試合へ、決勝なら優勝</summary>
		/// <returns>続けるか</returns>
		private bool EndMatch()
		{
			// Slot 0 must be strictly highest. A tie with slot 0 keeps top at 0, because only a
			// larger score replaces it.
			int top = 0;
			for (int slot = 1; slot < TeamCount; slot++)
			{
				if (Game.saveFile.GetScore(slot) > Game.saveFile.GetScore(top))
				{
					top = slot;
				}
			}
			if (top != 0)
			{
				Game.choiceMenuScreen.ShowMessage("敗退　】");
				return false;
			}
			if (this.stage >= LastStage)
			{
				Game.saveData.AddWin(this.team);
				Game.saveData.Save();
				Game.choiceMenuScreen.ShowMessage("優勝　】");
				return false;
			}
			for (int slot = 0; slot < TeamCount; slot++)
			{
				Game.saveFile.SetScore(slot, StartPoints);
			}
			return true;
		}
	}
}
