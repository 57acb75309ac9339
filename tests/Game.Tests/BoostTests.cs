/*
 * Each test builds a GameRun from a saved-game JSON, plays a script of commands such as tap, show,
 * wait and key, and checks the returned text and the prefs file the run writes. Saved is the
 * shared starting save, which tests extend with their own keys. A test may play several scripts on
 * one run and edit prefs with SetPref in between, so a later script sees the prefs the earlier one
 * left. The four tests cover the ad boost, the chicken boost, offline earnings and mine unlocking.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class BoostTests
    {
        // A saved game past the story and the tutorials, its first cell open (it wakes on a tap).
        const string Saved = "{\"story1\":1,\"tutorial_index\":4,\"boost_tut\":1,\"manager_tut\":1,\"monster_tut\":1,\"reset_tut\":1,\"RoomState0\":3,\"IsUnLock0\":1";

        /// <summary>
        /// Swaps the quoted value of key in the prefs file, matching the file's "key": "value"
        /// layout with one space after the colon; a key that is stored unquoted or is absent leaves
        /// the file as it was.
        /// </summary>
        static void SetPref(GameRun run, string key, string value)
        {
            string prefs = File.ReadAllText(run.Prefs);
            File.WriteAllText(run.Prefs, Regex.Replace(prefs, "\"" + key + "\": \"[^\"]*\"", "\"" + key + "\": \"" + value + "\""));
        }

        [Fact]
        public void AdBoostAddsAnHourPerAdUpToSixAndMultipliesIncomeUntilItRunsOut()
        {
            var run = new GameRun(Saved + "}");
            // OnWatchAds is tapped once, then once more, then five times, seven in all, matching
            // Boost_Count 7; the three show pairs catch the state after the first, the second and
            // the last tap.
            string output = run.Play("tap RoomUI.RoomClick", "show RoomUI", "tap AdBoostController.OnBoostClick", "show PopupBoost",
                "tap AdBoostController.OnWatchAds", "wait 0.3", "show AdBoostController", "show RoomUI",
                "tap AdBoostController.OnWatchAds", "wait 0.3", "show AdBoostController", "show RoomUI",
                "tap AdBoostController.OnWatchAds", "tap AdBoostController.OnWatchAds", "tap AdBoostController.OnWatchAds",
                "tap AdBoostController.OnWatchAds", "tap AdBoostController.OnWatchAds", "wait 0.3",
                "tap PopupBoost.OnBack", "show AdBoostController");
            // The trailing \n pins the whole value, so 3 cannot match the start of 30 or 3.5K.
            Assert.Contains("RoomUI(Clone)/textCoinValue: 3\n", output);
            Assert.Contains("popupBoost/textBoost: Free Boost", output);      // the first one needs no ad
            // Only the prefix is checked because a few seconds may pass before show: 0:59:50 to
            // 0:59:59 all match.
            Assert.Contains("AdBoost/textCountDown: 0:59:5", output);
            Assert.Contains("RoomUI(Clone)/textCoinValue: 8\n", output);      // x2.75
            Assert.Contains("+++ ShowRewardVideo: ad_boost", output);
            Assert.Contains("AdBoost/textCountDown: 1:59:5", output);
            Assert.Contains("RoomUI(Clone)/textCoinValue: 9\n", output);      // x3
            Assert.Contains("AdBoost/textCountDown: 5:59:5", output);         // seven ads, six hours at most
            // Checks only the text after the last show, so the boost popup closed by OnBack must
            // not reappear there.
            Assert.DoesNotContain("popupBoost/textBoost", output.Substring(output.LastIndexOf("> show AdBoostController")));
            Assert.Contains("\"Boost_Count\": 7", File.ReadAllText(run.Prefs));

            SetPref(run, "time_adboost", DateTime.Now.AddSeconds(-1).ToString());  // a later launch, the boost run out
            string later = run.Play("tap RoomUI.RoomClick", "show RoomUI", "show AdBoostController");
            Assert.Contains("RoomUI(Clone)/textCoinValue: 3\n", later);
            Assert.Contains("AdBoost/textCountDown: Inactive", later);
            Assert.Contains("\"Boost_Count\": 0", File.ReadAllText(run.Prefs));
        }

        [Fact]
        public void ChickenOffersTheBoostNotYetOnAndSwitchesItOnAfterTheVideo()
        {
            // Cash and damage boosts already on: the chicken can only offer the coin boost.
            var run = new GameRun(Saved + ",\"boost_CASH\":1,\"boost_time_CASH\":1000,\"boost_DAMAGE\":1}");
            string output = run.Play("tap RoomUI.RoomClick", "tap BoostManager.StartChicken 0", "wait 0.3",
                "tap RewardMoving.OnClick", "tap PopupReward.Onback", "show BoostManager", "show RoomUI",
                "tap RewardMoving.OnClick", "tap PopupReward.OnWatchVideo", "wait 1.2", "show BoostManager", "show RoomUI",
                "tap RewardMoving.OnClick", "tap PopupDailyReward.OnClose", "tap BoostManager.StartChicken 0", "wait 0.3",
                "tap RewardMoving.OnClick", "key Escape", "show PopupConfirm");
            Assert.Contains("BoostManager/textCoinTime: \n", output);           // declined: no boost
            Assert.Contains("RoomUI(Clone)/textCoinValue: 3\n", output);
            Assert.Contains("+++ ShowRewardVideo: chicken_COIN", output);
            Assert.Contains("BoostManager/textCoinTime: 00:5", output);
            Assert.Contains("RoomUI(Clone)/textCoinValue: 120\n", output);    // x40
            Assert.Equal(3, Regex.Matches(output, "MasterAudio: play chicken").Count); // a done chicken ignores taps; then a new one
            Assert.Contains("popupConfirm/textTitle: Quit the game?", output);   // all boosts on: it offers none and stays off the back key
            Assert.Contains("\"boost_COIN\": 1", File.ReadAllText(run.Prefs));
        }

        [Fact]
        public void OfflineEarningsAreShownOnReturnAndCreditedOnceOrThreeTimesWithAnAd()
        {
            // Two cells earning 1 + 4 a second, a quarter of it offline, for at most two hours.
            string away = DateTime.Now.AddHours(-3).ToString();
            var run = new GameRun(Saved + ",\"RoomState1\":3,\"IsUnLock1\":1,\"OfflineTime0\":\"" + away + "\"}");
            string first = run.Play("show PopupOffline", "tap PopupOffline.OnBack", "wait 3", "show GameManager", "show PopupOffline");
            Assert.Contains("popupOffline/textTime: 2:00:00", first);
            Assert.Contains("popupOffline/textMax: Max reward: 2:00:00", first);
            Assert.Contains("popupOffline/textValue: 9K", first);
            Assert.Contains("GameManager/textTotalVang: 9.075K", first);      // 75 + 9K
            Assert.DoesNotContain("textTime", first.Substring(first.LastIndexOf("> show PopupOffline")));

            string soon = run.Play("show PopupOffline");                       // back under a minute later
            Assert.DoesNotContain("popupOffline/textTime", soon);

            // Puts the offline stamp back three hours so the next script sees the full two hours
            // again.
            SetPref(run, "OfflineTime0", away);
            string again = run.Play("show PopupOffline", "tap PopupOffline.OnX3Reward", "wait 3");
            Assert.Contains("+++ ShowRewardVideo: offline_coin", again);
            Assert.Contains("\"TotalVang\": \"36075\"", File.ReadAllText(run.Prefs)); // 9075 + 3 x 9K
        }

        [Fact]
        public void UnlockingAMineSpendsItsPriceAndEnteringLoadsIt()
        {
            // 15M coins: enough for mine 1 at 10M but not for mine 2.
            var run = new GameRun(Saved + ",\"TotalVang\":\"15000000\"}");
            // Mine 2's unlock fails and entering mine 1 before unlocking it leaves the total at
            // 15M; unlocking mine 1 takes 15M down to 5M and turns its price text into a rate
            // (0/s); entering it then shows its first cell's price.
            string output = run.Play("tap BottomButton.4.OnClick", "wait 0.5", "show MineItem.1",
                "tap MineItem.2.Unlock", "tap MineItem.1.EnterMine", "show GameManager",
                "tap MineItem.1.Unlock", "show MineItem.1", "show GameManager", "tap MineItem.1.EnterMine", "wait 1", "show RoomUI");
            Assert.Contains("MineItem1/textPrice: 10M", output);
            Assert.Contains("textDisplay: Not enough coins!", output);         // mine 2 costs 100B
            Assert.Contains("GameManager/textTotalVang: 15M", output);
            Assert.Contains("MineItem1/textPrice: 0/s", output);
            Assert.Contains("GameManager/textTotalVang: 5M", output);
            Assert.Contains("Room0/RoomUI(Clone)/textPriceUnlock: 38.7K", output); // mine 1's first cell
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"mine_unlock1\": 1", prefs);
            Assert.Contains("\"mine_index\": 1", prefs);
            // Mine 2 was refused, so no key for it is ever written.
            Assert.DoesNotContain("mine_unlock2", prefs);
        }
    }
}
