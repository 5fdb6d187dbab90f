/*
 * Holds up to 50 banner images on a disabled widget layer. ShowBanner creates or reuses the sprite
 * for a slot, copies in the image region and texture that BannerData looks up by key, and adds the
 * sprite to the picture list for drawing. HideBanner and Reset reset sprites in place.
 * ClearBanners takes sprites out of the picture list but keeps them for reuse.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Mahjong
{
    public class BannerPanelScreen : Widget
    {
        /// <summary>
        /// Slots are created lazily, so any entry may still be null; index must be 0 to 49.
        /// </summary>
        CharacterSprite[] bannerSprites = new CharacterSprite[50];
        public BannerPanelScreen()
        {
            enabled = false;
            toggleMode = false;
            pictures.Allocate(50);
            tooltips.Allocate(0);
            labels.Allocate(0);
        }
        public void ResetSlot(int col)
        {
        }
        public override void Reset()
        {
            //50回
            for (int i = 0; i < 50; i++)
            {
                if (bannerSprites[i] != null)
                {
                    bannerSprites[i].Reset(i);
                }
            }
        }



        public void ShowBanner(int index, BannerData banner)
        {
            if (bannerSprites[index] == null)
            {
                bannerSprites[index] = new CharacterSprite(index);
            }
            else
            {
                bannerSprites[index].Reset(index);
            }
            Bounds bounds = banner.GetBounds();

            bannerSprites[index].bounds.X = bounds.X;
            bannerSprites[index].bounds.Y = bounds.Y;
            bannerSprites[index].bounds.Width = bounds.Width;
            bannerSprites[index].bounds.Height = bounds.Height;
            // The display area starts at the origin and matches the region size, so the whole
            // looked-up region is shown.
            bannerSprites[index].displayArea.X = 0;
            bannerSprites[index].displayArea.Y = 0;
            bannerSprites[index].displayArea.Width = bounds.Width;
            bannerSprites[index].displayArea.Height = bounds.Height;
            bannerSprites[index].location = new Point(banner.x, banner.y);
            // The int tint is reinterpreted as unsigned, so -1 becomes 0xFFFFFFFF.
            bannerSprites[index].SetTint((uint)banner.tint);
            bannerSprites[index].texture = bounds.Texture;
            pictures.Add(bannerSprites[index]);
        }
        public void HideBanner(int index)
        {
            // Hiding resets the sprite but leaves it in the picture list.
            if (bannerSprites[index] != null)
            {
                bannerSprites[index].Reset(index);
            }
        }
        public void ClearBanners()
        {
            //50回
            for (int i = 0; i < 50; i++)
            {
                if (bannerSprites[i] != null)
                {
                    pictures.Remove(bannerSprites[i]);
                }
            }
        }
        public override void DrawSprites()
        {
            base.DrawSprites();
        }

        public override void DrawTexts()
        {
            base.DrawTexts();
        }
    }

    public class BannerData
    {
        public string name;
        public string imageKey;
        public int x;
        public int y;
        public int tint;

        public Bounds GetBounds()
        {
            // Resolves imageKey through the script runner's image registry on each call.
            return Game.scriptRunner.imageRegistry.GetImage(imageKey);
        }
    }
}
