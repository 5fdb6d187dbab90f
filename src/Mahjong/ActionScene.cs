/*
 * Builds and runs the in-game action screen of the mahjong table: a row of ten command buttons, a
 * column of five score panels, two effect tiles and an ability text panel. Reset creates the
 * buttons and OnLoad creates the frames and panels once. OnUnload clears the pictures, labels and
 * tooltips collections and refills them with those objects before it fills in the panels. The
 * ranking list maps display rank to seat index. RefreshRankings re-sorts it, and every rank-based
 * getter and adder reads through it. Per-frame Update and SetButtonMask decide which buttons can
 * be used.
 */
namespace Mahjong {
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	
	public class ActionScene: Widget {
		/// <summary>
		/// Every sprite, panel and button field stays null until OnLoad or Reset has run, so the
		/// methods that use them depend on that order.
		/// </summary>
		private CharacterSprite scoreFrame;
		private CharacterSprite titleFrame;
		private ScorePanel[] scorePanels;
		private Button[] buttons;
		private TileSprite leftEffect;
		private TileSprite rightEffect;
		private MessageLabel abilityTitle = new MessageLabel(18);
		private MessageLabel constantHeader = new MessageLabel(19);
		private MessageLabel constantText1 = new MessageLabel(20);
		private MessageLabel constantText2 = new MessageLabel(21);
		private MessageLabel constantText3 = new MessageLabel(22);
		private MessageLabel instantTitle = new MessageLabel(23);
		private MessageLabel remainingLabel = new MessageLabel(24);
		/// <summary>
		/// Holds the seat indices 0 to 3 in display order, so element 0 is the seat shown first. It
		/// starts as the identity order and is reordered only by RefreshRankings.
		/// </summary>
		private ArrayList ranking;
		/// <summary>
		/// Copy of ranking as it stood just before the most recent sort.
		/// </summary>
		private ArrayList previousRanking;
		public ActionScene() {
			enabled = true;
			scorePanels = new ScorePanel[5];
			buttons = new Button[10];
			ranking = new ArrayList();
			previousRanking = new ArrayList();
			// Seeds both lists with exactly four seats. RefreshRankings and the rank accessors
			// index positions 0 to 3 and would fail on a shorter list.
			for (int seat = 0; seat < 4; seat++) {
				ranking.Add(seat);
				previousRanking.Add(seat);
			}
		}
		public override void Reset() {
			// Builds nothing unless the scene manager reports the Running phase, so the buttons
			// array can remain all null.
			if (Game.sceneManager.State != GamePhase.Running) {
				return;
			}
			toggleMode = false;
			pictures.Allocate(291);
			labels.Allocate(25);
			tooltips.Allocate(24);
			Button button;
			// All buttons share this baseline. The push buttons 1 to 7 step right by 60 pixels
			// from x=68, giving 68, 128, ..., 428.
			int top = 509;
			int textTop = 6;
			int textLeft = 0;
			button = new Button(0);
			button.Setup(GameData.OpCode.Menu, Anchor.Bottom, Alignment.Push, 1, top);
			button.SetLabel(TextStyle.Button, "メニュ", Color.White, textLeft, textTop);
			tooltips.Add(button);
			buttons[0] = button;
			button = new Button(1);
			button.Setup(GameData.OpCode.Chi, Anchor.Bottom, Alignment.Push, 68, top);
			button.SetLabel(TextStyle.Button, "\tチー", Color.White, textLeft, textTop);
			tooltips.Add(button);
			buttons[1] = button;
			button = new Button(2);
			button.Setup(GameData.OpCode.Pon, Anchor.Bottom, Alignment.Push, 128, top);
			button.SetLabel(TextStyle.Button, "ポン", Color.White, textLeft, textTop);
			tooltips.Add(button);
			buttons[2] = button;
			button = new Button(3);
			button.Setup(GameData.OpCode.Kan, Anchor.Bottom, Alignment.Push, 188, top);
			button.SetLabel(TextStyle.Button, "カン", Color.White, textLeft, textTop);
			tooltips.Add(button);
			buttons[3] = button;
			button = new Button(4);
			button.Setup(GameData.OpCode.Riichi, Anchor.Bottom, Alignment.Push, 248, top);
			button.SetLabel(TextStyle.Button, "リーチ", Color.White, textLeft, textTop);
			tooltips.Add(button);
			buttons[4] = button;
			button = new Button(5);
			button.Setup(GameData.OpCode.Tsumo, Anchor.Bottom, Alignment.Push, 308, top);
			button.SetLabel(TextStyle.Button, "ツモ", Color.White, textLeft, textTop);
			tooltips.Add(button);
			buttons[5] = button;
			button = new Button(6);
			button.Setup(GameData.OpCode.Ron, Anchor.Bottom, Alignment.Push, 368, top);
			button.SetLabel(TextStyle.Button, "ロン", Color.White, textLeft, textTop);
			tooltips.Add(button);
			buttons[6] = button;
			button = new Button(7);
			button.Setup(GameData.OpCode.Next, Anchor.Bottom, Alignment.Push, 428, top);
			button.SetLabel(TextStyle.Button, "次へ", Color.White, textLeft, textTop);
			tooltips.Add(button);
			buttons[7] = button;
			button = new Button(8);
			// The only toggle button, read by GetIgnoreCallsToggle. While it is on, Update
			// disables the chi, pon and kan buttons.
			button.Setup(GameData.OpCode.Ext8, Anchor.BottomRight, Alignment.Toggle, 502, top + 1);
			button.SetLabel(TextStyle.Medium, "鳴き無視", Color.White, textLeft + 10, textTop + 2);
			tooltips.Add(button);
			buttons[8] = button;
			button = new Button(9);
			// Placed 8 pixels above the others with the default anchor. Update drives its state
			// from the instant-ability flag.
			button.Setup(GameData.OpCode.Status, Anchor.Default, Alignment.Push, 688, top - 8);
			button.SetLabel(TextStyle.Button, "能力発動", Color.White, textLeft, textTop);
			tooltips.Add(button);
			buttons[9] = button;
			leftEffect = new TileSprite(289);
			rightEffect = new TileSprite(290);
		}
		public override void OnLoad() {
			// Guarded so the frames and panels are created only on the first load. Later loads
			// reuse them, and OnUnload re-adds them to the collections.
			if (scoreFrame == null) {
				ParameterSet parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\全体スコア枠.png,幅=187,縦=540,横=187,縦=527,X=605,Y=0,全体スコア枠");
				scoreFrame = new CharacterSprite(287, parameters);
				parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\タイトル枠.png,幅=178,縦=33,横=178,縦=33,X=609,Y=4,タイトル枠");
				titleFrame = new CharacterSprite(288, parameters);
				// The five panels share one image and x position and are stacked 70 pixels apart,
				// at y = 41, 111, 181, 251 and 321.
				parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\個別スコア枠.png,幅=178,縦=67,横=178,縦=67,X=609,Y=41,個別スコア枠");
				scorePanels[0] = new ScorePanel(19, parameters);
				parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\個別スコア枠.png,幅=178,縦=67,横=178,縦=67,X=609,Y=111,個別スコア枠");
				scorePanels[1] = new ScorePanel(20, parameters);
				parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\個別スコア枠.png,幅=178,縦=67,横=178,縦=67,X=609,Y=181,個別スコア枠");
				scorePanels[2] = new ScorePanel(21, parameters);
				parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\個別スコア枠.png,幅=178,縦=67,横=178,縦=67,X=609,Y=251,個別スコア枠");
				scorePanels[3] = new ScorePanel(22, parameters);
				parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\個別スコア枠.png,幅=178,縦=67,横=178,縦=67,X=609,Y=321,個別スコア枠");
				scorePanels[4] = new ScorePanel(23, parameters);
				// Every panel starts empty, with the same arguments the non-story branch of
				// OnUnload gives the unused fifth panel.
				scorePanels[0].SetPlayer(null, -20000, -1, 0);
				scorePanels[1].SetPlayer(null, -20000, -1, 0);
				scorePanels[2].SetPlayer(null, -20000, -1, 0);
				scorePanels[3].SetPlayer(null, -20000, -1, 0);
				scorePanels[4].SetPlayer(null, -20000, -1, 0);
			}
		}
		/// <summary>
		/// Lays out and fills the seven ability labels with fixed default text and adds them to the
		/// labels of the shared Game.actionScene instance. The Set* methods below then replace
		/// parts of that text.
		/// </summary>
		public void ShowAbilityPanel(String title) {
			try {
				abilityTitle.SetBounds(616, 8, 170, 60);
				constantHeader.SetBounds(616, 396, 170, 60);
				constantText1.SetBounds(616, 418, 180, 60);
				constantText2.SetBounds(616, 438, 180, 60);
				constantText3.SetBounds(616, 458, 180, 60);
				instantTitle.SetBounds(616, 480, 170, 60);
				remainingLabel.SetBounds(613, 507, 170, 60);
				abilityTitle.SetText(TextStyle.Title, Color.Black, title);
				constantHeader.SetText(TextStyle.Small, "[ 常時能力発動エリア ]");
				constantText1.SetText(TextStyle.Small, "・常時発動中能力説明1");
				constantText2.SetText(TextStyle.Small, "・常時発動中能力説明2");
				constantText3.SetText(TextStyle.Small, "・常時発動中能力説明3");
				instantTitle.SetText(TextStyle.Small, "[ 瞬発特殊能力の説明 ]");
				remainingLabel.SetText(TextStyle.Small, "発動残り:0回");
				Game.actionScene.labels.Add(abilityTitle);
				Game.actionScene.labels.Add(constantHeader);
				Game.actionScene.labels.Add(constantText1);
				Game.actionScene.labels.Add(constantText2);
				Game.actionScene.labels.Add(constantText3);
				Game.actionScene.labels.Add(instantTitle);
				Game.actionScene.labels.Add(remainingLabel);
			} catch (Exception ex) {
				// Logs this object and the method name, then rethrows so the caller still sees the
				// failure.
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		/// <summary>
		/// Example: remaining = 3 sets the label to the prefix, then 3, then the suffix.
		/// </summary>
		public void SetRemainingUses(int remaining) {
			remainingLabel.SetText("発動残り:" + remaining + "回");
		}
		public void SetConstantAbilityText1(String text) {
			// A non-null text gets a leading bullet. Null is passed through so the line can be
			// cleared.
			if (text != null) {
				constantText1.SetText("・" + text);
			} else  {
				constantText1.SetText(null);
			}
		}
		public void SetConstantAbilityText2(String text) {
			if (text != null) {
				constantText2.SetText("・" + text);
			} else  {
				constantText2.SetText(null);
			}
		}
		public void SetConstantAbilityText3(String text) {
			if (text != null) {
				constantText3.SetText("・" + text);
			} else  {
				constantText3.SetText(null);
			}
		}
		public void SetInstantAbilityTitle(String title) {
			// Wraps the title in brackets to match the default header format. A null title leaves
			// just the brackets.
			instantTitle.SetText("[ " + title + " ]");
		}
		public void ShowLeftEffect(int effect) {
			// A zero effect removes the tile instead of drawing one. The position is taken from
			// titleFrame, so OnLoad must have run. With the frame at (609,4) the left tile sits at
			// (709,419) and the right tile 35 pixels further right at (744,419).
			if (effect != 0) {
				leftEffect.SetTile(effect, DrawMode.Normal, titleFrame.location.X + 100, titleFrame.location.Y + 415);
				pictures.Add(leftEffect);
			} else  {
				pictures.Remove(leftEffect);
			}
		}
		public void ShowRightEffect(int effect) {
			if (effect != 0) {
				rightEffect.SetTile(effect, DrawMode.Normal, titleFrame.location.X + 135, titleFrame.location.Y + 415);
				pictures.Add(rightEffect);
			} else  {
				pictures.Remove(rightEffect);
			}
		}
		public override void OnUnload() {
			try {
				// All three collections are emptied first and then repopulated, so the screen
				// holds exactly these labels, frames, panels and buttons plus anything added
				// later.
				pictures.ClearAll();
				tooltips.ClearAll();
				labels.ClearAll();
				labels.Add(abilityTitle);
				labels.Add(constantHeader);
				labels.Add(instantTitle);
				labels.Add(constantText1);
				labels.Add(constantText2);
				labels.Add(constantText3);
				labels.Add(remainingLabel);
				pictures.Add(scoreFrame);
				pictures.Add(titleFrame);
				tooltips.Add(scorePanels[0]);
				tooltips.Add(scorePanels[1]);
				tooltips.Add(scorePanels[2]);
				tooltips.Add(scorePanels[3]);
				tooltips.Add(scorePanels[4]);
				tooltips.Add(buttons[0]);
				tooltips.Add(buttons[1]);
				tooltips.Add(buttons[2]);
				tooltips.Add(buttons[3]);
				tooltips.Add(buttons[4]);
				tooltips.Add(buttons[5]);
				tooltips.Add(buttons[6]);
				tooltips.Add(buttons[7]);
				tooltips.Add(buttons[8]);
				tooltips.Add(buttons[9]);
				FogSource[] players = Game.gameTable.GetPlayers();
				// In story mode, panel 0 holds a placeholder entry and panels 1 to 4 show the
				// seats. In other modes, panels 0 to 3 show the seats and panel 4 is blanked.
				// Seats are taken in GetSeatFromFirst order.
				if (Game.viewController.GetMode() == ExitCode.StoryMode) {
					for (int seat = 0; seat < 4; seat++) {
						int index = Game.gameTable.GetSeatFromFirst(seat);
						scorePanels[seat + 1].SetPlayer(players[index].Name, players[index].ExtraA, players[index].ExtraB, players[index].Scores[0]);
					}
					scorePanels[0].SetPlayer("未定", 0, 1, -20000);
				} else  {
					for (int seat = 0; seat < 4; seat++) {
						int index = Game.gameTable.GetSeatFromFirst(seat);
						scorePanels[seat].SetPlayer(players[index].Name, -20000, -1, players[index].Scores[0]);
					}
					scorePanels[4].SetPlayer(null, -20000, -1, 0);
				}
				// Immediately re-sorts and rewrites the panels, so the seat-order values set above
				// are only an initial fill.
				RefreshRankings();
			} catch (Exception ex) {
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		public void RefreshRankings() {
			Game.gameTable.GetPlayers();
			for (int rank = 0; rank < 4; rank++) {
				// Saves the current order element by element before the sort, so previousRanking
				// keeps the last displayed order.
				previousRanking[rank] = ranking[rank];
			}
			// Sorts the seat indices in place with HandComparer. The new order is what every
			// rank-based method below uses.
			ranking.Sort(new HandComparer());
			if (Game.viewController.GetMode() == ExitCode.StoryMode) {
				// Story mode puts the tournament leader in panel 0 and the ranked seats in panels
				// 1 to 4.
				Character character = Game.tournament.GetLeader();
				scorePanels[0].SetPlayer(character.Name, character.ExtraA, character.ExtraB, -20000);
				tooltips.Add(scorePanels[0]);
				for (int rank = 0; rank < 4; rank++) {
					int index = (int) ranking[rank];
					FogSource player = Game.gameTable.GetPlayers()[index];
					// Each panel is taken out of tooltips, updated and added back.
					tooltips.Remove(scorePanels[rank + 1]);
					String name = player.Name;
					scorePanels[rank + 1].SetPlayer(name, player.ExtraA, player.ExtraB, player.Scores[0]);
					tooltips.Add(scorePanels[rank + 1]);
				}
			} else  {
				if (Game.viewController.GetMode() == ExitCode.PointsMode) {
					for (int rank = 0; rank < 4; rank++) {
						int index = (int) ranking[rank];
						FogSource player = Game.gameTable.GetPlayers()[index];
						tooltips.Remove(scorePanels[rank]);
						String name = player.Name;
						if (Game.viewController.GetMode() == ExitCode.NicknameMode) {
							name = player.SchoolDisplayName;
						}
						// Points mode passes ExtraC and the one-based rank to each panel.
						scorePanels[rank].SetPlayer(name, player.ExtraC, rank + 1, player.Scores[0]);
						tooltips.Add(scorePanels[rank]);
					}
				} else  {
					for (int rank = 0; rank < 4; rank++) {
						int index = (int) ranking[rank];
						FogSource player = Game.gameTable.GetPlayers()[index];
						tooltips.Remove(scorePanels[rank]);
						String name = player.Name;
						if (Game.viewController.GetMode() == ExitCode.NicknameMode) {
							name = player.SchoolDisplayName;
						}
						// The remaining modes pass the one-based rank and, in nickname mode, use
						// SchoolDisplayName instead of Name.
						scorePanels[rank].SetPlayer(name, -20000, rank + 1, player.Scores[0]);
						tooltips.Add(scorePanels[rank]);
					}
				}
			}
		}
		public ButtonState2 GetIgnoreCallsToggle() {
			return buttons[8].GetToggle();
		}
		public void RefreshAbilityPanel(String title) {
			ShowAbilityPanel(title);
		}
		/// <summary>
		/// The rank argument is a display position from 0 to 3. It is resolved through ranking as
		/// of the last RefreshRankings, not through the current scores.
		/// </summary>
		public TileCodes.TeamId GetRankTeam(int rank) {
			int index = (int) ranking[rank];
			FogSource player = Game.gameTable.GetPlayers()[index];
			return player.Team;
		}
		public String GetRankLabel(int rank) {
			int index = (int) ranking[rank];
			FogSource player = Game.gameTable.GetPlayers()[index];
			String name = player.Name;
			if (Game.viewController.GetMode() == ExitCode.NicknameMode) {
				name = player.SchoolDisplayName;
			}
			return (rank + 1).ToString() + "位　" + name;
		}
		public int GetSeatScore(int rank) {
			int index = (int) ranking[rank];
			FogSource player = Game.gameTable.GetPlayers()[index];
			return player.Scores[0];
		}
		public int GetSeatIndex(int rank) {
			return (int) ranking[rank];
		}
		public String GetPointsLabel(int rank) {
			int index = (int) ranking[rank];
			FogSource player = Game.gameTable.GetPlayers()[index];
			return player.ExtraC.ToString() + "点";
		}
		public String GetScoreLabel(int rank) {
			int index = (int) ranking[rank];
			FogSource player = Game.gameTable.GetPlayers()[index];
			return player.Scores[0].ToString() + "点";
		}
		public int GetRankScore(int rank) {
			int index = (int) ranking[rank];
			FogSource player = Game.gameTable.GetPlayers()[index];
			return player.Scores[0];
		}
		/// <summary>
		/// Changes the player's score in place without re-sorting. Later calls with the same rank
		/// still address the same seat until RefreshRankings runs.
		/// </summary>
		public void AddSeatScore(int rank, int amount) {
			int index = (int) ranking[rank];
			FogSource player = Game.gameTable.GetPlayers()[index];
			player.Scores[0] += amount;
		}
		public void AddSeatPoints(int rank, int amount) {
			int index = (int) ranking[rank];
			FogSource player = Game.gameTable.GetPlayers()[index];
			player.ExtraC += amount;
		}
		public void AddSeatBonus(int rank, int amount) {
			int index = (int) ranking[rank];
			FogSource player = Game.gameTable.GetPlayers()[index];
			player.ExtraA += amount;
		}
		/// <summary>
		/// Bit i enables buttons[i]. Example: flags 97 = 1+32+64 enables buttons 0, 5 and 6 and
		/// disables the rest.
		/// </summary>
		private static int[] buttonMasks = {1, 2, 4, 8, 16, 32, 64, 128, 256, 512};
		public override void Update(double elapsed) {
			base.Update(elapsed);
			// Runs every frame, so while the toggle is on, any state set elsewhere on buttons 1 to
			// 3 is overwritten each update.
			if (buttons[8].GetToggle() == ButtonState2.On) {
				buttons[1].SetState(ButtonState.Disabled);
				buttons[2].SetState(ButtonState.Disabled);
				buttons[3].SetState(ButtonState.Disabled);
			} else  {
				// When the toggle is off, only buttons whose availability is Disabled are given
				// the Normal state.
				if (buttons[1].GetAvailability() == ButtonState.Disabled) {
					buttons[1].SetState(ButtonState.Normal);
				}
				if (buttons[2].GetAvailability() == ButtonState.Disabled) {
					buttons[2].SetState(ButtonState.Normal);
				}
				if (buttons[3].GetAvailability() == ButtonState.Disabled) {
					buttons[3].SetState(ButtonState.Normal);
				}
			}
			// Button 9 is disabled for as long as Game.abilities.InstantAbility is true and is set
			// back to Normal on the first frame after it turns false.
			ButtonState abilityState = ButtonState.Normal;
			if (Game.abilities.InstantAbility) {
				abilityState = ButtonState.Disabled;
			}
			buttons[9].SetState(abilityState);
		}
		/// <summary>
		/// Keys, commands and clicks all go to the tooltips collection, so only controls currently
		/// in it react to input.
		/// </summary>
		public override GameData.UpdateResult HandleKey(Placement placement) {
			return tooltips.HandleInput(placement);
		}
		public override void HandleCommand(Placement placement) {
			tooltips.ProcessUpdate(placement);
		}
		public override void Select(Point point) {
			tooltips.HandleClick(point);
		}
		public void SetButtonMask(int flags) {
			// Queues ClearActions before changing availability. Bits above 512 are ignored because
			// only indices 0 to 9 are checked.
			Game.viewController.PushCommand(GameData.OpCode.ClearActions);
			for (int index = 0; index <= 9; index++) {
				if ((flags & buttonMasks[index]) != 0) {
					buttons[index].SetAvailability(ButtonState.Normal);
				} else  {
					buttons[index].SetAvailability(ButtonState.Disabled);
				}
			}
		}
		public void SetAbilityState(ButtonIndex button, ButtonState state) {
			// The enum value is used directly as the array index, so it must fall between 0 and 9.
			buttons[(int) button].SetAvailability(state);
		}
	}
}
