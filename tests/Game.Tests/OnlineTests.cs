/*
 * Each test starts the game from a saved game past the story and the tutorials, taps through the
 * daily reward, sign-in, backup, restore and score screens, and checks the printed views. Output
 * from both streams is checked, so failures printed as messages or exceptions are caught too. The
 * last test points GAME_SERVER at a port on the local machine to reach the offline paths.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    // The web services (server time, backup, scores) through the server stand-in that GAME_SERVER
    // names, and the local player's sign-in.
    public class OnlineTests
    {
        /// <summary>
        /// The brace is left open so each test can close it or append more keys after a comma.
        /// </summary>
        const string Played = "{" + GameRun.Played;

        [Fact]
        public void DailyRewardOpensWithServerTimeAndCreditsDayOneOnce()
        {
            var run = new GameRun(Played + "}");
            // The first wait gives the server time to arrive so the reward popup can open. Day one
            // pays 10 cash on a save with none.
            string first = run.Play("wait 2", "tap HandCheck.OnClick", "tap PopupDailyReward.OnCollect", "show GameManager", "wait 3", "show GameManager");
            Assert.Contains("textDisplay: Your cash +10", first);
            Assert.Contains("GameManager/textTotalTien: 10", first);
            // After collecting, the next reward day is saved as 2.
            Assert.Contains("\"rewardDay\": 2", File.ReadAllText(run.Prefs));
            // The same day: it no longer opens by itself; opened, it counts down to the next reward.
            string later = run.Play("wait 2", "tap PopupDailyReward.AutoActive", "show PopupDailyReward", "tap PopupDailyReward.Active", "wait 1.5",
                "show PopupDailyReward", "tap PopupDailyReward.OnClose", "show GameManager");
            // Only the output before the explicit Active tap is searched. AutoActive must print no
            // day cells there, since the reward was already taken today.
            Assert.DoesNotContain("textDay", later.Substring(0, later.IndexOf("> tap PopupDailyReward.Active")));   // the view stays closed
            Assert.Matches("textCountDown: Next reward in \\d+:\\d\\d:\\d\\d", later);
            // Still 10, so opening the popup again on the same day paid nothing.
            Assert.Contains("GameManager/textTotalTien: 10", later);
        }

        [Fact]
        public void SignInBacksUpTheProgressAndRestoresItAfterItChanged()
        {
            // The backup is taken before the cell unlock, so restoring must bring back the coins
            // and the locked cell from before it.
            string output = new GameRun(Played + ",\"TotalTien\":10}").Play("wait 1", "tap Setting.Active", "tap Setting.OnLogin", "wait 0.5", "tap Setting.OnSaveGame", "wait 0.5",
                "show GameManager", "tap RoomUI.OnUnlockClick", "show GameManager", "tap Setting.OnRestore", "wait 1", "show PopupConfirm",
                "tap PopupConfirm.OnYesClick", "wait 4", "show GameManager", "show RoomUI");
            Assert.Contains("textDisplay: Backup succeeded", output);
            // Text printed between the unlock tap and the restore tap.
            string unlocked = output.Substring(output.IndexOf("> tap RoomUI"), output.IndexOf("> tap Setting.OnRestore") - output.IndexOf("> tap RoomUI"));
            Assert.Contains("MasterAudio: play cell_unlock", unlocked);
            // The unlock changed the coin count, so the restored value of 75 does not appear yet.
            Assert.DoesNotContain("textTotalVang: 75", unlocked);
            Assert.Contains("You will back to version at", output);
            // The last show GameManager comes after the restore and its confirm.
            string restored = output.Substring(output.LastIndexOf("> show GameManager"));
            Assert.Contains("GameManager/textTotalVang: 75", restored);
            Assert.Contains("GameManager/textTotalTien: 10", restored);
            // Cell 1 is locked again, as it was in the backup.
            Assert.Contains("Room0/RoomUI(Clone)/textUnlockRoom: Unlock Cell 1", restored);
        }

        [Fact]
        public void LeaderboardPostsTheMedalScoreAndListsTheRows()
        {
            // The medal totals are saved as strings. 40 is the current count and 250 the all-time
            // total.
            string output = new GameRun(Played + ",\"TotalHuyChuong\":\"40\",\"AllHuyChuong\":\"250\"}").Play("wait 1", "tap PopupScore.Active", "tap PopupScore.OnClickLogin", "wait 1",
                "show PopupScore", "tap PopupScore.OnBack", "show PopupScore");
            Assert.Contains("On Get Player Data", output);
            Assert.Contains("On Logged In", output);
            Assert.Contains("listScore/ScoreItem(Clone)/textName: Local Player", output);
            Assert.Contains("playerScore/textName: Local Player", output);
            // The posted score is the all-time 250, not the current 40.
            Assert.Contains("playerScore/textScore: 250", output);
            // After OnBack the last show prints no names, so the popup closed.
            Assert.DoesNotContain("textName", output.Substring(output.LastIndexOf("> show PopupScore"))); // closed
        }

        [Fact]
        public void WithTheServerStoppedTheGameSaysSoAndCarriesOn()
        {
            var run = new GameRun(Played + "}");
            // Nothing is expected to answer on port 1, so every request fails.
            run.Env["GAME_SERVER"] = "http://127.0.0.1:1";
            string output = run.Play("wait 1", "tap PopupDailyReward.Active", "show GameManager", "tap Setting.Active", "tap Setting.OnLogin", "tap Setting.OnSaveGame", "wait 0.3",
                "show GameManager", "tap Setting.OnRestore", "wait 0.3", "show GameManager", "tap PopupScore.Active", "tap PopupScore.OnClickLogin", "wait 0.3",
                "tap RoomUI.OnUnlockClick", "show GameManager");
            Assert.Contains("textDisplay: Please connect to internet", output);
            Assert.Contains("textDisplay: Backup Failed", output);
            Assert.Contains("textDisplay: Failed to connect to server.", output);
            Assert.Contains("Cannot connect to destination host", output);
            // Unlocking a cell still works without the server.
            Assert.Contains("MasterAudio: play cell_unlock", output);
            // Play joins stdout and stderr, so this also covers an exception written to the error
            // stream.
            Assert.DoesNotContain("Exception", output);
        }
    }
}
