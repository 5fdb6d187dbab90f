/*
 * Holds the special-ability state for one panel and sends ability descriptions to the shared
 * action scene. ApplyAbilities reads a character's flag word. It turns each known bit into display
 * flags on the player. For a seat 0 player it also sets the panel's own sight flags, up to three
 * description lines and an instant-ability title. ResetAbilities clears the same state without
 * checking a seat and writes placeholder texts. The SetAbilityLine methods let callers write a
 * single line, but only for seat 0.
 */
using static Mahjong.GameData;
using TileCodes;
using MahjongCore;

namespace Mahjong
{
    /// <summary>純粋に特殊能力のデータだけ入れるクラス</summary>
    public class AbilityPanel
    {
        /// <summary>
        /// Last player passed to ApplyAbilities or ApplySimpleAbility.
        /// </summary>
        private FogSource target;
        /// <summary>
        /// Sight and reading flags for the seat 0 player. ApplyAbilities sets them from the flag
        /// bits, the difficulty and the wide-screen setting, and both ApplyAbilities and
        /// ResetAbilities clear them first.
        /// </summary>
        public bool NextDrawPredicted;
        public bool NextNextDrawPredicted;
        public bool ReadsOpponentShanten;
        public bool ReadsOpponentWaits;
        public bool CanSeeHands;
        public bool CanSeeDiscards;
        public bool CanSeeDraws;
        public bool CanSeeWaits;
        public bool HasSpecialAbility;
        /// <summary>
        /// Backing field for LuckBonus. ApplyAbilities and ResetAbilities both set it to 0, and
        /// nothing in this class raises it.
        /// </summary>
        private int luckBonus;
        public bool HasAbility;
		/// <summary>
		/// Other seats leave this unchanged. For seat 0, ApplyAbilities ends with it true only when
		/// GetCharacterOffset returns 0.
		/// </summary>
		private bool instantAbility;
		private bool suddenBonus;

		//------------------------------------------------------------
		//プロパティ
		//------------------------------------------------------------

		public bool IsWaitReadable{get{return this.CanSeeWaits;}set{this.CanSeeWaits = value;}}

		public int LuckBonus{get{return this.luckBonus;}set{this.luckBonus = value;}}
        
		public bool InstantAbility{get{return this.instantAbility;}set{this.instantAbility = value;}}
        
		public bool SuddenBonus{get{return this.suddenBonus;}set{this.suddenBonus = value;}}

		//------------------------------------------------------------
		//機能
		//------------------------------------------------------------

        /// <summary>能力説明を表示する</summary>
        /// <param name="player">キャラ</param>
        /// <param name="name">能力名</param>
        public void SetAbilityLine1(FogSource player, string name)
        {
            // Other seats fall through with no change, so the shown line always belongs to seat
            // 0's character.
            if (player.Seat == 0)
            {
                // 自分が対象なら
                Game.actionScene.SetConstantAbilityText1(name);
            }
        }

        /// <summary>能力説明を表示する</summary>
        /// <param name="player">キャラ</param>
        /// <param name="name">能力名</param>
        public void SetAbilityLine2(FogSource player, string name)
        {
            // Same seat rule as SetAbilityLine1, applied to the second line.
            if (player.Seat == 0)
            {
                // 自分が対象なら
                Game.actionScene.SetConstantAbilityText2(name);
            }
        }

        /// <summary>能力説明を表示する</summary>
        /// <param name="player">キャラ</param>
        /// <param name="name">能力名</param>
        public void SetAbilityLine3(FogSource player, string name)
        {
            // Same seat rule as SetAbilityLine1, applied to the third line.
            if (player.Seat == 0)
            {
                // 自分が対象なら
                Game.actionScene.SetConstantAbilityText3(name);
            }
        }

        /// <summary>リセットする</summary>
        public void ResetAbilities()
        {
            // Clears every flag and counter for any seat, then writes placeholder texts to the
            // three lines and the title and sets remaining uses to 0. ApplyAbilities instead
            // blanks the lines with null.
            this.luckBonus = 0;
            this.HasAbility = false;
            this.instantAbility = false;
            this.suddenBonus = false;

            this.NextDrawPredicted = false;
            this.NextNextDrawPredicted = false;
            this.ReadsOpponentShanten = false;
            this.ReadsOpponentWaits = false;
            this.CanSeeHands = false;
            this.CanSeeDiscards = false;
            this.CanSeeDraws = false;
			this.CanSeeWaits = false;
			this.HasSpecialAbility = false;
            Game.actionScene.SetConstantAbilityText1("常時発動中能力説明1");
            Game.actionScene.SetConstantAbilityText2("常時発動中能力説明2");
            Game.actionScene.SetConstantAbilityText3("常時発動中能力説明3");
            Game.actionScene.SetInstantAbilityTitle("瞬発特殊能力の説明");
            Game.actionScene.SetRemainingUses(0);
        }

        /// <summary>能力を適用する</summary>
        /// <param name="player">キャラ</param>
        public void ApplyAbilities(FogSource player)
        {
            this.target = player;
            this.luckBonus = 0;
            this.HasAbility = false;
            // Only a seat 0 player reaches this, and the seat 0 block below clears the field again
            // regardless of the offset.
            if (player.Seat == 0 && player.CurrentCharacter.AdjustedOffsetY > 0)
            {
                // 自分が対象なら
                this.instantAbility = false;
            }
            this.suddenBonus = false;
            // Player-side flags are cleared before the bit walk, so only bits present in this
            // call's flag word stay set.
            uint flags = player.GetCharacterFlags();
			player.ShowDanger = false;
			player.ShowWaits = false;
			player.ShowTiles = false;
			player.ShowSafety = false;
			player.EarlyBonus = false;
			player.MidBonus = false;
			player.LateBonus = false;
			player.FinalBonus = false;
            // Each mask in AbilityMasks has a single bit, so bit is either 0 or that mask's value,
            // and each set bit reaches its case once. Bits 0x100, 0x400 and 0x10000 and above have
            // no case here and only matter in the seat 0 block. Example: flags 0x0C set ShowWaits
            // through 0x4, then ShowWaits and ShowTiles through 0x8.
            for (int i = 0; i < AbilityPanel.AbilityMasks.Length; i++)
            {
                uint bit = flags & AbilityPanel.AbilityMasks[i];
                switch (bit)
                {
                case 0x1:
					player.ShowDanger = true;
                    break;
                case 0x4:
					player.ShowWaits = true;
                    break;
                case 0x8:
					player.ShowWaits = true;
					player.ShowTiles = true;
                    break;
                case 0x10:
					player.ShowSafety = true;
                    break;
                case 0x20:
					player.EarlyBonus = true;
                    break;
                case 0x40:
					player.MidBonus = true;
                    break;
                case 0x80:
					player.LateBonus = true;
                    break;
                case 0x200:
					player.FinalBonus = true;
                    break;
                }
            }
            // The panel's own flags and the scene texts change only for seat 0. This block clears
            // them first so a previous character's abilities don't stay set.
            if (player.Seat == 0)
            {
                this.luckBonus = 0;
                this.HasAbility = false;
                this.instantAbility = false;
                this.suddenBonus = false;
                this.NextDrawPredicted = false;
                this.NextNextDrawPredicted = false;
                this.ReadsOpponentShanten = false;
                this.ReadsOpponentWaits = false;
                this.CanSeeHands = false;
                this.CanSeeDiscards = false;
                this.CanSeeDraws = false;
				this.CanSeeWaits = false;
				this.HasSpecialAbility = false;
                Game.actionScene.SetConstantAbilityText1(null);
                Game.actionScene.SetConstantAbilityText2(null);
                Game.actionScene.SetConstantAbilityText3(null);
                for (int j = 0; j < AbilityPanel.AbilityMasks.Length; j++)
                {
                    uint bit = flags & AbilityPanel.AbilityMasks[j];
                    switch (bit)
                    {
                    case 0x80:
                        break;
                    case 0x1:
                        Game.actionScene.SetConstantAbilityText1("テンパイすると嶺上開花でツモ");
                        Game.actionScene.SetConstantAbilityText2("配牌時4枚そろう可能性が高い");
                        break;
                    case 0x4:
                        this.NextDrawPredicted = true;
                        Game.actionScene.SetConstantAbilityText1("次ツモ予測 →");
                        break;
                    case 0x8:
                        this.NextDrawPredicted = true;
                        this.NextNextDrawPredicted = true;
                        Game.actionScene.SetConstantAbilityText1("次ツモ予測 →");
                        Game.actionScene.SetConstantAbilityText2("その次ツモ予測");
                        break;
                    case 0x10:
                        Game.actionScene.SetConstantAbilityText1("鳴くと他人の運を吸収する");
                        break;
                    case 0x20:
                        Game.actionScene.SetConstantAbilityText1("東場運UP 南場運DOWN");
                        break;
                    case 0x40:
                        Game.actionScene.SetConstantAbilityText1("南場運UP");
                        break;
                    default:
                        switch (bit)
                        {
                        case 0x100:
                            Game.actionScene.SetConstantAbilityText1("初心者のバカツキ状態");
                            break;
                        case 0x200:
                            Game.actionScene.SetConstantAbilityText1("テンパイで海底にあがり牌");
                            break;
                        case 0x400:
                            this.CanSeeHands = true;
                            this.CanSeeDiscards = true;
                            this.CanSeeDraws = true;
							this.CanSeeWaits = true;
							this.HasSpecialAbility = true;
                            Game.actionScene.SetConstantAbilityText1("コンピュータサポート");
                            break;
                        default:
                            switch (bit)
                            {
                            case 0x10000:
                                Game.actionScene.SetConstantAbilityText1("他家の向聴数を読みます");
                                this.ReadsOpponentShanten = true;
                                break;
                            case 0x20000:
                                Game.actionScene.SetConstantAbilityText1("テンパイ時の待ち牌を読みます");
                                this.ReadsOpponentWaits = true;
                                break;
                            case 0x40000:
                                this.CanSeeHands = true;
                                break;
                            case 0x80000:
                                this.CanSeeDiscards = true;
                                break;
                            case 0x100000:
                                this.CanSeeDraws = true;
								break;
							case 0x200000:
								this.CanSeeWaits = true;
                                break;
                            case 0x400000:
								this.HasSpecialAbility = true;
                                break;
                            }
                            break;
                        }
                        break;
                    }
                }
                // GetCharacterOffset picks the instant-ability title. Only kind 0 sets
                // instantAbility. Values without a case, such as 7 or 10, leave the title from
                // earlier calls in place.
                int instantKind = player.GetCharacterOffset();
                switch (instantKind)
                {
                case 0:
                    this.instantAbility = true;
                    Game.actionScene.SetInstantAbilityTitle("瞬発特殊能力を持っていません");
                    break;
                case 1:
                    Game.actionScene.SetInstantAbilityTitle("次局、西４枚+運UP");
                    break;
                case 2:
                    Game.actionScene.SetInstantAbilityTitle("のどっち覚醒モードになる");
                    break;
                case 3:
                    Game.actionScene.SetInstantAbilityTitle("タコスを食べて運UP");
                    break;
                case 4:
                    Game.actionScene.SetInstantAbilityTitle("有効リーチで一発ツモ");
                    break;
                case 5:
                    Game.actionScene.SetInstantAbilityTitle("他家のあがり牌を読む");
                    break;
                case 6:
                    Game.actionScene.SetInstantAbilityTitle("他家ツモの手進みを5巡止める");
                    break;
                case 8:
                    Game.actionScene.SetInstantAbilityTitle("一巡の間、他家の手牌を読む");
                    break;
                case 9:
                    Game.actionScene.SetInstantAbilityTitle("他家の運を吸収する");
                    break;
                case 11:
                    Game.actionScene.SetInstantAbilityTitle("ニャー鳴、運大幅にUP");
                    break;
                case 12:
                    Game.actionScene.SetInstantAbilityTitle("有効リーチで一発ツモ");
                    break;
                case 13:
                    Game.actionScene.SetInstantAbilityTitle("ステルス発動、3巡誰も鳴けない");
                    break;
                case 14:
                    Game.actionScene.SetInstantAbilityTitle("次局に、初心者のバカツキ");
                    break;
                }
                // Difficulty Slot13 and the wide-screen setting run after the bit walk and only
                // add flags, so the character's bits can't undo them. Wide screen also turns on
                // both opponent readings.
                if (Game.viewController.GetDifficulty() == SlotKind.Slot13)
                {
					this.CanSeeHands = true;
					this.CanSeeDiscards = true;
					this.CanSeeDraws = true;
					this.CanSeeWaits = true;
					this.HasSpecialAbility = true;
                }
                if (Game.wideScreen)
                {
					this.ReadsOpponentShanten = true;
					this.ReadsOpponentWaits = true;
					this.CanSeeHands = true;
					this.CanSeeDiscards = true;
					this.CanSeeDraws = true;
					this.CanSeeWaits = true;
					this.HasSpecialAbility = true;
                }
            }
        }

        /// <summary>能力を簡易適用する</summary>
        /// <param name="player">キャラ</param>
        public void ApplySimpleAbility(FogSource player)
        {
            // Unlike ApplyAbilities, this changes no flags or texts here and hands the work to the
            // player object.
            this.target = player;
            player.ApplyCharacterSkill();
        }

        /// <summary>能力ビットのテーブル</summary>
        private static uint[] AbilityMasks = new uint[]
		{
            1u,
            4u,
            8u,
            16u,
            32u,
            64u,
            128u,
            256u,
            512u,
            1024u,
            65536u,
            131072u,
            262144u,
            524288u,
            1048576u,
            2097152u,
            4194304u
        };
    }
}
