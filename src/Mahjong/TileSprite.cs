/*
 * Draws one tile sprite plus the extra effects its flag bits ask for. SetTile stores the flags and
 * draw mode, attaches the texture, places the tile through the layout, and creates the glow and
 * shock sprites on first use. Update pulses the tint of those effect sprites and moves them with
 * the tile. DrawSprite layers the shock effect, the tile with a tint picked from the flags,
 * markers, a three-tile hover preview, and the glow on top. Marker and preview sprites are static
 * and shared by every instance, and RegisterResources registers the markers with the tile image
 * store.
 */
namespace Mahjong
{
    using Microsoft.DirectX;
    using System;
    using System.Drawing;
    
    
    public class TileSprite : DisplayBase
    {
        
        /// <summary>
        /// Bit field passed to SetTile. The bits tested here are 8, 9, 10, 11, 12, 13, 14 to 15,
        /// 16, 18 and 19 (values 256 up to 524288).
        /// </summary>
        private int flags;
        
        private DrawMode kind;
        
        /// <summary>
        /// Draw count that drives the two-colour blink in DrawSprite.
        /// </summary>
        private int blinkCounter;
        
        /// <summary>
        /// Frame counter for the pulse, reset to 0 at 60. The glow and shock blocks in Update both
        /// advance it.
        /// </summary>
        private int glowCounter;
        
        /// <summary>
        /// Created on the first SetTile. Update and DrawSprite dereference it whenever bit 16 is
        /// set, so SetTile has to run before that bit is used.
        /// </summary>
        private CharacterSprite glowSprite;
        
        /// <summary>
        /// Set to 1 or 2 in SetTile from the displayId range. For other ids it keeps its earlier
        /// value (0 at first), and then no shock sprite is updated or drawn.
        /// </summary>
        private int shockType;
        
        private CharacterSprite shockSpriteA;
        
        private CharacterSprite shockSpriteB;
        
        private static AnimatedSprite markSprite = new AnimatedSprite(5);
        
        private static AnimatedSprite callSprite1 = new AnimatedSprite(7);
        
        private static AnimatedSprite callSprite2 = new AnimatedSprite(8);
        
        private static AnimatedSprite callSprite3 = new AnimatedSprite(9);
        
        /// <summary>
        /// Shared preview tiles drawn above a hovered tile. Every hovered instance re-sets them
        /// just before drawing.
        /// </summary>
        private static TileSprite previewTile1 = new TileSprite(47);
        
        private static TileSprite previewTile2 = new TileSprite(48);
        
        private static TileSprite previewTile3 = new TileSprite(49);
        
        public TileSprite(int id) : 
                base()
        {
            this.flags = 0;
            this.displayId = id;
            this.kind = DrawMode.Normal;
            this.blinkCounter = 0;
            this.glowSprite = null;
            this.shockSpriteA = null;
            this.shockSpriteB = null;
        }
        
        public static void RegisterResources()
        {
            Game.tileImages.Register(markSprite);
            Game.tileImages.Register(callSprite1);
            Game.tileImages.Register(callSprite2);
            Game.tileImages.Register(callSprite3);
        }
        
        public int Flags
        {
            get
            {
                return this.flags;
            }
        }
        
        public DrawMode Kind
        {
            get
            {
                return this.kind;
            }
        }
        
        /// <summary>
        /// The location that LocateSlot computes in the other overload is overwritten here, so the
        /// explicit x and y take effect.
        /// </summary>
        public void SetTile(int tileFlags, DrawMode mode, int x, int y)
        {
            this.SetTile(tileFlags, mode);
            this.location.X = x;
            this.location.Y = y;
        }
        
        /// <summary>
        /// Flags and mode are stored before Attach and LocateSlot, which both receive this instance
        /// and can read the new values.
        /// </summary>
        public void SetTile(int tileFlags, DrawMode mode)
        {
            try
            {
                this.StopMove();
                this.flags = tileFlags;
                this.kind = mode;
                Game.tileImages.Attach(this);
                this.location = Game.layout.LocateSlot(this);
                // Effect sprites are built once per instance, on the first call, and reused
                // afterwards.
                if ((this.glowSprite == null))
                {
                    ParameterSet parameters = new ParameterSet("#画像,0x0000FFFF,Image\\牌輝き002.png,幅=46,縦=60,横=46,縦=60,X=0,Y=0");
                    this.glowSprite = new CharacterSprite(0, parameters);
                    parameters = new ParameterSet("#画像,0x0000FFFF,Image\\牌電撃001.png,幅=100,縦=100,横=100,縦=100,X=0,Y=0");
                    this.shockSpriteA = new CharacterSprite(0, parameters);
                    parameters = new ParameterSet("#画像,0x0000FFFF,Image\\牌電撃001.png,幅=100,縦=100,横=100,縦=100,X=0,Y=0");
                    this.shockSpriteB = new CharacterSprite(0, parameters);
                }
                // Ids 47 to 60 and 75 to 88 use sprite A, drawn at offset (-38, -33). Ids 61 to 74
                // and 89 to 102 use sprite B, drawn at offset (-33, -38).
                if ((((this.displayId >= 47) 
                            && (this.displayId < 61)) 
                            || ((this.displayId >= 75) 
                            && (this.displayId < 89))))
                {
                    this.shockType = 1;
                }
                else
                {
                    if ((((this.displayId >= 61) 
                                && (this.displayId < 75)) 
                                || ((this.displayId >= 89) 
                                && (this.displayId < 103))))
                    {
                        this.shockType = 2;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw ex;
            }
            return;
        }
        
        /// <summary>
        /// Animates the bit 16 glow and bit 18 shock tints, and moves the effect sprites to follow
        /// the tile's current location.
        /// </summary>
        public override void Update(double elapsed)
        {
            base.Update(elapsed);
            if (((this.flags & 65536) 
                        != 0))
            {
                // Only the top four bits of the colour change. With phase = counter mod 30, phases
                // 0 to 14 set them to phase+1 and phases 15 to 29 set them to 30-phase. Phase 3
                // gives 0x4FFFFFFF, phases 14 and 15 both give 0xFFFFFFFF, and phase 29 falls back
                // to 0x1FFFFFFF.
                uint color = 268435455;
                uint phase = ((uint)((this.glowCounter % 30)));
                if ((phase < 15))
                {
                    color = (color + ((phase + 1u) << 28));
                }
                else
                {
                    color = (color + ((15u - (phase - 15u)) << 28));
                }
                this.glowSprite.SetTint(color);
                // The glow image is placed 12 pixels left of and 14 pixels above the tile's
                // location.
                this.glowSprite.SetOffset((this.location.X - 12), (this.location.Y - 14));
                this.glowCounter = (this.glowCounter + 1);
                if ((this.glowCounter >= 60))
                {
                    this.glowCounter = 0;
                }
            }
            if (((this.flags & 262144) 
                        != 0))
            {
                uint shockColor = 268435455;
                uint shockPhase = ((uint)((this.glowCounter % 30)));
                if ((shockPhase < 15))
                {
                    shockColor = (shockColor + ((shockPhase + 1u) << 28));
                }
                else
                {
                    shockColor = (shockColor + ((15u - (shockPhase - 15u)) << 28));
                }
                if ((this.shockType == 1))
                {
                    this.shockSpriteA.SetTint(shockColor);
                    this.shockSpriteA.SetOffset((this.location.X - 38), (this.location.Y - 33));
                }
                else
                {
                    if ((this.shockType == 2))
                    {
                        this.shockSpriteB.SetTint(shockColor);
                        this.shockSpriteB.SetOffset((this.location.X - 33), (this.location.Y - 38));
                    }
                }
                // Second advance of the shared counter. With both bits 16 and 18 set it moves two
                // steps per Update, so both pulses run twice as fast.
                this.glowCounter = (this.glowCounter + 1);
                if ((this.glowCounter >= 60))
                {
                    this.glowCounter = 0;
                }
            }
            return;
        }
        
        /// <summary>
        /// Draw order: shock sprite under the tile, then the tile, then markers and hover preview
        /// for ids 47 to 60, then the glow on top.
        /// </summary>
        public override void DrawSprite()
        {
            try
            {
                if (((this.flags & 262144) 
                            != 0))
                {
                    if ((this.shockType == 1))
                    {
                        this.shockSpriteA.DrawSprite();
                    }
                    else
                    {
                        if ((this.shockType == 2))
                        {
                            this.shockSpriteB.DrawSprite();
                        }
                    }
                }
                // position is where the tile is drawn; only the hover lift changes it. Markers and
                // previews are placed from location instead, so they do not move when the tile
                // lifts.
                System.Drawing.Point position = this.location;
                bool hovered = false;
                // The hover test applies only to ids 47 to 60 with bit 11 set. The box is
                // inclusive on every side and 3 pixels narrower than the display area. A hit lifts
                // the tile 10 pixels and passes its flags to the table input scene's tile layer
                // and info label.
                if ((((this.displayId >= 47) 
                            && (this.displayId < 61)) 
                            && ((this.flags & 2048) 
                            != 0)))
                {
                    System.Drawing.Point cursor = Game.mouse.GetPosition();
                    if (((((this.location.X <= cursor.X) 
                                && (this.location.X + (this.displayArea.Width - 3) 
                                >= cursor.X)) 
                                && (this.location.Y <= cursor.Y)) 
                                && (this.location.Y + this.displayArea.Height 
                                >= cursor.Y)))
                    {
                        hovered = true;
                        position.Y = (position.Y - 10);
                        Game.tableInputScene.tileLayer.Highlight(this.flags);
                        Game.tableInputScene.tileInfoLabel.SetTile(this.flags);
                    }
                }
                // Tint priority is bit 9 (blink), then bit 8, then bit 19, then the sprite's own
                // tint. Only the first bit found set applies.
                if (((this.flags & 512) 
                            != 0))
                {
                    // Counter values up to 20 draw with the first colour and 21 to 41 with the
                    // second. At 41 the counter resets and is incremented to 1, so every later
                    // cycle is 20 draws plus 21 draws.
                    uint blinkColor = 4294967055u;
                    if ((this.blinkCounter > 20))
                    {
                        blinkColor = 4294905615u;
                    }
                    if ((this.blinkCounter > 40))
                    {
                        this.blinkCounter = 0;
                    }
                    this.blinkCounter = (this.blinkCounter + 1);
                    Game.sceneManager.sprite.Draw(this.texture, this.bounds, new Vector3(0f, 0f, 0f), new Vector3(position.X, position.Y, 0f), ((int)(blinkColor)));
                }
                else
                {
                    if (((this.flags & 256) 
                                != 0))
                    {
                        uint dimColor = 4291809231u;
                        Game.sceneManager.sprite.Draw(this.texture, this.bounds, new Vector3(0f, 0f, 0f), new Vector3(position.X, position.Y, 0f), ((int)(dimColor)));
                    }
                    else
                    {
                        if (((this.flags & 524288) 
                                    != 0))
                        {
                            uint fadeColor = 1879048191u;
                            Game.sceneManager.sprite.Draw(this.texture, this.bounds, new Vector3(0f, 0f, 0f), new Vector3(position.X, position.Y, 0f), ((int)(fadeColor)));
                        }
                        else
                        {
                            Game.sceneManager.sprite.Draw(this.texture, this.bounds, new Vector3(0f, 0f, 0f), new Vector3(position.X, position.Y, 0f), ((int)(this.tint)));
                        }
                    }
                }
                if (((this.displayId >= 47) 
                            && (this.displayId < 61)))
                {
                    if (((this.flags & 1024) 
                                != 0))
                    {
                        // The bit 10 marker takes precedence, and the call markers are drawn only
                        // when bit 10 is clear.
                        markSprite.location.X = (this.location.X + 7);
                        markSprite.location.Y = (this.location.Y + 33);
                        markSprite.DrawSprite();
                    }
                    else
                    {
                        // Bits 14 and 15 together select the call marker: 16384 draws callSprite1,
                        // 32768 draws callSprite2, and both bits together draw callSprite3.
                        if (((this.flags & 49152) 
                                    != 0))
                        {
                            if (((this.flags & 49152) 
                                        == 16384))
                            {
                                callSprite1.location.X = (this.location.X + 6);
                                callSprite1.location.Y = (this.location.Y + 36);
                                callSprite1.DrawSprite();
                            }
                            else
                            {
                                if (((this.flags & 49152) 
                                            == 32768))
                                {
                                    callSprite2.location.X = (this.location.X + 6);
                                    callSprite2.location.Y = (this.location.Y + 36);
                                    callSprite2.DrawSprite();
                                }
                                else
                                {
                                    callSprite3.location.X = (this.location.X + 6);
                                    callSprite3.location.Y = (this.location.Y + 36);
                                    callSprite3.DrawSprite();
                                }
                            }
                        }
                    }
                    if (hovered)
                    {
                        // The preview shows three consecutive tiles starting from the normalized
                        // tile n: with bit 12 it shows n, n+1 and n+2, and with bit 13 it shows
                        // n-1, n and n+1. The three previews are 23 pixels apart and 40 pixels
                        // above the tile.
                        int tile = TileTables.TileUtil.Normalize(this.Flags);
                        if (((this.flags & 8192) 
                                    != 0))
                        {
                            tile = (tile - 1);
                        }
                        if ((((this.flags & 4096) 
                                    != 0) 
                                    || ((this.flags & 8192) 
                                    != 0)))
                        {
                            previewTile1.SetTile(tile, DrawMode.Preview, (this.location.X + 23), (this.location.Y - 40));
                            previewTile2.SetTile((tile + 1), DrawMode.Preview, (this.location.X + 46), (this.location.Y - 40));
                            previewTile3.SetTile((tile + 2), DrawMode.Preview, (this.location.X + 69), (this.location.Y - 40));
                            previewTile1.DrawSprite();
                            previewTile2.DrawSprite();
                            previewTile3.DrawSprite();
                        }
                    }
                }
                // The glow is drawn last, so it covers the tile, markers and preview.
                if (((this.flags & 65536) 
                            != 0))
                {
                    this.glowSprite.DrawSprite();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw ex;
            }
            return;
        }
    }
}
