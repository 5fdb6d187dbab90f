/*
 * Builds and runs the character pick screen for a free match. Four seats each hold a card, and a
 * grid of badges lets the player fill seats, clear them and confirm the choice. OnLoad lays out
 * the badges, buttons, labels and backdrop sprites. Reset registers them with the widget's
 * picture, label and tooltip lists, and uses saved data to swap locked extra badges for
 * placeholders. RunInputLoop reads commands and edits the slots array. Update, run each frame,
 * pushes changed seats to the seat badges, enables the decide button only when every seat is
 * filled, and shows or hides scores when the score toggle changes.
 */
namespace Mahjong
{
    
    
    public class FreeBattleScene : Widget
    {
        
        /// <summary>
        /// Seat count. It sizes the seat, shown-seat and clear-button arrays and bounds the seat
        /// loops, but the constructor, OnLoad, Reset and ClearSlot also address seats 0 to 3
        /// directly, so a different value needs those places changed as well.
        /// </summary>
        private static int SlotCount = 4;
        
        private enum SlotIndex
        {
            
            Slot0 = 0,
            
            Slot1 = 1,
            
            Slot2 = 2,
            
            Slot3 = 3,
        }
        
        public enum SpriteSlot
        {
            
            Code0 = 0,
            
            Code1 = 1,
            
            Code2 = 2,
            
            Code3 = 3,
            
            Code4 = 4,
            
            Code5 = 5,
            
            Code6 = 6,
            
            Code7 = 7,
            
            Code8 = 8,
            
            Code9 = 9,
            
            Code10 = 10,
            
            Code11 = 11,
            
            Code12 = 12,
            
            Code13 = 13,
            
            Code14 = 14,
            
            Code15 = 15,
            
            Code16 = 16,
            
            Code17 = 17,
            
            Code18 = 18,
            
            Code19 = 19,
            
            Code20 = 20,
            
            Code21 = 21,
            
            Code22 = 22,
            
            Code23 = 23,
            
            Code24 = 24,
            
            Code25 = 25,
            
            Code26 = 26,
            
            Code27 = 27,
            
            Code28 = 28,
            
            Code29 = 29,
            
            Code30 = 30,
            
            Code31 = 31,
            
            Code32 = 32,
            
            Code33 = 33,
            
            Code34 = 34,
            
            Code35 = 35,
            
            Code36 = 36,
            
            Code37 = 37,
            
            Code38 = 38,
            
            Code39 = 39,
            
            Code40 = 40,
            
            Code41 = 41,
            
            Code42 = 42,
            
            Code43 = 43,
            
            Code44 = 44,
            
            Code45 = 45,
        }
        
        private enum CursorFrame
        {
            
            Frame0 = 0,
            
            Frame1 = 1,
            
            Frame2 = 2,
            
            Frame3 = 3,
            
            Frame4 = 4,
        }
        
        /// <summary>
        /// Placeholder sprite that OnLoad replaces with one built from a parameter string. Reset
        /// adds whichever instance this field holds when it runs, so OnLoad has to run first for
        /// the loaded image to be listed.
        /// </summary>
        private CharacterSprite background = new CharacterSprite(0);
        
        private CharacterSprite textBackground = new CharacterSprite(1);
        
        private Button decideButton = new Button(0);
        
        private Button backButton = new Button(1);
        
        private Button scoreButton = new Button(2);
        
        /// <summary>
        /// Toggle state the score texts were last drawn for. Update compares it with the score
        /// button so the 31 badges are rewritten only when the toggle changes.
        /// </summary>
        private ButtonState2 lastScoreState = ButtonState2.Off;
        
        private Button[] clearButtons = new Button[SlotCount];
        
        private MessageLabel titleLabel = new MessageLabel(0);
        
        private MessageLabel charactersLabel = new MessageLabel(1);
        
        private MessageLabel bonusLabel = new MessageLabel(2);
        
        private MessageLabel playerLabel = new MessageLabel(3);
        
        /// <summary>
        /// Seats being edited; TileCodes.CardData.Empty marks a free seat. AddCharacter and
        /// ClearSlot write it, Update reads it every frame, and the decide step copies it out.
        /// </summary>
        private TileCodes.CardData[] slots = new TileCodes.CardData[SlotCount];
        
        /// <summary>
        /// Seat cards last pushed to seat badges 3 to 6, so Update refreshes a badge only when its
        /// seat has changed since the previous frame.
        /// </summary>
        private TileCodes.CardData[] shownSlots = new TileCodes.CardData[SlotCount];
        
        /// <summary>
        /// Indexed by badge id: 3 to 6 show the seats, 11 to 41 are pickable characters, and 42 to
        /// 44 are empty placeholders that share the spots of badges 31 to 33. Entries 0 to 2 and 7
        /// to 10 stay null, and Reset skips null entries.
        /// </summary>
        private TitleBadge[] badges = new TitleBadge[45];
        
        /// <summary>
        /// Returns the live array, not a copy, so writes through it change the seats that Update
        /// and the decide step read.
        /// </summary>
        public TileCodes.CardData[] Slots
        {
            get
            {
                return this.slots;
            }
        }
        
        /// <summary>
        /// Seeds each seat with the same card its seat badge is built with in OnLoad, and mirrors
        /// it into shownSlots. The first Update therefore finds no seat changed and does not
        /// re-query the configuration.
        /// </summary>
        public FreeBattleScene() : 
                base()
        {
            base.enabled = true;
            base.toggleMode = false;
            // Reserves capacity for the lists Reset fills: two pictures, up to 45 tooltip entries
            // (badges plus buttons), and four labels.
            base.pictures.Allocate(3);
            base.tooltips.Allocate(45);
            base.labels.Allocate(4);
            this.clearButtons[0] = new Button(7);
            this.clearButtons[1] = new Button(8);
            this.clearButtons[2] = new Button(9);
            this.clearButtons[3] = new Button(10);
            this.slots[0] = TileCodes.CardData.Card1;
            this.shownSlots[0] = TileCodes.CardData.Card1;
            this.slots[1] = TileCodes.CardData.Card2;
            this.shownSlots[1] = TileCodes.CardData.Card2;
            this.slots[2] = TileCodes.CardData.Card17;
            this.shownSlots[2] = TileCodes.CardData.Card17;
            this.slots[3] = TileCodes.CardData.Card10;
            this.shownSlots[3] = TileCodes.CardData.Card10;
        }
        
        public override void OnLoad()
        {
            int index;
            int x;
            int y;
            int stepX;
            int stepY;
            int captionX;
            int captionY;
            if ((this.badges[2] == null))
            {
                // Seat badges 3 to 6 sit in one column at x=90, rows y=50, 145, 240 and 335 (step
                // 95). They start with the constructor's seat cards and carry no action, so
                // clicking them adds nothing.
                index = 3;
                x = 90;
                y = 50;
                stepY = 95;
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card1, GameData.OpCode.None, x, y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card2, GameData.OpCode.None, x, (y + stepY));
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card17, GameData.OpCode.None, x, (y + (stepY * 2)));
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card10, GameData.OpCode.None, x, (y + (stepY * 3)));
                // Pickable badges 11 to 30 form four rows of five at x=180, 260, 340, 420 and 500.
                // They are bound to Op0 through Op19 in order, and RunInputLoop passes these codes
                // to AddCharacter.
                index = 11;
                x = 180;
                stepX = 80;
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card1, GameData.OpCode.Op0, x, y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card2, GameData.OpCode.Op1, (x + stepX), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card3, GameData.OpCode.Op2, (x + (stepX * 2)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card4, GameData.OpCode.Op3, (x + (stepX * 3)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card5, GameData.OpCode.Op4, (x + (stepX * 4)), y);
                index = (index + 1);
                y = (y + stepY);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card6, GameData.OpCode.Op5, x, y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card10, GameData.OpCode.Op6, (x + stepX), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card8, GameData.OpCode.Op7, (x + (stepX * 2)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card7, GameData.OpCode.Op8, (x + (stepX * 3)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card9, GameData.OpCode.Op9, (x + (stepX * 4)), y);
                index = (index + 1);
                y = (y + stepY);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card11, GameData.OpCode.Op10, x, y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card12, GameData.OpCode.Op11, (x + stepX), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card14, GameData.OpCode.Op12, (x + (stepX * 2)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card13, GameData.OpCode.Op13, (x + (stepX * 3)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card15, GameData.OpCode.Op14, (x + (stepX * 4)), y);
                index = (index + 1);
                y = (y + stepY);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card16, GameData.OpCode.Op15, x, y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card17, GameData.OpCode.Op16, (x + stepX), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card18, GameData.OpCode.Op17, (x + (stepX * 2)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card19, GameData.OpCode.Op18, (x + (stepX * 3)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card20, GameData.OpCode.Op19, (x + (stepX * 4)), y);
                index = (index + 1);
                // A fifth row at y=430 holds badges 31 to 33 in the last three columns (x=340,
                // 420, 500). They start with no action, and Reset gives them Op20 to Op22 only
                // when the matching extra is unlocked.
                y = (y + stepY);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card78, GameData.OpCode.None, (x + (stepX * 2)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card79, GameData.OpCode.None, (x + (stepX * 3)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card80, GameData.OpCode.None, (x + (stepX * 4)), y);
                index = (index + 1);
                // Badges 34 to 41 fill two more columns at x=590 and x=670, rows y=50 to 335.
                // Actions alternate between the columns (Op23 left, Op24 right, Op25 left, and so
                // on), which is why Update remaps indexes when placing scores.
                x = 590;
                y = 50;
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card70, GameData.OpCode.Op23, x, y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card72, GameData.OpCode.Op25, x, (y + stepY));
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card74, GameData.OpCode.Op27, x, (y + (stepY * 2)));
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card76, GameData.OpCode.Op29, x, (y + (stepY * 3)));
                index = (index + 1);
                x = 670;
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card71, GameData.OpCode.Op24, x, y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card73, GameData.OpCode.Op26, x, (y + stepY));
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card75, GameData.OpCode.Op28, x, (y + (stepY * 2)));
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Card77, GameData.OpCode.Op30, x, (y + (stepY * 3)));
                // Placeholders 42 to 44 use the same y=430 and x=340, 420, 500 as badges 31 to 33,
                // so Reset can show either the real badge or its placeholder in each spot.
                y = (50 + (stepY * 4));
                x = 180;
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Empty, GameData.OpCode.None, (x + (stepX * 2)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Empty, GameData.OpCode.None, (x + (stepX * 3)), y);
                index = (index + 1);
                this.badges[index] = new TitleBadge(index, TileCodes.CardData.Empty, GameData.OpCode.None, (x + (stepX * 4)), y);
                index = (index + 1);
                // Clear buttons at x=30 line up with the four seat badge rows. Their ClearSlot0 to
                // ClearSlot3 codes map to seats 0 to 3 in ClearSlot.
                x = 30;
                y = 50;
                this.clearButtons[0].Setup(GameData.OpCode.ClearSlot0, Anchor.Square, Alignment.Push, x, y);
                this.clearButtons[1].Setup(GameData.OpCode.ClearSlot1, Anchor.Square, Alignment.Push, x, (y + stepY));
                this.clearButtons[2].Setup(GameData.OpCode.ClearSlot2, Anchor.Square, Alignment.Push, x, (y + (stepY * 2)));
                this.clearButtons[3].Setup(GameData.OpCode.ClearSlot3, Anchor.Square, Alignment.Push, x, (y + (stepY * 3)));
                // Caption offset shared by every button label set below, including decide, back
                // and score.
                captionX = 0;
                captionY = 6;
                this.clearButtons[0].SetLabel(TextStyle.Normal, "クリア", System.Drawing.Color.White, captionX, captionY);
                this.clearButtons[1].SetLabel(TextStyle.Normal, "クリア", System.Drawing.Color.White, captionX, captionY);
                this.clearButtons[2].SetLabel(TextStyle.Normal, "クリア", System.Drawing.Color.White, captionX, captionY);
                this.clearButtons[3].SetLabel(TextStyle.Normal, "クリア", System.Drawing.Color.White, captionX, captionY);
                // Backdrop and text panel are rebuilt from parameter strings; these new instances
                // are the ones Reset adds to the picture list.
                ParameterSet parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\背景林道.jpg,幅=791,縦=542,横=791,縦=542,X=0,Y=0,");
                this.background = new CharacterSprite(0, parameters);
                parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\文字表示BG.png,幅=730,縦=520,横=750,縦=520,X=30,Y=10,");
                this.textBackground = new CharacterSprite(1, parameters);
                this.textBackground.SetTint(3489660927u);
                this.titleLabel.SetText(TextStyle.Large, "自由対戦のキャラ選択");
                this.titleLabel.SetBounds(320, 20, 200, 30);
                charactersLabel.SetText(TextStyle.Normal, "自由対戦キャラ");
                charactersLabel.SetBounds(50, 20, 300, 30);
                bonusLabel.SetText(TextStyle.Normal, "ボーナスキャラ→");
                bonusLabel.SetBounds(200, 450, 300, 30);
                playerLabel.SetText(TextStyle.Small, "操作ｷｬﾗ");
                playerLabel.SetBounds(40, 80, 300, 30);
                // Bottom-left buttons: decide at (55, 435), back at (55, 480), and the score
                // toggle 130 pixels to the right of back at (185, 480).
                x = 55;
                y = 435;
                stepY = 45;
                this.decideButton.Setup(GameData.OpCode.Decide, Anchor.Standard, Alignment.Push, x, y);
                this.backButton.Setup(GameData.OpCode.Op36, Anchor.Standard, Alignment.Push, x, (y + stepY));
                this.scoreButton.Setup(GameData.OpCode.Op36, Anchor.Toggle, Alignment.Toggle, (x + 130), (y + stepY));
                this.decideButton.SetLabel(TextStyle.Normal, "決定", System.Drawing.Color.White, captionX, captionY);
                this.backButton.SetLabel(TextStyle.Normal, "戻る", System.Drawing.Color.White, captionX, captionY);
                this.scoreButton.SetLabel(TextStyle.Normal, "スコアー", System.Drawing.Color.White, captionX, captionY);
            }
            return;
        }
        
        /// <summary>
        /// Registers the backdrop, labels, badges and buttons with the widget's lists. Save data is
        /// reloaded first so that the unlock checks for badges 31 to 33 see current values.
        /// </summary>
        public override void Reset()
        {
            base.pictures.Add(this.background);
            base.pictures.Add(this.textBackground);
            base.labels.Add(this.titleLabel);
            base.labels.Add(charactersLabel);
            base.labels.Add(bonusLabel);
            base.labels.Add(playerLabel);
            Game.saveData.Load();
            for (int index = 0; (index < 45); index = (index + 1))
            {
                if ((this.badges[index] != null))
                {
                    // Badges 31 to 33 are each paired with a placeholder (42 to 44). When the
                    // unlock value is zero, the badge is removed and its placeholder added.
                    // Otherwise the placeholder is removed, and the badge gets its action and is
                    // added.
                    if ((index == 31))
                    {
                        if ((Game.saveData.extraUnlocked1 == 0))
                        {
                            base.tooltips.Remove(this.badges[31]);
                            base.tooltips.Add(this.badges[42]);
                        }
                        else
                        {
                            base.tooltips.Remove(this.badges[42]);
                            this.badges[31].SetAction(GameData.OpCode.Op20);
                            base.tooltips.Add(this.badges[31]);
                        }
                    }
                    else
                    {
                        if ((index == 32))
                        {
                            if ((Game.saveData.extraUnlocked2 == 0))
                            {
                                base.tooltips.Remove(this.badges[32]);
                                base.tooltips.Add(this.badges[43]);
                            }
                            else
                            {
                                base.tooltips.Remove(this.badges[43]);
                                this.badges[32].SetAction(GameData.OpCode.Op21);
                                base.tooltips.Add(this.badges[32]);
                            }
                        }
                        else
                        {
                            if ((index == 33))
                            {
                                if ((Game.saveData.extraUnlocked3 == 0))
                                {
                                    base.tooltips.Remove(this.badges[33]);
                                    base.tooltips.Add(this.badges[44]);
                                }
                                else
                                {
                                    base.tooltips.Remove(this.badges[44]);
                                    this.badges[33].SetAction(GameData.OpCode.Op22);
                                    base.tooltips.Add(this.badges[33]);
                                }
                            }
                            else
                            {
                                // Placeholders 42 to 44 are added only by the paired branches
                                // above, so the generic path excludes them. This keeps a
                                // placeholder from showing alongside an unlocked badge.
                                if (((index < 42) 
                                            || (index > 44)))
                                {
                                    base.tooltips.Add(this.badges[index]);
                                }
                            }
                        }
                    }
                }
            }
            base.tooltips.Add(this.decideButton);
            base.tooltips.Add(this.backButton);
            // The toggle is forced off while lastScoreState is set to On. The first Update then
            // sees a mismatch and clears every score text left from an earlier visit.
            this.scoreButton.SetToggle(ButtonState2.Off);
            this.lastScoreState = ButtonState2.On;
            base.tooltips.Add(this.scoreButton);
            base.tooltips.Add(this.clearButtons[0]);
            base.tooltips.Add(this.clearButtons[1]);
            base.tooltips.Add(this.clearButtons[2]);
            base.tooltips.Add(this.clearButtons[3]);
            return;
        }
        
        /// <summary>
        /// Maps a pick code to a card by finding the code in column 0 of Game.tilePairs and taking
        /// column 1, then puts that card in the first empty seat. An unknown code, a card that is
        /// already seated, or four full seats leave the seats unchanged. Example: seats {Card1,
        /// Empty, Card17, Empty} and a code mapping to Card5 become {Card1, Card5, Card17, Empty}.
        /// </summary>
        public void AddCharacter(GameData.OpCode code)
        {
            // Default value only; when no row matches it is never stored, because the row test
            // below then fails.
            TileCodes.CardData card = TileCodes.CardData.Card1;
            int row = 0;
            for (; (row < Game.tilePairs.GetLength(0)); row = (row + 1))
            {
                if (((int)(code) 
                            == Game.tilePairs[row, 0]))
                {
                    card = ((TileCodes.CardData)(Game.tilePairs[row, 1]));
                    break;
                }
            }
            // row reaches the row count only when the search ended without a match.
            if ((row < Game.tilePairs.GetLength(0)))
            {
                // The duplicate check runs before any seat is filled, so one card can never occupy
                // two seats.
                for (int slot = 0; (slot < SlotCount); slot = (slot + 1))
                {
                    if ((this.slots[slot] == card))
                    {
                        return;
                    }
                }
                for (int slot = 0; (slot < SlotCount); slot = (slot + 1))
                {
                    if ((this.slots[slot] == TileCodes.CardData.Empty))
                    {
                        this.slots[slot] = card;
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// Empties the seat named by a ClearSlot0 to ClearSlot3 code; any other code changes
        /// nothing. On the next frame Update sees the change, refreshes that seat badge and
        /// disables decide.
        /// </summary>
        public void ClearSlot(GameData.OpCode code)
        {
            if ((code == GameData.OpCode.ClearSlot0))
            {
                this.slots[0] = TileCodes.CardData.Empty;
            }
            else
            {
                if ((code == GameData.OpCode.ClearSlot1))
                {
                    this.slots[1] = TileCodes.CardData.Empty;
                }
                else
                {
                    if ((code == GameData.OpCode.ClearSlot2))
                    {
                        this.slots[2] = TileCodes.CardData.Empty;
                    }
                    else
                    {
                        if ((code == GameData.OpCode.ClearSlot3))
                        {
                            this.slots[3] = TileCodes.CardData.Empty;
                        }
                    }
                }
            }
            return;
        }
        
        /// <summary>
        /// 自由対戦のキャラ選択の入力ループ
        /// </summary>
        public void RunInputLoop()
        {
            try
            {
                // The loop ends when the view controller stops running, or after decide or back
                // has requested an exit.
                bool isLoopEnd = false;
                while ((Game.viewController.IsRunning() && !isLoopEnd))
                {
                    GameData.OpCode code = Game.viewController.ReadCommand();
                    // This range test relies on Op0 through Op30 being contiguous in the enum; a
                    // code added inside that range would be treated as a pick.
                    if (((code >= GameData.OpCode.Op0) 
                                && (code <= GameData.OpCode.Op30)))
                    {
                        // キャラを席に加える
                        this.AddCharacter(code);
                    }
                    else
                    {
                        // Same contiguity assumption for ClearSlot0 through ClearSlot3.
                        if (((code >= GameData.OpCode.ClearSlot0) 
                                    && (code <= GameData.OpCode.ClearSlot3)))
                        {
                            this.ClearSlot(code);
                        }
                        else
                        {
                            if ((code == GameData.OpCode.Decide))
                            {
                                // 対戦者を決めます
                                for (int slot = 0; (slot < SlotCount); slot = (slot + 1))
                                {
                                    // Seats are copied index for index into the view controller's
                                    // players before the exit is requested, so the next scene
                                    // finds them already set.
                                    Game.viewController.players[slot] = this.slots[slot];
                                }
                                Game.viewController.RequestExit(ExitCode.FreeMatch);
                                isLoopEnd = true;
                            }
                            else
                            {
                                if ((code == GameData.OpCode.Op36))
                                {
                                    Game.viewController.RequestExit(ExitCode.MainMenu);
                                    isLoopEnd = true;
                                }
                            }
                        }
                    }
                    // Paced wait between reads. It also runs after the command that ends the loop.
                    FrameWait.WaitWithInput(10);
                }
            }
            catch (System.Exception)
            {
                // Logs the scene and method name, then rethrows with the original stack.
                ErrorLog.Write(this.ToString(), "RunInputLoop");
                throw;
            }
        }
        
        /// <summary>
        /// Runs three steps per frame: push changed seats to badges 3 to 6, set the decide button's
        /// state, and rewrite score texts when the toggle has changed.
        /// </summary>
        public override void Update(double elapsed)
        {
            base.Update(elapsed);
            int index = 0;
            for (; (index < SlotCount); index = (index + 1))
            {
                if ((this.shownSlots[index] != this.slots[index]))
                {
                    // Looks up the seat's card in Game.config and hands the result to seat badge 3
                    // + index. shownSlots is then updated, so each change is pushed only once.
                    Character character = Game.config.GetById(this.slots[index]);
                    this.badges[(3 + index)].SetPendingInfo(character);
                    this.shownSlots[index] = this.slots[index];
                }
            }
            index = 0;
            // Stops at the first empty seat, so index reaches SlotCount only when all seats are
            // filled. For example, {Card1, Empty, Card17, Card10} stops at 1, and decide is
            // disabled.
            for (; (index < SlotCount); index = (index + 1))
            {
                if ((this.slots[index] == TileCodes.CardData.Empty))
                {
                    break;
                }
            }
            if ((index < SlotCount))
            {
                this.decideButton.SetState(ButtonState.Disabled);
            }
            else
            {
                this.decideButton.SetState(ButtonState.Normal);
            }
            if ((this.lastScoreState != this.scoreButton.GetToggle()))
            {
                // Loop index minus 11 is the score slot. Indexes 11 to 34 and 41 write to the same
                // badge, while 35 to 40 are remapped so each score lands on the badge carrying the
                // matching action. For example, index 35 puts score 24 on badge 38 (Op24), and
                // index 36 puts score 25 on badge 35 (Op25).
                for (index = 11; (index < 42); index = (index + 1))
                {
                    int badge = index;
                    switch (index)
                    {
                        case 34:
                            badge = 34;
                            break;
                        case 35:
                            badge = 38;
                            break;
                        case 36:
                            badge = 35;
                            break;
                        case 37:
                            badge = 39;
                            break;
                        case 38:
                            badge = 36;
                            break;
                        case 39:
                            badge = 40;
                            break;
                        case 40:
                            badge = 37;
                            break;
                        case 41:
                            badge = 41;
                            break;
                    }
                    if ((this.scoreButton.GetToggle() == ButtonState2.On))
                    {
                        int score = Game.saveData.GetScore((index - 11));
                        this.badges[badge].SetSecondaryText((score.ToString() + "点"));
                    }
                    else
                    {
                        // Passing null when the toggle is off removes the score text from the
                        // badge.
                        this.badges[badge].SetSecondaryText(null);
                    }
                }
                // Recorded after all badges are written, so later frames skip this block until the
                // toggle changes again.
                this.lastScoreState = this.scoreButton.GetToggle();
            }
            return;
        }
        
        public override void DrawSprites()
        {
            base.DrawSprites();
            return;
        }
        
        /// <summary>
        /// Key, command and click input are all forwarded to the tooltip list, which holds the
        /// badges and buttons Reset added.
        /// </summary>
        public override GameData.UpdateResult HandleKey(Placement placement)
        {
            return base.tooltips.HandleInput(placement);
        }
        
        public override void HandleCommand(Placement placement)
        {
            base.tooltips.ProcessUpdate(placement);
            return;
        }
        
        public override void Select(System.Drawing.Point point)
        {
            base.tooltips.HandleClick(point);
            return;
        }
    }
}
