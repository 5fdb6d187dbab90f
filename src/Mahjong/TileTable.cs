/*
 * Draws a four-seat mahjong table and runs its setup animations, using a fixed pool of 300
 * TileSprite objects. Every drawing method takes free sprites from the pool through GetFreeTile,
 * sets a tile value and DrawMode on each, offsets it and adds it to Game.tableInputScene.pictures.
 * Rows redrawn during play clear their old entries by fixed collection positions, or rely on the
 * pool being emptied through ResetTileStates or ResetAllTiles. The setup methods
 * DecideSeatsByWind, DecideDealer and DecideCrackPosition pause between steps with
 * FrameWait.WaitFrames and change seat and dealer data on Game.gameTable. Labels and one-off
 * sprites are removed and then added again each time they are shown, so repeated calls re-add an
 * object instead of stacking extra entries.
 */
using System;
using Microsoft.DirectX;

namespace Mahjong
{
	/// <summary>
	/// 牌を管理するクラス
	/// </summary>
	public partial class TileTable
	{
		/// <summary>
		/// Only TilePoolSize is read in the shown code, where it bounds every loop over the sprite
		/// pool.
		/// </summary>
		private enum TableConstants{
			/// <summary>
			/// Keep this equal to the length of the tiles array; pool loops index tiles up to this
			/// value.
			/// </summary>
			TilePoolSize = 300,		//牌の描画物の数
			PairCount = 2,
			TripleCount = 3,
			WideColumn = 32,
			NarrowColumn = 30
		}

		/// <summary>
		/// Base mode for hand-row tiles; ArrangeHandRow then adjusts it per tile (Standing becomes
		/// FaceUp or FaceDown, and revealed tiles may be forced FaceUp).
		/// </summary>
		private DrawMode mainTileMode;						//一般の牌表示モード
		/// <summary>
		/// When true, ArrangeHandRow forces revealed hand-row tiles FaceUp and moves the upper tile
		/// of each revealed stack down 30 pixels. ResetTileStates clears it.
		/// </summary>
		private bool reachActive;					//手牌を公開しているかどうか
		private DrawMode sideTileMode;						//ドラ表示牌表示モード
		/// <summary>
		/// One mode per seat, indexed 0–3; the top, right, bottom and left rows read entries 0, 1,
		/// 2 and 3 in that order.
		/// </summary>
		private DrawMode[] seatTileModes;					//捨て牌表示モード
		/// <summary>
		/// Sprite pool shared by every drawing method; GetFreeTile hands out the first sprite that
		/// is not active.
		/// </summary>
		private TileSprite[] tiles;
		private AnimatedSprite reachStick = new AnimatedSprite(26);	//リーチ棒
		private Die die1 = new Die(10);	//サイコロ
		private Die die2 = new Die(11);	//サイコロ
		private AnimatedSprite counterStick = new AnimatedSprite(12);	//積み棒
		private AnimatedSprite depositStick = new AnimatedSprite(13);	//積み棒
		private AnimatedSprite markerOne = new AnimatedSprite(43);	//コマ
		private AnimatedSprite markerTwo = new AnimatedSprite(44);	//コマ
		private AnimatedSprite markerThree = new AnimatedSprite(45);	//コマ
		private AnimatedSprite markerFour = new AnimatedSprite(46);	//コマ
		private AnimatedSprite extraSprite1 = new AnimatedSprite(1);
		private AnimatedSprite extraSprite2 = new AnimatedSprite(2);
		private AnimatedSprite extraSprite3 = new AnimatedSprite(3);
		private AnimatedSprite extraSprite4 = new AnimatedSprite(4);
		private AnimatedSprite extraSprite5 = new AnimatedSprite(5);
		private AnimatedSprite extraSprite6 = new AnimatedSprite(6);
		private MessageLabel label1 = new MessageLabel(1);	//情報文字
		private MessageLabel infoLabel = new MessageLabel(2);	//情報文字
		private MessageLabel label3 = new MessageLabel(3);	//情報文字
		private MessageLabel label4 = new MessageLabel(4);	//情報文字
		private MessageLabel counterLabel = new MessageLabel(5);	//情報文字
		private MessageLabel depositLabel = new MessageLabel(6);	//情報文字
		private MessageLabel label7 = new MessageLabel(7);	//情報文字
		/// <summary>
		/// One rectangle per selectable slot in the top row as {left, top, right, bottom}; slots
		/// 0–12 are the row tiles and slot 13 is the extra tile. GetTileValueAt tests points
		/// against these rectangles.
		/// </summary>
		private int[,] selectableRects = new int[14, 4];	//選択できる牌の表示範囲
		/// <summary>
		/// Sprite that goes with each rectangle in selectableRects; it is null while the slot holds
		/// nothing selectable.
		/// </summary>
		private TileSprite[] selectableTiles = new TileSprite[14];			//選択できる牌
		/// <summary>
		/// X and Y start position of each of the four wind tiles before they slide to the seats.
		/// DecideSeatsByWind draws each tile 10 pixels above this Y.
		/// </summary>
		private int[,] windTileStart = new int[,]{
			{200, 260},
			{230, 260},
			{260, 260},
			{290, 260}
		};		//席を決めをするときの牌データの表示初期位置
		/// <summary>
		/// Screen X and Y for each seat index; DecideSeatsByWind uses these as the targets for the
		/// wind tiles.
		/// </summary>
		private int[,] seatPositions = new int[,]{
			{200, 430 },
			{537, 330 },
			{390, 30 },
			{27, 150 }
		};		//席の表示位置
		/// <summary>
		/// Entry [r, c] equals (c - r) mod 4. For example [1, 3] is 2, and the diagonal is all 0.
		/// DecideSeatsByWind uses it to choose the slot a player's display moves to.
		/// </summary>
		private int[,] seatRotation = new int[,]{
			{0,1,2,3},
			{3,0,1,2},
			{2,3,0,1},
			{1,2,3,0}
		};		//席の交換テンプレ
		private int[] numberingTemplate = new int[]{
			0,
			0,1,2,3,
			0,1,2,3,
			0,1,2,3,
			0,1,2,3,
			0,1,2,3,
			0,1,2,3
		};
		/// <summary>
		/// Holds the same (c - r) mod 4 values as seatRotation. UpdateSeatDisplay indexes it by
		/// [dealer, seat] to pick a wind name.
		/// </summary>
		private int[,] seatTable = new int[,]{
			{0,1,2,3},
			{3,0,1,2},
			{2,3,0,1},
			{1,2,3,0}
		};		//席
		private string[] windNames = new string[]{"東", "南", "西", "北"};//風の文字列
		/// <summary>
		/// Stored hand-row tile values. The row is reused whenever ArrangeHandRow gets an array
		/// that starts with 0. A 0 entry ends the drawn row.
		/// </summary>
		private int[] handRowTiles = new int[18];	//牌データの配列
		/// <summary>
		/// Each row has its own lock. Two calls for the same row run one after the other, while
		/// calls for different rows do not block each other.
		/// </summary>
		private object handRowLock = new object();//同期オブジェクト
		private int[] discardRowTiles = new int[18];	//牌データの配列
		private object discardRowLock = new object();//同期オブジェクト
		/// <summary>
		/// Stored values for the top row. Positive values are drawn, -1 keeps an empty tile-wide
		/// gap, and 0 draws nothing.
		/// </summary>
		private int[] topTiles = new int[15];	//牌データの配列
		private object topLock = new object();//同期オブジェクト
		private int[] rightTiles = new int[15];	//牌データの配列
		private object rightLock = new object();//同期オブジェクト
		private int[] bottomTiles = new int[15];	//牌データの配列
		private object bottomLock = new object();//同期オブジェクト
		private int[] leftTiles = new int[15];	//牌データの配列
		private object leftLock = new object();//同期オブジェクト
		/// <summary>
		/// Number of two-tile stacks to reveal, counted from the right end of the first four
		/// stacks; it is only replaced together with handRowTiles.
		/// </summary>
		private int handRowRevealCount;
		/// <summary>
		/// The extra tile of each row is replaced only when that row's update array starts with a
		/// nonzero value. Otherwise the previous extra tile is drawn again.
		/// </summary>
		private int topExtraTile;//上側の追加牌
		private int rightExtraTile;//右側の追加牌
		private int bottomExtraTile;//下側の追加牌
		private int leftExtraTile;//左側の追加牌
		
		/// <summary>
		/// Starting modes are the same as the non-paused branch of ResetSideModes: main and side
		/// tiles FaceDown, each seat Standing.
		/// </summary>
		public TileTable(){
			this.seatTileModes=new DrawMode[4];
			this.mainTileMode=DrawMode.FaceDown;
			this.sideTileMode=DrawMode.FaceDown;
			for(int i=0; i<4; i++){
				this.seatTileModes[i] = DrawMode.Standing;
			}
			
			// Every slot gets a sprite here, so GetFreeTile and the reset loops never find a null
			// entry.
			this.tiles = new TileSprite[300];
			
			//配列を作成
			for(int i=0; i<(int)TableConstants.TilePoolSize; i++){
				// Every pool sprite is created with 0 and receives its real value later through
				// SetTile.
				this.tiles[i] = new TileSprite(0);
			}
		}
		
		/// <summary>
		/// 対局中なら全ての牌をリセットします
		/// </summary>
		public void ResetTileStates(){
			// Does nothing unless the scene manager reports GamePhase.Running. When it runs, it
			// resets every pool sprite so GetFreeTile can hand them out again, and it clears
			// reachActive.
			int i;

			if(Game.sceneManager.State != GamePhase.Running){
				return;
			}

			//牌を消す
			for(i=0; i<(int)TableConstants.TilePoolSize; i++){
				this.tiles[i].Reset();
			}
			
			this.reachActive = false;
		}
		
		/// <summary>
		/// 設定を反映する
		/// </summary>
		public void ResetSideModes(){
			// Called when game settings change. While Game.gamePaused is set, every tile group is
			// shown FaceUp. Otherwise the constructor's defaults come back: FaceDown for main and
			// side tiles, Standing for each seat.
			if(Game.gamePaused){
				this.mainTileMode=DrawMode.FaceUp;
				this.sideTileMode=DrawMode.FaceUp;
				for(int i=0; i<4;  i++){
					this.seatTileModes[i] = DrawMode.FaceUp;
				}
			}
			else{
				this.mainTileMode=DrawMode.FaceDown;
				this.sideTileMode=DrawMode.FaceDown;
				for(int i=0; i<4;  i++){
					this.seatTileModes[i] = DrawMode.Standing;
				}
			}
		}
		
		/// <summary>
		/// 風牌を配る
		/// </summary>
		/// <param name="tileNumbers">送られてくる牌番号の配列</param>
		/// <param name="seatOrder">プレイヤー配牌の座席番号の並び順</param>
		public void DecideSeatsByWind(int[] tileNumbers, int[] seatOrder){
			// Runs the seating animation with blocking waits. It shows the guide label, lays out
			// four face-down wind tiles, slides them to their seats, turns them face up, and then
			// moves each player's display block to its new slot. tileNumbers and seatOrder must
			// each have at least four entries, and each seatOrder value must be a seat index from
			// 0 to 3.
			try
			{
				int i;

				// Calls GetMainTable before GetPlayers; the players array is needed later to move
				// each player's image, name, wind and score displays.
				Game.gameTable.GetMainTable();
				FogSource[] players = Game.gameTable.GetPlayers();

				//案内文字を表示
				Game.tableInputScene.labels.Remove(this.infoLabel);
				this.infoLabel.SetText(TextStyle.Title, "風牌で席を決めをします");
				Game.tableInputScene.labels.Add(this.infoLabel);

				//風牌を裏向きで並べる
				TileSprite[] windTiles = new TileSprite[4];
				// Display ids 14–17 are given to the four wind tiles while they are shown.
				for(i=0; i<4; i++){
					windTiles[i] = GetFreeTile();
					windTiles[i].displayId = 14 + i;
					windTiles[i].SetTile(tileNumbers[i], DrawMode.FaceDown);
					windTiles[i].location.X = this.windTileStart[i, 0];
					windTiles[i].location.Y = this.windTileStart[i, 1] + -10;
					Game.tableInputScene.pictures.Add(windTiles[i]);
				}

				// Waits so the face-down tiles stay visible before they move; each MoveTo below
				// takes 1000, and the 1000 wait that follows lets the slide finish before the
				// tiles are turned over.
				FrameWait.WaitFrames(500);

				//裏向きの風牌を席の位置に並べる
				System.Drawing.Point target = new System.Drawing.Point();
				// Wind tile i goes to seatPositions[seatOrder[i]], so seatOrder sets which seat
				// each tile lands on.
				for(i=0; i<4; i++){
					target.X = this.seatPositions[seatOrder[i], 0];
					target.Y = this.seatPositions[seatOrder[i], 1];
					windTiles[i].MoveTo(target, 1000);
				}
				
				FrameWait.WaitFrames(1000);
				
				//風牌を表にする
				for(i=0; i<4; i++){
					// Each tile is removed, reset FaceUp at its seat position, and added again, so
					// the face-up sprite replaces the moving one at the spot the slide ended on.
					Game.tableInputScene.pictures.Remove(windTiles[i]);
					windTiles[i].SetTile(tileNumbers[i], DrawMode.FaceUp);
					windTiles[i].location.X = this.seatPositions[seatOrder[i], 0];
					windTiles[i].location.Y = this.seatPositions[seatOrder[i], 1];
					Game.tableInputScene.pictures.Add(windTiles[i]);
				}
				
				// The wind labels are refreshed from the current dealer before ResetPlayerTurns,
				// so the labels match the seat data players are reset to.
				Game.tileTable.UpdateSeatDisplay();
				
				//プレイヤー全員に通知
				Game.gameTable.ResetPlayerTurns();
				
				FrameWait.WaitFrames(500);

				//全部の牌を削除する
				for(i=0; i<4; i++){
					Game.tableInputScene.pictures.Remove(windTiles[i]);
				}

				// All four players' display positions are captured before anything moves. Every
				// target then refers to a starting position, even after other players have begun
				// moving.
				System.Drawing.Point[] marker1Positions = new System.Drawing.Point[4];
				System.Drawing.Point[] marker2Positions = new System.Drawing.Point[4];
				System.Drawing.Point[] marker3Positions = new System.Drawing.Point[4];
				System.Drawing.Point[] marker4Positions = new System.Drawing.Point[4];
				for(int j=0; j<4; j++){
					marker1Positions[j] = players[j].image.location;
					marker2Positions[j] = players[j].nameLabel.location;
					marker3Positions[j] = players[j].windSprite.location;
					marker4Positions[j] = players[j].scoreLabel.location;
				}

				// Player 0 stays in place and starts at j = 1. Each other player moves to slot
				// seatRotation[e, f], where e and f are the seat winds of player 0 and player j as
				// integers. For example e = 1 and f = 3 give slot 2, and a player with the same
				// wind as player 0 gets slot 0.
				for(int j=1; j<4; j++){
					int e,f;
					e=(int)(players[0].SeatWind);
					f=(int)(players[j].SeatWind);

					target = marker1Positions[this.seatRotation[e, f]];
					players[j].image.MoveTo(target, 1000);

					target = marker2Positions[this.seatRotation[e, f]];
					players[j].nameLabel.MoveTo(target, 1000);

					target = marker3Positions[this.seatRotation[e, f]];
					players[j].windSprite.MoveTo(target, 1000);

					target = marker4Positions[this.seatRotation[e, f]];
					players[j].scoreLabel.MoveTo(target, 1000);
				}

				FrameWait.WaitFrames(700);

				//案内文字を消す
				Game.tableInputScene.labels.Remove(this.infoLabel);
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 風牌を配り終わった後、サイコロで席や親を決めます
		/// </summary>
		public void DecideDealer(){
			// Rolls the dice twice. The first roll moves FirstSeat and is shown as a provisional
			// choice. The second roll moves FirstSeat again and also makes it the dealer. The wind
			// labels and player turns are refreshed after each roll, and both dice are removed at
			// the end.
			try
			{
				//仮起家決め
				Game.tableInputScene.labels.Remove(this.infoLabel);
				this.infoLabel.SetText(TextStyle.Title, "----仮親決め----");
				Game.tableInputScene.labels.Add(this.infoLabel);
				// Random.Next(1, 7) returns a value from 1 to 6, the range of one die.
				int i = Game.random.Next(1, 7);
				int j = Game.random.Next(1, 7);
				Game.tileTable.ShowDiceRolls(i, j, 2f);
				FrameWait.WaitFrames(600);
				
				// Counts the dice total around the table from the current FirstSeat. For example,
				// FirstSeat 0 with dice 3 and 4 gives (0 + 7 - 1) % 4 = 2. Since the total is at
				// least 2, the sum never goes negative.
				Game.gameTable.SetFirstSeat((Game.gameTable.FirstSeat + i + j - 1) % 4);
				this.UpdateSeatDisplay();
				Game.gameTable.ResetPlayerTurns();

				Game.tableInputScene.labels.Remove(this.infoLabel);
				FrameWait.WaitFrames(400);

				//親決め
				Game.tableInputScene.labels.Remove(this.infoLabel);
				this.infoLabel.SetText(TextStyle.Title, "-----親決め----");
				Game.tableInputScene.labels.Add(this.infoLabel);
				i = Game.random.Next(1, 7);
				j = Game.random.Next(1, 7);
				Game.tileTable.ShowDiceRolls(i, j, 2f);
				FrameWait.WaitFrames(600);
				
				// Same counting as the provisional step, but it starts from the FirstSeat that
				// step produced.
				Game.gameTable.SetFirstSeat((Game.gameTable.FirstSeat + i + j - 1) % 4);
				// The dealer is taken from FirstSeat after it is set, so UpdateSeatDisplay below
				// names the winds relative to the new dealer.
				Game.gameTable.SetDealer(Game.gameTable.FirstSeat);
				this.UpdateSeatDisplay();

				Game.gameTable.ResetPlayerTurns();

				Game.tableInputScene.labels.Remove(this.infoLabel);
				FrameWait.WaitFrames(400);

				//ダイスを削除
				Game.tableInputScene.pictures.Remove(this.die1);
				Game.tableInputScene.pictures.Remove(this.die2);
				Game.tableInputScene.labels.Remove(this.infoLabel);
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 割れ目を決めるサイコロを表示
		/// </summary>
		/// <param name="value1">サイコロ１の値</param>
		/// <param name="value2">サイコロ２の値</param>
		public void DecideCrackPosition(int value1, int value2){
			// The die values come from the caller instead of being rolled here. The dice are shown
			// for a shorter wait than in DecideDealer, then the dice and label are removed.
			try
			{
				//割れ目を決める
				Game.tableInputScene.labels.Remove(this.infoLabel);
				this.infoLabel.SetText(TextStyle.Title, "----割れ目を決める----");
				Game.tableInputScene.labels.Add(this.infoLabel);
				// Called through Game.tileTable instead of this instance; both reach die1 and die2
				// only if Game.tileTable refers to this object.
				Game.tileTable.ShowDiceRolls(value1, value2, 2f);
				FrameWait.WaitFrames(210);

				Game.tableInputScene.pictures.Remove(this.die1);
				Game.tableInputScene.pictures.Remove(this.die2);
				Game.tableInputScene.labels.Remove(this.infoLabel);
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// サイコロの表示
		/// </summary>
		/// <param name="value1">サイコロ１の値</param>
		/// <param name="value2">サイコロ２の値</param>
		/// <param name="speed">速度</param>
		public void ShowDiceRolls(int value1, int value2, float speed){
			try
			{
				// Each die is removed, rolled to its given value at the given speed, and added
				// back, so a die already on screen restarts its roll.
				Game.tableInputScene.pictures.Remove(this.die1);
				this.die1.Roll(value1, speed);
				Game.tableInputScene.pictures.Add(this.die1);
				
				Game.tableInputScene.pictures.Remove(this.die2);
				this.die2.Roll(value2, speed);
				Game.tableInputScene.pictures.Add(this.die2);
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 供託の表示
		/// </summary>
		/// <param name="counterCount">積み棒の表示数</param>
		/// <param name="depositCount">リーチ棒の表示数</param>
		public void ShowXMarkers(int counterCount, int depositCount){
			try
			{
				//積み棒の表示
				if(counterCount>0){
					// A count of zero or less removes the label and stick, so the stick only
					// appears while its count is positive. The label reads "Ｘ " followed by the
					// count, for example "Ｘ 3".
					Game.tableInputScene.labels.Remove(this.counterLabel);
					this.counterLabel.SetText(TextStyle.Normal, "Ｘ " + counterCount);
					Game.tableInputScene.labels.Add(this.counterLabel);

					Game.tableInputScene.pictures.Remove(this.counterStick);
					counterStick.Show();
					Game.tableInputScene.pictures.Add(this.counterStick);
				}
				else{
					Game.tableInputScene.labels.Remove(this.counterLabel);
					Game.tableInputScene.pictures.Remove(this.counterStick);
				}
				
				//リーチ棒の表示を変える（既存は削除）
				if(depositCount>0){
					Game.tableInputScene.labels.Remove(this.depositLabel);
					this.depositLabel.SetText(TextStyle.Normal, "Ｘ " + depositCount);
					Game.tableInputScene.labels.Add(this.depositLabel);
					
					Game.tableInputScene.pictures.Remove(this.depositStick);
					depositStick.Show();
					Game.tableInputScene.pictures.Add(this.depositStick);
				}
				else{
					Game.tableInputScene.labels.Remove(this.depositLabel);
					Game.tableInputScene.pictures.Remove(this.depositStick);
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 牌の並びを表示します
		/// </summary>
		/// <param name="revealCount">表にする牌の組数</param>
		/// <param name="newTiles">牌番号の配列（先頭が0なら前回の配列を使う）</param>
		public void ArrangeHandRow(int revealCount, int[] newTiles){
			try{
				int i;
				DrawMode mode;
				
				// If newTiles starts with a nonzero value, it and revealCount replace the stored
				// row; otherwise the stored row is drawn again. newTiles may hold at most 18
				// values, because CopyTo writes into the 18-entry handRowTiles.
				lock (handRowLock)
				{
					//牌配列を更新する要求があったら更新する
					if(newTiles[0]!=0){
						this.handRowRevealCount = revealCount;
						newTiles.CopyTo(this.handRowTiles, 0);
					}
					
					//前回の牌データを削除
					for(i=0; i<12; i++){
						// Removes twelve entries by index, positions 14 through 25, so the picture
						// collection must already contain at least 26 entries.
						Game.tableInputScene.pictures.RemoveAt(14 + i);
					}

					//牌描画クラスに呼び出しを要求
					int offset;
					offset = 0;
					// Tiles are drawn as two-tile stacks. An even index is the lower tile and the
					// odd index after it is drawn 3 pixels further left and 3 pixels higher.
					// Drawing stops at the first 0 value, so at most 12 tiles are drawn.
					for(i=0; i<12; i++){
						if(this.handRowTiles[i]==0) break;
						TileSprite tile;
						// The reveal test (i < 8) && (4 - i/2 <= handRowRevealCount) reveals
						// stacks from the fourth one backward. With a count of 2, stacks 2 and 3
						// (indexes 4–7) are revealed and stacks 0 and 1 are not; a count of 4 or
						// more reveals all of indexes 0–7.
						if(i%2==0){
							mode = this.mainTileMode;
							tile = GetFreeTile();
							tile.displayId = 14 + i;

							//表にする牌の場合
							if((i<8) && ((4-(i/2)) <= this.handRowRevealCount)){

								// On a lower tile, Standing becomes FaceUp when revealed and
								// FaceDown otherwise. FaceDown stays FaceDown unless reachActive
								// forces FaceUp. The tint is set only when the final mode is
								// FaceUp.
								if(mode == DrawMode.Standing){
									mode = DrawMode.FaceUp;
								}
								
								if(this.reachActive){
									mode = DrawMode.FaceUp;
								}

								tile.SetTile(this.handRowTiles[i], mode);
								if(mode == DrawMode.FaceUp){
									tile.tint = 0xFFFFC0FF;
								}
							}
							else{
								if(mode == DrawMode.Standing){
									mode = DrawMode.FaceDown;
								}
								tile.SetTile(this.handRowTiles[i], mode);
							}
							// Offset trace: the lower tile sits at offset, then offset drops by 3
							// for the upper tile, then grows by width + 1. With width w, the
							// stacks start at 0, w - 2, 2(w - 2) and so on.
							tile.location.X += offset;
							Game.tableInputScene.pictures.Add(tile);
							offset -= 3;//立ち牌はくっつけて表示
						}
						else{
							mode = this.mainTileMode;
							tile = GetFreeTile();
							tile.displayId = 14 + i;

							//表にする牌の場合
							if((i<8) && ((4-(i/2)) <= this.handRowRevealCount)){

								if(mode == DrawMode.Standing){
									mode = DrawMode.FaceUp;
								}
								
								// Unlike the lower tile, a revealed upper tile turns FaceDown into
								// FaceUp even without reachActive.
								if(mode == DrawMode.FaceDown){
									mode = DrawMode.FaceUp;
								}

								if(this.reachActive){
									mode = DrawMode.FaceUp;
								}
								tile.SetTile(this.handRowTiles[i], mode);
								// The tint depends on the base mainTileMode being FaceUp, not on
								// the mode chosen for this tile.
								if((this.mainTileMode == DrawMode.FaceUp)){
									tile.tint = 4294967176;
								}
							}
							else{
								if(mode == DrawMode.Standing){
									mode = DrawMode.FaceDown;
								}
								tile.SetTile(this.handRowTiles[i], mode);
							}
							tile.location.X += offset;
							tile.location.Y -= 3;//立ち牌はくっつけて表示

							// When all tiles are face up by setting, every upper tile moves down
							// 25 pixels. Otherwise only revealed upper tiles move, and only by 30
							// pixels while reachActive is set.
							if(this.mainTileMode == DrawMode.FaceUp){
								tile.location.Y+=25;
							}
							else if((i<8) && ((4-(i/2)) <= this.handRowRevealCount) && this.reachActive){
								tile.location.Y+=30;
							}
							Game.tableInputScene.pictures.Add(tile);
							// Adding width + 1 after the 3-pixel step back leaves a net advance of
							// width - 2 for each stack.
							offset+=(tile.displayArea.Width - 2 + 3);//立ち牌はくっつける
						}
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// ドラ表示牌を表示します
		/// </summary>
		/// <param name="update">牌配列を更新するかどうか</param>
		/// <param name="newTiles">牌番号の配列</param>
		public void ArrangeDiscardRow(bool update, int[] newTiles){
			try{
				int i;
				DrawMode mode;

				// When update is true, newTiles replaces the stored values; it may hold at most 18
				// values. The reach stick is shown again on every call, whether or not the values
				// change.
				lock (discardRowLock)
				{
					//ドラ表示牌配列を更新する要求があったら更新する
					if(update){
						newTiles.CopyTo(this.discardRowTiles, 0);
					}
					
					//前回の牌データを削除
					Game.tableInputScene.pictures.Remove(this.reachStick);
					reachStick.Show();
					Game.tableInputScene.pictures.Add(this.reachStick);
					// Removes sixteen entries by index, positions 27 through 42, before redrawing;
					// the collection must already contain at least 43 entries.
					for(i=0; i<16; i++){
						Game.tableInputScene.pictures.RemoveAt(27 + i);
					}

					int offset;

					//牌描画クラスに呼び出しを要求
					offset = 0;
					// Same two-tile stacking as the hand row, but a 0 entry is skipped instead of
					// ending the loop. Skipped entries still use up their place in the even/odd
					// pairing, and every drawn tile uses sideTileMode unchanged.
					for(i=0; i<16; i++){
						if(this.discardRowTiles[i]!=0){
							mode = this.sideTileMode;
							TileSprite tile;
							tile = GetFreeTile();
							tile.displayId = 27 + i;

							tile.SetTile(this.discardRowTiles[i], mode);
							// In FaceUp mode both tiles of a pair are tinted and moved: the lower
							// one up 7 pixels, the upper one down 14 and then up 3, a net 11
							// pixels down.
							if(i%2==0){
								tile.location.X += offset;
								if(mode == DrawMode.FaceUp){
									tile.tint = 0xFF80FFFF;
									tile.location.Y-=7;
								}
								Game.tableInputScene.pictures.Add(tile);
								offset -= 3;//立ち牌はくっつけて表示
							}
							else{
								if(mode == DrawMode.FaceUp){
									tile.tint = 0xFF80FFFF;
									tile.location.Y+=14;
								}
								tile.location.X += offset;
								tile.location.Y-=3;
								Game.tableInputScene.pictures.Add(tile);
								offset += (tile.displayArea.Width - 2 + 3);//立ち牌はくっつける
							}
						}
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 席0の鳴いた面子を表示します
		/// </summary>
		public void LayoutSeat0Tiles(){
			try{
				Game.gameTable.GetMainTable();
				FogSource[] players = Game.gameTable.GetPlayers();

				int i, tile, value, called;
				int offset,baseOffset;
				offset=0;
				// Meld groups are laid out right to left from -80. Each meld moves the base 80
				// further left, and open and closed kans first add an extra -22 and -14 to make
				// room for their fourth tile.
				baseOffset=-80;
				
				//席
				int seat = 0;

				//表示番号の開始値
				int id = 103;
				// Reads up to four melds and stops at the first MeldKind.None. Display ids start
				// at 103; four melds of at most four sprites each use ids 103–118, just below seat
				// 1's first id of 119.
				for(i=0; i<4; i++){
					MahjongCore.MeldKind kind=players[seat].MeldKinds[i];
					called=players[seat].MeldSources[i];
					if(kind==MahjongCore.MeldKind.None) break;
					// For chi, MeldSources gives the called tile's index directly. For pon it is
					// compared to 2 - l and for open kan to 3 - l, so the same source value marks
					// a position counted from the other end.
					if(kind==MahjongCore.MeldKind.Chi){
						offset=0;
						for(int l=0; l<3; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							// The called tile is drawn with 0x80 added to its value and 10 pixels
							// lower. Tiles sit width - 2 apart.
							if(l==called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}

							sprite.SetTile(value, DrawMode.FaceUp);
							if(l==called){
								sprite.location.Y+=10;
							}
							sprite.location.X += offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Width - 2);//立ち牌はくっつける
						}
						baseOffset+=-80;//前の面子の分をずらす
					}
					else if(kind==MahjongCore.MeldKind.Pon){
						offset=0;
						for(int l=0; l<3; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((2-l) == called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}

							sprite.SetTile(value, DrawMode.FaceUp);
							if((2-l) == called){
								sprite.location.Y+=10;
							}
							sprite.location.X += offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Width - 2);//立ち牌はくっつける
						}
						baseOffset+=-80;//前の面子の分をずらす
					}
					else if(kind==MahjongCore.MeldKind.OpenKan){
						// The 22-pixel shift happens before drawing, so the four-tile group does
						// not run into the previous meld.
						baseOffset+=-22;
						offset=0;
						for(int l=0; l<4; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((3-l) == called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}

							sprite.SetTile(value, DrawMode.FaceUp);
							if((3-l) == called){
								sprite.location.Y+=10;
							}
							sprite.location.X += offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Width - 2);//立ち牌はくっつける
						}
						baseOffset+=-80;//前の面子の分をずらす
					}
					else if(kind == MahjongCore.MeldKind.AddedKan){
						TileSprite sprite;
						
						offset=0;
						for(int l=0; l<3; l++){
							sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							// At the called position, two sprites share one X position:
							// MeldTiles[i, 3] is drawn 13 pixels up and MeldTiles[i, l] 10 pixels
							// down, both with 0x80 added. Offset advances once, so the group is
							// three tiles wide.
							if((2-l) == called){
								tile=players[seat].MeldTiles[i, 3];
								value=tile+0x80;
								sprite.SetTile(value, DrawMode.FaceUp);
								sprite.location.Y-=13;
								sprite.location.X += offset + baseOffset;
								Game.tableInputScene.pictures.Add(sprite);
								
								sprite = GetFreeTile();
								tile=players[seat].MeldTiles[i, l];
								value=tile+0x80;
								sprite.displayId = id++;
								sprite.SetTile(value, DrawMode.FaceUp);
								sprite.location.Y+=10;
								sprite.location.X += offset + baseOffset;
								Game.tableInputScene.pictures.Add(sprite);
								offset+=(sprite.displayArea.Width - 2);//立ち牌はくっつける
							}
							else{
								value=tile;
								sprite.SetTile(value, DrawMode.FaceUp);
								sprite.location.X += offset + baseOffset;
								Game.tableInputScene.pictures.Add(sprite);
								offset+=(sprite.displayArea.Width - 2);//立ち牌はくっつける
							}
						}						
						
						baseOffset+=-80;//前の面子の分をずらす
					}
					else if(kind == MahjongCore.MeldKind.ClosedKan){
						TileSprite sprite;

						baseOffset+=-14;
						offset=0;
						for(int l=0; l<4; l++){
							sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							// The inner two tiles (l = 1 and 2) are drawn FaceDown and the outer
							// two FaceUp.
							if((l==1) || (l==2)){
								sprite.SetTile(tile, DrawMode.FaceDown);
							}
							else{
								sprite.SetTile(tile, DrawMode.FaceUp);
							}

							sprite.location.X += offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Width - 2);//立ち牌はくっつける
						}
						baseOffset+=-80;//前の面子の分をずらす
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 席1の鳴いた面子を表示します
		/// </summary>
		public void LayoutSeat1Tiles(){
			try{
				Game.gameTable.GetMainTable();
				FogSource[] players = Game.gameTable.GetPlayers();

				int i, tile, value, called;
				int offset,baseOffset;
				offset=0;
				// Seat 1 melds run downward in Y starting at 78, 78 pixels apart. Ids start at
				// 119. Tiles sit height - 3 apart, and every tile is moved 2 pixels left.
				baseOffset=78;

				//席
				int seat = 1;

				//表示番号の開始値
				int id = 119;
				for(i=0; i<4; i++){
					MahjongCore.MeldKind kind=players[seat].MeldKinds[i];
					called=players[seat].MeldSources[i];
					if(kind==MahjongCore.MeldKind.None) break;
					if(kind==MahjongCore.MeldKind.Chi){
						offset=0;
						for(int l=0; l<3; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((l==called)){
								value=tile+0x80;
							}
							else{
								value=tile;
							}
							sprite.SetTile(value, DrawMode.FaceUp);
							if((l==called)){
								// The called tile is moved 8 pixels right and 10 up. Offset is
								// reduced by one, so the next tile lands one pixel nearer.
								sprite.location.X+=8;
								sprite.location.Y-=10;
								offset--;
							}
							sprite.location.X += -2;
							sprite.location.Y += -offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
						}
						baseOffset+=78;//前の面子の分をずらす
					}
					else if(kind==MahjongCore.MeldKind.Pon){
						offset=0;
						for(int l=0; l<3; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((2-l)==called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}
							sprite.SetTile(value, DrawMode.FaceUp);
							if((2-l)==called){
								sprite.location.X+=8;
								sprite.location.Y-=10;
								offset--;
							}
							sprite.location.X += -2;
							sprite.location.Y += -offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
						}
						baseOffset+=78;//前の面子の分をずらす
					}
					else if(kind==MahjongCore.MeldKind.OpenKan){
						// Open and closed kans add 20 and 14 to the base before drawing to make
						// room for the extra tile.
						baseOffset+=20;
						offset=0;
						for(int l=0; l<4; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((3-l)==called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}
							sprite.SetTile(value, DrawMode.FaceUp);
							if((3-l)==called){
								sprite.location.X+=8;
								sprite.location.Y-=10;
								offset--;
							}
							sprite.location.X += -2;
							sprite.location.Y += -offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
						}
						baseOffset+=78;//前の面子の分をずらす
					}
					else if(kind==MahjongCore.MeldKind.AddedKan){
						TileSprite sprite;
						TileSprite upper;

						offset=0;
						for(int l=0; l<3; l++){
							tile=players[seat].MeldTiles[i, l];
							if((2-l)==called){
								sprite = GetFreeTile();
								sprite.displayId = id++;
								tile=players[seat].MeldTiles[i, l];
								value=tile+0x80;
								sprite.SetTile(value, DrawMode.FaceUp);
								sprite.location.X+=6;
								// This sets Y to offset's negative plus baseOffset minus 10, which
								// is the same as the other branch followed by the 10-pixel lift,
								// so it lines up with the called tile in the chi and pon branches.
								sprite.location.Y-=(offset)-baseOffset+10;
								Game.tableInputScene.pictures.Add(sprite);
								
								upper = GetFreeTile();
								upper.displayId = id++;
								tile=players[seat].MeldTiles[i, 3];
								value=tile+0x80;
								upper.SetTile(value, DrawMode.FaceUp);
								// The added tile is drawn 23 pixels to the left at the same Y as
								// the called tile.
								upper.location.X=sprite.location.X-23;
								upper.location.Y=sprite.location.Y;
								Game.tableInputScene.pictures.Add(upper);
								offset--;
								offset+=(sprite.displayArea.Height-3);
							}
							else{
								sprite = GetFreeTile();
								sprite.displayId = id++;
								tile=players[seat].MeldTiles[i, l];
								value=tile;
								sprite.SetTile(value, DrawMode.FaceUp);
								sprite.location.X += -2;
								sprite.location.Y += -offset + baseOffset;
								Game.tableInputScene.pictures.Add(sprite);
								offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
							}
						}
						
						baseOffset+=78;//前の面子の分をずらす
					}
					else if(kind == MahjongCore.MeldKind.ClosedKan){
						TileSprite sprite;
						
						baseOffset+=14;
						offset=0;
						for(int l=0; l<4; l++){
							sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((l==1) || (l==2)){
								sprite.SetTile(tile, DrawMode.FaceDown);
							}
							else{
								sprite.SetTile(tile, DrawMode.FaceUp);
							}
							sprite.location.X += -2;
							sprite.location.Y += -offset + baseOffset; 
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
						}
						baseOffset+=78;//前の面子の分をずらす
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 席2の鳴いた面子を表示します
		/// </summary>
		public void LayoutSeat2Tiles(){
			try{
				Game.gameTable.GetMainTable();
				FogSource[] players = Game.gameTable.GetPlayers();

				int i, tile, value, called;
				int offset,baseOffset;
				offset=0;
				// Seat 2 melds run along X starting at 80, 80 pixels apart, with ids from 135.
				// Chi, pon and added kan tiles sit width - 1 apart, and open and closed kan tiles
				// width - 2.
				baseOffset=80;

				//席
				int seat = 2;

				//表示番号の開始値
				int id = 135;
				for(i=0; i<4; i++){
					MahjongCore.MeldKind kind=players[seat].MeldKinds[i];
					called=players[seat].MeldSources[i];
					if(kind==MahjongCore.MeldKind.None) break;
					if(kind==MahjongCore.MeldKind.Chi){
						offset=0;
						for(int l=0; l<3; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((l==called)){
								value=tile+0x80;
							}
							else{
								value=tile;
							}
							sprite.SetTile(value, DrawMode.FaceUp);
							if(l==called){
								sprite.location.X-=8;
							}
							// The called tile is moved 8 pixels left before the running offset is
							// applied.
							sprite.location.X += -offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Width - 1);//立ち牌はくっつける
						}
						baseOffset+=80;//前の面子の分をずらす
					}
					else if(kind==MahjongCore.MeldKind.Pon){
						offset=0;
						for(int l=0; l<3; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((2-l)==called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}
							sprite.SetTile(value, DrawMode.FaceUp);
							if((2-l)==called){
								sprite.location.X-=8;
							}
							sprite.location.X += -offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Width - 1);//立ち牌はくっつける
						}
						baseOffset+=80;//前の面子の分をずらす
					}
					else if(kind==MahjongCore.MeldKind.OpenKan){
						baseOffset+=20;
						offset=0;
						for(int l=0; l<4; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((3-l)==called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}
							sprite.SetTile(value, DrawMode.FaceUp);
							if((3-l)==called){
								sprite.location.X-=8;
							}
							sprite.location.X += -offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Width - 2);//立ち牌はくっつける
						}
						baseOffset+=80;//前の面子の分をずらす
					}
					else if(kind == MahjongCore.MeldKind.AddedKan){
						TileSprite sprite;
						TileSprite upper;
						
						offset=0;
						for(int l=0; l<3; l++){
							if((2-l)==called){
								sprite = GetFreeTile();
								sprite.displayId = id++;
								tile=players[seat].MeldTiles[i, l];
								value=tile+0x80;
								sprite.SetTile(value, DrawMode.FaceUp);
								sprite.location.X-=8;
								sprite.location.X += -offset + baseOffset;
								Game.tableInputScene.pictures.Add(sprite);
								
								upper = GetFreeTile();
								upper.displayId = id++;
								tile=players[seat].MeldTiles[i, 3];
								value=tile+0x80;
								upper.SetTile(value, DrawMode.FaceUp);
								// The added tile takes the called tile's X and sits 23 pixels
								// below it.
								upper.location.X=sprite.location.X;
								upper.location.Y=sprite.location.Y + 23;
								Game.tableInputScene.pictures.Add(upper);
								offset+=(sprite.displayArea.Width - 1);
							}
							else{
								sprite = GetFreeTile();
								sprite.displayId = id++;
								tile=players[seat].MeldTiles[i, l];
								value=tile;
								sprite.SetTile(value, DrawMode.FaceUp);
								sprite.location.X += -offset + baseOffset;
								Game.tableInputScene.pictures.Add(sprite);
								offset+=(sprite.displayArea.Width - 1);//立ち牌はくっつける
							}
						}
						
						baseOffset+=80;//前の面子の分をずらす
					}
					else if(kind == MahjongCore.MeldKind.ClosedKan){
						TileSprite sprite;
						
						baseOffset+=14;
						offset=0;
						for(int l=0; l<4; l++){
							sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((l==1) || (l==2)){
								sprite.SetTile(tile, DrawMode.FaceDown);
							}
							else{
								sprite.SetTile(tile, DrawMode.FaceUp);
							}
							sprite.location.X += -offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Width - 1);//立ち牌はくっつける
						}
						baseOffset+=80;//前の面子の分をずらす
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 席3の鳴いた面子を表示します
		/// </summary>
		public void LayoutSeat3Tiles(){
			try{
				Game.gameTable.GetMainTable();
				FogSource[] players = Game.gameTable.GetPlayers();

				int i, tile, value, called;
				int offset,baseOffset;
				offset=0;
				// Seat 3 melds run upward from -78, -78 pixels apart, with ids from 151. Each tile
				// moves 2 pixels right and Y grows by height - 3 per tile.
				baseOffset=-78;
				//席
				int seat = 3;

				//表示番号の開始値
				int id = 151;
				for(i=0; i<4; i++){
					MahjongCore.MeldKind kind=players[seat].MeldKinds[i];
					called=players[seat].MeldSources[i];
					if(kind==MahjongCore.MeldKind.None) break;
					if(kind==MahjongCore.MeldKind.Chi){
						offset=0;
						for(int l=0; l<3; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if(l==called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}
							sprite.SetTile(value, DrawMode.FaceUp);
							sprite.location.X += 2;
							sprite.location.Y += offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
							// The called tile is drawn at the normal spot, and only the tiles
							// after it are pulled one pixel closer.
							if(l==called){
								offset--;
							}
						}
						baseOffset+=-78;//前の面子の分をずらす
					}
					else if(kind==MahjongCore.MeldKind.Pon){
						offset=0;
						for(int l=0; l<3; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((2-l)==called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}
							sprite.SetTile(value, DrawMode.FaceUp);
							sprite.location.X += 2;
							sprite.location.Y += offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
							if((2-l)==called){
								offset--;
							}
						}
						baseOffset+=-78;//前の面子の分をずらす
					}
					else if(kind==MahjongCore.MeldKind.OpenKan){
						baseOffset+=-22;
						offset=0;
						for(int l=0; l<4; l++){
							TileSprite sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((3-l)==called){
								value=tile+0x80;
							}
							else{
								value=tile;
							}
							sprite.SetTile(value, DrawMode.FaceUp);
							sprite.location.X += 2;
							sprite.location.Y += offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
							if((3-l)==called){
								offset--;
							}
						}
						baseOffset+=-78;//前の面子の分をずらす
					}
					else if(kind == MahjongCore.MeldKind.AddedKan){
						TileSprite sprite;
						TileSprite upper;
						
						offset=0;
						for(int l=0; l<3; l++){
							tile=players[seat].MeldTiles[i, l];
							if((2-l)==called){
								sprite = GetFreeTile();
								sprite.displayId = id++;
								tile=players[seat].MeldTiles[i, l];
								value=tile+0x80;
								sprite.SetTile(value, DrawMode.FaceUp);
								sprite.location.X += 2;
								sprite.location.Y += offset + baseOffset;
								Game.tableInputScene.pictures.Add(sprite);
								
								upper = GetFreeTile();
								upper.displayId = id++;
								tile=players[seat].MeldTiles[i, 3];
								value=tile+0x80;
								upper.SetTile(value, DrawMode.FaceUp);
								// The added tile sits 23 pixels to the right of the called tile at
								// the same Y.
								upper.location.X=sprite.location.X + 23;
								upper.location.Y=sprite.location.Y;
								Game.tableInputScene.pictures.Add(upper);
								offset+=(sprite.displayArea.Height-3);
								offset--;
							}
							else{
								sprite = GetFreeTile();
								sprite.displayId = id++;
								tile=players[seat].MeldTiles[i, l];
								value=tile;
								sprite.SetTile(value, DrawMode.FaceUp);
								sprite.location.X += 2;
								sprite.location.Y += offset + baseOffset;
								Game.tableInputScene.pictures.Add(sprite);
								offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
							}
						}
						
						baseOffset+=-78;//前の面子の分をずらす
					}
					else if(kind == MahjongCore.MeldKind.ClosedKan){
						TileSprite sprite;
						
						baseOffset+=-14;
						offset=0;
						for(int l=0; l<4; l++){
							sprite = GetFreeTile();
							sprite.displayId = id++;
							tile=players[seat].MeldTiles[i, l];
							if((l==1) || (l==2)){
								sprite.SetTile(tile, DrawMode.FaceDown);
							}
							else{
								sprite.SetTile(tile, DrawMode.FaceUp);
							}
							sprite.location.X += 2;
							sprite.location.Y += offset + baseOffset;
							Game.tableInputScene.pictures.Add(sprite);
							offset+=(sprite.displayArea.Height - 3);//立ち牌はくっつける
						}
						baseOffset+=-78;//前の面子の分をずらす
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// コマを動かす
		/// </summary>
		public void ShowMarkerOne(){
			// Same remove, Show, add sequence as the other one-off sprites; the four marker
			// methods differ only in which marker sprite they use.
			try{
				Game.tableInputScene.pictures.Remove(this.markerOne);
				markerOne.Show();
				Game.tableInputScene.pictures.Add(this.markerOne);
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// コマを動かす
		/// </summary>
		public void ShowMarkerTwo(){
			try{
				Game.tableInputScene.pictures.Remove(this.markerTwo);
				markerTwo.Show();
				Game.tableInputScene.pictures.Add(this.markerTwo);
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// コマを動かす
		/// </summary>
		public void ShowMarkerThree(){
			try{
				Game.tableInputScene.pictures.Remove(this.markerThree);
				markerThree.Show();
				Game.tableInputScene.pictures.Add(this.markerThree);
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// コマを動かす
		/// </summary>
		public void ShowMarkerFour(){
			try{
				Game.tableInputScene.pictures.Remove(this.markerFour);
				markerFour.Show();
				Game.tableInputScene.pictures.Add(this.markerFour);
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 指定座標にある選択できる牌の値を返します
		/// </summary>
		/// <param name="x">座標X</param>
		/// <param name="y">座標Y</param>
		/// <returns>牌の値（該当なしは0）</returns>
		public int GetTileValueAt(int x, int y){
			// Returns the Flags of the first slot whose rectangle contains the point, edges
			// included. Cleared slots are all-zero rectangles, so only the point (0, 0) can match
			// one, and the null check then returns 0.
			for(int i=0; i<14; i++){
				if(x>=this.selectableRects[i , 0] && x<=this.selectableRects[i , 2]
					&& y>=this.selectableRects[i, 1] && y<=this.selectableRects[i, 3]){
					if(this.selectableTiles[i]!=null){
						return this.selectableTiles[i].Flags;
					}
					else{
						return 0;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// 上側の牌を表示します
		/// </summary>
		/// <param name="newTiles">牌番号の配列（先頭が0なら前回の配列を使う）</param>
		/// <param name="extraTile">離して表示する牌</param>
		public void ShowTopScores(int[] newTiles, int extraTile){
			try{
				int i;

				// If newTiles starts with a nonzero value, it and extraTile replace the stored top
				// row; newTiles may hold at most 15 values. The redraw then starts from the stored
				// values.
				lock (topLock)
				{
					//牌配列を更新する要求があったら更新する
					if(newTiles[0]!=0){
						topExtraTile=extraTile;
						newTiles.CopyTo(this.topTiles, 0);
					}
					
					//前回の牌データを削除
					for(i=0; i<14; i++){
						// Removes fourteen entries by index, positions 47 through 60, one for each
						// possible tile and the extra tile.
						Game.tableInputScene.pictures.RemoveAt(47 + i);
					}

					int offset;
					offset = 0;

					//前の座標データを削除
					for(i=0; i<14; i++){
						// All selection slots are cleared before drawing, so a slot stays
						// selectable only while the current draw sets it again.
						this.selectableRects[i, 0] =0;
						this.selectableRects[i, 1] =0;
						this.selectableRects[i, 2] =0;
						this.selectableRects[i, 3] =0;
						this.selectableTiles[i] =null;
					}

					//牌描画クラスに呼び出しを要求
					for(int j=0; j<13; j++){
						TileSprite tile;
						// A sprite is taken from the pool for each of the 13 slots, even a 0 slot
						// that draws nothing.
						tile = GetFreeTile();

						if(topTiles[j]>0){
							tile.displayId = 47 + j;
							tile.SetTile(topTiles[j], seatTileModes[0]);
							tile.location.X += offset;
							Game.tableInputScene.pictures.Add(tile);
							offset+=(tile.displayArea.Width - 2);//立ち牌はくっつける
							// Tiles with bit 0x0800 set are recorded as selectable. The right edge
							// is width - 3, which matches the spacing, so neighbouring rectangles
							// do not overlap.
							if((topTiles[j] & 0x0800) != 0){
								//選択できる牌を保存しておく
								selectableRects[j, 0] = tile.location.X;
								selectableRects[j, 1] = tile.location.Y;
								selectableRects[j, 2] = tile.location.X + tile.displayArea.Width - 3;
								selectableRects[j, 3] = tile.location.Y + tile.displayArea.Height;
								selectableTiles[j] = tile;
							}
						}
						else if(topTiles[j]==-1){
							// A -1 slot sets tile 5 on a sprite but never adds it to the scene, so
							// it only takes up a tile's width of space.
							tile.displayId = 47 + j;
							tile.SetTile(5, seatTileModes[0]);
							offset+=(tile.displayArea.Width - 2);//立ち牌はくっつける
						}
					}
					
					//追加牌があればその牌を表示する
					if(topExtraTile>0){
						TileSprite tile;
						tile = GetFreeTile();
						tile.displayId = 47 + 13;
						tile.SetTile(topExtraTile, seatTileModes[0]);
						// The extra tile is drawn 10 pixels past the end of the row and uses
						// selection slot 13.
						tile.location.X += offset+10;
						Game.tableInputScene.pictures.Add(tile);

						//選択できる牌を保存しておく
						if((topExtraTile & 0x0800) != 0){
							selectableRects[13, 0] = tile.location.X;
							selectableRects[13, 1] = tile.location.Y;
							selectableRects[13, 2] = tile.location.X + tile.displayArea.Width - 3;
							selectableRects[13, 3] = tile.location.Y + tile.displayArea.Height;
							selectableTiles[13] = tile;
						}
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 右側の牌を表示します
		/// </summary>
		/// <param name="newTiles">牌番号の配列（先頭が0なら前回の配列を使う）</param>
		/// <param name="extraTile">離して表示する牌</param>
		public void ShowRightScores(int[] newTiles, int extraTile){
			try{
				int i;

				// Works like the top row but runs upward: Y drops by height - 3 per tile. It uses
				// list positions and ids 61–74 and seatTileModes[1], and records no selection
				// rectangles.
				lock (rightLock)
				{
					//牌配列を更新する要求があったら更新する
					if(newTiles[0]!=0){
						rightExtraTile=extraTile;
						newTiles.CopyTo(this.rightTiles, 0);
					}
					
					//前回の牌データを削除
					for(i=0; i<14; i++){
						Game.tableInputScene.pictures.RemoveAt(61 + i);
					}

					int offset;

					offset = 0;
					for(i=0; i<13; i++){
						TileSprite tile;
						tile = GetFreeTile();
						if(rightTiles[i]>0){
							tile.displayId = 61 + i;
							tile.SetTile(rightTiles[i], seatTileModes[1]);
							tile.location.Y -= offset;
							Game.tableInputScene.pictures.Add(tile);
							offset += (tile.displayArea.Height - 3);//立ち牌はくっつける
						}
						else if(rightTiles[i]==-1){
							tile.displayId = 61 + i;
							tile.SetTile(5, seatTileModes[1]);
							offset += (tile.displayArea.Height - 3);//立ち牌はくっつける
						}
					}					
					
					//追加牌があればその牌を表示する
					if(rightExtraTile>0){
						TileSprite tile;
						tile = GetFreeTile();
						tile.displayId = 61 + 13;
						tile.SetTile(rightExtraTile, seatTileModes[1]);
						// Sits 10 pixels above the last tile.
						tile.location.Y -= offset + 10;
						Game.tableInputScene.pictures.Add(tile);
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 下側の牌を表示します
		/// </summary>
		/// <param name="newTiles">牌番号の配列（先頭が0なら前回の配列を使う）</param>
		/// <param name="extraTile">離して表示する牌</param>
		public void ShowBottomScores(int[] newTiles, int extraTile){
			try{
				int i;

				lock (bottomLock)
				{
					//牌配列を更新する要求があったら更新する
					if(newTiles[0]!=0){
						bottomExtraTile = extraTile;
						newTiles.CopyTo(this.bottomTiles, 0);
					}
					
					//前回の牌データを削除
					for(i=0; i<14; i++){
						Game.tableInputScene.pictures.RemoveAt(75 + i);
					}

					int offset, shift;

					offset = 0;
					shift = 0;

					// Runs right to left by width - 2, with ids 75–88. Tiles move 17 pixels down
					// only while seat 2 is Standing.
					if(seatTileModes[2]==DrawMode.Standing){
						shift = 17;
					}

					for(i=0; i<13; i++){
						TileSprite tile;
						tile = GetFreeTile();
						if(bottomTiles[i]>0){
							tile.displayId = 75 + i;
							tile.SetTile(bottomTiles[i], seatTileModes[2]);
							tile.location.X -= offset;
							tile.location.Y += shift;
							Game.tableInputScene.pictures.Add(tile);
							offset+=(tile.displayArea.Width - 2);//立ち牌はくっつける
						}
						else if(bottomTiles[i]==-1){
							tile.displayId = 75 + i;
							tile.SetTile(5, seatTileModes[2]);
							offset+=(tile.displayArea.Width - 2);//立ち牌はくっつける
						}
					}					
					
					//追加牌があればその牌を表示する
					if(bottomExtraTile>0){
						TileSprite tile;
						tile = GetFreeTile();
						tile.displayId = 75 + 13;
						tile.SetTile(bottomExtraTile, seatTileModes[2]);
						// Sits 10 pixels past the row's left end and gets the same Standing shift
						// as the row.
						tile.location.X -= offset+10;
						tile.location.Y += shift;
						Game.tableInputScene.pictures.Add(tile);
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 左側の牌を表示します
		/// </summary>
		/// <param name="newTiles">牌番号の配列（先頭が0なら前回の配列を使う）</param>
		/// <param name="extraTile">離して表示する牌</param>
		public void ShowLeftScores(int[] newTiles, int extraTile){
			try{
				int i;

				lock (leftLock)
				{
					//牌配列を更新する要求があったら更新する
					if(newTiles[0]!=0){
						leftExtraTile = extraTile;
						newTiles.CopyTo(this.leftTiles, 0);
					}
					
					//前回の牌データを削除
					for(i=0; i<14; i++){
						Game.tableInputScene.pictures.RemoveAt(89 + i);
					}

					int offset, shift;

					offset = 0;
					shift = 0;
					// Runs downward by height - 3, with ids 89–102. Tiles move 16 pixels right
					// only while seat 3 is Standing.
					if(seatTileModes[3]==DrawMode.Standing){
						shift = 16;
					}

					for(i=0; i<13; i++){
						TileSprite tile;
						tile = GetFreeTile();
						if(leftTiles[i]>0){
							tile.displayId = 89 + i;
							tile.SetTile(leftTiles[i], seatTileModes[3]);
							tile.location.X += shift;
							// The extra tile follows 10 pixels after the last tile.
							tile.location.Y += offset;
							Game.tableInputScene.pictures.Add(tile);
							offset+=(tile.displayArea.Height - 3);//立ち牌はくっつける
						}
						else if(leftTiles[i]==-1){
							tile.displayId = 89 + i;
							tile.SetTile(5, seatTileModes[3]);
							offset+=(tile.displayArea.Height - 3);//立ち牌はくっつける
						}
					}					
					
					//追加牌があればその牌を表示する
					if(leftExtraTile>0){
						TileSprite tile;

						tile = GetFreeTile();
						tile.displayId = 89 + 13;
						tile.SetTile(leftExtraTile, seatTileModes[3]);
						tile.location.X += shift;
						tile.location.Y += offset+10;
						Game.tableInputScene.pictures.Add(tile);
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 席0の捨て牌を表示します
		/// </summary>
		public void ShowSeat0Discards(int[] discards){
			try{
				//段の位置
				int row = 0;

				// Draws up to three rows of nine discards and stops at the first 0. The array must
				// contain a 0 or hold at least 27 values. Ids 167–193 are used; each seat's
				// discard ids are 27 apart, from 167, 194, 221 and 248.
				int index=0;

				for(int j=0; j<3; j++ ){
					int column = 0;

					for(int i=0; i<9; i++){
						if(discards[index]==0){
							return;
						}

						TileSprite tile = GetFreeTile();
						tile.displayId = 167 + index;

						int value = discards[index];

						// While this seat's Outcome is above CallState2.None, every discard is
						// drawn with 0x80000 OR-ed into its value.
						if(Game.gameTable.Players[0].Outcome > MahjongCore.CallState2.None){
							value |= 0x80000;
						}

						tile.SetTile(value, DrawMode.FaceUp);
						// When the low byte of a discard (value % 0x100) is above 0x80, the tile
						// is moved 2 left and 6 down, and the rest of the row moves 3 pixels
						// further along.
						if((discards[index] % 0x100) > 0x80){
							tile.location.X -= 2;
							tile.location.Y += 6;
							column+=3;
						}
						tile.location.X += column;
						tile.location.Y += row;
						Game.tableInputScene.pictures.Add(tile);
						column+=(tile.displayArea.Width - 2);//立ち牌はくっつける
						index++;
					}
					// Each row of nine starts 30 pixels lower, and column resets to 0.
					row +=30;
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 席1の捨て牌を表示します
		/// </summary>
		public void ShowSeat1Discards(int[] discards){
			try{
				//段の位置
				int row = 0;

				int index=0;

				for(int j=0; j<3; j++ ){
					int column = 0;

					for(int i=0; i<9; i++){
						if(discards[index]==0){
							return;
						}

						TileSprite tile = GetFreeTile();
						// Seat 1 discards run upward (Y -= column), with rows 32 pixels apart in
						// X. Marked tiles move 4 right and 8 up, and the rest of the row moves 2
						// further along.
						tile.displayId = 194 + index;

						int value = discards[index];

						if(Game.gameTable.Players[1].Outcome > MahjongCore.CallState2.None){
							value |= 0x80000;
						}

						tile.SetTile(value, DrawMode.FaceUp);
						if((discards[index] % 0x100) > 0x80){
							tile.location.X += 4;
							tile.location.Y -= 8;
							column+=2;
						}
						tile.location.X += row;
						tile.location.Y -= column;
						Game.tableInputScene.pictures.Add(tile);
						column+=(tile.displayArea.Height - 3);//立ち牌はくっつける
						index++;
					}
					row +=32;
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 席2の捨て牌を表示します
		/// </summary>
		public void ShowSeat2Discards(int[] discards){
			try{
				//段の位置
				int row = 0;

				int index=0;

				for(int j=0; j<3; j++ ){
					int column = 0;

					for(int i=0; i<9; i++){
						if(discards[index]==0){
							return;
						}

						TileSprite tile = GetFreeTile();
						// Seat 2 discards run leftward, with rows 30 pixels apart going up. Marked
						// tiles move 5 left and 6 down, and the rest of the row moves 5 further
						// along.
						tile.displayId = 221 + index;

						int value = discards[index];

						if(Game.gameTable.Players[2].Outcome > MahjongCore.CallState2.None){
							value |= 0x80000;
						}

						tile.SetTile(value, DrawMode.FaceUp);
						if((discards[index] % 0x100) > 0x80){
							tile.location.X -= 5;
							tile.location.Y += 6;
							column+=5;
						}
						tile.location.X -= column;
						tile.location.Y -= row;
						Game.tableInputScene.pictures.Add(tile);
						column+=(tile.displayArea.Width - 2);//立ち牌はくっつける
						index++;
					}
					row +=30;
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		
		/// <summary>
		/// 席3の捨て牌を表示します
		/// </summary>
		public void ShowSeat3Discards(int[] discards){
			try{
				//段の位置
				int row = 0;

				int index=0;

				for(int j=0; j<3; j++ ){
					int column = 0;

					for(int i=0; i<9; i++){
						if(discards[index]==0){
							return;
						}

						TileSprite tile = GetFreeTile();
						// Seat 3 discards run downward, with rows 32 pixels apart going left.
						// Marked tiles move 4 right and 2 up, and the rest of the row moves 2
						// further along.
						tile.displayId = 248 + index;

						int value = discards[index];

						if(Game.gameTable.Players[3].Outcome > MahjongCore.CallState2.None){
							value |= 0x80000;
						}

						tile.SetTile(value, DrawMode.FaceUp);
						if((discards[index] % 0x100) > 0x80){
							tile.location.X += 4;
							tile.location.Y -= 2;
							column+=2;
						}
						tile.location.X -= row;
						tile.location.Y += column;
						Game.tableInputScene.pictures.Add(tile);
						column+=(tile.displayArea.Height - 3);//立ち牌はくっつける
						index++;
					}
					row +=32;
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 牌を消します
		/// </summary>
		public void ResetAllTiles(){
			// Unlike ResetTileStates, this does not check the game phase and does not clear
			// reachActive; it only deactivates every pool sprite.
			int i;

			//牌を消す
			for(i=0; i<(int)TableConstants.TilePoolSize; i++){
				this.tiles[i].Deactivate();
			}
		}

		/// <summary>
		/// 卓の中央（場の表示と手番の席）を表示します
		/// </summary>
		public void ShowCenterPanel(){
			try{
				// The four seat lights are in seat order, so index i lights the seat whose number
				// equals ActiveSeat.
				AnimatedSprite[] seatLights = new AnimatedSprite[]{this.extraSprite3, this.extraSprite4, this.extraSprite5, this.extraSprite6};

				Game.tableInputScene.pictures.Remove(this.extraSprite1);
				this.extraSprite1.Show();
				Game.tableInputScene.pictures.Add(this.extraSprite1);

				Game.tableInputScene.pictures.Remove(this.extraSprite2);
				this.extraSprite2.Show();
				Game.tableInputScene.pictures.Add(this.extraSprite2);

				//手番の席だけ表示する
				for(int i=0; i<4; i++){
					// Every light is removed first and only the active seat's light is added back,
					// so the light of the previous turn is cleared.
					Game.tableInputScene.pictures.Remove(seatLights[i]);
					if(i == Game.gameTable.ActiveSeat){
						seatLights[i].Show();
						Game.tableInputScene.pictures.Add(seatLights[i]);
					}
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 各席の風を表示します
		/// </summary>
		public void UpdateSeatDisplay(){
			try{
				// The four wind labels go in seat order. Label i shows windNames[seatTable[dealer,
				// i]]. With dealer 1, seat 0 gets index 3 and seat 1 gets index 0.
				MessageLabel[] windLabels = new MessageLabel[]{this.label1, this.label3, this.label4, this.label7};
				int dealer = Game.gameTable.DealerSeat;

				for(int i=0; i<4; i++){
					Game.tableInputScene.labels.Remove(windLabels[i]);
					windLabels[i].SetText(TextStyle.Title, this.windNames[this.seatTable[dealer, i]]);
					Game.tableInputScene.labels.Add(windLabels[i]);
				}
			}
			catch(Exception ex){
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// Returns the first sprite that is not active. A sprite handed out here is not marked as
		/// active, so two calls with no activation in between can return the same sprite.
		/// </summary>
		private TileSprite GetFreeTile(){
			for(int i=0; i<(int)TableConstants.TilePoolSize; i++){
				if(!this.tiles[i].IsActive()){
					return this.tiles[i];
				}
			}

			// When every sprite is active, a message is logged and the first pool sprite is
			// returned, so callers always get a non-null sprite.
			ErrorLog.Write("牌管理クラス内牌データの空きデータがありません");
			return this.tiles[0];
		}

		/// <summary>
		/// 通常手牌表示モード
		/// </summary>
		public DrawMode MainTileMode{
			// Takes effect on the next ArrangeHandRow call; sprites already drawn are not changed.
			set{this.mainTileMode=value;}
			get{return this.mainTileMode;}
		}

		/// <summary>
		/// 手牌を公開しているかどうか
		/// </summary>
		public bool ReachActive{
			// ArrangeHandRow reads this on its next redraw, so set it before redrawing the hand
			// row.
			set{this.reachActive=value;}
			get{return this.reachActive;}
		}

		/// <summary>
		/// ドラ表示牌モード
		/// </summary>
		public DrawMode SideTileMode{
			set{this.sideTileMode=value;}
			get{return this.sideTileMode;}
		}
		
		/// <summary>
		/// 捨て牌表示モード
		/// </summary>
		public DrawMode[] SeatTileModes{
			// The setter replaces the array itself. The row methods read indexes 0–3, so an
			// assigned array needs at least four entries, and ResetSideModes later writes into
			// whatever array is assigned.
			set{this.seatTileModes=value;}
			get{return this.seatTileModes;}
		}

	}
}
