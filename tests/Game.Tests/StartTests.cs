/*
 * Checks the first-launch story. Ten touches do not reach the day view, while eleven touches plus
 * a wait show Day 1 with X1 upgrades, 75 TotalVang and the background music. A second Play on the
 * same run goes straight to Day 1.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchPlaysTheStoryOneClipPerTouchThenLaterLaunchesGoStraightIn()
        {
            string story = new GameRun().Play(Enumerable.Repeat("touch", 10).Concat(new[] { "wait 1", "show GameManager" }).ToArray());
            Assert.DoesNotContain("Day 1", story);
            var run = new GameRun();
            string first = run.Play(Enumerable.Repeat("touch", 11).Concat(new[] { "wait 2", "show GameManager" }).ToArray());
            Assert.Contains("GameManager/textDay: Day 1", first);
            Assert.Contains("GameManager/textUpgradeType: X1", first);
            Assert.Contains("GameManager/textTotalVang: 75", first);
            Assert.Contains("MasterAudio: play Bg", first);
            string later = run.Play("wait 2", "show GameManager");
            Assert.Contains("GameManager/textDay: Day 1", later);
        }
    }
}
