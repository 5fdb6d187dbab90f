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

        public Character()
        {
            kind = (TileCodes.CardData)UnassignedKind;
            name = null;
            mainTexture = null;
            subTexture = null;
            effectTexture = null;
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
            for (int lp = 0; lp < 3; lp++)
            {

                for (int lp1 = 0; lp1 < 2; lp1++)
                {
                    //一位獲得数のウインドウ色
                    if (Game.viewController.GetDifficultyIndex() == 0)
                    {
                        flagTable[lp, lp1] = 0x7c0000;
                    }
                    else
                    {
                        flagTable[lp, lp1] = 0;
                    }
                    //揺れと最初の期待値増減,現在の増減の順番で記録する
                    offsetXTable[lp, lp1] = 0;     //いつから閃き始めるか
                    offsetYTable[lp, lp1] = 0;     //期待値増減

                    if (lp == 0)//自分標準
                    {
                        statATable[lp, lp1] = -100;     //点棒量による期待値増減
                        statBTable[lp, lp1] = -20;     //局数による期待値変動
                        statCTable[lp, lp1] = -20;     //残り時間による期待値変動
                        statDTable[lp, lp1] = -10;     //自分からみた順位による期待値増減
                        statETable[lp, lp1] = -10;     //一致の終盤場読み期待値増減
                        critTable[lp, lp1] = -3;     //一致の序盤場読み期待値増減
                        dodgeTable[lp, lp1] = -3;     //ゲーム開始時配牌１の期待値増減

                    }
                    else if (lp == 1) //暫定
                    {
                        statATable[lp, lp1] = 0;     //点棒量による期待値増減
                        statBTable[lp, lp1] = 0;     //局数による期待値変動
                        statCTable[lp, lp1] = 0;     //残り時間による期待値変動
                        statDTable[lp, lp1] = 0;     //自分からみた順位による期待値増減
                        statETable[lp, lp1] = 0;     //一致の終盤場読み期待値増減
                        critTable[lp, lp1] = 1;     //一致の序盤場読み期待値増減
                        dodgeTable[lp, lp1] = 1;     //ゲーム開始時配牌１の期待値増減

                    }

                    else // 対面
                    {
                        statATable[lp, lp1] = 10;     //点棒量による期待値増減
                        statBTable[lp, lp1] = 20;     //局数による期待値変動
                        statCTable[lp, lp1] = 20;     //残り時間による期待値変動
                        statDTable[lp, lp1] = 10;     //自分からみた順位による期待値増減
                        statETable[lp, lp1] = 10;     //一致の終盤場読み期待値増減
                        critTable[lp, lp1] = 3;     //一致の序盤場読み期待値増減
                        dodgeTable[lp, lp1] = 3;     //ゲーム開始時配牌１の期待値増減

                    }

                }
            }
            //視点の固定をしない
            useMainTexture = false;
            useMainTextureAlt = false;

            //表示ディレイ
            hits = 0;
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
            hits++;
        }

        /// <summary>
        /// 無運変化でセットする
        /// </summary>
        public void ResetBonuses()
        {
            bonusA = 0;
            bonusB = 0;
            bonusC = 0;
            bonusD = 0;
            bonusE = 0;

        }

        /// <summary>
        /// 期待値変化の値をセットする。
        /// </summary>
        /// <param name="unTime">実行月や巡目によるの期待値増減</param>
        /// <param name="unRound">局数に対する運変化</param>
        /// <param name="unTen">点棒状況による運変化</param>
        /// <param name="unJyunban">巡目による運変化</param>
        /// <param name="unRank">順位による運変化</param>
        public void LogBonusChange(int unTime, int unRound, int unTen, int unJyunban, int unRank)
        {
            bonusA = unTime;
            bonusB = unRound;
            bonusC = unTen;
            bonusD = unJyunban;
            bonusE = unRank;
            String wg;
            wg = "#運変化 " + name + " " + bonusA + " " + bonusB + " " + bonusC + " "
             + bonusD + " " + bonusE;
            DebugLog.AppendLogFile(wg);
        }

        /// <summary>
        /// 運変化の加算
        /// </summary>
        /// <param name="unRound">局数運変化</param>
        public void AddBonus(int unRound)
        {
            String wg;
            wg = "#運変化追加 " + name + "   " + (bonusB + unRound) + " = " + bonusB + " + " + unRound;
            bonusB += unRound;

            DebugLog.AppendLogFile(wg);
        }

        //指定NoのAIキャラを有効化
        public void Load(TileCodes.CardData cgNo, string strRes)
        {
            try
            {
                ParameterSet params_;

                if (unknownTexture == null)
                {
                    params_ = Game.resources.FindEntry("不明人");
                    //画像名
                    unknownTexture = TextureCache.LoadTexture(params_.GetString((ConfigField)1), 0x0f0f0f);
                    //肩書の場所
                    unknownRect.X = params_.GetInt((ConfigField)2);
                    unknownRect.Y = params_.GetInt((ConfigField)3);
                    unknownRect.Width = params_.GetInt((ConfigField)4);
                    unknownRect.Height = params_.GetInt((ConfigField)5);
                    unknownRectCopy = unknownRect;
                }
                kind = cgNo;
                params_ = Game.resources.FindEntry(strRes + "01");
                if (params_ != null)
                {
                    //画像名
                    name = params_.GetString((ConfigField)1);
                    //照合AI名
                    mainTexture = TextureCache.LoadTexture(params_.GetString((ConfigField)2), 0x0f0f0f);
                    //肩書の場所
                    mainRect.X = params_.GetInt((ConfigField)3);
                    mainRect.Y = params_.GetInt((ConfigField)4);
                    mainRect.Width = params_.GetInt((ConfigField)5);
                    mainRect.Height = params_.GetInt((ConfigField)6);
                    //肩書の場所
                    mainRectCopy = mainRect;
                    /*****生年月日*****/
                    maxHandSize = params_.GetIntOrNegative((ConfigField)7);
                    if (maxHandSize < 0)
                    {
                        maxHandSize = Game.random.Next(44, 100);
                    }

                }

                params_ = Game.resources.FindEntry(strRes + "02");
                if (params_ != null)
                {
               
                    //一位色
                    subTexture = TextureCache.LoadTexture(params_.GetString((ConfigField)2), 0x00ff00);
                    //肩書の場所
                    subRect.X = params_.GetInt((ConfigField)3);
                    subRect.Y = params_.GetInt((ConfigField)4);
                    subRect.Width = params_.GetInt((ConfigField)5);
                    subRect.Height = params_.GetInt((ConfigField)6);

                    subRectCopy = subRect;

                }

                //その下の一位獲得数ウインドウ
                params_ = Game.resources.FindEntry(strRes + "03");
                if (params_ != null)
                {
                
                    //一位色のウインドウ
                    if (kind == TileCodes.CardData.Card11 || kind == TileCodes.CardData.Card12)
                    {
                        uint nm1 = 0xff00ff00;
                        effectTexture = TextureCache.LoadTexture(params_.GetString((ConfigField)2), (int)nm1);
                    }
                    else
                    {
                        effectTexture = TextureCache.LoadTexture(params_.GetString((ConfigField)2), 0x00ff00);
                    }

                    effectRect.X = 0;
                    effectRect.Y = 0;
                    effectRect.Width = params_.GetInt((ConfigField)5);
                    effectRect.Height = params_.GetInt((ConfigField)6);

                    effectRectCopy = effectRect;
                    effectOrigin.X = params_.GetInt((ConfigField)3);
                    effectOrigin.Y = params_.GetInt((ConfigField)4);
                }

                //期待値ゲージ
                params_ = Game.resources.FindEntry(strRes + "04");
                if (params_ != null)
                {
            
                    faceOffset.X = params_.GetInt((ConfigField)2);
                    faceOffset.Y = params_.GetInt((ConfigField)3);
                }
                for (int lp = 0; lp < 2; lp++)
                {
                    params_ = Game.resources.FindEntry(strRes + "2" + lp);
                    if (params_ != null)
                    {
                        for (int ck = 0; ck < 3; ck++)
                        {
                            //色
                            uint mu = params_.GetUInt((ConfigField)1);
                            flagTable[ck, lp] |= mu;

                            //揺れと最初の期待値増減,現在の増減の順番で記録する
                            offsetXTable[ck, lp] = params_.GetInt((ConfigField)2);
                            offsetYTable[ck, lp] = params_.GetInt((ConfigField)3);
                            int me = params_.GetInt((ConfigField)4);
                            if (me > 100)
                            { me = 100; }
                            statATable[ck, lp] += me;
                            me = params_.GetInt((ConfigField)5);
                            if (me > 100)
                            { me = 100; }
                            statBTable[ck, lp] += me;
                            me = params_.GetInt((ConfigField)6);
                            if (me > 50)
                            { me = 50; }
                            statCTable[ck, lp] += me;
                            me = params_.GetInt((ConfigField)7);
                            if (me > 100)
                            { me = 100; }
                            statDTable[ck, lp] += me;
                            me = params_.GetInt((ConfigField)8);
                            if (me > 100)
                            { me = 100; }
                            statETable[ck, lp] += me;
                            critTable[ck, lp] += params_.GetInt((ConfigField)9);
                            dodgeTable[ck, lp] += params_.GetInt((ConfigField)10);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.Write(base.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw e;

            }
        }
        /// <summary>
        /// この局の視点変更を無効化する
        /// </summary>
        public void ApplyStop()
        {
            stopValue += -400;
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
            stopValue += 400;
            if (Game.hasRiichi == true)
            {
                DebugLog.AppendLogFile("#reset_停止指示 " + name + " no = " + stopValue);
            }
        }

        public string BuildStatusText(int a)
        {
            string g;

            g = a + " " + statA.ToString("000")
                + " " + statB.ToString("000")
                + " " + statC.ToString("000")
                + " " + statD.ToString("000")
                + " " + statE.ToString("000")
                + " " + name + "=" + maxHandSize;
            return g;
        }
  
        public void SelectRow(int nType2, int unMatch, int unMove, int unLeft, int unLast, int unStart)
        {
            int ku = Game.viewController.GetDifficultyIndex();
            critValue = critTable[ku, rowIndex];
            dodgeValue = dodgeTable[ku, rowIndex];
            if (nType2 == 0)
            {
                ku = 1;
                critValue = 0;
                dodgeValue = 0;
            }
            currentFlags = flagTable[ku, rowIndex];
            currentOffsetX = offsetXTable[ku, rowIndex];
            currentOffsetY = offsetYTable[ku, rowIndex];
            statA = unMatch;
            statB = unMove;
            statC = unLeft;
            statD = unLast;
            statE = unStart;
        }

        public void SelectClampedRow(int nType2, int unMatch, int unMove, int unLeft, int unLast, int unStart)
        {
            int ku = Game.viewController.GetDifficultyIndex();
            critValue = critTable[ku, rowIndex];
            dodgeValue = dodgeTable[ku, rowIndex];
            if (nType2 == 0)
            {
                ku = 1;
                critValue = 0;
                dodgeValue = 0;
            }
            currentFlags = flagTable[ku, rowIndex];
            currentOffsetX = offsetXTable[ku, rowIndex];
            currentOffsetY = offsetYTable[ku, rowIndex];
            int ft = statATable[ku, rowIndex] + unMatch;
            if (ft < -400)
            {
                ft = -400;
            }
            else if (ft > 400)
            {
                ft = 400;
            }
            statA = ft;
            ft = statBTable[ku, rowIndex] + unMove;
            if (ft < -400)
            {
                ft = -400;
            }
            else if (ft > 400)
            {
                ft = 400;
            }
            statB = ft;
            ft = statCTable[ku, rowIndex] + unLeft;
            if (ft < -400)
            {
                ft = -400;
            }
            else if (ft > 400)
            {
                ft = 400;
            }
            statC = ft;
            ft = statDTable[ku, rowIndex] + unLast;
            if (ft < -400)
            {
                ft = -400;
            }
            else if (ft > 400)
            {
                ft = 400;
            }
            statD = ft;
            ft = statETable[ku, rowIndex] + unStart;
            if (ft < -400)
            {
                ft = -400;
            }
            else if (ft > 400)
            {
                ft = 400;
            }
            statE = ft;

        }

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
        /// 生年月日
        /// </summary>
        public int MaxHandSize
        {
            get { return maxHandSize; }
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
            get { return (currentOffsetY - hits); }
        }

        /// <summary>
        /// 局数による高速期待値変動
        /// </summary>
        public int StatA
        {
            get {
                int ft = statA + bonusA;
                if (ft > 400)
                {
                    ft = 400;
                }
                if(Game.showDora == true)
                {
                    DebugLog.AppendLogFile("#m_配牌運 " + name + " = " + ft);
                }
                return ft;
            }
        }

        /// <summary>
        /// 残り時間による期待値変動
        /// </summary>
        public int StatB
        {
            get {
                int ft = statB + bonusB + stopValue;
                if (ft > 200)
                {
                    ft = 200;
                }else if (ft < -200)
                {
                    ft = -200;
                }
                return ft; }
        }

        /// <summary>
        /// 順位による期待値増減
        /// </summary>
        public int StatC
        {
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
        int maxHandSize;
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

        int bonusA;
        int bonusB;
        int bonusC;
        int bonusD;
        int bonusE;

        int stopValue;

        int extraA;
        int extraB;
        int extraC;
    }
}
