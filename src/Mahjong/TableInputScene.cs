/*
 * Runs the main table view. It fixes the order of the table's picture ids, routes clicks on the
 * player's hand strip to the view controller, and plays four overlay sprites. Reset gives ids 0 to
 * 286 successive order slots, using the river, hand and wall permutations built in the
 * constructor. OnLoad creates the tile layer, the tile label and the overlay sprites, and OnUnload
 * resets table state and adds the layer and label back to tooltips, so OnLoad must run first.
 * Start methods add an overlay, and Update removes it when its counter or the luck bonus runs out.
 * After the game ends, clicks on the other hands and the walls toggle their face-up display.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
namespace Mahjong
{
    public class TableInputScene : Widget
    {
        /// <summary>
        /// Reached through Game.tableInputScene by Update to clear the highlight when the mouse
        /// leaves the hand strip.
        /// </summary>
        public TileLayer tileLayer;
        public TileInfoLabel tileInfoLabel;
        /// <summary>
        /// Unlike the other three overlays, this one has no timer; it ends when the luck bonus
        /// drops to zero or below.
        /// </summary>
        private bool abilityActive;
        private CharacterSprite abilitySprite;
        private bool fukuchiActive;
        /// <summary>
        /// Counts Update calls, not seconds.
        /// </summary>
        private int fukuchiTimer;
        private CharacterSprite fukuchiSprite;
        private bool nyaActive;
        private int nyaTimer;
        private CharacterSprite nyaSprite;
        private bool awakeningActive;
        private int awakeningTimer;
        private CharacterSprite awakeningSprite;
        /// <summary>
        /// Permutations used by Reset to order the ids within each block.
        /// </summary>
        private int[] riverOrder12;
        private int[] riverOrder16;
        private int[,] handOrder14;
        private int[,] handOrder16;
        private int[,] wallOrder27;
        /// <summary>
        /// One rectangle per row, given as left, top, right and bottom, with every edge tested
        /// inclusively.
        /// </summary>
        private int[,] hitAreas;
        public TableInputScene()
        {
            // Even indices come first, then odd ones, so order slots 0 to 5 get ids 14, 16 … 24
            // and slots 6 to 11 get 15, 17 … 25.
            riverOrder12 = new int[]
            {
                0,
                2,
                4,
                6,
                8,
                10,
                1,
                3,
                5,
                7,
                9,
                11
            };
            riverOrder16 = new int[]
            {
                0,
                2,
                4,
                6,
                8,
                10,
                12,
                14,
                1,
                3,
                5,
                7,
                9,
                11,
                13,
                15
            };
            // Row r orders the r-th 14-tile hand block in Reset. Rows 0 and 3 keep tile order and
            // rows 1 and 2 reverse it; for example, slot 0 of the second block gets 13 + 61 = 74.
            handOrder14 = new int[,]
            {
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8,
                    9,
                    10,
                    11,
                    12,
                    13
                },
                {
                    13,
                    12,
                    11,
                    10,
                    9,
                    8,
                    7,
                    6,
                    5,
                    4,
                    3,
                    2,
                    1,
                    0
                },
                {
                    13,
                    12,
                    11,
                    10,
                    9,
                    8,
                    7,
                    6,
                    5,
                    4,
                    3,
                    2,
                    1,
                    0
                },
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8,
                    9,
                    10,
                    11,
                    12,
                    13
                }
            };
            // Same pattern for the four 16-tile blocks starting at id 103.
            handOrder16 = new int[,]
            {
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8,
                    9,
                    10,
                    11,
                    12,
                    13,
                    14,
                    15
                },
                {
                    15,
                    14,
                    13,
                    12,
                    11,
                    10,
                    9,
                    8,
                    7,
                    6,
                    5,
                    4,
                    3,
                    2,
                    1,
                    0
                },
                {
                    15,
                    14,
                    13,
                    12,
                    11,
                    10,
                    9,
                    8,
                    7,
                    6,
                    5,
                    4,
                    3,
                    2,
                    1,
                    0
                },
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8,
                    9,
                    10,
                    11,
                    12,
                    13,
                    14,
                    15
                }
            };
            // Each row splits 27 into three runs of nine. Row 0 is ascending, row 1 reverses each
            // run (8..0, 17..9, 26..18), row 2 is fully reversed, and row 3 keeps each run
            // ascending but takes the runs last first (18..26, 9..17, 0..8).
            wallOrder27 = new int[,]
            {
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8,
                    9,
                    10,
                    11,
                    12,
                    13,
                    14,
                    15,
                    16,
                    17,
                    18,
                    19,
                    20,
                    21,
                    22,
                    23,
                    24,
                    25,
                    26
                },
                {
                    8,
                    7,
                    6,
                    5,
                    4,
                    3,
                    2,
                    1,
                    0,
                    17,
                    16,
                    15,
                    14,
                    13,
                    12,
                    11,
                    10,
                    9,
                    26,
                    25,
                    24,
                    23,
                    22,
                    21,
                    20,
                    19,
                    18
                },
                {
                    26,
                    25,
                    24,
                    23,
                    22,
                    21,
                    20,
                    19,
                    18,
                    17,
                    16,
                    15,
                    14,
                    13,
                    12,
                    11,
                    10,
                    9,
                    8,
                    7,
                    6,
                    5,
                    4,
                    3,
                    2,
                    1,
                    0
                },
                {
                    18,
                    19,
                    20,
                    21,
                    22,
                    23,
                    24,
                    25,
                    26,
                    9,
                    10,
                    11,
                    12,
                    13,
                    14,
                    15,
                    16,
                    17,
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8
                }
            };
            // Row 0 is the player's hand strip, used every frame and on every click. Rows 1 to 5
            // are checked only after the game ends, for the areas the log lines in HandleKey call
            // 右手牌, 上手牌, 左手牌, ドラ山 and AI_山牌.
            hitAreas = new int[,]
            {
                {
                    140,
                    426,
                    460,
                    458
                },
                {
                    521,
                    130,
                    551,
                    403
                },
                {
                    169,
                    40,
                    453,
                    71
                },
                {
                    39,
                    87,
                    68,
                    359
                },
                {
                    193,
                    239,
                    326,
                    274
                },
                {
                    209,
                    194,
                    386,
                    227
                }
            };
            this.enabled = true;
        }
        public override void Reset()
        {
            // Outside the running phase, slot counts and order are left untouched.
            if (Game.sceneManager.State != GamePhase.Running)
            {
                return;
            }
            this.toggleMode = false;
            // 291 slots, of which ids 0 to 286 are ordered below.
            this.pictures.Allocate(291);
            this.labels.Allocate(25);
            this.tooltips.Allocate(24);
            // Each SetOrder gives the next order slot to one id. Over the whole method, ids 0 to
            // 286 each appear once, filling 287 slots.
            int order = 0;
            this.pictures.SetOrder(order++, 0);
            // The fukuchi (285) and ability (283) overlays are ranked right after id 0, ahead of
            // the table pictures.
            this.pictures.SetOrder(order++, 285);
            this.pictures.SetOrder(order++, 283);
            this.pictures.SetOrder(order++, 1);
            this.pictures.SetOrder(order++, 2);
            this.pictures.SetOrder(order++, 3);
            this.pictures.SetOrder(order++, 4);
            this.pictures.SetOrder(order++, 5);
            this.pictures.SetOrder(order++, 6);
            this.pictures.SetOrder(order++, 7);
            this.pictures.SetOrder(order++, 8);
            this.pictures.SetOrder(order++, 9);
            this.pictures.SetOrder(order++, 10);
            this.pictures.SetOrder(order++, 11);
            this.pictures.SetOrder(order++, 12);
            this.pictures.SetOrder(order++, 13);
            this.pictures.SetOrder(order++, 26);
            // River blocks are ids 14 to 25 and 27 to 42, each ranked through its even-first
            // permutation.
            for (int i = 0; i < 12; i++)
            {
                this.pictures.SetOrder(order++, this.riverOrder12[i] + 14);
            }
            for (int i = 0; i < 16; i++)
            {
                this.pictures.SetOrder(order++, this.riverOrder16[i] + 27);
            }
            for (int i = 0; i < 4; i++)
            {
                this.pictures.SetOrder(order++, i + 43);
            }
            for (int i = 0; i < 4; i++)
            {
                this.pictures.SetOrder(order++, i + 275);
            }
            // Four 14-tile hand blocks start at 47, 61, 75 and 89, then four 16-tile blocks start
            // at 103, 119, 135 and 151; block r uses row r of its table.
            for (int i = 0; i < 14; i++)
            {
                this.pictures.SetOrder(order++, this.handOrder14[0, i] + 47);
            }
            for (int i = 0; i < 14; i++)
            {
                this.pictures.SetOrder(order++, this.handOrder14[1, i] + 61);
            }
            for (int i = 0; i < 14; i++)
            {
                this.pictures.SetOrder(order++, this.handOrder14[2, i] + 75);
            }
            for (int i = 0; i < 14; i++)
            {
                this.pictures.SetOrder(order++, this.handOrder14[3, i] + 89);
            }
            for (int i = 0; i < 16; i++)
            {
                this.pictures.SetOrder(order++, this.handOrder16[0, i] + 103);
            }
            for (int i = 0; i < 16; i++)
            {
                this.pictures.SetOrder(order++, this.handOrder16[1, i] + 119);
            }
            for (int i = 0; i < 16; i++)
            {
                this.pictures.SetOrder(order++, this.handOrder16[2, i] + 135);
            }
            for (int i = 0; i < 16; i++)
            {
                this.pictures.SetOrder(order++, this.handOrder16[3, i] + 151);
            }
            // Four 27-tile wall blocks start at 167, 194, 221 and 248, together covering ids 167
            // to 274.
            for (int i = 0; i < 27; i++)
            {
                this.pictures.SetOrder(order++, this.wallOrder27[0, i] + 167);
            }
            for (int i = 0; i < 27; i++)
            {
                this.pictures.SetOrder(order++, this.wallOrder27[1, i] + 194);
            }
            for (int i = 0; i < 27; i++)
            {
                this.pictures.SetOrder(order++, this.wallOrder27[2, i] + 221);
            }
            for (int i = 0; i < 27; i++)
            {
                this.pictures.SetOrder(order++, this.wallOrder27[3, i] + 248);
            }
            // The awakening overlay (286) comes after all wall tiles, followed by ids 279 to 282,
            // and the nya overlay (284) takes the last slot.
            this.pictures.SetOrder(order++, 286);
            for (int i = 0; i < 4; i++)
            {
                this.pictures.SetOrder(order++, i + 279);
            }
            this.pictures.SetOrder(order++, 284);
        }
        public override void OnLoad()
        {
            // Built once; the sprite ids match the ones ranked in Reset.
            if (this.tileLayer == null)
            {
                this.tileLayer = new TileLayer(16);
                this.tileInfoLabel = new TileInfoLabel(17);
                ParameterSet parameters = new ParameterSet("#画像,0x0000FFFF,Image\\能力EF衣.png,幅=610,縦=533,横=610,縦=533,X=0,Y=10");
                this.abilitySprite = new CharacterSprite(283, parameters);
                parameters = new ParameterSet("#画像,0x0000FFFF,Image\\能力EF福地01.png,幅=610,縦=530,横=610,縦=530,X=0,Y=0");
                this.fukuchiSprite = new CharacterSprite(285, parameters);
                parameters = new ParameterSet("#画像,0x0000FFFF,Image\\能力EFにゃー.png,幅=610,縦=530,横=610,縦=530,X=0,Y=0");
                this.nyaSprite = new CharacterSprite(284, parameters);
                parameters = new ParameterSet("#画像,0x0000FFFF,Image\\覚醒のどち03.png,幅=605,縦=515,横=605,縦=515,X=0,Y=0");
                this.awakeningSprite = new CharacterSprite(286, parameters);
            }
        }
        public override void OnUnload()
        {
            try
            {
                this.pictures.ClearAll();
                this.tooltips.ClearAll();
                this.labels.ClearAll();
                // Returns tiles, side display modes and player turns to their starting state
                // before the view is used again.
                Game.tileTable.ResetAllTiles();
                Game.tileTable.ResetSideModes();
                Game.gameTable.ResetPlayerTurns();
                // The layer and label are re-added after the clears above, so they receive input
                // through tooltips in HandleKey.
                this.tooltips.Add(this.tileLayer);
                this.tooltips.Add(this.tileInfoLabel);
                // Any overlay still showing is dropped along with the cleared pictures.
                this.abilityActive = false;
                this.fukuchiActive = false;
                this.nyaActive = false;
                this.awakeningActive = false;
            }
            catch (Exception ex)
            {
                ErrorLog.Write(base.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw ex;
            }
        }
        public void StartAbilityEffect()
        {
            this.abilityActive = true;
            // Starting Y only; the next Update replaces it with the offset for the current luck
            // bonus.
            this.abilitySprite.location.Y = 400;
            this.pictures.Add(this.abilitySprite);
        }
        public void StartFukuchiEffect()
        {
            this.fukuchiActive = true;
            // Shown for 61 Update calls: 60 calls count the timer down to 0, and the next one
            // removes the sprite.
            this.fukuchiTimer = 60;
            // uint.MaxValue is 0xFFFFFFFF, every colour and alpha channel at full.
            this.fukuchiSprite.SetTint(uint.MaxValue);
            this.fukuchiSprite.displayId = 285;
            this.pictures.Add(this.fukuchiSprite);
        }
        public void StartNyaEffect()
        {
            this.nyaActive = true;
            this.nyaTimer = 60;
            // Restores the sprite's own id before it is added to the pictures.
            this.nyaSprite.displayId = 284;
            this.pictures.Add(this.nyaSprite);
        }
        public void StartAwakeningEffect()
        {
            this.awakeningActive = true;
            this.awakeningTimer = 60;
            this.awakeningSprite.displayId = 286;
            this.pictures.Add(this.awakeningSprite);
        }
        public override void Update(double delta)
        {
            base.Update(delta);
            System.Drawing.Point point = Game.mouse.GetPosition();
            // Whenever the mouse lies outside the hand strip, the highlight and the tile info are
            // cleared to 0 on every frame.
            if (this.hitAreas[0, 0] > point.X || this.hitAreas[0, 2] < point.X || this.hitAreas[0, 1] > point.Y || this.hitAreas[0, 3] < point.Y)
            {
                Game.tableInputScene.tileLayer.Highlight(0);
                Game.tableInputScene.tileInfoLabel.SetTile(0);
            }
            if (this.abilityActive)            {
                // The luck bonus indexes abilityOffsets directly, so it must lie in 0 to 7. For
                // example, 3 puts the sprite at Y=210, and 0 sets Y=10 and then ends the effect.
                int step = Game.abilities.LuckBonus;
                this.abilitySprite.location.Y = TableInputScene.abilityOffsets[step];
                if (step <= 0)
                {
                    this.abilityActive = false;
                    this.pictures.Remove(this.abilitySprite);
                }
            }
            if (this.fukuchiActive)
            {
                // Each overlay counts down independently, so several can be shown at once.
                if (this.fukuchiTimer > 0)
                {
                    this.fukuchiTimer--;
                }
                else
                {
                    this.fukuchiActive = false;
                    this.pictures.Remove(this.fukuchiSprite);
                }
            }
            if (this.nyaActive)
            {
                if (this.nyaTimer > 0)
                {
                    this.nyaTimer--;
                }
                else
                {
                    this.nyaActive = false;
                    this.pictures.Remove(this.nyaSprite);
                }
            }
            if (this.awakeningActive)
            {
                if (this.awakeningTimer > 0)
                {
                    this.awakeningTimer--;
                }
                else
                {
                    this.awakeningActive = false;
                    this.pictures.Remove(this.awakeningSprite);
                }
            }
        }
        public override GameData.UpdateResult HandleKey(Placement placement)
        {
            GameData.UpdateResult result = GameData.UpdateResult.Continue;
            // Tooltips, including the tile layer and label, see every input before the area tests
            // below.
            this.tooltips.HandleInput(placement);
            // Only key placements are handled; the result stays Continue for everything else.
            if (placement.Kind == Board.Key)
            {
                // A click inside the hand strip looks up the tile under it. A nonzero value is
                // posted as the chosen tile, and 0 sends Op47.
                if (placement.X <= this.hitAreas[0, 2] && placement.X >= this.hitAreas[0, 0] && placement.Y <= this.hitAreas[0, 3] && placement.Y >= this.hitAreas[0, 1])
                {
                    int tile = Game.tileTable.GetTileValueAt(placement.X, placement.Y);
                    if (tile != 0)
                    {
                        Game.viewController.PostTile(tile);
                    }
                    else
                    {
                        Game.viewController.PushCommand(GameData.OpCode.Op47);
                    }
                    Game.mouse.ClearClick();
                    result = GameData.UpdateResult.Finish;
                }
                else if (Game.ended)
                {
                    if (placement.X <= this.hitAreas[1, 2] && placement.X >= this.hitAreas[1, 0] && placement.Y <= this.hitAreas[1, 3] && placement.Y >= this.hitAreas[1, 1])
                    {
                        Game.logger.LogDetail("右手牌 Down X=" + placement.X + " Y=" + placement.Y);
                        // FaceUp switches to Normal, and any other mode switches to FaceUp.
                        if (Game.tileTable.SeatTileModes[1] == DrawMode.FaceUp)
                        {
                            Game.tileTable.SeatTileModes[1] = DrawMode.Normal;
                        }
                        else
                        {
                            Game.tileTable.SeatTileModes[1] = DrawMode.FaceUp;
                        }
                        // A fresh array of zeros is passed with 0 on each click.
                        int[] tiles = new int[15];
                        Game.tileTable.ShowRightScores(tiles, 0);
                        Game.mouse.ClearClick();
                    }
                    else if (placement.X <= this.hitAreas[2, 2] && placement.X >= this.hitAreas[2, 0] && placement.Y <= this.hitAreas[2, 3] && placement.Y >= this.hitAreas[2, 1])
                    {
                        Game.logger.LogDetail("上手牌 Down X=" + placement.X + " Y=" + placement.Y);
                        if (Game.tileTable.SeatTileModes[2] == DrawMode.FaceUp)
                        {
                            Game.tileTable.SeatTileModes[2] = DrawMode.Normal;
                        }
                        else
                        {
                            Game.tileTable.SeatTileModes[2] = DrawMode.FaceUp;
                        }
                        int[] tiles = new int[15];
                        Game.tileTable.ShowBottomScores(tiles, 0);
                        Game.mouse.ClearClick();
                    }
                    else if (placement.X <= this.hitAreas[3, 2] && placement.X >= this.hitAreas[3, 0] && placement.Y <= this.hitAreas[3, 3] && placement.Y >= this.hitAreas[3, 1])
                    {
                        Game.logger.LogDetail("左手牌 Down X=" + placement.X + " Y=" + placement.Y);
                        if (Game.tileTable.SeatTileModes[3] == DrawMode.FaceUp)
                        {
                            Game.tileTable.SeatTileModes[3] = DrawMode.Normal;
                        }
                        else
                        {
                            Game.tileTable.SeatTileModes[3] = DrawMode.FaceUp;
                        }
                        int[] tiles = new int[15];
                        Game.tileTable.ShowLeftScores(tiles, 0);
                        Game.mouse.ClearClick();
                    }
                    else if (placement.X <= this.hitAreas[4, 2] && placement.X >= this.hitAreas[4, 0] && placement.Y <= this.hitAreas[4, 3] && placement.Y >= this.hitAreas[4, 1])
                    {
                        // The same toggle applies to the main wall mode, with an 18-entry array of
                        // zeros.
                        Game.logger.LogDetail("ドラ山 Down X=" + placement.X + " Y=" + placement.Y);
                        if (Game.tileTable.MainTileMode == DrawMode.FaceUp)
                        {
                            Game.tileTable.MainTileMode = DrawMode.Normal;
                        }
                        else
                        {
                            Game.tileTable.MainTileMode = DrawMode.FaceUp;
                        }
                        int[] tiles = new int[18];
                        Game.tileTable.ArrangeHandRow(0, tiles);
                        Game.mouse.ClearClick();
                    }
                    else if (placement.X <= this.hitAreas[5, 2] && placement.X >= this.hitAreas[5, 0] && placement.Y <= this.hitAreas[5, 3] && placement.Y >= this.hitAreas[5, 1])
                    {
                        // Toggles the side wall mode and rearranges with false and an 18-entry
                        // array of zeros.
                        Game.logger.LogDetail("AI_山牌 Down X=" + placement.X + " Y=" + placement.Y);
                        if (Game.tileTable.SideTileMode == DrawMode.FaceUp)
                        {
                            Game.tileTable.SideTileMode = DrawMode.Normal;
                        }
                        else
                        {
                            Game.tileTable.SideTileMode = DrawMode.FaceUp;
                        }
                        int[] tiles = new int[18];
                        Game.tileTable.ArrangeDiscardRow(false, tiles);
                        Game.mouse.ClearClick();
                    }
                    else
                    {
                        // A click outside every area of an ended game sends Op47 and finishes, the
                        // same as a click before the end.
                        Game.viewController.PushCommand(GameData.OpCode.Op47);
                        Game.mouse.ClearClick();
                        result = GameData.UpdateResult.Finish;
                    }
                }
                else
                {
                    Game.viewController.PushCommand(GameData.OpCode.Op47);
                    Game.mouse.ClearClick();
                    result = GameData.UpdateResult.Finish;
                }
            }
            return result;
        }
        /// <summary>
        /// Y positions of the ability sprite by luck bonus: 10 for both 0 and 7, and 10 to 510 in
        /// steps of 100 for 1 to 6.
        /// </summary>
        private static int[] abilityOffsets = new int[]
        {
            10,
            10,
            110,
            210,
            310,
            410,
            510,
            10
        };
    }
}
