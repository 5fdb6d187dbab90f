/*
 * Holds one AI character's display images and its luck-related numbers, built in two steps: the
 * constructor fills per-difficulty base tables (three difficulties by two rows), then Load reads
 * the character's config entries, adds their capped values onto those bases and loads textures.
 * During play SelectRow or SelectClampedRow copies one difficulty and row cell of the tables into
 * the current fields. LogBonusChange, AddBonus and the stop methods layer further values on top,
 * and the StatA to StatE properties return the sums, with StatA and StatB clamped. A static
 * texture shared by every instance is returned in place of a character's own main texture unless
 * its flag is set, and hits counts frames that AdjustedOffsetY subtracts.
 */
using System;
using System.Text;

namespace Mahjong
{
    /// <summary>
    /// 肩書や一位獲得時に表示される画像１セット
    /// </summary>    
    public class Character
    {
        /// <summary>
        /// 未設定時のキャラ番号
        /// </summary>
        const int UnassignedKind = 81;

        /// <summary>
        /// Starts a character in the unassigned kind with no textures and fills every 3×2 table;
        /// these values are the bases that Load later adds config values onto, so Load must run
        /// after construction, and a character that is never loaded keeps these defaults.
        /// </summary>
        public Character()
        {
            // 81 is the last slot of the roster's 82-entry array, the slot that
            // CharacterRoster.ResetOrder keeps out of random picks.
            kind = (TileCodes.CardData)UnassignedKind;
            name = null;
            mainTexture = null;
            subTexture = null;
            effectTexture = null;
            // First index is the difficulty (0 to 2), as returned by GetDifficultyIndex, second is
            // the row; SelectRow and SelectClampedRow read the tables by the same pair.
            flagTable = new uint[3, 2];
            offsetXTable = new int[3, 2];
            offsetYTable = new int[3, 2];
            statATable = new int[3, 2];
            statBTable = new int[3, 2];
            statCTable = new int[3, 2];
            statDTable = new int[3, 2];
            statETable = new int[3, 2];
            critTable = new int[3, 2];
            dodgeTable = new int[3, 2];
            for (int difficulty = 0; difficulty < 3; difficulty++)
            {

                for (int row = 0; row < 2; row++)
                {
                    //一位獲得数のウインドウ色
                    if (Game.viewController.GetDifficultyIndex() == 0)
                    {
                        // The colour base depends on the difficulty selected when the object is
                        // built, not on the loop's difficulty, so every cell gets the same base;
                        // Load later ORs its colour bits into it, so bits set here stay set.
                        flagTable[difficulty, row] = 0x7c0000;
                    }
                    else
                    {
                        flagTable[difficulty, row] = 0;
                    }
                    //揺れと最初の期待値増減,現在の増減の順番で記録する
                    offsetXTable[difficulty, row] = 0;     //いつから閃き始めるか
                    offsetYTable[difficulty, row] = 0;     //期待値増減

                    // Difficulty 0 starts every stat below zero, difficulty 1 at zero and
                    // difficulty 2 above zero; since Load adds the same config value to all three,
                    // these bases alone make the difficulties differ, e.g. a config statA of 50
                    // gives -50, 50 and 60.
                    if (difficulty == 0)//自分標準
                    {
                        statATable[difficulty, row] = -100;     //点棒量による期待値増減
                        statBTable[difficulty, row] = -20;     //局数による期待値変動
                        statCTable[difficulty, row] = -20;     //残り時間による期待値変動
                        statDTable[difficulty, row] = -10;     //自分からみた順位による期待値増減
                        statETable[difficulty, row] = -10;     //一致の終盤場読み期待値増減
                        critTable[difficulty, row] = -3;     //一致の序盤場読み期待値増減
                        dodgeTable[difficulty, row] = -3;     //ゲーム開始時配牌１の期待値増減

                    }
                    else if (difficulty == 1) //暫定
                    {
                        statATable[difficulty, row] = 0;     //点棒量による期待値増減
                        statBTable[difficulty, row] = 0;     //局数による期待値変動
                        statCTable[difficulty, row] = 0;     //残り時間による期待値変動
                        statDTable[difficulty, row] = 0;     //自分からみた順位による期待値増減
                        statETable[difficulty, row] = 0;     //一致の終盤場読み期待値増減
                        critTable[difficulty, row] = 1;     //一致の序盤場読み期待値増減
                        dodgeTable[difficulty, row] = 1;     //ゲーム開始時配牌１の期待値増減

                    }

                    else // 対面
                    {
                        statATable[difficulty, row] = 10;     //点棒量による期待値増減
                        statBTable[difficulty, row] = 20;     //局数による期待値変動
                        statCTable[difficulty, row] = 20;     //残り時間による期待値変動
                        statDTable[difficulty, row] = 10;     //自分からみた順位による期待値増減
                        statETable[difficulty, row] = 10;     //一致の終盤場読み期待値増減
                        critTable[difficulty, row] = 3;     //一致の序盤場読み期待値増減
                        dodgeTable[difficulty, row] = 3;     //ゲーム開始時配牌１の期待値増減

                    }

                }
            }
            //視点の固定をしない
            useMainTexture = false;
            // While both flags are false, GetActiveTexture and GetAltTexture return the shared
            // texture rather than this character's mainTexture.
            useMainTextureAlt = false;

            //表示ディレイ
            hits = 0;
            // Row 0 is the row SelectRow and SelectClampedRow read from each table.
            rowIndex = 0;
            extraA = 0;
            extraB = 0;
            extraC = 0;
        }

        /// <summary>
        /// 表示遅延管理開始
        /// </summary>
        public void ResetHits()
        {
            // Restarts the delay count that AdjustedOffsetY subtracts from the current Y offset.
            hits = 0;
        }
     
        /// <summary>
        /// 一順目（表示開始後）
        /// </summary>
        public void Idle()
        {
        
        }

        /// <summary>
        /// 表示ディレイをフレーム数分増加する
        /// </summary>
        public void IncrementHits()
        {
            // Each call lowers AdjustedOffsetY by one; e.g. an offset of 30 after 5 calls reads
            // 25.
            hits++;
        }

        /// <summary>
        /// 無運変化でセットする
        /// </summary>
        public void ResetBonuses()
        {
            // Clears every bonus so StatA to StatE fall back to the values set by the last
            // SelectRow or SelectClampedRow; stopValue is not touched, so StatB still includes any
            // pending stop.
            bonusA = 0;
            bonusB = 0;
            bonusC = 0;
            bonusD = 0;
            bonusE = 0;

        }

        /// <summary>
        /// 期待値変化の値をセットする。
        /// </summary>
        /// <param name="timeBonus">実行月や巡目によるの期待値増減</param>
        /// <param name="roundBonus">局数に対する運変化</param>
        /// <param name="pointsBonus">点棒状況による運変化</param>
        /// <param name="turnBonus">巡目による運変化</param>
        /// <param name="rankBonus">順位による運変化</param>
        public void LogBonusChange(int timeBonus, int roundBonus, int pointsBonus, int turnBonus, int rankBonus)
        {
            // Overwrites, rather than adds to, all five bonuses: time goes to A, round to B,
            // points to C, turn to D and rank to E, so StatA uses the time bonus and StatB the
            // round bonus.
            bonusA = timeBonus;
            bonusB = roundBonus;
            bonusC = pointsBonus;
            bonusD = turnBonus;
            bonusE = rankBonus;
            String message;
            // The log line lists the character name followed by the five bonuses in A to E order.
            message = "#運変化 " + name + " " + bonusA + " " + bonusB + " " + bonusC + " "
             + bonusD + " " + bonusE;
            DebugLog.AppendLogFile(message);
        }

        /// <summary>
        /// 運変化の加算
        /// </summary>
        /// <param name="roundBonus">局数運変化</param>
        public void AddBonus(int roundBonus)
        {
            String message;
            // The message is built before the addition so it reads new = old + added; with bonusB
            // 10 and roundBonus 5 it logs 15 = 10 + 5. Only bonusB changes, so only StatB is
            // affected.
            message = "#運変化追加 " + name + "   " + (bonusB + roundBonus) + " = " + bonusB + " + " + roundBonus;
            bonusB += roundBonus;

            DebugLog.AppendLogFile(message);
        }

        //指定NoのAIキャラを有効化
        public void Load(TileCodes.CardData id, string resourceKey)
        {
            // Any exception from lookup or texture loading is logged with this method's name and
            // rethrown, so a failed load leaves the character partly filled.
            try
            {
                ParameterSet entry;

                // The shared texture and its rectangles are loaded by the first Load call on any
                // instance and reused by every later one, since the fields are static.
                if (unknownTexture == null)
                {
                    entry = Game.resources.FindEntry("不明人");
                    //画像名
                    unknownTexture = TextureCache.LoadTexture(entry.GetString((ConfigField)1), 0x0f0f0f);
                    //肩書の場所
                    unknownRect.X = entry.GetInt((ConfigField)2);
                    unknownRect.Y = entry.GetInt((ConfigField)3);
                    unknownRect.Width = entry.GetInt((ConfigField)4);
                    unknownRect.Height = entry.GetInt((ConfigField)5);
                    unknownRectCopy = unknownRect;
                }
                // Kind is set before the optional entries so the Card11/Card12 check below sees
                // the new id.
                kind = id;
                // Each numbered entry is optional: when FindEntry returns null that section is
                // skipped and the fields keep the constructor's defaults, e.g. a 70×70 main
                // rectangle at the origin.
                entry = Game.resources.FindEntry(resourceKey + "01");
                if (entry != null)
                {
                    //画像名
                    name = entry.GetString((ConfigField)1);
                    //照合AI名
                    mainTexture = TextureCache.LoadTexture(entry.GetString((ConfigField)2), 0x0f0f0f);
                    //肩書の場所
                    mainRect.X = entry.GetInt((ConfigField)3);
                    mainRect.Y = entry.GetInt((ConfigField)4);
                    mainRect.Width = entry.GetInt((ConfigField)5);
                    mainRect.Height = entry.GetInt((ConfigField)6);
                    //肩書の場所
                    mainRectCopy = mainRect;
                    /*****生年月日*****/
                    baseLuck = entry.GetIntOrNegative((ConfigField)7);
                    // GetIntOrNegative yields -1 when the entry has fewer than eight fields, and a
                    // negative configured value takes the same path, so either case draws a random
                    // value from 44 to 99 because Next's upper bound is exclusive. If the 01 entry
                    // is missing altogether, baseLuck stays 0.
                    if (baseLuck < 0)
                    {
                        baseLuck = Game.random.Next(44, 100);
                    }

                }

                // Field 1 of the 02 entry is not read; only the texture name and the rectangle are
                // used.
                entry = Game.resources.FindEntry(resourceKey + "02");
                if (entry != null)
                {
               
                    //一位色
                    subTexture = TextureCache.LoadTexture(entry.GetString((ConfigField)2), 0x00ff00);
                    //肩書の場所
                    subRect.X = entry.GetInt((ConfigField)3);
                    subRect.Y = entry.GetInt((ConfigField)4);
                    subRect.Width = entry.GetInt((ConfigField)5);
                    subRect.Height = entry.GetInt((ConfigField)6);

                    subRectCopy = subRect;

                }

                //その下の一位獲得数ウインドウ
                entry = Game.resources.FindEntry(resourceKey + "03");
                if (entry != null)
                {
                
                    //一位色のウインドウ
                    if (kind == TileCodes.CardData.Card11 || kind == TileCodes.CardData.Card12)
                    {
                        // Card11 and Card12 load their effect texture with a different second
                        // argument than every other kind.
                        uint colorKey = 0xff00ff00;
                        effectTexture = TextureCache.LoadTexture(entry.GetString((ConfigField)2), (int)colorKey);
                    }
                    else
                    {
                        effectTexture = TextureCache.LoadTexture(entry.GetString((ConfigField)2), 0x00ff00);
                    }

                    // The effect rectangle always starts at the texture origin; fields 3 and 4 of
                    // this entry set effectOrigin instead, unlike the 01 and 02 entries where
                    // fields 3 to 6 form the rectangle.
                    effectRect.X = 0;
                    effectRect.Y = 0;
                    effectRect.Width = entry.GetInt((ConfigField)5);
                    effectRect.Height = entry.GetInt((ConfigField)6);

                    effectRectCopy = effectRect;
                    effectOrigin.X = entry.GetInt((ConfigField)3);
                    effectOrigin.Y = entry.GetInt((ConfigField)4);
                }

                //期待値ゲージ
                entry = Game.resources.FindEntry(resourceKey + "04");
                if (entry != null)
                {
            
                    // Only fields 2 and 3 of the 04 entry are read; without it faceOffset stays
                    // (10, 10).
                    faceOffset.X = entry.GetInt((ConfigField)2);
                    faceOffset.Y = entry.GetInt((ConfigField)3);
                }
                // Row entries are keyed as resourceKey plus "20" and "21", and the values of one
                // entry are applied to all three difficulties of that row.
                for (int row = 0; row < 2; row++)
                {
                    entry = Game.resources.FindEntry(resourceKey + "2" + row);
                    if (entry != null)
                    {
                        for (int difficulty = 0; difficulty < 3; difficulty++)
                        {
                            //色
                            uint color = entry.GetUInt((ConfigField)1);
                            // Colour bits are ORed onto the constructor's base instead of
                            // replacing it.
                            flagTable[difficulty, row] |= color;

                            //揺れと最初の期待値増減,現在の増減の順番で記録する
                            offsetXTable[difficulty, row] = entry.GetInt((ConfigField)2);
                            offsetYTable[difficulty, row] = entry.GetInt((ConfigField)3);
                            // Stat values are capped from above only (100 for A, B, D and E, 50
                            // for C) before being added to the difficulty base; there is no lower
                            // cap, and crit and dodge values are added uncapped. For example,
                            // difficulty 2 with a config statC of 80 gives 20 + 50 = 70.
                            int value = entry.GetInt((ConfigField)4);
                            if (value > 100)
                            { value = 100; }
                            statATable[difficulty, row] += value;
                            value = entry.GetInt((ConfigField)5);
                            if (value > 100)
                            { value = 100; }
                            statBTable[difficulty, row] += value;
                            value = entry.GetInt((ConfigField)6);
                            if (value > 50)
                            { value = 50; }
                            statCTable[difficulty, row] += value;
                            value = entry.GetInt((ConfigField)7);
                            if (value > 100)
                            { value = 100; }
                            statDTable[difficulty, row] += value;
                            value = entry.GetInt((ConfigField)8);
                            if (value > 100)
                            { value = 100; }
                            statETable[difficulty, row] += value;
                            critTable[difficulty, row] += entry.GetInt((ConfigField)9);
                            dodgeTable[difficulty, row] += entry.GetInt((ConfigField)10);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // base.ToString() here gives the type name, which is logged together with the
                // method name before the exception is rethrown.
                ErrorLog.Write(base.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw e;

            }
        }
        /// <summary>
        /// この局の視点変更を無効化する
        /// </summary>
        public void ApplyStop()
        {
            // Each call lowers stopValue by 400 and calls accumulate, so two calls give -800.
            // StatB adds stopValue before clamping to ±200, so one call already pulls StatB to
            // -200 whenever statB + bonusB is at most 200.
            stopValue += -400;
            // Logging happens only while Game.hasRiichi is true; the value changes either way.
            if (Game.hasRiichi == true)
            {
                DebugLog.AppendLogFile("#set_停止指示 " + name + " no = " + stopValue);
            }
        }

        /// <summary>
        /// 期待値をクリアする
        /// </summary>
        public void ClearStop()
        {
            // Resets the stop offset no matter how many ApplyStop or ReleaseStop calls preceded
            // it.
            stopValue = 0;
            if (Game.hasRiichi == true)
            {
                DebugLog.AppendLogFile("#clear_停止指示 " + name + " no = " + stopValue);
            }
        }

        /// <summary>
        /// 解除を無効化する
        /// </summary>
        public void ReleaseStop()
        {
            // The exact inverse of ApplyStop, so one ApplyStop followed by one ReleaseStop returns
            // stopValue to where it was.
            stopValue += 400;
            if (Game.hasRiichi == true)
            {
                DebugLog.AppendLogFile("#reset_停止指示 " + name + " no = " + stopValue);
            }
        }

        /// <summary>
        /// Formats the raw stat fields, without bonuses or stopValue, as three-digit zero-padded
        /// numbers; seat 2 with statA 7 gives "2 007 …", and a negative such as -5 prints as
        /// "-005". The line ends with name=baseLuck.
        /// </summary>
        public string BuildStatusText(int seat)
        {
            return seat + " " + statA.ToString("000")
                + " " + statB.ToString("000")
                + " " + statC.ToString("000")
                + " " + statD.ToString("000")
                + " " + statE.ToString("000")
                + " " + name + "=" + baseLuck;
        }
  
        /// <summary>
        /// Picks the table cell for the current difficulty and rowIndex, but takes the five stats
        /// directly from the arguments without adding the table bases; compare SelectClampedRow.
        /// </summary>
        public void SelectRow(int seat, int unMatch, int unMove, int unLeft, int unLast, int unStart)
        {
            // Crit and dodge are read before the seat check, so for any seat other than 0 they
            // follow the real difficulty; seat 0 gets zero for both.
            int difficulty = Game.viewController.GetDifficultyIndex();
            critValue = critTable[difficulty, rowIndex];
            dodgeValue = dodgeTable[difficulty, rowIndex];
            if (seat == 0)
            {
                difficulty = 1;
                critValue = 0;
                dodgeValue = 0;
            }
            // Flags and offsets use the adjusted difficulty, so seat 0 takes difficulty 1's values
            // whatever the game setting is.
            currentFlags = flagTable[difficulty, rowIndex];
            currentOffsetX = offsetXTable[difficulty, rowIndex];
            currentOffsetY = offsetYTable[difficulty, rowIndex];
            statA = unMatch;
            statB = unMove;
            statC = unLeft;
            statD = unLast;
            statE = unStart;
        }

        /// <summary>
        /// Same selection as SelectRow, but each stat is the table base plus the argument, clamped
        /// to -400…400. Example: difficulty 2 with a statBTable cell of 120 and unMove 350 gives
        /// 470, stored as 400.
        /// </summary>
        public void SelectClampedRow(int seat, int unMatch, int unMove, int unLeft, int unLast, int unStart)
        {
            int difficulty = Game.viewController.GetDifficultyIndex();
            critValue = critTable[difficulty, rowIndex];
            dodgeValue = dodgeTable[difficulty, rowIndex];
            if (seat == 0)
            {
                difficulty = 1;
                critValue = 0;
                dodgeValue = 0;
            }
            currentFlags = flagTable[difficulty, rowIndex];
            currentOffsetX = offsetXTable[difficulty, rowIndex];
            currentOffsetY = offsetYTable[difficulty, rowIndex];
            // The five blocks below repeat the same add-and-clamp for A through E.
            int value = statATable[difficulty, rowIndex] + unMatch;
            if (value < -400)
            {
                value = -400;
            }
            else if (value > 400)
            {
                value = 400;
            }
            statA = value;
            value = statBTable[difficulty, rowIndex] + unMove;
            if (value < -400)
            {
                value = -400;
            }
            else if (value > 400)
            {
                value = 400;
            }
            statB = value;
            value = statCTable[difficulty, rowIndex] + unLeft;
            if (value < -400)
            {
                value = -400;
            }
            else if (value > 400)
            {
                value = 400;
            }
            statC = value;
            value = statDTable[difficulty, rowIndex] + unLast;
            if (value < -400)
            {
                value = -400;
            }
            else if (value > 400)
            {
                value = 400;
            }
            statD = value;
            value = statETable[difficulty, rowIndex] + unStart;
            if (value < -400)
            {
                value = -400;
            }
            else if (value > 400)
            {
                value = 400;
            }
            statE = value;

        }

        /// <summary>
        /// Returns the shared texture unless useMainTexture is true; GetAltTexture does the same
        /// with its own flag, so the two can be switched independently.
        /// </summary>
        public Microsoft.DirectX.Direct3D.Texture GetActiveTexture()
        {
            if( useMainTexture == true)
            {
                return mainTexture;
            }
            return unknownTexture;
        }

        public Microsoft.DirectX.Direct3D.Texture GetAltTexture()
        {
            if (useMainTextureAlt == true)
            {
                return mainTexture;
            }
            return unknownTexture;
        }
        /// <summary>
        /// 魚ゲージの増減比率
        /// </summary>
        public global::Game Team
        {
            get { return global::Game.Current; }
        }

        /// <summary>
        /// 生年月日（運の高さとして席の並び替えに使う）
        /// </summary>
        public int BaseLuck
        {
            get { return baseLuck; }
        }


        /// <summary>
        /// 揺れカラー
        /// </summary>
        public uint CurrentFlags
        {
            get { return currentFlags; }
        }

        /// <summary>
        /// 揺れ
        /// </summary>
        public int CurrentOffsetX
        {
            get { return currentOffsetX; }
        }

        /// <summary>
        /// 表示遅延
        /// </summary>
        public int AdjustedOffsetY
        {
            // Subtracts the frames counted by IncrementHits from the selected Y offset; the result
            // goes negative once hits exceeds currentOffsetY.
            get { return (currentOffsetY - hits); }
        }

        /// <summary>
        /// 局数による高速期待値変動
        /// </summary>
        public int StatA
        {
            get {
                // Only the upper cap of 400 applies, so a large negative statA plus bonusA passes
                // through unchanged; each read is logged while Game.showDora is true.
                int value = statA + bonusA;
                if (value > 400)
                {
                    value = 400;
                }
                if(Game.showDora == true)
                {
                    DebugLog.AppendLogFile("#m_配牌運 " + name + " = " + value);
                }
                return value;
            }
        }

        /// <summary>
        /// 残り時間による期待値変動
        /// </summary>
        public int StatB
        {
            get {
                // stopValue enters only this stat; the sum is clamped to -200…200, e.g. 150 + 30 -
                // 400 = -220 reads as -200.
                int value = statB + bonusB + stopValue;
                if (value > 200)
                {
                    value = 200;
                }else if (value < -200)
                {
                    value = -200;
                }
                return value; }
        }

        /// <summary>
        /// 順位による期待値増減
        /// </summary>
        public int StatC
        {
            // StatC, StatD and StatE are plain sums with no clamp.
            get { return statC + bonusC;}
        }
       
        /// <summary>
        /// 一致の終盤場読み期待値増減
        /// </summary>
        public int StatD
        {
            get { return statD + bonusD;}
        }

        /// <summary>
        /// 一致の序盤場読み期待値増減
        /// </summary>
        public int StatE
        {
            get { return statE + bonusE;}
        }

        /// <summary>
        /// ゲーム開始時配牌１の期待値増減
        /// 一致の音符配置増減
        /// </summary>
        public int DodgeValue
        {
            get { return dodgeValue; }
        }

        /// <summary>
        /// ゲーム開始時配牌０の期待値増減
        /// 一致の大きさ増減
        /// </summary>
        public int CritValue
        {
            get { return critValue; }
        }

        /// <summary>
        /// AIキャラ番号
        /// </summary>
        public TileCodes.CardData Kind
        {
            get { return kind; }
        }

        /// <summary>
        /// イメージファイル名
        /// </summary>
        public string Name
        {
            get { return name; }
            // Name is what CharacterRoster.FindByName matches on, so changing it here changes
            // which lookups find this character.
            set { name = value; }
        }

        /// <summary>
        /// イメージ
        /// </summary>
        public Microsoft.DirectX.Direct3D.Texture MainTexture
        {
            get { return mainTexture; }
        }

        /// <summary>
        /// UV（肩書）
        /// </summary>
        public System.Drawing.Rectangle MainRect
        {
            get { return mainRect; }
        }

        /// <summary>
        /// UV（肩書半透き時）
        /// </summary>
        public System.Drawing.Rectangle MainRectCopy
        {
            get { return mainRectCopy; }
        }

        /// <summary>
        /// イメージ（一位表示）
        /// </summary>
        public Microsoft.DirectX.Direct3D.Texture SubTexture
        {
            get { return subTexture; }
        }

        /// <summary>
        /// UV（一位肩書表示位置）
        /// </summary>
        public System.Drawing.Rectangle SubRect
        {
            get { return subRect; }
        }

        /// <summary>
        /// UV（一位肩書表示位置半透き時）
        /// </summary>
        public System.Drawing.Rectangle SubRectCopy
        {
            get { return subRectCopy; }
        }

        /// <summary>
        /// イメージ（一位獲得者数表示）
        /// </summary>
        public Microsoft.DirectX.Direct3D.Texture EffectTexture
        {
            get { return effectTexture; }
        }

        /// <summary>
        /// UV（一位獲得者表示の模様）
        /// </summary>
        public System.Drawing.Rectangle EffectRect
        {
            get { return effectRect; }
        }
        /// <summary>
        /// UV（一位獲得者表示表示本体）
        /// </summary>
        public System.Drawing.Rectangle EffectRectCopy
        {
            get { return effectRectCopy; }
        }

        /// <summary>
        /// 表示文字座標
        /// </summary>
        public System.Drawing.Point EffectOrigin
        {
            get { return effectOrigin; }
        }
        /// <summary>
        /// 期待値ゲージの位置
        /// </summary>
        public System.Drawing.Point FaceOffset
        {
            get { return faceOffset; }
        }

        public int ExtraA
        {
            get
            {
                return extraA;
            }
            set { extraA = value; }
        }

        public int ExtraB
        {
            get
            {
                return extraB;
            }
            set { extraB = value; }
        }

        public int ExtraC
        {
            get
            {
                return extraC;
            }
            set { extraC = value; }
        }

        //肩書画像
        private static Microsoft.DirectX.Direct3D.Texture unknownTexture = null;
        //プレーヤー首制御
        private static System.Drawing.Rectangle unknownRect = new System.Drawing.Rectangle(0, 0, 70, 70);
        //見分け用（半透き時）
        private static System.Drawing.Rectangle unknownRectCopy = new System.Drawing.Rectangle(0, 0, 70, 70);

        //内部パラメーター------------------

        TileCodes.CardData kind;
        string name;
        Microsoft.DirectX.Direct3D.Texture mainTexture;
        Microsoft.DirectX.Direct3D.Texture subTexture;
        Microsoft.DirectX.Direct3D.Texture effectTexture;

        /// <summary>
        /// These defaults are what a character keeps when the corresponding config entry is
        /// missing.
        /// </summary>
        System.Drawing.Rectangle mainRect = new System.Drawing.Rectangle(0, 0, 70, 70);
        System.Drawing.Rectangle mainRectCopy = new System.Drawing.Rectangle(0, 0, 70, 70);
        System.Drawing.Rectangle subRect = new System.Drawing.Rectangle(0, 0, 100, 100);
        System.Drawing.Rectangle subRectCopy = new System.Drawing.Rectangle(0, 0, 100, 100);
        System.Drawing.Rectangle effectRect = new System.Drawing.Rectangle(0, 0, 100, 100);
        System.Drawing.Rectangle effectRectCopy = new System.Drawing.Rectangle(0, 0, 100, 100);
        System.Drawing.Point effectOrigin = new System.Drawing.Point(0, 0);
        System.Drawing.Point faceOffset = new System.Drawing.Point(10, 10);

        //期待値変動の色
        uint[,] flagTable;
        /// <summary>
        /// Each table is indexed [difficulty, row], 3×2, filled in the constructor and then added
        /// to by Load.
        /// </summary>
        int[,] offsetXTable;
        int[,] offsetYTable;
        int[,] statATable;
        int[,] statBTable;
        int[,] statCTable;
        int[,] statDTable;
        int[,] statETable;
        int[,] critTable;
        int[,] dodgeTable;

        //生年月日
        int baseLuck;
        /// <summary>
        /// Current values copied from one table cell by SelectRow or SelectClampedRow and read
        /// through the properties.
        /// </summary>
        uint currentFlags;
        int currentOffsetX;
        int currentOffsetY;
        int statA;
        int statB;
        int statC;
        int statD;
        int statE;
        int critValue;
        int dodgeValue;

        bool useMainTexture;
        bool useMainTextureAlt;

        int rowIndex;
        //表示ディレイ
        int hits;

        /// <summary>
        /// Bonuses that StatA to StatE add on top of the selected stats; LogBonusChange sets them
        /// and ResetBonuses clears them.
        /// </summary>
        int bonusA;
        int bonusB;
        int bonusC;
        int bonusD;
        int bonusE;

        /// <summary>
        /// Accumulated steps of ±400 from ApplyStop and ReleaseStop, used only by StatB.
        /// </summary>
        int stopValue;

        /// <summary>
        /// ExtraB is what CharacterRoster.PrepareTurn compares with 30 to keep a character out of
        /// the next picks; all three start at 0.
        /// </summary>
        int extraA;
        int extraB;
        int extraC;
    }
}
