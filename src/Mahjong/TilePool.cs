using System;

namespace Mahjong
{
	/// <summary>
	/// 打牌・鳴き・和了を決めるプレイヤー（人間の TurnController、AI の TileCounter の基底）
	/// 決めた結果は自分（FogSource）の action・actionTile・Melds に置く
	/// </summary>
	public abstract class TilePool
	{
		protected GameTable table;			// 卓
		protected FogSource player;			// 自分
		protected HandAnalyzer hand;		// 自分の手牌
		protected HandEvaluator advisor;	// 捨て牌の評価
		protected Character settings;		// 自分のキャラ（能力）
		protected int seat;					// 席
		protected int drawnTile;			// ツモ牌
		protected int[] tileCounts;			// 種類ごとの枚数（作業用）

		public TilePool()
		{
			this.advisor = new HandEvaluator();
			// 47 entries, indexes 0 to 46, matching the kinds the AI loops over.
			this.tileCounts = new int[47];
		}

		/// <summary>
		/// リーチの状態（自分のリーチ状態）
		/// </summary>
		protected MahjongCore.CallState2 riichiState
		{
			// Reads through to player, so OnEnter must have run first.
			get { return this.player.Outcome; }
		}

		/// <summary>
		/// 判定結果
		/// </summary>
		protected MahjongCore.CallState resultKind
		{
			// Write-only. Decisions go straight to player.action, which is why overrides return
			// player.action.
			set { this.player.action = value; }
		}

		/// <summary>
		/// 打牌する牌
		/// </summary>
		protected int resultTile
		{
			set { this.player.actionTile = value; }
		}

		/// <summary>
		/// 鳴きの牌をまとめて設定する
		/// </summary>
		protected int resultExtra
		{
			set { this.player.actionExtra = value; }
		}

		/// <summary>
		/// 鳴き・槓の牌（[0] 鳴いた牌・暗槓の牌、[3] 加槓の牌）
		/// </summary>
		protected int[] callTiles
		{
			// Returns the player's own Melds array, so writing an element changes the player's
			// melds directly.
			get { return this.player.Melds; }
		}

		/// <summary>
		/// ツモ牌とリーチの状態を設定する
		/// </summary>
		protected void SetRiichiState(int tile, MahjongCore.CallState2 state)
		{
			// drawnTile is what WantsWin and the AI's kan and riichi checks read.
			this.drawnTile = tile;
			this.player.Outcome = state;
		}

		/// <summary>
		/// 対局開始
		/// </summary>
		public virtual void Think()
		{
			// Set here before any round. OnEnter later overwrites it with the table it is given.
			this.table = Game.gameTable;
			this.drawnTile = 0;
		}

		/// <summary>
		/// 局開始
		/// </summary>
		public void StartRound(FogSource seatPlayer)
		{
			this.OnEnter(Game.gameTable, seatPlayer);
		}

		/// <summary>
		/// 局終了
		/// </summary>
		public void EndRound()
		{
			this.OnExit(this.player);
		}

		/// <summary>
		/// 席に着く（卓・自分・手牌・キャラを覚える）
		/// </summary>
		public virtual void OnEnter(GameTable gameTable, FogSource seatPlayer)
		{
			this.table = gameTable;
			this.player = seatPlayer;
			this.hand = seatPlayer.Hand;
			this.seat = seatPlayer.Seat;
			this.settings = seatPlayer.CurrentCharacter;
			this.drawnTile = 0;
		}

		/// <summary>
		/// 席を離れる（局の終わり）
		/// </summary>
		public virtual void OnExit(FogSource seatPlayer)
		{
			this.drawnTile = 0;
		}

		/// <summary>
		/// 能力を使った後：評価をやり直して表示を更新する
		/// </summary>
		public virtual void ApplySkill()
		{
			// Re-runs evaluation with the player's current Arrange mode, then redraws every view
			// so the new values appear.
			this.advisor.Initialize(this.player, this.player.Arrange, false);
			this.table.RefreshAllViews();
		}

		/// <summary>
		/// 他家のリーチを知る（人間は卓を見て自分で判断する）
		/// </summary>
		public virtual void ReadCall(FogSource from)
		{
		}

		/// <summary>
		/// 対局の終わり（人間は何もしない）
		/// </summary>
		public virtual void ResetAfterCall()
		{
		}

		/// <summary>
		/// ツモ牌で和了したいか
		/// </summary>
		public virtual bool WantsWin()
		{
			// Before any draw, drawnTile is 0.
			return this.player.CanTsumo(this.drawnTile);
		}

		/// <summary>
		/// 牌の説明（AI の評価）
		/// </summary>
		public virtual string GetName(int tile)
		{
			return this.advisor.FormatTileInfo(tile);
		}

		/// <summary>
		/// 牌の安全度の説明（誰かがリーチしているとき）
		/// </summary>
		public virtual string GetTileSafetyText(int tile)
		{
			// Only while PendingDeposits is above 0. Otherwise it returns null, and TileLayer
			// hides itself.
			if (this.table.PendingDeposits > 0)
			{
				return "牌安全値 = " + this.advisor.GetMinSafety(tile);
			}
			return null;
		}

		/// <summary>
		/// 操作の種類
		/// </summary>
		public abstract GameData.PlayMode GetPlayMode();

		/// <summary>
		/// ツモ後の判定（打牌は DrawCount、槓の牌は Melds に置く）
		/// </summary>
		public abstract MahjongCore.CallState Decide(int tile);

		/// <summary>
		/// 他家の打牌への応答（ロン・ポン・チー・大明槓、鳴きの牌は Melds に置く）
		/// </summary>
		public abstract MahjongCore.CallState DecideWin(FogSource from, int tile);

		/// <summary>
		/// 他家の暗槓への応答
		/// </summary>
		public abstract MahjongCore.CallState DecideKan(int tile);

		/// <summary>
		/// 他家の加槓への応答（槍槓）
		/// </summary>
		public abstract MahjongCore.CallState DecideRobbingKan(int tile);

		/// <summary>
		/// リーチ宣言牌を選ぶ（選ばなければ -1）
		/// </summary>
		public abstract int WaitForInput();

		/// <summary>
		/// 鳴いた後の打牌を選ぶ
		/// </summary>
		public abstract int ChooseDiscard();
	}
}
