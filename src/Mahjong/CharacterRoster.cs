/*
 * Owns the 82 character slots and picks characters at random while keeping recent picks from
 * coming back too soon. Slots are indexed by the CardData value and filled by LoadAll. orders
 * holds each slot's pick stamp: a slot can be picked only while its stamp is at most pickCounter -
 * 12, and a stamp of 10000 keeps a slot out. ResetOrder or PrepareTurn sets the stamps before a
 * run of PickNextCharacter or PickCharacter calls.
 */
namespace Mahjong
{
    public class CharacterRoster 
    {
        /// <summary>
        /// キャラクターの数
        /// </summary>
        const int CharacterCount = 82;

        public CharacterRoster()
        {
            characters = new Character[CharacterCount];
            orders = new int[CharacterCount];
            // The constructor sets the order table but leaves every character slot null until
            // LoadAll runs.
            ResetOrder(0);
        }

        /// <summary>
        /// キャラクターを初期化する
        /// </summary>
        public void LoadAll()
        {
            for (int lp = 0; lp < CharacterCount; lp++)
            {
                // Loading stops as soon as the scene leaves the Running state, leaving the
                // remaining slots null; PrepareTurn reads every slot from 1 to 80 and needs them
                // filled.
                if (Game.sceneManager.State != GamePhase.Running)
                {
                    return;
                }

                // Keys run from "C00" to "C81", and Load appends the entry suffixes to this key.
                string resourceKey = "C" + lp.ToString("00");
                characters[lp] = new Character();
                characters[lp].Load((TileCodes.CardData)lp, resourceKey);
            }

        }

        /// <summary>
        /// 該当キャラを取得する
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Character FindByName(string name)
        {
            // Null slots are skipped and the first matching slot wins; a miss is logged and
            // returns null.
            for (int lp = 0; lp < CharacterCount; lp++)
            {
                if( (characters[lp] != null) &&
                    (characters[lp].Name == name))
                {
                    return characters[lp];
                }
            }

            ErrorLog.Write(name + "：キャラ名がありませんでした");
            return null;
        }

        /// <summary>
        /// 該当キャラを取得する
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Character GetById(TileCodes.CardData id)
        {
            // There is no range check, so id must be 0 to 81.
            return characters[(int)id];

        }

        public void ClearCounters()
        {
            for (int lp = 0; lp < 8; lp++)
            {
                counters[lp] = 0;
            }
        }

        /// <summary>
        /// 抽選でキャラを取得する
        /// </summary>
        /// <returns>キャラ</returns>
        public Character PickCharacter()
        {
            return GetById(PickNextCharacter());
        }

        public void ResetOrder(int startValue)
        {
            pickCounter = 0;

            for (int lp = 0; lp < CharacterCount; lp++)
            {

                orders[lp] = startValue;
            }

            // Slots 0 and 81 are pinned at 10000 so they are never eligible, and slots 78, 79 and
            // 80 are pinned while their unlock flag is 0.
            orders[0] = 10000;
            orders[CharacterCount - 1] = 10000;

            //プレーヤーが出ていないときはＡＩを固定する
            if (Game.saveData.extraUnlocked1 == 0)
            {
                orders[CharacterCount - 4] = 10000;
            }
            if (Game.saveData.extraUnlocked2 == 0)
            {
                orders[CharacterCount - 3] = 10000;
            }
            if (Game.saveData.extraUnlocked3 == 0)
            {
                orders[CharacterCount - 2] = 10000;
            }


        }

        public void PrepareTurn(TileCodes.CardData excluded)
        {
            ResetOrder(0);

            // Slots 0 and 81 are skipped because ResetOrder already pinned them; every other
            // slot's ExtraB is read, so LoadAll must have filled them.
            for (int lp = 1; lp < CharacterCount - 1; lp++)
            {
                //ExtraBが30を超えるキャラは出にくくする
                if (characters[lp].ExtraB > 30)
                {
                    orders[lp] = 10000;
                }
            }

            // The excluded character is pinned last, so it stays out even if it was otherwise
            // eligible.
            orders[(int)excluded] = 10000;
        }

        public void SetOrder(int index, int value)
        {
            orders[index] = value;
        }


        public int GetOrder(int index)
        {
            return orders[index];
        }


        public TileCodes.CardData PickNextCharacter()
        {
            //上の人物を選考から漏らす
            int max = CharacterCount - 4;

            // max starts at 78 and grows by one per unlocked extra, up to 81, widening the range
            // of slots the search can reach.
            if (Game.saveData.extraUnlocked1 != 0)
            {
                max++;
            }
            if (Game.saveData.extraUnlocked2 != 0)
            {
                max++;
            }
            if (Game.saveData.extraUnlocked3 != 0)
            {
                max++;
            }


            // A slot picked with stamp k stays out until pickCounter reaches k + 12, so it sits
            // out the next 12 picks; e.g. a slot stamped 9 is eligible again once pickCounter is
            // 21 and threshold is 9. At the start unpinned stamps and threshold are both 0, so
            // every unpinned slot is eligible.
            int threshold = pickCounter - 12;
            if (threshold < 0)
            { threshold = 0; }

            // The scan starts at a random slot from 1 to max - 1 and walks forward, wrapping back
            // to 1, for at most max probes.
            int rnd = Game.random.Next(1, max);

            for (int lp = 0; lp < max; lp++)
            {
                if (orders[rnd] <= threshold)
                {
                    // The chosen slot takes the new counter as its stamp.
                    pickCounter++;
                    orders[rnd] = pickCounter;

                    return (TileCodes.CardData)rnd;
                }

                if (rnd >= max)
                {
                    rnd = 1;
                }
                else
                {
                    rnd++;
                }
            }

            // If no eligible slot is found, the last probed slot is returned without its stamp
            // being updated.
            return (TileCodes.CardData)rnd;
        }

        /// <summary>
        /// キャラクタ
        /// </summary>
        Character[] characters;
        int pickCounter;
        int[] orders;

        /// <summary>
        /// Eight counters that ClearCounters sets back to zero.
        /// </summary>
        int[] counters = new int[8];
    }
}
