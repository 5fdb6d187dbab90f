/*
 * List type for picture display entries; it adds nothing to ComponentList.
 */
namespace Mahjong
{
    // 画像の表示リスト（Widget.pictures）
    public class PictureList : ComponentList
    {
        public PictureList()
        {
        }
    }
}
