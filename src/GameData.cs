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

        public static int[,] TilePairs = { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }, { 4, 5 }, { 5, 6 }, { 8, 7 }, { 7, 8 }, { 9, 9 }, { 6, 10 }, { 10, 11 }, { 11, 12 }, { 13, 13 }, { 12, 14 }, { 14, 15 }, { 15, 16 }, { 16, 17 }, { 17, 18 }, { 18, 19 }, { 19, 20 }, { 20, 78 }, { 21, 79 }, { 22, 80 }, { 23, 70 }, { 24, 71 }, { 25, 72 }, { 26, 73 }, { 27, 74 }, { 28, 75 }, { 29, 76 }, { 30, 77 } };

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
            Op32,
            Op33,
            Op34,
            Op35,
            Op36,
            Op37,
            Op38,
            Op39,
            Op40,
            Op41,
            Op42,
            Op43,
            Op44,
            Op45,
            Op46,
            Op47,
            Op48,
            Op49,
            Ext0 = 7340032,
            Ext1,
            Ext2,
            Ext3,
            Ext4,
            Ext5,
            Ext6,
            Ext7,
            Ext8,
            Ext9,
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
