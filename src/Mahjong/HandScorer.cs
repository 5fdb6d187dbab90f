/*
 * Scores a winning hand by trying every reading of it and keeping the highest. Calculate counts
 * the concealed tiles plus the winning tile, puts melds in as fixed groups and checks thirteen
 * orphans and seven pairs. It then tries each possible pair and lets Split enumerate every split
 * of the rest. Each complete split goes through ScoreWaits once for each group the winning tile
 * could have completed. ScoreGroups then collects yaku and fu, and Finish turns them into points
 * and keeps the best result. Init must run first to allocate the arrays.
 */
namespace Mahjong
{
	using MahjongCore;

	/// <summary>
	/// 和了した手の役・ドラ・符・翻・点数を計算する
	/// </summary>
	public class HandScorer
	{
		private State.RoundState state;
		private bool open, riichi, ippatsu, tsumo, dealer;
		private int winTile;					// 和了牌の牌番号
		/// <summary>
		/// Indexed 0 to 33: three suits of nine start at 0, 9 and 18, and honors start at 27. The
		/// code uses t % 9 as the rank and t / 9 as the suit.
		/// </summary>
		private int[] counts;					// 手牌と和了牌の枚数（牌番号ごと）
		private int[] allCounts;				// 副露を含めた全部の牌の枚数
		private int[] groupTiles;				// 面子の牌（順子は一番小さい牌）
		private int[] groupKinds;				// 面子の種類（0 順子、1 刻子、2 槓子）
		private bool[] groupOpen;				// 鳴いた面子
		private int groupCount;
		private ScoreResult result;

		public void Init()
		{
			this.counts = new int[34];
			this.allCounts = new int[34];
			this.groupTiles = new int[4];
			this.groupKinds = new int[4];
			this.groupOpen = new bool[4];
			this.result = new ScoreResult();
		}

		public void Calculate(State.RoundState s, bool isOpen, bool isRiichi, bool isIppatsu, bool isTsumo)
		{
			this.state = s;
			this.open = isOpen;
			this.riichi = isRiichi;
			this.ippatsu = isIppatsu;
			this.tsumo = isTsumo;
			this.dealer = (s.Wind == Wind2.East);
			// Slot 13 of the hand holds the winning tile. A negative value leaves the new, empty
			// result.
			this.winTile = s.Hand[13];
			this.result = new ScoreResult();
			if (this.winTile < 0)
			{
				return;
			}
			int i;
			TileUtil.FillArray(this.counts, 0, 34);
			for (i = 0; i < s.HandTileCount; ++i)
			{
				this.counts[s.Hand[i]]++;
			}
			this.counts[this.winTile]++;
			System.Array.Copy(this.counts, this.allCounts, 34);
			// 副露は先に面子として並べる
			this.groupCount = 0;
			// Melds fill the first group slots. Split adds its groups after them, and ScoreWaits
			// skips them.
			for (i = 0; i < s.MeldCount; ++i)
			{
				int t = s.MeldTiles[i];
				int kind = s.MeldKinds[i];
				this.groupTiles[i] = t;
				// Chi maps to 0, pon to 1 and any other kind to 2. Only a closed kan counts as
				// concealed.
				this.groupKinds[i] = (kind == State.RoundState.Chi) ? 0 : (kind == State.RoundState.Pon) ? 1 : 2;
				this.groupOpen[i] = (kind != State.RoundState.Ankan);
				if (kind == State.RoundState.Chi)
				{
					this.allCounts[t]++;
					this.allCounts[t + 1]++;
					this.allCounts[t + 2]++;
				}
				else
				{
					this.allCounts[t] += (kind == State.RoundState.Pon) ? 3 : 4;
				}
				this.groupCount++;
			}
			if (s.MeldCount == 0)
			{
				// 国士無双
				int kinds = 0, pairs = 0;
				for (i = 0; i < 34; ++i)
				{
					if (TileUtil.IsYaochu(i) && this.counts[i] > 0)
					{
						kinds++;
						if (this.counts[i] == 2) pairs++;
					}
				}
				// Needs all 13 terminal and honor kinds with exactly one of them paired. This
				// reading returns early.
				if (kinds == 13 && pairs == 1)
				{
					ScoreResult r = new ScoreResult();
					AddYakuman(r, "国士無双");
					this.Finish(r, 0);
					return;
				}
				// 七対子
				pairs = 0;
				for (i = 0; i < 34; ++i)
				{
					if (this.counts[i] == 2) pairs++;
				}
				// Seven pairs is scored but does not return. The general split below still runs,
				// and Finish keeps whichever reading scores higher.
				if (pairs == 7)
				{
					this.ScoreSevenPairs();
				}
			}
			// 一般手：雀頭を決めて残りを面子に分ける
			for (i = 0; i < 34; ++i)
			{
				// Each kind with two or more tiles is tried as the pair, and its count is restored
				// after the search.
				if (this.counts[i] >= 2)
				{
					this.counts[i] -= 2;
					this.Split(i, 0);
					this.counts[i] += 2;
				}
			}
		}

		public ScoreResult GetResult()
		{
			return this.result;
		}

		// 残りの牌を面子に分ける（全部の分け方を試す）
		private void Split(int pair, int start)
		{
			// The lowest kind still held must start a group, so only a triplet or a sequence
			// beginning at it is tried.
			int i = start;
			while (i < 34 && this.counts[i] == 0)
			{
				++i;
			}
			if (i >= 34)
			{
				// When all tiles are used, only a split with exactly four groups is scored.
				if (this.groupCount == 4)
				{
					this.ScoreWaits(pair);
				}
				return;
			}
			if (this.groupCount >= 4)
			{
				return;
			}
			if (this.counts[i] >= 3)
			{
				this.counts[i] -= 3;
				this.Push(1, i);
				// The search continues from the same kind, since more tiles of it may remain.
				// Counts and the group count are restored afterward for the next choice.
				this.Split(pair, i);
				this.groupCount--;
				this.counts[i] += 3;
			}
			// A sequence needs a suited kind of rank 1 to 7 (i % 9 <= 6) and the next two kinds.
			if (TileUtil.IsSuitedTile(i) && i % 9 <= 6 && this.counts[i + 1] > 0 && this.counts[i + 2] > 0)
			{
				this.counts[i]--;
				this.counts[i + 1]--;
				this.counts[i + 2]--;
				this.Push(0, i);
				this.Split(pair, i);
				this.groupCount--;
				this.counts[i]++;
				this.counts[i + 1]++;
				this.counts[i + 2]++;
			}
		}

		private void Push(int kind, int tile)
		{
			this.groupTiles[this.groupCount] = tile;
			this.groupKinds[this.groupCount] = kind;
			this.groupOpen[this.groupCount] = false;
			this.groupCount++;
		}

		// 和了牌がどの面子を完成させたかで待ちを決めて計算する
		private void ScoreWaits(int pair)
		{
			// Winning on the pair's kind is read as a single wait, passed as -1.
			if (pair == this.winTile)
			{
				this.ScoreGroups(pair, -1);
			}
			for (int g = this.state.MeldCount; g < 4; ++g)
			{
				int t = this.groupTiles[g];
				// A sequence matches when the winning tile is any of its three kinds, and a
				// triplet only when it is that kind. Each match is scored separately, so the
				// higher reading wins.
				if ((this.groupKinds[g] == 0 && this.winTile >= t && this.winTile <= t + 2) || (this.groupKinds[g] != 0 && this.winTile == t))
				{
					this.ScoreGroups(pair, g);
				}
			}
		}

		// 一般手の役と符（winGroup: 和了牌で完成した面子、-1 は単騎待ち）
		private void ScoreGroups(int pair, int winGroup)
		{
			ScoreResult r = new ScoreResult();
			int seqs = 0, concealed = 0, kans = 0, dragons = 0, winds = 0, g, h;
			bool allOuter = true, wideWait = false;
			int fu = 20;
			for (g = 0; g < 4; ++g)
			{
				int t = this.groupTiles[g];
				if (this.groupKinds[g] == 0)
				{
					seqs++;
					// For sequences, all-outer survives only for 1-2-3 (t % 9 == 0) or 7-8-9 (t %
					// 9 == 6).
					if (t % 9 != 0 && t % 9 != 6) allOuter = false;
					continue;
				}
				// 刻子・槓子（ロンで完成した刻子は明刻）
				bool hidden = !this.groupOpen[g] && !(g == winGroup && !this.tsumo);
				// Only triplets that count as concealed here add to the three and four concealed
				// triplet yaku.
				if (hidden) concealed++;
				if (this.groupKinds[g] == 2) kans++;
				if (TileUtil.IsDragonTile(t)) dragons++;
				if (TileUtil.IsWindTile(t)) winds++;
				if (!TileUtil.IsYaochu(t)) allOuter = false;
				// Triplet fu is 2 for simples and 4 for terminals or honors, doubled when
				// concealed and multiplied by 4 for a kan. Example: a concealed honor kan gives 4
				// * 2 * 4 = 32.
				fu += (TileUtil.IsYaochu(t) ? 4 : 2) * (hidden ? 2 : 1) * (this.groupKinds[g] == 2 ? 4 : 1);
			}
			if (!TileUtil.IsYaochu(pair)) allOuter = false;
			// 役満
			if (concealed == 4) AddYakuman(r, "四暗刻");
			if (dragons == 3) AddYakuman(r, "大三元");
			if (winds == 4) AddYakuman(r, "大四喜");
			if (winds == 3 && TileUtil.IsWindTile(pair)) AddYakuman(r, "小四喜");
			if (kans == 4) AddYakuman(r, "四槓子");
			if (!this.open && this.IsNineGates()) AddYakuman(r, "九蓮宝燈");
			this.AddCommonYakuman(r);
			// Any yakuman ends scoring here with fu 0, and normal yaku are not added.
			if (r.Yakuman > 0)
			{
				this.Finish(r, 0);
				return;
			}
			// 平和（門前、順子だけ、役牌でない雀頭、両面待ち）
			if (winGroup >= 0 && this.groupKinds[winGroup] == 0)
			{
				int t = this.groupTiles[winGroup];
				// The wait is two-sided when winning on the low end of a sequence not starting at
				// 7, or on the high end of one not starting at 1. Example: 4-5-6 won on 4 is
				// two-sided, but 7-8-9 won on 7 is not.
				wideWait = (this.winTile == t && t % 9 != 6) || (this.winTile == t + 2 && t % 9 != 0);
			}
			bool yakuhaiPair = TileUtil.IsYakuhaiPair(pair, this.state.RoundWind, this.state.Wind);
			bool pinfu = !this.open && seqs == 4 && !yakuhaiPair && wideWait;
			this.AddCommonYaku(r);
			if (pinfu) AddYaku(r, "平和", 1);
			// 役牌
			for (g = 0; g < 4; ++g)
			{
				if (this.groupKinds[g] != 0)
				{
					h = this.YakuhaiCount(this.groupTiles[g]);
					if (h > 0) AddYaku(r, "役牌 " + TileTables.TileSets.Names[TileData.AllTiles[this.groupTiles[g]]], h);
				}
			}
			// 一盃口・二盃口
			if (!this.open)
			{
				int same = 0;
				for (g = 0; g < 4; ++g)
				{
					// 同じ順子の数を、その順子の最初の１つで数える
					int n = 0;
					for (h = 0; h < 4; ++h)
					{
						if (this.groupKinds[h] == 0 && this.groupTiles[h] == this.groupTiles[g])
						{
							// Each matching sequence adds 1. An earlier identical sequence makes n
							// negative, so each set is counted only at its first member. Example:
							// two equal sequences give same = 1, and four equal sequences give
							// same = 2.
							if (h < g) n = -4;
							n++;
						}
					}
					if (this.groupKinds[g] == 0 && n > 0) same += n / 2;
				}
				if (same >= 2) AddYaku(r, "二盃口", 3);
				else if (same == 1) AddYaku(r, "一盃口", 1);
			}
			// 三色同順・一気通貫・三色同刻
			for (int n = 0; n < 9; ++n)
			{
				// The break stops three-colour straight from being added more than once.
				if (this.HasGroup(0, n) && this.HasGroup(0, n + 9) && this.HasGroup(0, n + 18)) { AddYaku(r, "三色同順", this.open ? 1 : 2); break; }
			}
			for (int n = 0; n < 27; n += 9)
			{
				// Checks for 1-2-3, 4-5-6 and 7-8-9 in each suit.
				if (this.HasGroup(0, n) && this.HasGroup(0, n + 3) && this.HasGroup(0, n + 6)) AddYaku(r, "一気通貫", this.open ? 1 : 2);
			}
			for (int n = 0; n < 9; ++n)
			{
				// Kind 1 in HasGroup matches triplets and kans alike.
				if (this.HasGroup(1, n) && this.HasGroup(1, n + 9) && this.HasGroup(1, n + 18)) AddYaku(r, "三色同刻", 2);
			}
			// 全帯・対々和・三暗刻・三槓子・小三元
			bool honors = false;
			for (int t = 0; t < 34; ++t)
			{
				// Honors are looked for across all tiles, melds included, to choose between the
				// mixed and pure outside-hand yaku.
				if (TileUtil.IsHonorTile(t) && this.allCounts[t] > 0) honors = true;
			}
			if (allOuter && seqs > 0)
			{
				if (honors) AddYaku(r, "混全帯幺九", this.open ? 1 : 2);
				else AddYaku(r, "純全帯幺九", this.open ? 2 : 3);
			}
			if (seqs == 0) AddYaku(r, "対々和", 2);
			if (concealed == 3) AddYaku(r, "三暗刻", 2);
			if (kans == 3) AddYaku(r, "三槓子", 2);
			if (dragons == 2 && TileUtil.IsDragonTile(pair)) AddYaku(r, "小三元", 2);
			// 符
			if (pinfu)
			{
				// Pinfu uses fixed fu: 20 for tsumo and 30 for ron.
				fu = this.tsumo ? 20 : 30;
			}
			else
			{
				// A concealed ron adds 10, tsumo adds 2 and a yakuhai pair adds 2. A wait that is
				// neither two-sided nor on a triplet adds 2.
				if (!this.open && !this.tsumo) fu += 10;
				if (this.tsumo) fu += 2;
				if (yakuhaiPair) fu += 2;
				if (!wideWait && (winGroup < 0 || this.groupKinds[winGroup] == 0)) fu += 2;
				// A bare 20 becomes 30, and other totals round up to ten. Example: 20 + 10 + 4 =
				// 34 becomes 40.
				if (fu == 20) fu = 30;
				fu = (fu + 9) / 10 * 10;
			}
			this.Finish(r, fu);
		}

		// 七対子
		private void ScoreSevenPairs()
		{
			ScoreResult r = new ScoreResult();
			this.AddCommonYakuman(r);
			if (r.Yakuman == 0)
			{
				this.AddCommonYaku(r);
				AddYaku(r, "七対子", 2);
			}
			// Seven pairs is always scored with 25 fu.
			this.Finish(r, 25);
		}

		// 形によらない役満
		private void AddCommonYakuman(ScoreResult r)
		{
			bool honorsOnly = true, terminalsOnly = true, greenOnly = true;
			for (int t = 0; t < 34; ++t)
			{
				if (this.allCounts[t] == 0) continue;
				if (!TileUtil.IsHonorTile(t)) honorsOnly = false;
				if (!TileUtil.IsTerminal(t)) terminalsOnly = false;
				// All-green accepts only the fixed set of six indices listed.
				if (t != 19 && t != 20 && t != 21 && t != 23 && t != 25 && t != 32) greenOnly = false;
			}
			if (honorsOnly) AddYakuman(r, "字一色");
			if (terminalsOnly) AddYakuman(r, "清老頭");
			if (greenOnly) AddYakuman(r, "緑一色");
			// A first-turn tsumo is scored as 天和 for the dealer and 地和 for anyone else.
			if (this.state.FirstTurn && this.tsumo) AddYakuman(r, this.dealer ? "天和" : "地和");
		}

		// 形によらない役
		private void AddCommonYaku(ScoreResult r)
		{
			if (this.riichi)
			{
				// RiichiState decides between single and double riichi. Ippatsu comes either from
				// the argument or from the state.
				bool twice = (this.state.RiichiState == CallState2.DoubleRiichi || this.state.RiichiState == CallState2.DoubleIppatsu);
				AddYaku(r, twice ? "ダブル立直" : "立直", twice ? 2 : 1);
				if (this.ippatsu || this.state.RiichiState == CallState2.Ippatsu || this.state.RiichiState == CallState2.DoubleIppatsu) AddYaku(r, "一発", 1);
			}
			if (!this.open && this.tsumo) AddYaku(r, "門前清自摸和", 1);
			if (this.state.Haitei) AddYaku(r, this.tsumo ? "海底摸月" : "河底撈魚", 1);
			if (this.state.Rinshan && this.tsumo) AddYaku(r, "嶺上開花", 1);
			if (this.state.Chankan && !this.tsumo) AddYaku(r, "槍槓", 1);
			if (this.state.FirstTurn && !this.tsumo) AddYaku(r, "人和", 5);
			bool simples = true, outer = true, honors = false;
			int suits = 0;
			for (int t = 0; t < 34; ++t)
			{
				if (this.allCounts[t] == 0) continue;
				if (TileUtil.IsYaochu(t)) simples = false; else outer = false;
				// Each suit sets its own bit (1, 2 or 4). A single bit means one suit only, which
				// enables the flush yaku.
				if (TileUtil.IsHonorTile(t)) honors = true; else suits |= 1 << (t / 9);
			}
			if (simples) AddYaku(r, "断幺九", 1);
			if (outer) AddYaku(r, "混老頭", 2);
			if (suits == 1 || suits == 2 || suits == 4)
			{
				if (honors) AddYaku(r, "混一色", this.open ? 2 : 3);
				else AddYaku(r, "清一色", this.open ? 5 : 6);
			}
		}

		// 九蓮宝燈（一色で 1112345678999 ＋１枚）
		private bool IsNineGates()
		{
			for (int s = 0; s < 27; s += 9)
			{
				int n = 0;
				bool ok = true;
				for (int i = 0; i < 9; ++i)
				{
					n += this.allCounts[s + i];
					// Each suit needs at least three 1s, three 9s and one of every rank between,
					// and 14 tiles in total in that suit.
					if (this.allCounts[s + i] < ((i == 0 || i == 8) ? 3 : 1)) ok = false;
				}
				if (ok && n == 14) return true;
			}
			return false;
		}

		// その面子があるか（kind 0 順子、1 刻子か槓子）
		private bool HasGroup(int kind, int tile)
		{
			for (int g = 0; g < 4; ++g)
			{
				// Matches the tile and whether the group is a sequence.
				if (this.groupTiles[g] == tile && (this.groupKinds[g] == 0) == (kind == 0)) return true;
			}
			return false;
		}

		// 役牌の翻数（三元牌、自風、場風）
		private int YakuhaiCount(int t)
		{
			int n = TileUtil.IsDragonTile(t) ? 1 : 0;
			// Wind tiles start at index 27, so seat and round wind each add one and a double wind
			// adds two. Dragons add one.
			if (t == 27 + (int)this.state.Wind) n++;
			if (t == 27 + (int)this.state.RoundWind) n++;
			return n;
		}

		private static void AddYaku(ScoreResult r, string name, int han)
		{
			r.Yaku.Add(name);
			r.YakuHan.Add(han);
			r.Han += han;
		}

		private static void AddYakuman(ScoreResult r, string name)
		{
			r.Yaku.Add(name);
			r.YakuHan.Add(13);
			r.Yakuman++;
		}

		// ドラを加えて点数を出し、一番高い分け方を残す
		private void Finish(ScoreResult r, int fu)
		{
			r.Fu = fu;
			int basePoints = 0;
			if (r.Yakuman > 0)
			{
				r.Han = 13 * r.Yakuman;
				// Each yakuman counts as 13 han and 8000 base points.
				basePoints = 8000 * r.Yakuman;
			}
			else if (r.Han > 0)
			{
				// Dora are counted only when there is at least one yaku. Red tiles add to dora
				// from the indicators, and ura dora are counted only with riichi.
				r.Dora = this.state.RedCount + this.CountDora(Game.tileWall.DoraTiles);
				if (this.riichi)
				{
					r.Dora += this.CountDora(Game.tileWall.UraDoraTiles);
				}
				r.Han += r.Dora;
				if (r.Han >= 13) basePoints = 8000;
				else if (r.Han >= 11) basePoints = 6000;
				else if (r.Han >= 8) basePoints = 4000;
				else if (r.Han >= 6) basePoints = 3000;
				else basePoints = System.Math.Min(2000, fu << (r.Han + 2));
			}
			r.Points = (basePoints * (this.dealer ? 6 : 4) + 99) / 100 * 100;
			// Equal points are broken by higher han; otherwise the earlier result stays.
			if (r.Points > this.result.Points || (r.Points == this.result.Points && r.Han > this.result.Han))
			{
				this.result = r;
			}
		}

		// 表示牌から決まったドラの枚数
		private int CountDora(int[] doraTiles)
		{
			int n = 0;
			for (int i = 0; i < Game.tileWall.DoraCount; ++i)
			{
				// Indicator values are mapped through ScoreCalculator.TileIndex, and negative
				// entries are skipped. Each remaining index adds every copy of that kind, melds
				// included.
				int t = ScoreCalculator.TileIndex[doraTiles[i] % 64];
				if (t >= 0) n += this.allCounts[t];
			}
			return n;
		}
	}
}
