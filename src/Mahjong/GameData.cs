/*
 * Enumerations and one table shared across the game: UpdateResult is the value widget hooks
 * return, CommandKind and OpCode name commands and UI operations, and SlotKind and LayerKind name
 * slots and layers. Several members are aliases that share a value with a numbered member. In C#,
 * an alias does not shift the numbering of the members after it.
 */
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Mahjong;

namespace Mahjong
{
    public class GameData
    {
        public GameData()
        {
        }

        /// <summary>
        /// DisplayBase hooks return Continue by default.
        /// </summary>
        public enum UpdateResult
        {
            Continue,
            Finish
        }

        public enum PlayMode
        {
            Manual,
            Auto,
            Demo
        }

        public enum CommandKind
        {
            /// <summary>
            /// Unset is -1, below the values Idle through EndRound, which run from 0 to 14.
            /// </summary>
            Unset = -1,
            Idle = 0,
            Draw = 1,
            Discard = 2,
            Pon = 3,
            Chi = 4,
            Kan = 5,
            Riichi = 6,
            Tsumo = 7,
            Ron = 8,
            Pass = 9,
            Skip = 10,
            Wait = 11,
            Reveal = 12,
            ResetRound = 13,
            EndRound = 14
        }

        /// <summary>
        /// Holds the same 31 pairs as Game.tilePairs, but in a separate array.
        /// </summary>
        public static int[,] CharacterButtons = { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }, { 4, 5 }, { 5, 6 }, { 8, 7 }, { 7, 8 }, { 9, 9 }, { 6, 10 }, { 10, 11 }, { 11, 12 }, { 13, 13 }, { 12, 14 }, { 14, 15 }, { 15, 16 }, { 16, 17 }, { 17, 18 }, { 18, 19 }, { 19, 20 }, { 20, 78 }, { 21, 79 }, { 22, 80 }, { 23, 70 }, { 24, 71 }, { 25, 72 }, { 26, 73 }, { 27, 74 }, { 28, 75 }, { 29, 76 }, { 30, 77 } };

        public enum LayerKind
        {
            Front,
            Back
        }

        public enum SlotKind
        {
            Slot0,
            Slot1,
            Slot2,
            Slot3,
            /// <summary>
            /// An alias: Tournament equals Slot3 (3), and Slot4 after it still gets 4.
            /// </summary>
            Tournament = Slot3,		// 団体戦
            Slot4,
            Slot5,
            Slot6,
            Slot7,
            Slot8,
            Slot9,
            Slot10,
            Slot11,
            Slot12,
            Slot13,
            /// <summary>
            /// Also an alias, equal to Slot13 (13); Slot14 follows as 14.
            /// </summary>
            CRの_5巡目場ツモ禁止 = Slot13,		// 弱い
            Slot14,
            Slot15
        }

        public enum OpCode
        {
            Op0 = 0,
            Op1,
            Op2,
            Op3,
            Op4,
            Op5,
            Op6,
            Op7,
            Op8,
            Op9,
            Op10,
            Op11,
            Op12,
            Op13,
            Op14,
            Op15,
            Op16,
            Op17,
            Op18,
            Op19,
            Op20,
            Op21,
            Op22,
            Op23,
            Op24,
            Op25,
            Op26,
            Op27,
            Op28,
            Op29,
            Op30,
            Op31,
            /// <summary>
            /// None is an alias for Op31 (31). In the same way, Decide is 35, Back 37, Yes 38, No
            /// 39, Ok 40, Load 42, Save 43, Quit 44, Retry 45 and Cancel 48.
            /// </summary>
            None = Op31,		// 操作なし
            Op32,
            Op33,
            Op34,
            Op35,
            Decide = Op35,		// 決定
            Op36,
            Op37,
            Back = Op37,		// 戻る
            Op38,
            Yes = Op38,		// はい
            Op39,
            No = Op39,		// いいえ
            Op40,
            Ok = Op40,		// OK
            Op41,
            Op42,
            Load = Op42,		// ロード
            Op43,
            Save = Op43,		// セーブ
            Op44,
            Quit = Op44,		// 終了
            Op45,
            Retry = Op45,		// リトライ
            Op46,
            Op47,
            Op48,
            Cancel = Op48,		// 右クリック
            Op49,
            /// <summary>
            /// Set explicitly to 50, directly after Op49, and the names after it count up from
            /// there. So TeamSelect5 is 54, MoveForward1 55, Title 59, ClearSlot0 60, OpenMenu 65,
            /// MenuItem1 67, Skip 72 and FreeBattle 77.
            /// </summary>
            TeamSelect1 = 50,		// 高校選択
            TeamSelect2,
            TeamSelect3,
            TeamSelect4,
            TeamSelect5,
            MoveForward1,		// 順番を前へ
            MoveForward2,
            MoveForward3,
            MoveForward4,
            Title,
            ClearSlot0,		// 自由対戦の席クリア
            ClearSlot1,
            ClearSlot2,
            ClearSlot3,
            ClearActions,
            OpenMenu,		// シナリオのメニュ
            GamePage,		// 次のページ
            MenuItem1,		// 選択肢
            MenuItem2,
            MenuItem3,
            MenuItem4,
            MenuItem5,
            Skip,
            Exit,
            ReturnToTitle,
            TeamBattle,		// メインメニュー：団体戦
            Individual,		// 個人戦
            FreeBattle,		// 自由対戦
            /// <summary>
            /// A second block starts at 7340032. Each alias shares the value of the ExtN just
            /// before it, so Chi is 7340033, Riichi 7340036 and Status (Ext9) 7340041.
            /// </summary>
            Ext0 = 7340032,
            Menu = Ext0,		// メニュ
            Ext1,
            Chi = Ext1,		// チー
            Ext2,
            Pon = Ext2,		// ポン
            Ext3,
            Kan = Ext3,		// カン
            Ext4,
            Riichi = Ext4,		// リーチ
            Ext5,
            Tsumo = Ext5,		// ツモ
            Ext6,
            Ron = Ext6,		// ロン
            Ext7,
            Next = Ext7,		// 次へ
            Ext8,
            Ext9,
            Status = Ext9,		// 能力発動
            Ext10,
            Ext11,
            Ext12,
            Ext13,
            Ext14,
            Ext15,
            Ext16,
            Ext17,
            Ext18,
            Ext19,
            Ext20,
            Ext21,
            Ext22,
            Ext23,
            Ext24,
            Ext25,
            Ext26,
            Ext27
        }
    }
}
