using Mahjong;
using Xunit;

namespace AIMJF.Tests
{
    public class GameDataTests
    {
        [Fact]
        public void Placeholder()
        {
            Assert.True(true);
        }
    }
}
