namespace Mahjong
{
    // 画像の表示リスト（Widget.pictures）
    public class dg : ComponentList
    {
        public dg()
        {
        }
    }
}
