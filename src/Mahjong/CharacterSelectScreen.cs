/*
 * Builds the individual-match character picker: a preview badge, a 5×4 grid of regular characters,
 * three bonus characters with greyed twins, and two columns of challengers, plus Decide, Load and
 * Back buttons. OnLoad creates the badges, sprites, labels and buttons. Reset registers them with
 * the widget's picture, label and tooltip lists, choosing live or greyed bonus badges from the
 * save data, and then sets star counts through RefreshCharacterSlots. Picks arrive in SetCharacter
 * from the menu loop, and Update forwards each new pick to the preview badge.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Mahjong
{
	/// <summary>
	/// キャラ選択画面
	/// </summary>
	public class CharacterSelectScreen : Mahjong.Widget
	{
		// ＳＳ表示キャラ
		private TileCodes.CardData currentCharacter;
		/// <summary>
		/// Trails currentCharacter. Update compares the two, refreshes the preview badge when they
		/// differ, and then copies currentCharacter here, so the config lookup runs only after a
		/// change.
		/// </summary>
		private TileCodes.CardData shownCharacter;
		/// <summary>
		/// 選択中のキャラ
		/// </summary>
		public TileCodes.CardData SelectedCharacter
		{
			get { return(currentCharacter); }
		}

		// ボタン
		private static int otherButtonTop = (int)MenuTab.Tab4; // その他系ボタン配置上部ＹＰｏｓ
		// 背景画像
		private CharacterSprite background = new CharacterSprite(0);
		private CharacterSprite textBackground = new CharacterSprite(1);
		// ボタン
		private Button decideButton = new Button(0);
		private Button backButton = new Button(1);
		private Button loadButton = new Button(2);

		// 文字列
		private MessageLabel titleLabel = new MessageLabel(((int)CharacterGroup.Alpha)+0);
		/// <summary>
		/// The four labels take ids 0 through 3, counted up from CharacterGroup.Alpha, which is 0.
		/// </summary>
		private MessageLabel challengeLabel = new MessageLabel(((int)CharacterGroup.Alpha)+1);
		private MessageLabel unlockLabel = new MessageLabel(((int)CharacterGroup.Alpha)+2);
		private MessageLabel bonusLabel = new MessageLabel(((int)CharacterGroup.Alpha)+3);
		// キャラ
		private TitleBadge[] badges = new TitleBadge[38];

		/// <summary>
		/// 初期化
		/// </summary>
		public CharacterSelectScreen()
		{
			// 図形データの初期化完了フラグ
			this.enabled = true;
			// ＤＸオブジェクトを使用するかどうか
			this.toggleMode = false;
			// 描画画像数
			this.pictures.Allocate(3);

			// Reset later adds 2 pictures, 4 labels and 35 tooltip entries (32 badges and 3
			// buttons). 38 matches the length of badges.
			this.tooltips.Allocate(38);
			this.labels.Allocate(5);
		}

		/// <summary>
		/// 描画
		/// </summary>
		public override void OnLoad()
		{
			// local variable
			int iLeft=0;
			int iTop=0;
			int iWidth=0;
			int iSpan=0;

			if(badges[2]==null){
				// Slots 0–2 of badges are left null. Filling starts at slot 3, the preview badge,
				// which has no opcode and is the badge Update passes the chosen character to.
				int index = 3;

				iLeft = 70;
				iTop = 50;
				currentCharacter = TileCodes.CardData.Card1;
				shownCharacter = TileCodes.CardData.Card1;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card1, GameData.OpCode.None, iLeft, iTop);
				index++;

				// 横位置
				iLeft=170;
				// The grid has columns 80 px apart from x=170 (170, 250, 330, 410, 490) and rows
				// 95 px apart from y=50. Badges 4–23 therefore sit in rows at y=50, 145, 240 and
				// 335.
				iWidth=80;  // 幅
				iSpan=95;
				// Each line pairs a card with an opcode, and badge i gets Op(i−4).
				// RefreshCharacterSlots reads stars by badge index, so moving a line changes which
				// star entry that card shows.
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card1, GameData.OpCode.Op0, iLeft,		iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card2, GameData.OpCode.Op1, iLeft+iWidth*1,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card3, GameData.OpCode.Op2, iLeft+iWidth*2, iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card4, GameData.OpCode.Op3, iLeft+iWidth*3, iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card5, GameData.OpCode.Op4, iLeft+iWidth*4,	iTop);index++;

				iTop=iTop+iSpan;

				badges[index] = new TitleBadge(index, TileCodes.CardData.Card6, GameData.OpCode.Op5,	iLeft,			iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card10, GameData.OpCode.Op6,	iLeft+iWidth*1,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card8, GameData.OpCode.Op7,	iLeft+iWidth*2,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card7, GameData.OpCode.Op8,	iLeft+iWidth*3,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card9, GameData.OpCode.Op9,	iLeft+iWidth*4,	iTop);index++;

				iTop=iTop+iSpan;

				badges[index] = new TitleBadge(index, TileCodes.CardData.Card11, GameData.OpCode.Op10,	iLeft,			iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card12, GameData.OpCode.Op11,	iLeft+iWidth*1,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card14, GameData.OpCode.Op12,	iLeft+iWidth*2,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card13, GameData.OpCode.Op13,	iLeft+iWidth*3,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card15, GameData.OpCode.Op14,	iLeft+iWidth*4,	iTop);index++;

				iTop=iTop+iSpan;

				badges[index] = new TitleBadge(index, TileCodes.CardData.Card16, GameData.OpCode.Op15,	iLeft,			iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card17, GameData.OpCode.Op16,	iLeft+iWidth*1,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card18, GameData.OpCode.Op17,	iLeft+iWidth*2,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card19, GameData.OpCode.Op18,	iLeft+iWidth*3,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card20, GameData.OpCode.Op19,	iLeft+iWidth*4,	iTop);index++;

				// ボーナスキャラの列挙
				iTop=iTop+iSpan;

				// Bonus badges 24–26 sit at y=430, x=330, 410 and 490. They start with no opcode;
				// Reset gives them Op20–Op22 only when the matching extraUnlocked flag is nonzero.
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card78, GameData.OpCode.None,	iLeft+iWidth*2, iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card79, GameData.OpCode.None,	iLeft+iWidth*3, iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card80, GameData.OpCode.None,	iLeft+iWidth*4, iTop);index++;

				// チャレンジャー選択
				iLeft = 580;
				iTop = 50;
				// Badges 27–30 form the x=580 column with Op23, Op25, Op27 and Op29. Badges 31–34
				// form the x=660 column with Op24, Op26, Op28 and Op30. Consecutive opcodes
				// therefore alternate between the columns, and RefreshCharacterSlots maps star
				// entries to match.
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card70, GameData.OpCode.Op23,	iLeft,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card72, GameData.OpCode.Op25,	iLeft,	iTop+iSpan);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card74, GameData.OpCode.Op27,	iLeft,	iTop+iSpan*2);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card76, GameData.OpCode.Op29,	iLeft,	iTop+iSpan*3);index++;

				iLeft = 660;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card71, GameData.OpCode.Op24,	iLeft,	iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card73, GameData.OpCode.Op26,	iLeft,	iTop+iSpan);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card75, GameData.OpCode.Op28,	iLeft,	iTop+iSpan*2);index++;
				// This assignment has no index++, so the increment below moves index from 34 to
				// 35.
				badges[index] = new TitleBadge(index, TileCodes.CardData.Card77, GameData.OpCode.Op30,	iLeft,	iTop+iSpan*3);


				// 50 + 95×4 = 430, the bonus row. With iLeft at 180, greyed badges 35–37 land at
				// x=340, 420 and 500, 10 px right of the live badges 24–26 they replace.
				iTop = 50 + iSpan*4;
				iLeft = 180;
				index++;
				// ボーナスキャラの灰色表示
				badges[index] = new TitleBadge(index, TileCodes.CardData.Empty, GameData.OpCode.None,	iLeft+iWidth*2, iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Empty, GameData.OpCode.None,	iLeft+iWidth*3, iTop);index++;
				badges[index] = new TitleBadge(index, TileCodes.CardData.Empty, GameData.OpCode.None,	iLeft+iWidth*4, iTop);index++;

				// 背景画像
				ParameterSet parameters;
				parameters = new ParameterSet(@"#初期画像,0x0000FFFF,Image\背景林道.jpg,幅=791,縦=542,横=791,縦=542,X=0,Y=0,");
				background = new CharacterSprite( 0, parameters );
				parameters = new ParameterSet(@"#初期画像,0x0000FFFF,Image\文字表示BG.png,幅=710,縦=520,横=750,縦=520,X=40,Y=10,");
				textBackground = new CharacterSprite( 1, parameters );
				textBackground.SetTint(0xCFFFFFFF);

				// 文字
				titleLabel.SetText( TextStyle.Large, "個人戦のキャラ選択" );
				titleLabel.SetBounds(320, 20, 200, 30);
				challengeLabel.SetText( TextStyle.Normal, "チャレンジキャラ" );
				challengeLabel.SetBounds(50, 20, 300, 30);
				unlockLabel.SetText( TextStyle.Normal, "個人戦攻略人数で現れる" );
				unlockLabel.SetBounds(60, 500-55, 300, 30);
				bonusLabel.SetText( TextStyle.Normal, "ボーナスキャラ→" );
				bonusLabel.SetBounds(200, 500-30, 300, 30);
				// ボタン
				iLeft = 20*3-5;
				iTop = 170;
				iSpan = 50;

				decideButton.Setup( GameData.OpCode.Decide, Anchor.Default, Alignment.Push, iLeft, iTop );
				loadButton.Setup( GameData.OpCode.Load, Anchor.Default, Alignment.Push, iLeft, iTop+iSpan );
				backButton.Setup( GameData.OpCode.Back, Anchor.Default, Alignment.Push, iLeft, iTop+iSpan*2 );

				// ボタン文字
				int iFontLeft=0;
				int iFontTop=6;
				decideButton.SetLabel(TextStyle.Normal, "決定", Color.White, iFontLeft, iFontTop );
				loadButton.SetLabel(TextStyle.Normal, "ロード", Color.White, iFontLeft, iFontTop );
				backButton.SetLabel(TextStyle.Normal, "戻る", Color.White, iFontLeft, iFontTop );
			}
		}

		/// <summary>
		/// 図形解放
		/// </summary>
		public override void Reset()
		{
			// RefreshCharacterSlots at the end calls into badges 4–34, so OnLoad must have filled
			// them before Reset runs.
			pictures.Add(background);
			pictures.Add(textBackground);

			labels.Add( titleLabel );
			labels.Add( challengeLabel );
			labels.Add( unlockLabel );
			labels.Add( bonusLabel );

			// Runs before the extraUnlocked flags and star counts below are read from saveData.
			Game.saveData.UpdateProgress();
			// 画像操作
			for (int index=0; index<38; index++)
			{
				if(badges[index]!=null){
					// Each bonus slot 24–26 shows one of two badges. With its flag at 0, the live
					// badge is removed and its grey twin 35–37 is added. Otherwise the twin is
					// removed, and the live badge gets Op20–Op22 and is added. The Remove calls
					// clear the other choice when Reset runs again after a flag changes.
					if (index==24){
						if (Game.saveData.extraUnlocked1==0){
							// 表示外す
							tooltips.Remove( badges[24] );
							// 灰色で表示
							tooltips.Add( badges[35] );
						}else{
							// 灰色外す
							tooltips.Remove( badges[35] );
							// テカテカで表示
							badges[24].SetAction(GameData.OpCode.Op20);
							tooltips.Add( badges[24] );
						}
					}else if (index==25){
						if (Game.saveData.extraUnlocked2==0){
							tooltips.Remove( badges[25] );
							tooltips.Add( badges[36] );
						}else{
							tooltips.Remove( badges[36] );
							badges[25].SetAction(GameData.OpCode.Op21);
							tooltips.Add( badges[25] );
						}
					}else if (index==26){
						if (Game.saveData.extraUnlocked3==0){
							tooltips.Remove( badges[26] );
							tooltips.Add( badges[37] );
						}else{
							tooltips.Remove( badges[37] );
							badges[26].SetAction(GameData.OpCode.Op22);
							tooltips.Add( badges[26] );
						}
					}else if (index<35 || index>37){
						tooltips.Add( badges[index] );
					}
				}
			}

			tooltips.Add( decideButton );
			tooltips.Add( backButton );
			tooltips.Add( loadButton );
			loadButton.SetState((ButtonState)0);

			RefreshCharacterSlots();

		}

		/// <summary>
		/// キャラ登場チェンジャー
		/// </summary>
		/// <param name="code"></param>
		public void SetCharacter(GameData.OpCode code)
		{
			// Column 0 of each CharacterButtons row holds an opcode value and column 1 holds the
			// card to select. The first matching row wins; an opcode found in no row leaves
			// currentCharacter unchanged.
			for (int row=0;row<GameData.CharacterButtons.GetLength(0);row++)
			{
				if ((int)code == GameData.CharacterButtons[row,0]) {
					currentCharacter = (TileCodes.CardData)GameData.CharacterButtons[row,1];
					return;
				}
			}
		}


		/// <summary>
		/// 個人戦の解放数に応じてキャラの図形の表示を変更する
		/// </summary>
		public void RefreshCharacterSlots()
		{
			// 先に列挙に従ってＯＫ表示を制御する
			{
				int badgeIndex;
				// 通常、ボーナスキャラ
				for (int index=4;index<=34;index++){
					int stars;
					// キャラ更新
					stars = Game.saveData.GetStars( index - 4 );
					badgeIndex = index;
					// チャレンジャー
					if (index==27)
					{
						badgeIndex = 27;
					}else if (index==28)
					{
						badgeIndex = 31;
					}else if (index==29)
					{
						badgeIndex = 28;
					}else if (index==30)
					{
						badgeIndex = 32;
					}else if (index==31)
					{
						badgeIndex = 29;
					}else if (index==32)
					{
						badgeIndex = 33;
					}else if (index==33)
					{
						badgeIndex = 30;
					}else if (index==34)
					{
						badgeIndex = 34;
					}
					// Bonus badges 24–26 get stars whether or not they are unlocked. Grey badges
					// 35–37 get none.
					badges[badgeIndex].SetStars( stars );
				}
			}
		}

		/// <summary>
		/// 描画
		/// </summary>
		/// <param name="elapsed"></param>
		public override void Update(double elapsed)
		{
			base.Update(elapsed);

			// The check runs every frame, but Game.config.GetById and SetPendingInfo run only when
			// the pick has changed.
			if (shownCharacter != currentCharacter ){
				Character character;
				character = Game.config.GetById( currentCharacter );
				badges[3].SetPendingInfo( character );
				// 表示中のキャラを更新
				shownCharacter = currentCharacter;
			}
		}

		/// <summary>
		/// dispose
		/// </summary>
		public override void DrawSprites()
		{
			base.DrawSprites();
		}

		/// <summary>
		/// キー入力チェック
		/// </summary>
		/// <param name="placement"></param>
		/// <returns></returns>
		public override GameData.UpdateResult HandleKey(Placement placement)
		{
			// All input goes to the tooltip list, which holds the badges and buttons that Reset
			// registered.
			return this.tooltips.HandleInput( placement );
		}

		/// <summary>
		/// クリックチェック
		/// </summary>
		/// <param name="placement"></param>
		public override void HandleCommand(Placement placement)
		{
			this.tooltips.ProcessUpdate(placement);
		}

		/// <summary>
		/// 位置情報取得
		/// </summary>
		/// <param name="point"></param>
		public override void Select(Point point)
		{
			this.tooltips.HandleClick(point);
		}
		/// <summary>
		/// Indexer属性
		/// </summary>
		private enum CharacterGroup : int
		{
			Alpha=0, Beta, Gamma, Delta
		}
		/// <summary>
		/// Indexer属性
		/// </summary>
		private enum MenuTab : int
		{
			/// <summary>
			/// Tab4 has the value 4, which otherButtonTop stores.
			/// </summary>
			Tab0=0, Tab1, Tab2, Tab3, Tab4, Tab5
		}
		/// <summary>
		/// Indexer属性
		/// </summary>
		public enum CharacterId : int
		{
			Character00=0, Character01, Character02, Character03, Character04, Character05, Character06, Character07, Character08, Character09, Character10,
			Character11,
			Character12, Character13, Character14, Character15, Character16, Character17, Character18, Character19, Character20, Character21, Character22, Character23, Character24, Character25, Character26, Character27, Character28,
			Character29, Character30, Character31, Character32, Character33, Character34, Character35, Character36,
			Character37, Character38
		}
	}
}
