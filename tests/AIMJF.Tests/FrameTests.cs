/*
 * Checks that hovering the same hand tile on consecutive frames leaves the tile label's
 * description unchanged. The test reads the label's private text field through reflection before
 * and after a repeated SetTile(1), with the ability flag switched on only for the test.
 */
using System.Reflection;
using Mahjong;
using Xunit;

namespace AIMJF.Tests
{
    public class FrameTests
    {
        // 手牌にマウスを乗せている間は毎フレーム同じ牌で SetTile が呼ばれ、牌の説明は出たまま
        [Fact]
        public void HoveredTileKeepsItsDescription()
        {
            TestGame.Start();
            TileInfoLabel label = Game.tableInputScene.tileInfoLabel;
            // The description is held in a private field, so reflection is the only way to compare
            // it between the two calls.
            FieldInfo text = typeof(TileInfoLabel).GetField("text", BindingFlags.NonPublic | BindingFlags.Instance);
            Game.abilities.NextDrawPredicted = true;
            try
            {
                label.SetTile(1);
                string description = (string)text.GetValue(label);
                Assert.NotNull(description);
                label.SetTile(1);
                Assert.Equal(description, text.GetValue(label));
            }
            finally
            {
                // Resetting the flag and clearing the label with SetTile(0) in finally keeps the
                // shared static Game state from leaking into other tests when an assertion fails.
                Game.abilities.NextDrawPredicted = false;
                label.SetTile(0);
            }
        }
    }
}
