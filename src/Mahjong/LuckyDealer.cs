/*
 * Rigs the shared tile wall so each seat's character luck stats help or hinder its hands.
 * Initialize reads the four seats, orders seats 1 to 3 by base luck and gives each character a
 * luck row with random spread that depends on the difficulty setting. OnWallUpdated deals:
 * declared hands as they are, otherwise prepared hands topped up from the wall front, with dora,
 * red dora and tiles 50–52 swapped in by StatC, StatD and StatE, then ImproveHand or WorsenHand
 * driven by StatA. DrawTile may move a tile to the wall front that advances (positive StatB) or
 * stalls (negative) the drawer. Wall state (tiles, startIndex, endIndex, tileCounts) belongs to
 * TileWall, and each swap has to keep tiles and counts in step, which CheckCounts logs.
 */
using System;
using System.Reflection;

namespace Mahjong
{
	/// <summary>
	/// NPCのドラ抱え
	/// </summary>
	public class LuckyDealer : TileWall
	{
		/// <summary>取得数</summary>
		private const int FetchCount=6;

		/// <summary>対象表示数</summary>
		protected int CandidateCount;

		/// <summary>非表示数</summary>
		protected int SafeCount;

		/// <summary>対象NPC保存用</summary>
		private FogSource[] players = new FogSource[4];

		/// <summary>牌分配情報保存用</summary>
		private Character[] characters = new Character[4];

		/// <summary>NPCの運</summary>
		private int[] luck = new int[4];

		/// <summary>捨て牌分析</summary>
		protected HandEvaluator Calculator= new HandEvaluator();

		/// <summary>対象牌保存用</summary>
		protected int[] CandidateTiles = new int[54];

		/// <summary>対象牌保存用</summary>
		protected int[] SafeTiles = new int[54];

		/// <summary>ドラ牌</summary>
		private static int[] doraCandidates={1,2, 8, 9, 11,12, 18, 19, 21,22, 28, 29, 31, 33, 35, 37, 41, 43, 45};
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LuckyDealer()
		{
			mode = TileWall.WallMode.LuckyDealer;
		}

		/// <summary>
		/// 牌リセット
		/// </summary>
		public override void Initialize()
		{
			// The base reset runs first so the wall is fresh before seats and luck rows are set.
			base.Initialize();

			int i;

			int rangeD;

			int rangeA;
			int rangeB;
			int rangeC;
			int rangeE;

			// 初期対象設定
			for(i=0;i<4;i++)
			{
				// Seats and characters are cached here; SwapSeats later reorders only these local
				// arrays, never Game.gameTable.
				players[i] = Game.gameTable.Players[i];

				characters[i] = players[i].CurrentCharacter;
				luck[i] = 0;
			}

			// 運の高い順に並び替え
			if( characters[1].BaseLuck > characters[2].BaseLuck )
			{
				// Three compare-and-swap steps sort seats 1 to 3 by BaseLuck ascending, with seat
				// 0 fixed. Example: 5,3,1 becomes 3,5,1, then 3,1,5, then 1,3,5.
				SwapSeats(1,2);
			}

			if( characters[2].BaseLuck > characters[3].BaseLuck )
			{
				SwapSeats(2,3);
			}

			if( characters[1].BaseLuck > characters[2].BaseLuck )
			{
				SwapSeats(1,2);
			}

			// These are the widths of random jitter applied to the five values passed to
			// SelectClampedRow.
			rangeA = 40;
			rangeB = 20;
			rangeC = 10;
			rangeE = 10;

			rangeD = 10;
			// Gルール
			if( Game.viewController.GetDifficulty() == GameData.SlotKind.CRの_5巡目場ツモ禁止 )
			{
				// Each value is base minus (Next(0,range) − range/2), so it is centred on the
				// base: with rangeA 40 the first value lies in −19..20.
				characters[0].SelectClampedRow(0,		0 - (Game.random.Next(0, rangeA) - rangeA/2),
									-10 - (Game.random.Next(0, rangeB) - rangeB/2),
									0 - (Game.random.Next(0, rangeC) - rangeC/2),
									0 - (Game.random.Next(0, rangeD) - rangeD/2),
									0 - (Game.random.Next(0, rangeE) - rangeE/2)
						);
			}
			// Fルール
			else if( Game.viewController.GetDifficulty() == GameData.SlotKind.Slot15 )
			{
				// Here each value is base − Next(0,range) + range/2: base 60 with rangeA 40 gives
				// 41..80.
				characters[0].SelectClampedRow(0,
						(60 - Game.random.Next(0, rangeA)) + rangeA/2,
						(20 - Game.random.Next(0, rangeB)) + rangeB/2,
						(20 - Game.random.Next(0, rangeC)) + rangeC/2,
						(10 - Game.random.Next(0, rangeD)) + rangeD/2,
						(10 - Game.random.Next(0, rangeE)) + rangeE/2
						);
			}
			// iルール
			else
			{
				characters[0].SelectClampedRow(0,
						(20 - Game.random.Next(0, rangeA)) + rangeA/2,
						(10 - Game.random.Next(0, rangeB)) + rangeB/2,
						0 - (Game.random.Next(0, rangeC) - rangeC/2),
						0 - (Game.random.Next(0, rangeD) - rangeD/2),
						0 - (Game.random.Next(0, rangeE) - rangeE/2)
						);
			}

			// 特別牌運　行き過ぎがあるか
			characters[0].SelectClampedRow(0,0,0,0,0,0);
			// Seats 1 to 3 get no +range/2 centring, so every value lies at or below its base:
			// seat 1's first value is 21..60, seat 3's is −39..0.
			characters[1].SelectClampedRow(1,
						(60 - Game.random.Next(0, rangeA)),
						(20 - Game.random.Next(0, rangeB)),
						(20 - Game.random.Next(0, rangeC)),
						(10 - Game.random.Next(0, rangeD)),
						(10 - Game.random.Next(0, rangeE))
						);
			characters[2].SelectClampedRow(2,
						(20 - Game.random.Next(0, rangeA)),
						(10 - Game.random.Next(0, rangeB)),
						0 - (Game.random.Next(0, rangeC)),
						0 - (Game.random.Next(0, rangeD)),
						0 - (Game.random.Next(0, rangeE))
						);
			characters[3].SelectClampedRow(3,
						0 - (Game.random.Next(0, rangeA)),
						(-10 - Game.random.Next(0, rangeB)),
						0 - (Game.random.Next(0, rangeC)),
						0 - (Game.random.Next(0, rangeD)),
						0 - (Game.random.Next(0, rangeE))
						);
		}

		/// <summary>
		/// NPCの運セットサブ
		/// </summary>
		/// <param name="from">入替元</param>
		/// <param name="to">入替先</param>
		private void SwapSeats(int from,int to)
		{
			FogSource source;

			// Both arrays are swapped together so players[i] and characters[i] stay paired.
			source = players[from];
			players[from] = players[to];
			players[to] = source;

			Character character;

			character = characters[from];
			characters[from] = characters[to];
			characters[to] = character;
		}

		/// <summary>
		/// 捨て牌 / カンの捨て牌決定
		/// </summary>
		/// <param name="player"></param>
		/// <returns>牌番号</returns>
		public override int DrawTile(FogSource player)
		{
			try
			{
				int ret;

				// 割込中は処理無し
				if( RemoveMark() )
				{
					// While RemoveMark returns true the draw goes to the base unchanged.
					ret = base.DrawTile(player);

					if( (Game.showTutorial==true) )
					{
						// With Game.showTutorial set, the wall is checked against the drawn tile
						// after every draw path.
						Game.tileWall.VerifyWall(ret);
					}

					return ret;
				}

				// 局終了 / リーチ中もしくは残り牌数８以下は処理無し
				if( (isDeclared==true) || (this.GetRemainingCount() < 8) )
				{
					// No rigging once isDeclared is set or fewer than 8 tiles remain; the draw is
					// plain.
					ret = base.DrawTile(player);

					if( (Game.showTutorial==true) )
					{
						Game.tileWall.VerifyWall(ret);
					}

					return ret;
				}

				// StatB is the per-draw luck: positive tries to hand over an improving tile,
				// negative a stalling one, zero does nothing.
				int n = player.CurrentCharacter.StatB;
				int r;
				int t=0;
				int i;
				int q;

				if( (Game.showScore==true) )
				{
					this.DumpCounts();
					this.LogWall(1);
					this.LogWall(0);
				}

				// 運 > 0 の場合（運より +）
				if(n > 0 )
				{
					// 現在シャンテン数
					i = player.Shanten;

					// シャンテンUP牌
					ret = tiles[this.startIndex];

					// シャンテン数セット
					player.Hand.Analyze(ret);

					// After Analyze with the front tile, help is attempted only if that tile would
					// not lower the shanten below its current value i.
					if( i <= player.Shanten )
					{
						// シャンテン数が０以下の場合は運を３分の１にする
						if( player.Shanten <= 0 )
						{
							// At tenpai or better the luck is cut to a third, e.g. 150 becomes 50.
							n = n / 3;
						}

						// この処理は割りと負担
						if( n >= 200 )
						{
							t = 1;
						}
						else
						{
							// The chance is n in 200: n = 50 triggers when Next(0,200) returns
							// 0..49, i.e. 25%; n of 200 or more always triggers.
							r = Game.random.Next(0,200);

							if( n > r )
							{
								t = 1;
							}
						}

						if( t != 0 )
						{
							// シャンテンUPする字牌／幅牌を探す
							ret = FindShantenUpTile(player);

							// FindShantenUpTile returns −1 when nothing helps, so only a positive
							// tile is moved.
							if( ret > 0 )
							{
								if( (Game.showDora==true))
								{
									DebugLog.AppendLogFile("--- シャンテンUP処理 運 = "+n);
								}
								// The live range startIndex..endIndex+1 and target position
								// startIndex are passed to TrySwapTile; a false result is only
								// logged.
								if( this.TrySwapTile(this.startIndex,this.endIndex+1,this.startIndex,ret) == false )
								{
									DebugLog.AppendLogFile("--- chg_山牌2でシャンテンUP牌が有りませんでした -------------------");
								}
							}
							else
							{
								DebugLog.AppendLogFile("--- シャンテンUP牌が有りませんでした -------------------");
							}
						}
					}
				}
					// 運 < 0 の場合（運を奪う）
				else if(  n < 0 )
				{
					// Negative luck uses its magnitude with the same n-in-200 chance.
					n = -n;

					// この処理は割りと負担
					if( n >= 200 )
					{
						t = 1;
					}
					else
					{
						r = Game.random.Next(0,200);

						if( n > r )
						{
							t = 1;
						}
					}

					// 運を奪うのは割りと負担高いで処理率査定
					if( t != 0 )
					{
						ret = 0;

						// 現在シャンテン数
						i = player.Shanten;

						// 山牌の先頭から捜索し
						for(q=this.startIndex ; q<=this.endIndex; q++)
						{
							// skip牌かどうかの査定
							for(t=0 ; t<this.markCount ; t++)
							{
								// Positions listed in markPositions are skipped; t reaching
								// markCount means q is unmarked. t is reused here as a loop
								// variable.
								if( q == this.markPositions[ t ] )
								{
									break;
								}
							}

							// skip牌じゃなかったら
							if( t >= this.markCount )
							{
								// Only tiles with none of the 196608 mask bits set are considered.
								r = this.tiles[q];

								// 赤ドラ以外だったら
								if( (r & 196608) == 0 )
								{
									// そのカードをツモった場合にシャンテンが進まなかったらもらう
									player.Hand.Update(r);
									// Update(r) recomputes Shanten as if r were drawn; r is taken
									// when Shanten does not drop below i.
									if( i <= player.Shanten )
									{
										ret = r;
										break;
									}
								}
							}
						}

						// ret stays 0 when every unmarked tile had mask bits or would have
						// improved the hand.
						if( ret != 0 )
						{
							// シャンテンUP意志が備わっていればUP牌をセットする
							if( (Game.showDora==true) )
							{
								DebugLog.AppendLogFile("--- 停止処理運 = -"+n);
							}

							// 山牌１の先頭から対象牌を検索
							if( this.TrySwapTile(this.startIndex,this.endIndex+1,this.startIndex,ret) == false )
							{
								DebugLog.AppendLogFile("--- chg_山牌2で停止する牌が有りませんでした -------------------");
							}
						}
						else
						{
							DebugLog.AppendLogFile("--- 停止する牌が有りませんでした -------------------");
						}
					}
				}

				// After any rearrangement the base draws from the front as usual.
				ret = base.DrawTile(player);

				if( (Game.showScore==true) )
				{
					this.DumpCounts();
					this.LogWall(1);
					this.LogWall(0);
				}

				if( (Game.showTutorial==true) )
				{
					Game.tileWall.VerifyWall(ret);
				}

				return ret;
			}
			catch(Exception ex)
			{
				ErrorLog.Write(this.ToString(),System.Reflection.MethodInfo.GetCurrentMethod().Name);
				throw ex;
			}
		}
		/// <summary>
		/// シャンテンUPする字牌／幅牌を探す
		/// </summary>
		/// <param name="player">NPC</param>
		/// <returns>-1=該当なし，その他=対象牌</returns>
		private int FindShantenUpTile(FogSource player)
		{
			// 必要牌保存用
			int count = 0;
			int tile = 0;
			int i,j;
			bool isHonor;

			// 面子は要らない牌
			for(i=0;i<TileTables.TileSets.AllTiles.Length;i++)
			{
				// Candidates come from every tile in AllTiles and count only if the wall still has
				// a copy per tileCounts.
				tile = TileTables.TileSets.AllTiles[i];

				// 字牌に対しての処理
				isHonor = (tile>=31);

				// Tiles 31 and above count only when held once or twice; they get no neighbour
				// checks.
				if( isHonor==true )
				{
					// 字牌で１～２枚持ち（山に残り有り）
					if( (player.TileKinds[tile] >= 1) && (player.TileKinds[tile] <= 2) && (this.tileCounts[tile] > 0) )
					{
						this.CandidateTiles[count++] = tile;
					}
				}
				// 字牌以外に対しての処理
				else
				{
					// １～２枚持ち（山に残り有り）
					if( (player.TileKinds[tile] >= 1) && (player.TileKinds[tile] <= 2) && (this.tileCounts[tile] > 0) )
					{
						this.CandidateTiles[count++] = tile;
					}

					// 連が右端の場合は左の牌しか検査出来ない
					if( ( (tile%10)==1 ) && (player.TileKinds[tile] == 1) && (player.TileKinds[tile+1]==0) )
					{
						if( (this.tileCounts[tile+1] > 0) )
						{
							this.CandidateTiles[count++] = tile + 1;
						}
					}
					// 連が左端の場合は右の牌しか検査出来ない
					else if( ( (tile%10)==9 ) && (player.TileKinds[tile] == 1) && (player.TileKinds[tile-1]==0) )
					{
						if( (this.tileCounts[tile-1] > 0) )
						{
							this.CandidateTiles[count++] = tile - 1;
						}
					}
					// その他は右と左を検査する
					else
					{
						if( (player.TileKinds[tile] == 1) && (player.TileKinds[tile+1]==0) && (this.tileCounts[tile+1] > 0) )
						{
							this.CandidateTiles[count++] = tile + 1;
						}
						if( (player.TileKinds[tile] == 1) && (player.TileKinds[tile-1]==0) && (this.tileCounts[tile-1] > 0) )
						{
							this.CandidateTiles[count++] = tile - 1;
						}
					}
				}
			}

			// 対象牌に０が入って終了させる
			this.CandidateTiles[count]=0;

			// 処理結果にセット
			int ret=0;

			// The starting shanten is captured once, because each Hand.Update below changes
			// player.Shanten.
			int startShanten=player.Shanten;

			// 保存した対象牌数から対象牌の決現
			if( count > 0 )
			{
				if( count == 1 )
				{
					// １つしか無かったらシャンテン数が縮んでいたら対象牌役
					int r = this.CandidateTiles[0];

					// A single candidate is accepted only if it lowers the shanten.
					player.Hand.Update(r);
					if( startShanten > player.Shanten )
					{
						ret = r;
					}
				}
				else if( count > 1 )
				{
					// 複数あったら乱数処理
					int n,r;

					// 対象牌数回検査
					for(n=0 ; n < count*2 ; n++)
					{
						// 該当牌をランダム抽出
						j = Game.random.Next(0,count);
						// Picks are random with repeats, up to twice the candidate count (3
						// candidates give up to 6 tries); the first that lowers the shanten wins.
						r = this.CandidateTiles[j];

						// シャンテン数が縮んでいたら対象牌役
						player.Hand.Update(r);
						if( startShanten > player.Shanten )
						{
							ret = r;
							break;
						}
					}
				}
			}

			if( ret == 0 )
			{
				// 0 maps to −1, so the caller only has to test ret > 0.
				ret = -1;
			}

			return ret;
		}

		/// <summary>
		/// 配牌処理
		/// </summary>
		public override void OnWallUpdated()
		{
			try
			{
				// All four hands are cleared before either dealing path.
				Game.gameTable.Players[0].Hand.Clear();
				Game.gameTable.Players[1].Hand.Clear();
				Game.gameTable.Players[2].Hand.Clear();
				Game.gameTable.Players[3].Hand.Clear();

				// 強制配牌
				if( this.declaredFlags[0] == true)
				{
					// When seat 0 has a declared hand, all four declared hands are dealt as they
					// are and no luck adjustment runs.
					this.RegisterDoraIndicator();
					Game.gameTable.Players[0].Deal(this.declaredHands[0]);
					Game.gameTable.Players[1].Deal(this.declaredHands[1]);
					Game.gameTable.Players[2].Deal(this.declaredHands[2]);
					Game.gameTable.Players[3].Deal(this.declaredHands[3]);

					this.LogWall(1);

					if( (Game.showTutorial==true) )
					{
						this.VerifyWall(0);
					}

					return;
				}

				// 自動配牌

				if( (Game.showScore==true) )
				{
					this.LogWall(1);
				}

				// 配分生成エリア確保
				int[][] hands = new int[4][];
				for(int i=0 ; i < 4 ; i++)
				{
					// Each hand has 14 zeroed slots; 0 marks an empty slot throughout.
					hands[i] = new int[14];
					for(int k=0 ; k < 14 ; k++)
					{
						hands[i][k] = 0;
					}
				}

				// 配牌作成処理
				for(int i=0;i<4;i++)
				{
					// PrepareHand may pre-fill a hand with every copy of one tile; the other slots
					// stay 0.
					this.PrepareHand(players[i],hands[i]);
				}

				// 配牌実行
				this.DealHands(hands);

				this.RegisterDoraIndicator();

				if( (Game.showScore==true) )
				{
					this.LogWall(0);
				}

				if( (Game.showTutorial==true) )
				{
					this.VerifyWall(0);
				}

				int j;
				int count;
				int temp;
				for(int i=0 ; i<4 ; i++)
				{
					FogSource player = this.players[i];

					int[] hand = hands[i];

					// 足らない牌を山から持って来る
					for(j=0 ;j<13 ;j++)
					{
						// Empty slots among the first 13 are filled from the wall front: the slot
						// is cleared, startIndex advances and the tile's count drops.
						if( hand[j] == 0 )
						{
							hand[j] = this.tiles[this.startIndex];
							this.tiles[this.startIndex] = 0;
							this.startIndex++;
							this.DecrementTileCount(hand[j]);
						}
					}

					// 最後に０セット
					hand[j] = 0;

					// 残りの牌から、ドラ／赤ドラ／字牌優先で、手牌セット
					int p;

					// 保存領域展開
					p=12;

					// ドラ
					count=this.GetExtraCount(this.characters[i].StatC);
					// Extra tiles overwrite slots from 12 downward, and p keeps falling across all
					// three categories: 2 dora, 1 red and 1 special replace slots 12, 11, 10 and
					// 9. Each displaced tile goes back into the wall slot the new one came from.
					for(j=0 ; j<count ; j++)
					{
						// ドラが無かったら無理してドラ引かない
						temp = this.TakeDoraTile(hand[p]);
						// A category stops at its first miss, and the remaining categories still
						// run.
						if( temp <= 0 )
						{
							break;
						}

						// 保存枠に格納
						hand[p] = temp;
						p--;
					}

					// 赤ドラ
					count=this.GetExtraCount(this.characters[i].StatD);
					for(j=0 ; j<count ; j++)
					{
						// 赤ドラが無かったら無理して赤ドラ引かない
						temp = this.TakeRedDoraTile(hand[p]);
						if( temp <= 0 )
						{
							break;
						}

						// 保存枠に格納
						hand[p] = temp;
						p--;
					}

					// 字牌
					count=this.GetExtraCount(this.characters[i].StatE);
					for(j=0 ; j<count ; j++)
					{
						// 字牌が無かったら無理して引かない
						temp = this.TakeSpecialTile(hand[p]);
						if( temp <= 0 )
						{
							break;
						}

						// 保存枠に格納
						hand[p] = temp;
						p--;
					}

					// 手牌セット
					player.Hand.SetTiles(hand);
					// Remaining counts are refreshed after the hand is set, since the swaps
					// changed it.
					player.RecountRemaining();

					if( (Game.showTutorial==true) )
					{
						this.VerifyWall(0);
					}

					// 山牌シャンテン値送付ＯＦＦ
					player.Hand.Analyze(0);

					// 向聴数計算
					this.RecountTiles();

					if( (Game.showScore==true) )
					{
						this.DumpCounts();
					}

					if( (Game.showTutorial==true) )
					{
						this.VerifyWall(0);
					}

					// ゲスト運対応
					int handLuck = this.characters[i].StatA;
					string s;
					int passes;
					int chance;
					int roll;
					if( handLuck > 0 )
					{
						// 向聴数処理回数
						passes = handLuck / 100;
						chance = handLuck % 100;

						// 該当処理
						roll = Game.random.Next(0, 100);
						if( chance > roll )
						{
							passes++;
						}

						// 向聴１のゲスト配牌運
						if(passes > 0)
						{
							if( (Game.showScore==true) )
							{
								s = "#配牌運 " + handLuck + " no1=" + passes + " no2=" + chance + " 乱数=" + roll;
								DebugLog.AppendLogFile(s);

								player.Hand.LogHand(true,player,0,0);
								this.ImproveHand(player,hand,passes);
							}
							else
							{
								this.ImproveHand(player,hand,passes);
							}
						}
					}
					else if( handLuck < 0 )
					{
						// 向聴数処理回数
						handLuck = -handLuck;
						// Negative luck uses its magnitude the same way and passes it to
						// WorsenHand to raise the shanten.
						passes = handLuck / 100;
						chance = handLuck % 100;

						// 該当処理
						roll = Game.random.Next(0, 100);
						if( chance > roll )
						{
							passes++;
						}

						// 向聴１のゲスト配牌運
						if(passes > 0)
						{
							if( (Game.showScore==true) )
							{
								s = "#配牌運 " + handLuck + " no1=" + passes + " no2=" + chance + " 乱数=" + roll;
								DebugLog.AppendLogFile(s);

								player.Hand.LogHand(true,player,0,0);
								this.WorsenHand(player,hand,passes);
							}
							else
							{
								this.WorsenHand(player,hand,passes);
							}
						}
					}

					player.RecountRemaining();

					if( (Game.showTutorial==true) )
					{
						this.VerifyWall(0);
					}

					if( (Game.showScore==true) )
					{
						player.DumpRemaining();
						this.DumpCounts();
					}
				}

				// Wall counts are recounted once more after every seat's swaps.
				this.RecountTiles();

				if( (Game.showScore==true) )
				{
					this.LogWall(1);
				}
			}
			catch( Exception ex )
			{
				ErrorLog.LogExceptionMessage(this.ToString(),System.Reflection.MethodInfo.GetCurrentMethod().Name , "手牌分配");
				throw ex;
			}
		}

		/// <summary>
		/// 配牌セット
		/// </summary>
		/// <param name="hands">配牌情報</param>
		private void DealHands(int[][] hands)
		{
			// Built hands are pushed to the table seats by seat index.
			for(int seat=0;seat<4;seat++)
			{
				Game.gameTable.Players[seat].Hand.SetTiles(hands[seat]);
				Game.gameTable.Players[seat].RecountRemaining();
			}
		}
		/// <summary>
		/// 配牌ドラ数取得
		/// </summary>
		/// <param name="value">運</param>
		/// <returns>配牌ドラ　＋</returns>
		private int GetExtraCount(int value)
		{
			// Zero or negative luck gives nothing; otherwise value/100, plus one with chance
			// value%100 percent: 130 gives 1, or 2 when Next(0,100) is below 30.
			if( value <= 0 )
			{
				return 0;
			}

			int ret = value/100;
			int r;
			int n;

			n = value%100;
			r = Game.random.Next(0,100);
			if( n > r )
			{
				ret++;
			}

			return ret;
		}

		/// <summary>
		/// 山牌１からドラ取得
		/// </summary>
		/// <param name="drawn">ツモ牌</param>
		/// <returns>対象ドラ</returns>
		private int TakeDoraTile(int drawn)
		{
			// The target is doraTiles[0]. Wall tiles are normalized before comparing, so variants
			// match. The drawn tile goes into the found slot and the raw tile comes back, or −1 if
			// none; tileCounts is left to a later recount.
			int ret = this.doraTiles[0];
			int i ;
			int n;

			// 山牌から探す
			for(i=this.startIndex ; i<=this.endIndex; i++)
			{
				// 山牌出したカードをもらう
				n = this.tiles[i];

				if( ret == TileTables.TileUtil.Normalize(n) )
				{
					// 山牌の奥にツモ牌を差込
					this.tiles[i] = drawn;
					return n;
				}
			}

			return -1;
		}

		/// <summary>
		/// 山牌１から赤ドラ取得
		/// </summary>
		/// <param name="drawn">ツモ牌</param>
		/// <returns>赤玉</returns>
		private int TakeRedDoraTile(int drawn)
		{
			// This uses the same search as TakeDoraTile, but the target is uraDoraTiles[0].
			int ret = this.uraDoraTiles[0];
			int i ;
			int n;

			// 山牌から探す
			for(i=this.startIndex ; i<=this.endIndex; i++)
			{
				// 山牌出したカードをもらう
				n = this.tiles[i];

				if( ret == TileTables.TileUtil.Normalize(n) )
				{
					// 山牌の奥にツモ牌を差込
					this.tiles[i] = drawn;
					return n;
				}
			}

			return -1;
		}

		/// <summary>
		/// 山牌１から字牌赤５取得
		/// </summary>
		/// <param name="drawn">ツモ牌</param>
		/// <returns>赤５から出て来たカード</returns>
		private int TakeSpecialTile(int drawn)
		{
			// The exact raw values 50, 51 and 52 are matched; the first found in wall order is
			// taken and the drawn tile is put in its place.
			int i ;

			// 山牌から探す
			for(i=this.startIndex ; i<=this.endIndex; i++)
			{
				// 赤５がでかかったら手牌に格納
				if( this.tiles[i] == 50 )
				{
					this.tiles[i] = drawn;
					return  50;
				}
				else if(this.tiles[i] == 51 )
				{
					this.tiles[i] = drawn;
					return 51;
				}
				else if(this.tiles[i] == 52 )
				{
					this.tiles[i] = drawn;
					return 52;
				}
			}

			return -1;
		}

		/// <summary>
		/// NPC向聴数down制御
		/// </summary>
		/// <param name="player">制御NPC</param>
		/// <param name="hand">配牌情報</param>
		/// <param name="steps">down数</param>
		private void ImproveHand(FogSource player,int[] hand,int steps)
		{
			try
			{
				// Hands with fewer than 6 tiles are left alone, as they are in TryImproveTile and
				// WorsenHand.
				if(player.Hand.GetTileCount() < 6)
				{
					return;
				}

				// 向聴数再計算
				player.Hand.Analyze(0);

				// 風ロンの足止めで向聴数無視
				if( (player.HandWind == TileTables.SeatStatus._1巡目)||(player.HandWind == TileTables.SeatStatus._2巡目) )
				{
					return;
				}

				int targetShanten = player.Shanten;
				// A shanten of 1 or better is not pushed further, and the target is clamped at 1:
				// shanten 4 with 5 steps aims for 1.
				if( targetShanten <= 1 )
				{
					return;
				}

				// ゲスト対象
				targetShanten = targetShanten - steps;
				if( targetShanten <= 1 )
				{
					targetShanten = 1;
				}

				// 制御スルー
				if( (Game.isRon==true)  )
				{
					// With Game.isRon set, this only logs the hand.
					player.Hand.DumpHand("aaaa",0,0);
				}

				this.Calculator.Initialize(player,ArrangeMode.Actual,false);
				int i;

				// 初期化
				for(i=0;i<34;i++)
				{
					// Both lists are zeroed over their first 34 entries before refilling.
					this.CandidateTiles[i]=0;
					this.SafeTiles[i]=0;
				}

				// 使える対象牌１を保存
				int n=0;
				int j;
				for(i=0 ; i<31 ; i++)
				{
					// List 1 holds missing neighbours of singly held suited tiles, using the same
					// rule as FindShantenUpTile but without a wall check; indices ending in 0 are
					// skipped.
					j = i%10;

					// 数牌の１がありかつ２が無し
					if(
						(j==1) && (player.TileKinds[i]==1) && (player.TileKinds[i+1]==0)
					)
					{
						this.CandidateTiles[n++] = i+1;
					}
					// 数牌の９がありかつ８が無し
					else if(
								(j==9) && (player.TileKinds[i]==1) && (player.TileKinds[i-1]==0)
							)
					{
						this.CandidateTiles[n++] = i-1;
					}
					// 数牌でかつ１でも９でもない
					else if(j != 0)
					{
						// 該当牌がありかつ右が無し
						if(
							(player.TileKinds[i]==1) && (player.TileKinds[i+1]==0)
							)
						{
							this.CandidateTiles[n++] = i+1;
						}
						// 該当牌がありかつ左が無し
						if(
							(player.TileKinds[i]==1) && (player.TileKinds[i-1]==0)
							)
						{
							this.CandidateTiles[n++] = i-1;
						}
					}
				}

				// 使える対象牌２(１を使わない場合）を保存
				int m=0;
				for(i=0 ; i<31 ; i++)
				{
					// 対象牌使用数が２以下の牌
					if(player.TileKinds[i] <= 2)
					{
						// List 2 holds every index 0..30 held at most twice, including tiles not
						// held at all.
						this.SafeTiles[m++] = i;
					}
				}

				// 指定回数分試行（処理可能向聴数を超えたら続行しても意味が無い）
				int t;
				// There are up to 10 rounds, stopping once Shanten reaches the target; each round
				// tries list 1 up to 5 times, then list 2 up to 5 times if list 1 failed.
				for(t=0 ; t<10 ; t++)
				{
					// 目標の向聴数に達したら終了
					if(targetShanten >= player.Shanten)
					{
						break;
					}

					// 対象牌検索ＯＫ
					bool ok=false;

					if(n > 0)
					{
						for(i=0 ; i<5 ; i++)
						{
							if(TryImproveTile(player,n,CandidateTiles))
							{
								ok = true;
								break;
							}
						}
					}

					// 見つからなかったら次は２で見る
					if( (ok == false) && (m > 0) )
					{
						// 試しに５回実施
						for(i=0 ; i<5 ; i++)
						{
							if(TryImproveTile(player,m,SafeTiles))
							{
								ok = true;
								break;
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				ErrorLog.LogExceptionMessage(this.ToString(),System.Reflection.MethodInfo.GetCurrentMethod().Name , "手牌分配");
				throw ex;
			}
		}

		/// <summary>
		/// 山牌との入替試行
		/// </summary>
		/// <param name="player">対象NPC</param>
		/// <param name="count">対象数</param>
		/// <param name="pool">対象牌</param>
		/// <returns>ＯＫ／ＮＧ</returns>
		private bool TryImproveTile(FogSource player,int count,int[] pool)
		{
			int index;
			int tile;
			int swapped;
			int shanten;
			DiscardCandidate best;

			if(player.Hand.GetTileCount() < 6)
			{
				return false;
			}

			// 対象牌抽出
			index = Game.random.Next(0,count);
			// A random tile from the pool is used only if the wall still has a copy.
			tile = pool[index];

			// 山牌にあり
			if( GetTileCount(tile) > 0 )
			{
				// シャンテン数再計算
				shanten = player.Shanten;

				// 山牌から対象牌抜いた牌の中で一番いいやつ
				Calculator.Analyze(tile,TileTables.TileFlag.None,0,0);
				// The Calculator result is accepted only when the current shanten exceeds
				// best.Shanten + 1: a current 4 needs best.Shanten 2 or less.
				best = Calculator.PickBestCandidate();

				// 抜く前と抜いた後で処理効率良・で該当手牌集取得
				if(shanten > best.Shanten+1)
				{
					// The hand trades best.SeatWind for tile, then ExchangeHandTile makes the same
					// trade with the wall and returns the tile actually taken, or 0.
					player.Hand.Remove(best.SeatWind);
					player.Hand.Add(tile);

					// 手牌シャンテン値送付ＯＦＦ
					player.Hand.Analyze(0);

					// 採用牌入替１
					swapped = ExchangeHandTile(tile,best.SeatWind);

					// 採用牌存在しなかった入替２
					if(swapped != 0)
					{
						// If the wall gave a different value, for example a variant, the hand
						// keeps that value instead.
						if(tile != swapped)
						{
							player.Hand.Remove(tile);
							player.Hand.Add(swapped);
						}
					}
					else
					{
						// A 0 result undoes the hand change and reports failure.
						player.Hand.Remove(tile);
						player.Hand.Add(best.SeatWind);
						return false;
					}

					// 山牌シャンテン値送付ＯＦＦ
					RecountTiles();
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// NPC向聴数up制御
		/// </summary>
		/// <param name="player">制御NPC</param>
		/// <param name="hand">配牌情報</param>
		/// <param name="steps">up数</param>
		private void WorsenHand(FogSource player,int[] hand,int steps)
		{
			try
			{
				if(player.Hand.GetTileCount() < 6)
				{
					return;
				}

				// 向聴数再計算
				player.Hand.Analyze(0);

				// 風ロンの足止めで向聴数無視
				if( (player.HandWind == TileTables.SeatStatus._1巡目)||(player.HandWind == TileTables.SeatStatus._2巡目) )
				{
					return;
				}

				int start = player.Shanten;
				// 6 is the cap: a hand already at 6 is left alone, and max = start + steps is
				// clamped, so start 3 with 5 steps gives 6.
				if( start >= 6 )
				{
					return;
				}

				// ゲスト対象
				int max = start + steps;
				if( max >= 6 )
				{
					max = 6;
				}

				// 制御スルー
				if( Game.canChi  )
				{
					// With Game.canChi set, this only logs the hand.
					player.Hand.DumpHand("aaaa",0,0);
				}

				Calculator.Initialize(player,ArrangeMode.Actual,false);
				// BuildCandidates lists the hand's tiles and the wall tiles that connect poorly;
				// fewer than 3 of the latter ends the attempt.
				BuildCandidates(player);

				// 取りこぼし防止
				if( (this.SafeCount<3)   )
				{
					return;
				}

				int candidateIndex,safeIndex;
				int handTile,wallTile;
				int swapped;
				int currentShanten=player.Shanten;
				int t;
				int j;
				string s;
				// 指定回数分試行（処理可能向聴数を超えたら続行しても意味が無い）
				for(t=0 ; t<50 ; t++)
				{
					// 指定回数受け取りに成功したら終了
					if(max <= player.Shanten)
					{
						if( Game.canChi )
						{
							s="ok向聴数 = " + max + " - " + player.Shanten;
							DebugLog.AppendLogFile(s);
						}
						break;
					}

					// 対象牌検索
					candidateIndex = Game.random.Next(0,CandidateCount);
					// Each try swaps a random hand tile for a random listed wall tile on the hand
					// only, and keeps it only if the shanten rises.
					safeIndex = Game.random.Next(0,SafeCount);

					handTile = this.CandidateTiles[candidateIndex];
					wallTile = this.SafeTiles[safeIndex];

					// 山牌にある場合だけ処理する
					if( GetTileCount(wallTile) > 0)
					{
						player.Hand.Remove(handTile);
						player.Hand.Add(wallTile);
						player.Hand.Analyze(0);

						// 向聴数が上がった場合は山牌と入替
						if( currentShanten < player.Shanten )
						{
							// The bar rises with each success, so later swaps must raise the
							// shanten further.
							currentShanten = player.Shanten;

							// 取った牌と山牌交換
							swapped = ExchangeHandTile(wallTile,handTile);

							// ExchangeHandTile makes the wall match the hand; a 0 result restores
							// the hand's tile.
							if( swapped != 0 )
							{
								// 交換処理を行う
								if( wallTile != swapped )
								{
									player.Hand.Remove(wallTile);
									player.Hand.Add(swapped);
								}
							}
							else
							{
								player.Hand.Remove(wallTile);
								player.Hand.Add(handTile);
							}

							// 向聴数再キープ
							BuildCandidates(player);
							RecountTiles();
						}
						else // 上がらなかったら元に戻す
						{
							player.Hand.Remove(wallTile);
							player.Hand.Add(handTile);
						}
					}

					if( Game.canChi )
					{
						s="向聴数 = " + max + " - " + player.Shanten + " hno1 = " + handTile + " hno2 = " + wallTile;
						DebugLog.AppendLogFile(s);
					}
				}

				// 向聴数処理失敗時
				if( t >= 50 )
				{
					// If 50 tries did not reach max but the shanten has risen at all, that is
					// kept; otherwise forced swaps follow.
					if( start < player.Shanten )
					{
						return;
					}

					// 向聴数キープ
					BuildCandidates(player);
					RecountTiles();

					for(j=0 ; j<5; j++)
					{
						// 指定回数受け取りに成功したら終了
						if(max <= player.Shanten)
						{
							if( Game.canChi )
							{
								s="ok向聴数 = " + max + " - " + player.Shanten;
								DebugLog.AppendLogFile(s);
							}
							break;
						}

						// 対象牌検索
						candidateIndex = Game.random.Next(0,CandidateCount);
						safeIndex = Game.random.Next(0,SafeCount);

						// 取る対象牌
						int candidateTile = CandidateTiles[ candidateIndex ];

						// 捨てる対象牌
						int safeTile = SafeTiles[ safeIndex ];

						player.Hand.Remove(candidateTile);
						player.Hand.Add(safeTile);

						// 山シャンテン数リセット
						player.Hand.Analyze(0);

						// This forced swap has no wall-count check or shanten test; a 0 result
						// restores the hand and moves on to the next j.
						int exchanged = ExchangeHandTile(safeTile,candidateTile);

						if(exchanged != 0)
						{
							// 交換処理
							if(safeTile != exchanged)
							{
								player.Hand.Remove(safeTile);
								player.Hand.Add(exchanged);
							}
						}
						else
						{
							// 元に戻す
							player.Hand.Remove(safeTile);
							player.Hand.Add(candidateTile);

							continue;
						}

						if( Game.canChi )
						{
							s = "向聴数 = " + max + " - " + player.Shanten + " mhno1 = " + candidateTile + " mhno2 = " + safeTile;
							DebugLog.AppendLogFile(s);
						}

						BuildCandidates(player);
						RecountTiles();

						// 山牌から取る牌試行を１０回実施
						for(t=0 ; t<10 ; t++)
						{
							// 向聴数のレベルが来てたら終了
							if(max <= player.Shanten)
							{
								if( Game.canChi )
								{
									s="ok向聴数 = " + max + " - " + player.Shanten + " mhno1 = " + candidateTile + " mhno2 = " + safeTile;
									DebugLog.AppendLogFile(s);
								}
								break;
							}

							// After a forced swap, up to 10 checked tries run as in the main loop.
							// t is reused here.
							candidateIndex = Game.random.Next(0,CandidateCount);
							safeIndex = Game.random.Next(0,SafeCount);
							handTile = CandidateTiles[candidateIndex];
							wallTile = SafeTiles[safeIndex];

							if( GetTileCount(wallTile) > 0)
							{
								player.Hand.Remove(handTile);
								player.Hand.Add(wallTile);

								// 山牌聴数リセット
								player.Hand.Analyze(0);

								// 向聴数が上がった場合
								if(currentShanten < player.Shanten)
								{
									swapped = ExchangeHandTile(wallTile,handTile);

									if(swapped != 0)
									{
										// 交換処理
										if(wallTile != swapped)
										{
											player.Hand.Remove(wallTile);
											player.Hand.Add(swapped);
										}

										currentShanten = player.Shanten;
										BuildCandidates(player);
										RecountTiles();
									}
									else
									{
										// 元に戻す
										player.Hand.Remove(wallTile);
										player.Hand.Add(handTile);
									}
								}
								else // 上がらない場合は元に戻す
								{
									player.Hand.Remove(wallTile);
									player.Hand.Add(handTile);
								}
							}

							if( Game.canChi )
							{
								s = "#ツモ運- hno1=" + handTile + " hno2=" + wallTile + " 向聴数 = " + max + " - " + player.Shanten;
								DebugLog.AppendLogFile(s);
							}
						}
					}
				}

				// 制御スルー
				if( (Game.showTutorial==true) )
				{
					// With Game.showTutorial set, the wall is checked after all adjustments.
					this.VerifyWall(0);
				}
			}
			catch(Exception ex)
			{
				ErrorLog.LogExceptionMessage(this.ToString(),System.Reflection.MethodInfo.GetCurrentMethod().Name , "向聴数down");
				throw ex;
			}
		}

		/// <summary>
		/// 生成牌検索対象牌IDを作成
		/// </summary>
		private void BuildCandidates( FogSource player )
		{
			try
			{
				// 生成向聴数取得用
				CandidateCount=0;

				int tile;
				int i;

				for(i=0 ; i < 14 ; i++)
				{
					// CandidateTiles gets the hand tiles up to the first empty (≤0) slot, followed
					// by a 0 terminator.
					tile = player.Tiles[i];

					// 手牌の無い所は終了
					if( tile  <= 0 )
					{
						break;
					}

					this.CandidateTiles[this.CandidateCount++] = tile;
				}

				this.CandidateTiles[CandidateCount] = 0 ;

				// 表示用対象牌取得
				int digit;
				int index;
				SafeCount=0;
				for(index=0 ; index < TileTables.TileSets.AllTiles.Length ; index++)
				{
					// SafeTiles gets tiles held three times, unheld 1s and 9s whose inner
					// neighbour is also unheld, suited tiles unheld together with both neighbours,
					// and unheld honors.
					tile = TileTables.TileSets.AllTiles[index];

					// ３枚使ってるときは対象
					if(player.TileKinds[tile] == 3)
					{
						AddSafeTile(tile);
					}

					// 数牌だったら
					if( tile < 31)
					{
						digit = tile % 10;

						// 数牌の１かつ２が無し
						if((digit == 1) && (player.TileKinds[tile] == 0 ) && (player.TileKinds[tile+1] == 0) )
						{
							AddSafeTile(tile);
						}
						// 数牌の９かつ８が無し
						else if( ( digit == 9) && (player.TileKinds[tile] == 0 ) && (player.TileKinds[tile-1] == 0) )
						{
							AddSafeTile(tile);
						}

						// 数牌かつ右　中　左が無し
						else if( (player.TileKinds[tile-1]==0) && (player.TileKinds[tile]==0) && (player.TileKinds[tile+1]==0) )
						{
							AddSafeTile(tile);
						}
					}
					else	// 字牌だったら
					{
						if(player.TileKinds[tile] == 0)
						{
							AddSafeTile(tile);
						}
					}
				}

				SafeTiles[SafeCount]=0;
			}
			catch(Exception ex)
			{
				ErrorLog.LogExceptionMessage(this.ToString(),System.Reflection.MethodInfo.GetCurrentMethod().Name , "例外発生");
				throw ex;
			}
		}
	
		/// <summary>
		/// データ検索
		/// </summary>
		/// <param name="tile">牌</param>
		private void AddSafeTile(int tile)
		{
			int i;
			int t;

			// A tile is added at most once per call, and only if a normalized copy is in the live
			// wall.
			for(i=this.startIndex ; i<=this.endIndex; i++)
			{
				t = TileTables.TileUtil.Normalize(this.tiles[i]);

				if(t==tile)
				{
					this.SafeTiles[this.SafeCount++] = t;
					return;
				}
			}
		}

		/// <summary>
		/// 配牌作成
		/// </summary>
		/// <param name="player">対象NPC</param>
		/// <param name="hand">戻す牌</param>
		private void PrepareHand(FogSource player,int[] hand)
		{
			int i;
			for(i=0 ; i<14 ; i++)
			{
				// The hand starts empty, so PutTiles and AddQuadTile fill from slot 0.
				hand[i] = 0;
			}

			if(player.FlushBonus == true)
			{
				int westTile=35;
				// Every wall copy of tile 35 goes into the hand, but only when all four remain.
				this.PutTiles(hand,westTile);
				if(player.ShowDanger==true)
				{
					int r = Game.random.Next(0,100);
					// Next(0,100) ≤ 10 covers 11 of 100 values, so this fires 11% of the time; the
					// ≤ 33 branch below fires 34% of the time.
					if( r <= 10 )
					{
						this.AddQuadTile(hand);
					}
				}
			}
			else
			{
				// 表示用４枚目以上の牌を探す
				if(player.ShowDanger==true)
				{
					// 表示確率は約1/3
					int r = Game.random.Next(0,100);
					if( r <= 33 )
					{
						this.AddQuadTile(hand);
					}
				}
			}
		}

		/// <summary>
		/// ４枚使表示牌検索配牌セット
		/// </summary>
		/// <param name="hand">戻す牌</param>
		private void AddQuadTile(int[] hand)
		{
			int tile;

			// Precondition: at least one listed tile must have all four copies in the wall, or
			// this loop does not end.
			do
			{
				// 対象牌の中から一つ拾ってくる
				int pick = Game.random.Next(0,doraCandidates.Length);
				tile = doraCandidates[pick];
			}
			while( this.GetTileCount(tile) < 4 );

			// 手牌に格納
			this.PutTiles(hand,tile);
		}

		/// <summary>
		/// 手牌に格納
		/// </summary>
		/// <param name="hand">戻す牌</param>
		/// <param name="tile">格納牌</param>
		private void PutTiles( int[] hand,int tile )
		{
			int s;
			int k=0;

			// 空いている場所に手牌を格納
			for(k=0 ; k<14 ; k++)
			{
				if(hand[k]==0)
				{
					break;
				}
			}

			// 山牌から対象牌抽出
			if(this.GetTileCount(tile) >= 4)
			{
				// Each raw match goes to the hand and its count drops; the front tile fills the
				// freed slot and startIndex advances, keeping the live wall contiguous.
				for(int i=this.startIndex ; i<this.totalTiles ; i++)
				{
					s = this.tiles[i];
					if(s == tile)
					{
						hand[k++] = tile;

						// 山の残り枚数を減らす
						this.DecrementTileCount( tile );

						// 牌山詰めを行う
						this.tiles[i] = this.tiles[this.startIndex];
						this.tiles[this.startIndex] = 0;
						this.startIndex++;
					}
				}
			}
		}

		/// <summary>
		/// 枚数検査
		/// </summary>
		/// <returns></returns>
		private bool CheckCounts()
		{
			try
			{
				// The array is indexed by normalized tile value and compared with tileCounts for
				// each tile in AllTiles.
				int[] wallCounts = new int[60];

				int i;
				int n;
				for(i=this.startIndex ; i<=this.endIndex ; i++)
				{
					// 山牌調査
					n = TileTables.TileUtil.Normalize(this.tiles[i]);

					wallCounts[n]++;
				}

				string message="";

				// 対象牌に対して
				int t;
				for(i=0 ; i < TileTables.TileSets.AllTiles.Length ; i++)
				{
					t = TileTables.TileSets.AllTiles[i];

					if( this.tileCounts[t] != wallCounts[t])
					{
						message = message + " NG牌=" + t + " 山牌数=" + this.tileCounts[t] + " 山=" + wallCounts[t];
					}
				}

				// ログに出力する
				if(message != "")
				{
					// Mismatches are only logged, and the method returns true in every case.
					DebugLog.AppendLogFile(message);
				}
			}
			catch(Exception ex)
			{
				ErrorLog.Write(this.ToString(),System.Reflection.MethodInfo.GetCurrentMethod().Name);
				throw ex;
			}

			return true;
		}
	}
}
