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
				int iLop = 3;

				iLeft = 70;
				iTop = 50;
				currentCharacter = (TileCodes.CardData)1;
				shownCharacter = (TileCodes.CardData)1;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)1, GameData.OpCode.None, iLeft, iTop);
				iLop++;

				// 横位置
				iLeft=170;
				iWidth=80;  // 幅
				iSpan=95;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)1, (GameData.OpCode)0, iLeft,		iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)2, (GameData.OpCode)1, iLeft+iWidth*1,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)3, (GameData.OpCode)2, iLeft+iWidth*2, iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)4, (GameData.OpCode)3, iLeft+iWidth*3, iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)5, (GameData.OpCode)4, iLeft+iWidth*4,	iTop);iLop++;

				iTop=iTop+iSpan;

				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)6, (GameData.OpCode)5,	iLeft,			iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)10, (GameData.OpCode)6,	iLeft+iWidth*1,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)8, (GameData.OpCode)7,	iLeft+iWidth*2,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)7, (GameData.OpCode)8,	iLeft+iWidth*3,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)9, GameData.OpCode.Op9,	iLeft+iWidth*4,	iTop);iLop++;

				iTop=iTop+iSpan;

				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)11, (GameData.OpCode)10,	iLeft,			iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)12, (GameData.OpCode)11,	iLeft+iWidth*1,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)14, (GameData.OpCode)12,	iLeft+iWidth*2,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)13, (GameData.OpCode)13,	iLeft+iWidth*3,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)15, (GameData.OpCode)14,	iLeft+iWidth*4,	iTop);iLop++;

				iTop=iTop+iSpan;

				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)16, (GameData.OpCode)15,	iLeft,			iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)17, (GameData.OpCode)16,	iLeft+iWidth*1,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)18, (GameData.OpCode)17,	iLeft+iWidth*2,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)19, (GameData.OpCode)18,	iLeft+iWidth*3,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)20, (GameData.OpCode)19,	iLeft+iWidth*4,	iTop);iLop++;

				// ボーナスキャラの列挙
				iTop=iTop+iSpan;

				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)78, GameData.OpCode.None,	iLeft+iWidth*2, iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)79, GameData.OpCode.None,	iLeft+iWidth*3, iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)80, GameData.OpCode.None,	iLeft+iWidth*4, iTop);iLop++;

				// チャレンジャー選択
				iLeft = 580;
				iTop = 50;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)70, (GameData.OpCode)23,	iLeft,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)72, (GameData.OpCode)25,	iLeft,	iTop+iSpan);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)74, (GameData.OpCode)27,	iLeft,	iTop+iSpan*2);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)76, (GameData.OpCode)29,	iLeft,	iTop+iSpan*3);iLop++;

				iLeft = 660;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)71, (GameData.OpCode)24,	iLeft,	iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)73, (GameData.OpCode)26,	iLeft,	iTop+iSpan);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)75, (GameData.OpCode)28,	iLeft,	iTop+iSpan*2);iLop++;
				badges[iLop] = new TitleBadge(iLop, (TileCodes.CardData)77, (GameData.OpCode)30,	iLeft,	iTop+iSpan*3);


				iTop = 50 + iSpan*4;
				iLeft = 180;
				iLop++;
				// ボーナスキャラの灰色表示
				badges[iLop] = new TitleBadge(iLop, TileCodes.CardData.Empty, GameData.OpCode.None,	iLeft+iWidth*2, iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, TileCodes.CardData.Empty, GameData.OpCode.None,	iLeft+iWidth*3, iTop);iLop++;
				badges[iLop] = new TitleBadge(iLop, TileCodes.CardData.Empty, GameData.OpCode.None,	iLeft+iWidth*4, iTop);iLop++;

				// 背景画像
				ParameterSet daWk;
				daWk = new ParameterSet(@"#初期画像,0x0000FFFF,Image\背景林道.jpg,幅=791,縦=542,横=791,縦=542,X=0,Y=0,");
				background = new CharacterSprite( 0, daWk );
				daWk = new ParameterSet(@"#初期画像,0x0000FFFF,Image\文字表示BG.png,幅=710,縦=520,横=750,縦=520,X=40,Y=10,");
				textBackground = new CharacterSprite( 1, daWk );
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
			pictures.Add(background);
			pictures.Add(textBackground);

			labels.Add( titleLabel );
			labels.Add( challengeLabel );
			labels.Add( unlockLabel );
			labels.Add( bonusLabel );

			Game.saveData.UpdateProgress();
			// 画像操作
			for (int iLop=0; iLop<38; iLop++)
			{
				if(badges[iLop]!=null){
					if (iLop==24){
						if (Game.saveData.extraUnlocked1==0){
							// 表示外す
							tooltips.Remove( badges[24] );
							// 灰色で表示
							tooltips.Add( badges[35] );
						}else{
							// 灰色外す
							tooltips.Remove( badges[35] );
							// テカテカで表示
							badges[24].SetAction((GameData.OpCode)20);
							tooltips.Add( badges[24] );
						}
					}else if (iLop==25){
						if (Game.saveData.extraUnlocked2==0){
							tooltips.Remove( badges[25] );
							tooltips.Add( badges[36] );
						}else{
							tooltips.Remove( badges[36] );
							badges[25].SetAction((GameData.OpCode)21);
							tooltips.Add( badges[25] );
						}
					}else if (iLop==26){
						if (Game.saveData.extraUnlocked3==0){
							tooltips.Remove( badges[26] );
							tooltips.Add( badges[37] );
						}else{
							tooltips.Remove( badges[37] );
							badges[26].SetAction((GameData.OpCode)22);
							tooltips.Add( badges[26] );
						}
					}else if (iLop<35 || iLop>37){
						tooltips.Add( badges[iLop] );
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
			for (int iLop=0;iLop<GameData.CharacterButtons.GetLength(0);iLop++)
			{
				if ((int)code == GameData.CharacterButtons[iLop,0]) {
					currentCharacter = (TileCodes.CardData)GameData.CharacterButtons[iLop,1];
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
				for (int iLop=4;iLop<=34;iLop++){
					int iOK;
					// キャラ更新
					iOK = Game.saveData.GetStars( iLop - 4 );
					badgeIndex = iLop;
					// チャレンジャー
					if (iLop==27)
					{
						badgeIndex = 27;
					}else if (iLop==28)
					{
						badgeIndex = 31;
					}else if (iLop==29)
					{
						badgeIndex = 28;
					}else if (iLop==30)
					{
						badgeIndex = 32;
					}else if (iLop==31)
					{
						badgeIndex = 29;
					}else if (iLop==32)
					{
						badgeIndex = 33;
					}else if (iLop==33)
					{
						badgeIndex = 30;
					}else if (iLop==34)
					{
						badgeIndex = 34;
					}
					badges[badgeIndex].SetStars( iOK );
				}
			}
		}

		/// <summary>
		/// 描画
		/// </summary>
		/// <param name="dF"></param>
		public override void Update(double dF)
		{
			base.Update(dF);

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
		/// <param name="fM"></param>
		/// <returns></returns>
		public override GameData.UpdateResult HandleKey(Placement fM)
		{
			GameData.UpdateResult ctlRt;
			ctlRt = this.tooltips.HandleInput( fM );
			return (ctlRt);
		}

		/// <summary>
		/// クリックチェック
		/// </summary>
		/// <param name="fM"></param>
		public override void HandleCommand(Placement fM)
		{
			this.tooltips.ProcessUpdate(fM);
		}

		/// <summary>
		/// 位置情報取得
		/// </summary>
		/// <param name="fM"></param>
		public override void Select(Point fM)
		{
			this.tooltips.HandleClick(fM);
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
