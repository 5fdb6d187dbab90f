/*
 * Gives sprites, tiles and dice a texture, a source rectangle in bounds and a same-sized
 * displayArea at the origin. LoadImages must run first, since the other methods copy its two
 * texture fields. Attach works out seat, direction and face from displayId, Flags and Kind.
 */
using System.Drawing;
using Microsoft.DirectX.Direct3D;

namespace Mahjong
{
    // 牌・サイコロ・点棒・マークの画像（テクスチャと切り出し範囲）を割り当てる
    //   Image\牌.png   ：1段目 立てた牌の表（牌番号順、幅24）、2段目 立てた牌の裏、
    //                    3段目 横にした牌の表（幅34）、4段目 横にした牌の裏
    //   Image\点棒.png ：サイコロの目（16×16）、リーチ棒（横 80×8、縦 8×80）、積み棒（40×8）、
    //                    中央の表示（24×24）、牌のマーク（12×8）
    public class TileImageLayout
    {
        private const int TileWidth = 24;
        private const int TileHeight = 34;
        private const int DieSize = 16;

        private Texture tileTexture;

        private Texture itemTexture;

        //牌とサイコロの画像を読む
        public void LoadImages()
        {
            this.tileTexture = TextureCache.LoadTexture("Image\\牌.png", 0x0000FFFF);
            this.itemTexture = TextureCache.LoadTexture("Image\\点棒.png", 0x0000FFFF);
        }

        //点棒・中央の表示・マークの画像
        public void Register(AnimatedSprite sprite)
        {
            int id = sprite.displayId;
            sprite.texture = this.itemTexture;
            // Ids not listed below fall to the mark branch; for example, id 7 gives x 144 + (7 %
            // 4) × 12 = 180.
            if (id == 44 || id == 46)
            {
                //左右の席の前のリーチ棒（縦）
                sprite.bounds = new Rectangle(0, 24, 8, 80);
            }
            else if (id == 26 || id == 43 || id == 45)
            {
                //リーチ棒（横）
                sprite.bounds = new Rectangle(0, DieSize, 80, 8);
            }
            else if (id == 12 || id == 13)
            {
                //積み棒・供託棒の数
                sprite.bounds = new Rectangle(80, DieSize, 40, 8);
            }
            else if (id >= 1 && id <= 6)
            {
                //中央の表示
                sprite.bounds = new Rectangle((id - 1) * 24, 104, 24, 24);
            }
            else
            {
                //牌のマーク（リーチ・鳴き）
                sprite.bounds = new Rectangle(144 + (id % 4) * 12, 104, 12, 8);
            }
            sprite.displayArea = new Rectangle(0, 0, sprite.bounds.Width, sprite.bounds.Height);
        }

        //牌の絵柄：牌番号、表裏（DrawMode）、向き（席と横向きの 0x80）
        public void Attach(TileSprite tile)
        {
            int id = tile.displayId;
            int seat = 0;
            // Each of seats 1 to 3 has three displayId ranges; any id outside them counts as seat
            // 0.
            if ((id >= 61 && id < 75) || (id >= 119 && id < 135) || (id >= 194 && id < 221))
            {
                seat = 1;
            }
            else if ((id >= 75 && id < 89) || (id >= 135 && id < 151) || (id >= 221 && id < 248))
            {
                seat = 2;
            }
            else if ((id >= 89 && id < 103) || (id >= 151 && id < 167) || (id >= 248 && id < 275))
            {
                seat = 3;
            }
            // Seats 1 and 3 lie sideways by default, and flag 0x80 flips that: seat 1 with the
            // flag set is drawn upright.
            bool sideways = ((seat % 2) == 1) != ((tile.Flags & 0x80) != 0);
            // FaceDown always shows the back, and Standing shows the face only for seat 0.
            bool face = tile.Kind != DrawMode.FaceDown && (tile.Kind != DrawMode.Standing || seat == 0);
            // Flags % 64 separates the tile code from the 0x80 flag: 0x85 gives code 5.
            int code = tile.Flags % 64;
            if (sideways)
            {
                // Sideways cells are 34 by 24: code 5 face up gives x 170, y 68, and every back
                // uses x 0, y 92.
                tile.bounds = new Rectangle(face ? code * TileHeight : 0, TileHeight * 2 + (face ? 0 : TileWidth), TileHeight, TileWidth);
            }
            else
            {
                // Upright cells are 24 by 34: code 5 face up gives x 120, y 0, and every back uses
                // x 0, y 34.
                tile.bounds = new Rectangle(face ? code * TileWidth : 0, face ? 0 : TileHeight, TileWidth, TileHeight);
            }
            tile.texture = this.tileTexture;
            tile.displayArea = new Rectangle(0, 0, tile.bounds.Width, tile.bounds.Height);
        }

        //サイコロの目
        public void UpdateBounds(Die die)
        {
            die.texture = this.itemTexture;
            // Faces 1 to 6 sit in one row: face 4 gives x 48.
            die.bounds = new Rectangle((die.Face - 1) * DieSize, 0, DieSize, DieSize);
            die.displayArea = new Rectangle(0, 0, DieSize, DieSize);
        }
    }
}
