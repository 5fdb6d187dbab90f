/*
 * Each Initialize replaces Game.random with a new generator seeded from the tick count.
 */
namespace Mahjong
{
    // 思考用クラス：配牌と思考で使う乱数を起動ごとに作る
    public class Spawner
    {
        public void Initialize()
        {
            Game.random = new System.Random(System.Environment.TickCount);
        }
    }
}
