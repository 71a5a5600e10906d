using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class BuildTests
    {
        [Fact]
        public void StepsPerLevelFollowTheBands()
        {
            Assert.Equal(new[] { 0, 5, 5, 6, 7, 7, 8, 8, 9, 10, 11, 12, 13, 13 },
                new[] { 0, 1, 4, 5, 8, 10, 11, 14, 15, 18, 21, 24, 27, 100 }.Select(l => new GameManager().stepForThisLevel(l)));
        }
    }
}
