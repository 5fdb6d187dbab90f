namespace Mahjong {
	public class HandEvaluator{
		private GameTable table;
		public FogSource Hand;
		private int bestIndex;
		private int candidateCount;
		private TileTables.TileFlag flag;
		private int handTurn;
		private int lastDiscard;
		private int targetTile;
		private int targetIndex;

		private static int[] discardOrder = {
			5, 15, 25, 4, 14, 24, 6, 16, 26, 3,
			13, 23, 7, 17, 27, 8, 18, 28, 2, 12,
			22, 1, 11, 21, 9, 19, 29, 41, 43, 45,
			31, 33, 35, 37, 0
		};

		private static int[] baseWeightTable = {
			   0, 6, 7, 8, 9, 9, 9, 8, 7, 6,
			0, 6, 7, 8, 9, 9, 9, 8, 7, 6,
			0, 6, 7, 8, 9, 9, 9, 8, 7, 6,
			0, 5, 0, 5, 0, 5, 0, 5, 0, 0,
			0, 6, 0, 6, 0, 6, 0, 0, 0, 0
		};
		private static int[] midWeightTable = {
			   0, 8, 7, 6, 6, 6, 6, 6, 7, 8,
			0, 8, 7, 6, 6, 6, 6, 6, 7, 8,
			0, 8, 7, 6, 6, 6, 6, 6, 7, 8,
			0, 8, 0, 8, 0, 8, 0, 8, 0, 0,
			0, 8, 0, 8, 0, 8, 0, 0, 0, 0
		};
		private static int[] edgeWeightTable = {
			   0, 8, 6, 4, 0, 0, 0, 4, 6, 8,
			0, 8, 6, 4, 0, 0, 0, 4, 6, 8,
			0, 8, 6, 4, 0, 0, 0, 4, 6, 8,
			0, 8, 0, 8, 0, 8, 0, 8, 0, 0,
			0, 8, 0, 8, 0, 8, 0, 0, 0, 0
		};

		private HandAnalyzer analyzer = new HandAnalyzer();

		/// <summary>
		/// Indexed directly by tile code with the bits above 63 removed, so each code up to 52 owns
		/// one slot; Analyze treats Shanten 14, the Reset value, as "not yet filled".
		/// </summary>
		private DiscardCandidate[] candidates = new DiscardCandidate[53];
		/// <summary>
		/// Holds references into candidates, kept in CompareCandidates order by Analyze; a hand of
		/// at most 14 tiles never yields more than 14 distinct discards.
		/// </summary>
		private DiscardCandidate[] rankedCandidates = new DiscardCandidate[14];

		int handBonus = 80;					//手牌所持ボーナス
		int firstDangerBonus = 60;					//初手危険牌所持ボーナス
		int ryanmenBonus = 20;					//両面作りやすさボーナス
		int extraBonus = 80;
		int windBonus = 40;					//場風、自風ボーナス

		private global::TileTables tileTables = new global::TileTables();
		/// <summary>
		/// Blank candidate that GetCandidate returns when the requested rank is past the ranked
		/// count.
		/// </summary>
		private DiscardCandidate workCandidate = new DiscardCandidate ();

		private bool useFirstDangerBonus = true;

		/// <summary>
		/// All 53 candidate objects are allocated once here and reused by every analysis through
		/// Reset.
		/// </summary>
		public HandEvaluator () {
			for (int i = 0; i < 53; i ++) {
				candidates [i] = new DiscardCandidate ();
			}
		}

		/// <summary>
		/// Must run before any other call, since table and Hand are only set here; it also clears
		/// every candidate left over from an earlier hand.
		/// </summary>
		public void Initialize(FogSource f, ArrangeMode mode, bool useFirstDanger) {
			table = Game.gameTable;
			Hand = f;
			Hand.Arrange = mode;
			useFirstDangerBonus = useFirstDanger;
			tileTables.SetPlayer(f);
			for (int i = 0; i < 53; i ++) {
				candidates [i].Reset ();
			}
		}

		/// <summary>
		/// AI表示用捨て牌名リターン
		/// </summary>
		public virtual string FormatTileInfo(int i) {
			// Drops bits above 63 so a flagged code reads the same slot, e.g. 69 reads slot 5.
			i %= 64;
			DiscardCandidate candidate = candidates [i];

			string text = "";
			if (Game.abilities.NextDrawPredicted) {
					// Analyze stores Shanten one below the analyzer's value, so adding one shows
					// the analyzer's own count.
					text += "向聴数:" +(candidate.Shanten +1) +"\u3000";
			}
			if (Game.abilities.NextNextDrawPredicted) {
					text += "牌効率:" + candidate.TileEfficiency +"\u3000";
			}
			if (Game.abilities.ReadsOpponentShanten) {
				// Any non-default mode from the last Analyze call switches the display to the Ura
				// values.
				if ( flag != default(TileTables.TileFlag) ) {
						text += "予測ツモ:" + candidate.UraTsumoValue;
						text += " ロン:" + candidate.UraRonValue;
				} else {
						text += "予測ツモ:" + candidate.TsumoValue;
						text += " ロン:" + candidate.RonValue;
				}
			}
			// Returns null rather than an empty string when no ability adds text.
			if ( text == "" ) { text = null; }

			return text;
		}

		/// <summary>
		/// 手牌分析データから推奨打を割り出します
		/// </summary>
		public DiscardCandidate PickBestCandidate() {
			// Expects Analyze to have ranked at least one candidate; slot 0 is then the best by
			// shanten and Evaluation.
			DiscardCandidate maxEval = rankedCandidates[0];
			int min_value = maxEval.Shanten;

			for (int i = 1; i < candidateCount; i++) {
				// The list is sorted with lower shanten first, so the first worse shanten ends the
				// group worth comparing.
				if (min_value < rankedCandidates[i].Shanten) { break; }
				// Strict comparison keeps the earlier ranked candidate on equal TsumoValue.
				if (maxEval.TsumoValue < rankedCandidates[i].TsumoValue) {
					maxEval = rankedCandidates[i];
				}
			}
			return maxEval;
		}

		/// <summary>
		/// 危=1,安=14として安全度の低い牌を返します
		/// </summary>
		public int FindBestDiscard(int c) {
			int id = c % 64;
			int ans = id;

			int tt = 0;
			// With c of 0 the bar starts at 0, so any hand tile with a non-negative safety
			// replaces it.
			if (c != 0) { tt = GetMinSafety(id); }

			for (int i = 0; i < 14 ; i++) {
				int c1 = Hand.Tiles[i] % 64;
				if (c1 == 0) { break; }

				int t1 = GetMinSafety(c1);

				// The comparison uses <=, so later tiles win ties; e.g. c at 300 and hand safeties
				// 200, 500, 500 return the third tile.
				if(( tt <= t1 )) {
					tt = t1;
					ans = c1;
				}
			}
			return ans;
		}

		/// <summary>
		/// その牌の危険・安全度を数値で返します
		/// </summary>
		public int GetMinSafety(int tile) {
			// Returned unchanged when no opponent reports a non-negative safety for the tile.
			int minSafety = 8200;
			FogSource[] players = Game.gameTable.GetPlayers();
			for (int i = 1; i < 4; i ++) { 
				// Offsets 1 to 3 from this hand's seat cover the three other seats; the lowest
				// non-negative value among them is kept.
				int seat = Game.gameTable.GetSeatAt (Hand.Seat, i);
				int safety = players[seat].GetSafety(tile);
				if ((0 <= safety) && (minSafety > safety)) {
					minSafety = safety;
				}
			}
			return minSafety; 
		}


		/// <summary>
		/// 手牌に牌を加えた形から、打牌候補ごとの向聴数と評価値を計算します
		/// </summary>
		/// <param name="tile">加える牌（0 なら加えない）</param>
		/// <param name="mode">評価の種類</param>
		/// <param name="excludeTile">打牌しない牌（喰い替え、0 はなし）</param>
		/// <param name="index">GetCandidate で返す順位</param>
		public void Analyze(int tile, TileTables.TileFlag mode, int excludeTile, int index) {
			flag = mode;
			targetIndex = index;
			InitBonusTables();

			// Working copy of the hand with flag bits stripped; reading stops at the first empty
			// slot.
			int[] work = new int[14];
			int n = 0;
			for (int i = 0; i < 14; i++) {
				if (Hand.Tiles[i] == 0) { break; }
				work[n++] = Hand.Tiles[i] % 64;
			}
			// The drawn tile is appended only when nonzero and there is still room among the 14
			// slots.
			if ((tile % 64 != 0) && (n < 14)) { work[n++] = tile % 64; }

			for (int i = 0; i < 47; i++) { tileCounts[i] = 0; }
			for (int i = 0; i < n; i++) { tileCounts[TileTables.TileUtil.Normalize(work[i])]++; }
			// Hand bonuses are added once per distinct normalized tile, whatever its count.
			for (int i = 0; i < 47; i++) {
				if (tileCounts[i] != 0) { AddHandBonus(i); }
			}

			int exclude = TileTables.TileUtil.Normalize(excludeTile);
			candidateCount = 0;
			// A second pass runs only when the first produced no candidate, i.e. every tile was
			// the excluded one; it then allows that tile.
			for (int pass = 0; (pass < 2) && (candidateCount == 0); pass++) {
				for (int i = 0; i < 53; i++) { candidates[i].Reset(); }
				for (int i = 0; i < n; i++) {
					int c = work[i];
					DiscardCandidate candidate = candidates[c];
					// Raw codes are not normalized here, so a red tile and its plain twin are
					// evaluated as separate discards.
					if (candidate.Shanten != 14) { continue; }					//同じ牌は一度だけ
					if ((pass == 0) && (exclude != 0) && (TileTables.TileUtil.Normalize(c) == exclude)) { continue; }

					candidate.SeatWind = c;
					candidate.SetHand(Hand, work);

					//打牌後の向聴数
					analyzer.CopyFrom(Hand.Hand);
					analyzer.Add(tile);
					analyzer.Remove(c);
					analyzer.Update(0);
					candidate.ShantenBase = analyzer.Shanten;
					candidate.Shanten = analyzer.Shanten - 1;
					candidate.tileWind = analyzer.Wind;

					//残す価値
					targetTile = TileTables.TileUtil.Normalize(c);
					// BaseScore measures the value of keeping this tile, from the weight tables
					// and the remaining neighbour counts.
					candidate.BaseScore = CalcEvaluation();

					//有効牌
					lastDiscard = c;
					CountEffectiveTiles();
					// With melds, each yakuhai tile's effective count is forced to 1, overwriting
					// the shape count.
					if (Hand.MeldCount > 0) { AddCallBonus(); }
					if (CheckKokushi(candidate.Shanten)) { AddFreshTileBonus(); }
					int eff = 0;
					// Each effective count is weighted by how many of that tile remain unseen to
					// this hand.
					for (int k = 0; k < TileTables.TileSets.AllTiles.Length; k++) {
						int t = TileTables.TileSets.AllTiles[k];
						if (effectiveTiles[t] > 0) { eff += effectiveTiles[t] * Hand.GetRemainingCount(t); }
					}
					candidate.TileEfficiency = eff;

					candidate.redDoraCount = 0;
					for (int k = 0; k < n; k++) {
						if ((work[k] >= 50) && (work[k] <= 52)) { candidate.redDoraCount++; }
					}
					// Discarding a red tile removes it from the kept hand's red count.
					if ((c >= 50) && (c <= 52)) { candidate.redDoraCount--; }

					// Efficiency is scaled by 10 against the keep value; e.g. eff 24 and BaseScore
					// 180 give 60.
					candidate.Evaluation = eff * 10 - candidate.BaseScore;
					candidate.EvaluationDetail = defenseWeights[targetTile];
					candidate.SafetyScore = GetMinSafety(c);
					candidate.RonValue = eff;
					candidate.TsumoValue = candidate.Evaluation;
					candidate.UraRonValue = eff;
					// Integer division: a safety of 8200 adds 82.
					candidate.UraTsumoValue = candidate.Evaluation + candidate.SafetyScore / 100;

					//評価順に並べる
					int j = candidateCount++;
					// Insertion step: the new candidate moves ahead of every entry with a lower
					// combined key; equal keys keep arrival order.
					while ((j > 0) && (CompareCandidates(rankedCandidates[j - 1], candidate) > 0)) {
						rankedCandidates[j] = rankedCandidates[j - 1];
						j--;
					}
					rankedCandidates[j] = candidate;
				}
			}
		}

		/// <summary>
		/// 牌を加えた手牌を評価し、指定の順位の打牌候補を返します
		/// </summary>
		public DiscardCandidate GetCandidate(int tile, int rank) {
			// Every call reruns the full analysis with the default mode and no excluded tile.
			Analyze(tile, TileTables.TileFlag.None, 0, rank);
			if (targetIndex >= candidateCount) { return workCandidate; }
			return rankedCandidates[targetIndex];
		}

		//*********************************************************
		//ここから内部計算用関数、配列初期化
		//*********************************************************


		int[] tileCounts = new int[47];
		int[] effectiveTiles = new int[47];
		int[] attackWeights = new int[47];
		int[] defenseWeights = new int[47];
		int[] edgeWeights = new int[47];

		/// <summary>
		/// ボーナスと罰則配列の初期化
		/// </summary>
		private void InitBonusTables() {
			for (int i = 0; i < 47; i++) {
			    // The static tables are scaled by 10, so a table entry of 9 starts at 90 before
			    // bonuses.
			    attackWeights[i] = baseWeightTable[i] * 10; defenseWeights[i] = midWeightTable[i] * 10; edgeWeights[i] = edgeWeightTable[i] * 10;
			}
			handTurn = Hand.MeldCount;
			for (int i=0 ; i<Game.tileWall.DoraCount ; i++) {
				// Each dora adds handBonus to both attack and defence weights; a repeated dora
				// indicator adds it again.
				attackWeights[Game.tileWall.DoraTiles[i]] += handBonus;
				defenseWeights[Game.tileWall.DoraTiles[i]] += handBonus;
				// Ura dora add firstDangerBonus only when Initialize enabled it.
				if ( useFirstDangerBonus == true) {
					attackWeights[Game.tileWall.UraDoraTiles[i]] += firstDangerBonus;
					defenseWeights[Game.tileWall.UraDoraTiles[i]] += firstDangerBonus;
				}
			}
			// Wind bonus goes to attack weights only; when round and seat wind are the same tile
			// it is added twice, giving 80.
			attackWeights[TileTables.TileSets.HonorTiles[(int)table.WindOfRound]] += windBonus;
			attackWeights[TileTables.TileSets.HonorTiles[(int)Hand.SeatWind]] += windBonus;
		}

		/// <summary>
		/// DiscardCandidate型クラスの比較
		/// </summary>
		private int CompareCandidates(DiscardCandidate o1, DiscardCandidate o2) {
			int v1 = 0; int v2 = 0;
			if (o1 != null) {
				// Shanten dominates while Evaluation gaps stay below 100000, e.g. shanten 1 with
				// eval 300 gives 1300300 and beats shanten 2 with eval 900 at 1200900.
				v1 = (14 - o1.Shanten) * 100000 + o1.Evaluation;
			}
			if (o2 != null) {
				v2 = (14 - o2.Shanten) * 100000 + o2.Evaluation;
			}
			// Positive when o2 ranks higher; a null side counts as 0.
			return v2 - v1;
		}

		/// <summary>
		/// 手牌所持ボーナス の計算
		/// </summary>
		private void AddHandBonus(int c) {
			attackWeights[c] += handBonus;
			defenseWeights[c] += handBonus;

			// Neighbour bonus applies only to suit indices below 31 and only while copies of the
			// held tile remain.
			if ((Hand.GetRemainingCount(c) > 0) && (c < 31)) {
				int id = c % 10;
				// Units digit 1 raises only the tile above and 9 only the tile below, so no bonus
				// crosses into the next suit's range.
				if (id == 1) {
					attackWeights[c + 1] += ryanmenBonus;
					defenseWeights[c + 1] += ryanmenBonus;
				} else if (id == 9) {
					attackWeights[c - 1] += ryanmenBonus;
					defenseWeights[c - 1] += ryanmenBonus;
				} else {
					attackWeights[c + 1] += ryanmenBonus;
					attackWeights[c - 1] += ryanmenBonus;
					defenseWeights[c + 1] += ryanmenBonus;
					defenseWeights[c - 1] += ryanmenBonus;
				}
			}
		}

		/// <summary>
		/// 鳴きボーナス(calc_evalper専用)
		/// </summary>
		private void AddCallBonus() {
			for (int i = 0; i < TileTables.YakuhaiTiles.Length; i++) {
				effectiveTiles [TileTables.YakuhaiTiles[i]] = 1;
			}
		}

		/// <summary>
		/// なま牌の役満ボーナス(calc_evalper専用)
		/// </summary>
		private void AddFreshTileBonus() {
			for (int i = 0; i < TileTables.TileSets.AllTiles.Length; i++) {
				int c = TileTables.TileSets.AllTiles[i];
				// Every tile held at most once gets an effective count of exactly 1, replacing the
				// shape count.
				if (tileCounts[c] <= 1) { effectiveTiles [c] = 1; }
			}
		}

		/// <summary>
		/// 国士向聴数のチェック
		/// </summary>
		private bool CheckKokushi(int r) {
			if (!Game.skipIntro) { return false; }
			if (!DebugLog.IsDebugTarget(Hand)){ return false; }
			return false;
		}

		/// <summary>
		/// 評価点とか計算する関数
		/// </summary>
		private int CalcEvaluation() {
			int ans = 0;
			int count = tileCounts[targetTile];
			if (targetTile >= 31) {						//ROCK or 玉
				// Indices from 31 up get no neighbour term, only their own weight times the held
				// count.
				ans = attackWeights[targetTile] * count;
			} else {
				ans = attackWeights[targetTile] * count;
				int neighborCount;
				int mod = targetTile % 10;
				if (mod == 1) { //先頭
					neighborCount = Hand.GetRemainingCount(targetTile + 1);
					// Multiplication runs before the divide by 4, e.g. weight 110 with 3 remaining
					// adds 330/4 = 82.
					ans += attackWeights[targetTile + 1] * neighborCount/4;
				} else if (mod == 9) {//ラスト
					neighborCount = Hand.GetRemainingCount(targetTile - 1);
					ans += attackWeights[targetTile - 1] * neighborCount/4;
				} else {	//その他
					neighborCount = Hand.GetRemainingCount(targetTile + 1);
					ans += attackWeights[targetTile + 1] * neighborCount/4;
					neighborCount = Hand.GetRemainingCount(targetTile - 1);
					ans += attackWeights[targetTile - 1] * neighborCount/4;
				}
			}
			return ans;
		}

		/// <summary>
		/// 有効牌カウント用関数
		/// </summary>
		private void CountEffectiveTiles() {
			for (int i = 0; i < TileTables.TileSets.AllTiles.Length; i ++) {
				// Reset of effective counts runs per candidate, since each discard changes the
				// shape.
				effectiveTiles[TileTables.TileSets.AllTiles[i]] = 0;
			}

			int t = TileTables.TileUtil.Normalize(lastDiscard);
			for (int i = 0; i < TileTables.TileSets.HonorTiles.Length; i ++) { 
				int c = TileTables.TileSets.HonorTiles[i];
				// Held honours other than the discard are set to 1; tileCounts still includes the
				// discarded tile everywhere below, only its own spread is skipped.
				if ((c != t) && (tileCounts[c] != 0)) {
					effectiveTiles[c] = 1;
				}
			}

			int c1 = 1;
			// Ranks 1, 2, 8 and 9 get narrower spreads so no index leaves the suit's range, e.g.
			// rank 1 adds 1 to ranks 1 to 3.
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1] += 1;effectiveTiles[c1 + 1] += 1; effectiveTiles[c1 + 2] += 1; }

			c1 = 2;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1 - 1] += 1; effectiveTiles[c1] += 2; effectiveTiles[c1 + 1] += 2; effectiveTiles[c1 + 2] += 1; }

			c1 = 8;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1 - 2] += 1; effectiveTiles[c1 - 1] += 2; effectiveTiles[c1] += 2; effectiveTiles[c1 + 1] += 1; }

			c1 = 9;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1 - 2] += 1; effectiveTiles[c1 - 1] += 1; effectiveTiles[c1] += 1; }

			c1 = 3;
			// Middle ranks 3 to 7 spread 1, 2, 2, 2, 1 over two tiles either side.
			for (; c1 < 8; c1 ++) {
				if (c1 == t) { continue; }
				if (tileCounts[c1] != 0) { effectiveTiles[c1 - 2] += 1; effectiveTiles[c1 - 1] += 2; effectiveTiles[c1] += 2; effectiveTiles[c1 + 1] += 2; effectiveTiles[c1 + 2] += 1;}

				// A one-two-one shape centred here adds an extra 2, 3, 1, 3, 2; failing that, a
				// pair on the rank below adds 1 here. This test runs even when no copy of this
				// rank is held.
				if ((tileCounts[c1 - 1] == 1) && (tileCounts[c1] == 2) && (tileCounts[c1 + 1] == 1)) {
					effectiveTiles[c1 - 2] += 2; effectiveTiles[c1 - 1] += 3; effectiveTiles[c1] += 1; effectiveTiles[c1 + 1] += 3; effectiveTiles[c1 + 2] += 2;
				} else if (tileCounts[c1-1] == 2) { 
					effectiveTiles[c1 - 0] += 1;
				}
			}

			// Same scheme for the second suit range, indices 11 to 19.
			c1 = 11;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1] += 1;effectiveTiles[c1 + 1] += 1; effectiveTiles[c1 + 2] += 1; }
						
			c1 = 12;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1 - 1] += 1; effectiveTiles[c1] += 2; effectiveTiles[c1 + 1] += 2; effectiveTiles[c1 + 2] += 1; }
						
			c1 = 18;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1 - 2] += 1; effectiveTiles[c1 - 1] += 2; effectiveTiles[c1] += 2; effectiveTiles[c1 + 1] += 1; }
						
			c1 = 19;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1 - 2] += 1; effectiveTiles[c1 - 1] += 1; effectiveTiles[c1] += 1; }
						
			c1 = 13;
			for (; c1 < 18; c1 ++) {
				if (c1 == t) { continue; }
				if (tileCounts[c1] != 0) { effectiveTiles[c1 - 2] += 1; effectiveTiles[c1 - 1] += 2; effectiveTiles[c1] += 2; effectiveTiles[c1 + 1] += 2; effectiveTiles[c1 + 2] += 1;}

				if ((tileCounts[c1 - 1] == 1) && (tileCounts[c1] == 2) && (tileCounts[c1 + 1] == 1)) {
					effectiveTiles[c1 - 2] += 2; effectiveTiles[c1 - 1] += 3; effectiveTiles[c1] += 1; effectiveTiles[c1 + 1] += 3; effectiveTiles[c1 + 2] += 2;
				} else if (tileCounts[c1-1] == 2) { 
					effectiveTiles[c1 - 0] += 1;
				}
			}

			// Same scheme for the third suit range, indices 21 to 29.
			c1 = 21;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1] += 1;effectiveTiles[c1 + 1] += 1; effectiveTiles[c1 + 2] += 1; }
			
			c1 = 22;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1 - 1] += 1; effectiveTiles[c1] += 2; effectiveTiles[c1 + 1] += 2; effectiveTiles[c1 + 2] += 1; }
			
			c1 = 28;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1 - 2] += 1; effectiveTiles[c1 - 1] += 2; effectiveTiles[c1] += 2; effectiveTiles[c1 + 1] += 1; }
			
			c1 = 29;
			if ((c1 != t) && (tileCounts[c1] != 0)) { effectiveTiles[c1 - 2] += 1; effectiveTiles[c1 - 1] += 1; effectiveTiles[c1] += 1; }
			
			c1 = 23;
			for (; c1 < 28; c1 ++) {
				if (c1 == t) { continue; }
				if (tileCounts[c1] != 0) { effectiveTiles[c1 - 2] += 1; effectiveTiles[c1 - 1] += 2; effectiveTiles[c1] += 2; effectiveTiles[c1 + 1] += 2; effectiveTiles[c1 + 2] += 1;}

				if ((tileCounts[c1 - 1] == 1) && (tileCounts[c1] == 2) && (tileCounts[c1 + 1] == 1)) {
					effectiveTiles[c1 - 2] += 2; effectiveTiles[c1 - 1] += 3; effectiveTiles[c1] += 1; effectiveTiles[c1 + 1] += 3; effectiveTiles[c1 + 2] += 2;
				} else if (tileCounts[c1-1] == 2) { 
					effectiveTiles[c1 - 0] += 1;
				}
			}
		}
	}

	/// <summary>
	/// Holds one discard choice and its scores; Analyze fills these fields and ranks the objects,
	/// and they are reused between analyses rather than reallocated.
	/// </summary>
	public class DiscardCandidate {
		private FogSource hand;
		int seatWindValue;
		public bool isRiichi;	//リーチ者？
		private int[] handSnapshot = new int[14];		//手牌スナップ
		public TileTables.SeatStatus tileWind;		//向聴タイプ
		public int redDoraCount;	//赤ドラ枚数
		public int uraDoraCount;	//裏ドラ枚数

		//データ
		public int Shanten;	//向聴数
		public int ShantenBase;	//危険度の向聴数
		public int TileEfficiency;	//牌効率
		public int BaseScore;	//基本AI値
		public int Evaluation;	//評価値１
		public int EvaluationDetail;	//評価値２
		public int RonValue;	//ロン率
		public int TsumoValue;	//ツモ率
		public int UraRonValue;	//リーチロン率
		public int UraTsumoValue;	//リーチツモ率
		public int AuxiliaryScore;
		public int AuxiliaryCount;
		public int SafetyScore;
		public int DangerScore;

		public int SeatWind {
			get { return seatWindValue; }
			set { seatWindValue = value; }
		}

		//*********************************************************
		//計算&解析用(デバッグ＆研究用)
		//*********************************************************
		/// <summary>
		/// 設定をコピーします
		/// </summary>
		public void CopyTo(DiscardCandidate target) {
			// The hand reference is shared with the target, while the snapshot array is copied
			// element by element.
			target.hand = hand;
			target.SeatWind = SeatWind;

			for (int i = 0; i < 14; i++) {
				target.handSnapshot[i] = handSnapshot[i];
			}
			target.isRiichi = isRiichi;
			target.tileWind = tileWind;
			target.redDoraCount = redDoraCount;
			target.uraDoraCount = uraDoraCount;

			target.Shanten = Shanten;
			target.ShantenBase = ShantenBase;
			target.TileEfficiency = TileEfficiency;
			target.BaseScore = BaseScore;
			target.Evaluation = Evaluation;
			target.EvaluationDetail = EvaluationDetail;

			target.RonValue = RonValue;
			target.TsumoValue = TsumoValue;
			target.UraRonValue = UraRonValue;
			target.UraTsumoValue = UraTsumoValue;	
			target.AuxiliaryScore = AuxiliaryScore;	
			target.AuxiliaryCount = AuxiliaryCount;	
			target.SafetyScore =  SafetyScore;	
			target.DangerScore = DangerScore ;	
}

		/// <summary>
		/// 初期化
		/// </summary>
		public DiscardCandidate () {
			Reset ();
		}

		/// <summary>
		/// Only the fields listed here are cleared; Analyze rewrites the other score fields for
		/// every candidate it keeps.
		/// </summary>
		public void Reset () {
			this.SeatWind = 0;

			this.tileWind = default(TileTables.SeatStatus);
			this.redDoraCount = 0;
			this.uraDoraCount = 0;

			// Shanten 14 is the marker Analyze uses to see that this slot has not yet been filled
			// in the current pass.
			this.Shanten = 14;
			this.ShantenBase = 14;
			this.TileEfficiency = 0;
			this.Evaluation = 0;
			this.EvaluationDetail = 0;

		}

		/// <summary>
		/// 手牌スナップの記憶
		/// </summary>
		public void SetHand(FogSource i,int[] r) {
			// The snapshot copies exactly 14 entries, so r must have at least that length.
			hand = i;
			for (int j = 0; j < 14; j ++) {
				handSnapshot[j] = r[j];
			}
		}


		/// <summary>
		/// AI出力用データをデバッグログにダンプする関数
		/// </summary>
		public void LogState(int r, FogSource u) {
			// Logs only when skipIntro is set and this hand is a debug target.
			if ((Game.skipIntro) && (DebugLog.IsDebugTarget(u))) {
				string text;
				text  = "#=" + r  + " --AI_捨て牌分析data  S=" +
							Shanten + " " + tileWind + " o[" +
							TileTables.TileSets.Names[SeatWind] + "] 1[" +
							TileTables.TileSets.Names[hand.WaitCount] + "] 2[" +
							TileTables.TileSets.Names[hand.TileCount] + "]";
				DebugLog.WriteLog(text);
				text = " 手牌 = ";
				for (int i = 0; i < 14; i++) {
					// Empty slots are skipped, so the logged hand lists only the tiles held.
					if (handSnapshot[i] != 0) {
						text += TileTables.TileSets.Names[handSnapshot[i]];
					}
				}
				DebugLog.WriteLog(text);
				text = "手 = " + tileWind + " ドラ赤 = " + redDoraCount + " 裏 = " + uraDoraCount;
				DebugLog.WriteLog(text);

				text = "向聴数 = " + Shanten + "-" + ShantenBase + " 牌効率 = " + TileEfficiency + " 基本 = " + BaseScore + " 評価 = " + Evaluation + "-" + EvaluationDetail;
				DebugLog.WriteLog(text);
				text = "ロン = " + RonValue + " ツモ = " + TsumoValue +  " リロン = " +  UraRonValue +  " リツモ = " +  UraTsumoValue;
				DebugLog.WriteLog(text);
				DebugLog.WriteLog("");
			}
		}
	}

	internal class AnalysisDefaults {
	}
}
