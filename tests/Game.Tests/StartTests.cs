using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchPlaysTheStoryThenLaterLaunchesGoStraightIn()
        {
            var run = new GameRun();
            string first = run.Play("touch", "touch", "touch", "touch", "touch", "touch", "touch", "touch", "touch", "touch", "touch", "wait 2", "show GameManager");
            Assert.Contains("Sence11", first);
            Assert.Contains("Day 1", first);
            Assert.Contains("X1", first);
            Assert.Contains("Bg", first);
            string later = run.Play("wait 2", "show GameManager");
            Assert.DoesNotContain("Sence01", later);
            Assert.Contains("Day 1", later);
        }
    }
}
