/*
 * Checks cell income, upgrades, unlocking, rushing, barriers, happy mode and prisoner gifts by
 * playing scripted commands through GameRun and reading back the printed scene text and the prefs
 * file. Saved is a JSON prefix left open with a trailing comma, so each test appends its own keys
 * and the closing brace; Cell0 extends it with the first cell already open. Coins collects the
 * coin counter values in output order, so index 0 is the first show of GameManager. Several tests
 * split the output on the echoed "> " command text to inspect the part after each show or tap.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class RoomTests
    {
        // A saved game past the story and the tutorials; the rest of the JSON follows.
        const string Saved = "{" + GameRun.Played + ",";
        // ... with its first cell open (and asleep: it has no guardian).
        const string Cell0 = Saved + "\"RoomState0\":3,\"IsUnLock0\":1,";

        // The coin counter each time it was shown.
        static int[] Coins(string output)
        {
            // Only whole digits followed by a newline match, so a counter shown with a suffix,
            // such as 28.39K or 1K, is left out of the array.
            return Regex.Matches(output, @"textTotalVang: (\d+)\n").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        }

        [Fact]
        public void OpenRoomsPayTheirIncomeIntoTheCoinCounter()
        {
            var run = new GameRun(Saved + "\"TotalVang\":\"300\"}");
            // During the 5 s wait cell 0, paying every 3 s, and cell 1, paying every 4 s, each pay
            // once; the counter drops the fraction, so 67.8 shows as 67 and 86.8 as 86.
            string output = run.Play("wait 0.5", "tap RoomUI.0.OnUnlockClick", "tap RoomUI.1.OnUnlockClick", "tap RoomUI.2.OnUnlockClick",
                "show GameManager", "show RoomUI.0", "show RoomUI.1", "wait 5", "show GameManager");
            Assert.Contains("Room0/RoomUI(Clone)/textCoinValue: 3\n", output);   // every 3 s
            Assert.Contains("Room1/RoomUI(Clone)/textCoinValue: 16\n", output);  // every 4 s
            Assert.Equal(new[] { 67, 86 }, Coins(output));                        // 300 - 38.7 - 193.5, then + 3 + 16
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"RoomState1\": 3", prefs);
            Assert.Contains("\"RoomState2\": 0", prefs);                          // 967 is too dear: it stays shut
        }

        [Fact]
        public void UpgradeSpendsThePriceOfEachUpgradeTypeAndRaisesLevelAndIncome()
        {
            var run = new GameRun(Cell0 + "\"TotalVang\":\"1000\"}");
            // Each OnChangeUpgradeTypeClick steps the type X1, X10, X50, MAX and back to X1; the
            // taps buy 1 level, then 10 (level 12), fail at X50, then buy MAX's 18 levels for
            // level 30.
            string output = run.Play("wait 0.5", "tap RoomUI.0.OnUpgradeClick", "show RoomUI.0", "tap GameManager.OnChangeUpgradeTypeClick",
                "show RoomUI.0", "tap RoomUI.0.OnUpgradeClick", "show RoomUI.0", "tap GameManager.OnChangeUpgradeTypeClick",
                "tap RoomUI.0.OnUpgradeClick", "show GameManager", "tap GameManager.OnChangeUpgradeTypeClick", "show RoomUI.0",
                "tap RoomUI.0.OnUpgradeClick", "show RoomUI.0", "tap GameManager.OnChangeUpgradeTypeClick", "show GameManager");
            // The output echoes each command after "> ", so room[n] is the text from the n-th show
            // of RoomUI.0 up to the next one.
            string[] room = output.Split("> show RoomUI.0");
            Assert.Contains("textUpgradeProcess: 2\n", room[1]);                  // X1: 10 coins, level 2, income 6
            Assert.Contains("textCoinValue: 6\n", room[1]);
            Assert.Contains("textUpgradeTime: Upgrade x10\n", room[2]);
            Assert.Contains("textUpgradePrice: 158\n", room[2]);
            Assert.Contains("textUpgradeProcess: 12\n", room[3]);
            Assert.Contains("textCoinValue: 36\n", room[3]);
            Assert.Contains("textUpgradeTime: Upgrade x18\n", room[4]);           // MAX: as many as 831 coins buy
            Assert.Contains("textUpgradePrice: 765\n", room[4]);
            Assert.Contains("textUpgradeProcess: 30\n", room[5]);
            Assert.Contains("textDisplay: Not enough coins.", output);             // X50 costs 9.156K
            Assert.Contains("GameManager/textUpgradeType: X50\n", output);
            Assert.Contains("GameManager/textUpgradeType: X1\n", output);          // MAX wraps round
            Assert.Equal(new[] { 831, 65 }, Coins(output));                        // 1000 - 10.7 - 158.x, X50 spent nothing, - 765.x
            Assert.Contains("\"RoomUpgradeTime_0\": 30", File.ReadAllText(run.Prefs));
            // X10 from level 195 crosses into the third hundred: each level at its own tier's price.
            string tiers = new GameRun(Cell0 + "\"RoomUpgradeTime_0\":195}").Play("wait 0.5", "tap GameManager.OnChangeUpgradeTypeClick", "show RoomUI.0");
            Assert.Contains("textUpgradePrice: 37.42B\n", tiers);
        }

        [Fact]
        public void UnlockSpendsCoinsAndRushSpendsCashToOpenACell()
        {
            var run = new GameRun(Saved + "\"TotalVang\":\"50\",\"TotalTien\":25}");
            // Order matters: unlocking cell 1 first fails at 193 coins, unlocking cell 0 leaves
            // 11, rushing cell 1 spends 20 and opens it, and rushing cell 2 fails with 5 left
            // against 30.
            string output = run.Play("wait 0.5", "tap RoomUI.1.OnUnlockClick", "tap RoomUI.0.OnUnlockClick", "tap RoomUI.1.OnRushClick",
                "tap RoomUI.2.OnRushClick", "tap RoomController.3.OnWatchVideo", "wait 0.3", "show GameManager", "show RoomUI.1");
            Assert.Contains("GameManager/textTotalVang: 11\n", output);            // 50 - 38.7: the 193 of cell 2 was too dear
            Assert.Contains("GameManager/textTotalTien: 5\n", output);             // 25 - 20 minutes of cell 2; cell 3 wants 30
            Assert.Contains("Room1/RoomUI(Clone)/textUpgradeTime: Upgrade x1", output);
            Assert.Contains("MasterAudio: play cell_unlock", output);
            Assert.Contains("textDisplay: Building -30 minutes", output);            // the rush video on cell 4
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"RoomState0\": 3", prefs);
            Assert.Contains("\"RoomState1\": 3", prefs);
            Assert.Contains("\"RoomState2\": 0", prefs);
        }

        [Fact]
        public void BarrierWaitIsCutByAnAdAndFinishedWithCashThenItsCellCanBeBought()
        {
            var run = new GameRun(Saved + "\"TotalVang\":\"30000\",\"TotalTien\":25,\"RoomState0\":3,\"RoomState1\":3,\"RoomState2\":3,\"RoomState3\":3}");
            // The barrier in Room4 is unlocked for 1.612K coins, starting a 50-minute wait;
            // finishing costs one TotalTien per minute left, 49 against 25 held, until the ad cuts
            // 30 minutes and the remaining 19 can be paid, leaving 6.
            string output = run.Play("wait 0.5", "show Barrier.0", "tap Barrier.0.OnUnlockClick", "show Barrier.0", "tap Barrier.0.OnGemClick",
                "show GameManager", "tap Barrier.0.OnAdsClick", "wait 0.5", "show Barrier.0", "tap Barrier.0.OnGemClick", "tap Barrier.0.OnOpenClick",
                "tap RoomUI.4.OnUnlockClick", "show GameManager");
            string[] barrier = output.Split("> show Barrier.0");
            Assert.Contains("Room4/Barrier/textTime: 50m", barrier[1]);
            Assert.Contains("Room4/Barrier/textCoin: 1.612K", barrier[1]);
            Assert.Contains("Room4/Barrier/textProcess: 0:49:5", barrier[2]);
            Assert.Contains("textDisplay: Not enough cash! Please go to shop.", output);   // 49 cash for 49 minutes
            Assert.Contains("textDisplay: Removing obstacle -30 minutes", output);
            Assert.Contains("Room4/Barrier/textProcess: 0:19:5", barrier[3]);
            Assert.Contains("Room4/Barrier/textGemSkip: 19", barrier[3]);
            Assert.Contains("GameManager/textTotalTien: 25\n", output);
            Assert.Contains("GameManager/textTotalTien: 6\n", output);
            Assert.Contains("GameManager/textTotalVang: 28.39K", output);                // the wait's 1.612K paid
            Assert.Contains("GameManager/textTotalVang: 4.202K", output);                 // the cell: 24.19K
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"barrier_status0_0\": 3", prefs);
            Assert.Contains("\"RoomState4\": 3", prefs);

            // 1000 coins is below the 1.612K barrier price, so OnUnlockClick spends nothing.
            var poor = new GameRun(Saved + "\"TotalVang\":\"1000\",\"RoomState0\":3,\"RoomState1\":3,\"RoomState2\":3,\"RoomState3\":3}");
            output = poor.Play("wait 0.5", "tap Barrier.0.OnUnlockClick", "show Barrier.0", "show GameManager");
            Assert.Contains("Room4/Barrier/textProcess: \n", output);                    // no wait started
            Assert.Contains("GameManager/textTotalVang: 1K\n", output);
        }

        [Fact]
        public void TapWakesASleepingCellAndItsHappyModeDropsCoinsThatATapCollects()
        {
            var run = new GameRun(Cell0 + "\"TotalVang\":\"100\",\"happy0\":100.0}");
            // The first boost tap hits a sleeping cell and does nothing; RoomClick wakes it, the
            // second boost starts happy mode, and the 3.5 s wait lets it drop coins worth 6 before
            // the second RoomClick collects them.
            string output = run.Play("wait 0.5", "tap RoomUI.0.OnBoostClick", "show GameManager", "tap RoomUI.0.RoomClick", "tap RoomUI.0.OnBoostClick",
                "wait 3.5", "show RoomController.0", "show GameManager", "tap RoomUI.0.RoomClick", "wait 2.5", "show GameManager");
            // steps[1] to steps[4] are the output after each tap on RoomUI.0 in order: boost,
            // click, boost, click.
            string[] steps = output.Split("> tap RoomUI.0.");
            Assert.DoesNotContain("MasterAudio: play upgrade", steps[1]);          // asleep: no happy mode yet
            Assert.Contains("MasterAudio: play click", steps[2]);                  // woken
            Assert.Contains("MasterAudio: play upgrade", steps[3]);                // happy mode for 10 s
            int dropped = Regex.Matches(output, @"Room0/CoinEffect\(Clone\)/textValue: 6\n").Count;
            Assert.InRange(dropped, 2, 4);                                          // a coin a second from its one prisoner
            int[] coins = Coins(output);
            Assert.Equal(100, coins[0]);
            // coins[1] is read before the collecting tap and coins[2] after it, so their gap is
            // the collected drops plus at most one income tick of 3.
            Assert.InRange(coins[2] - coins[1], 6 * dropped, 6 * dropped + 3);      // collected (and perhaps one income of 3)
        }

        [Fact]
        public void PrisonerGiftPaysCoinsAndHappinessAndTheDogCollectsItDuringTheDogBoost()
        {
            var run = new GameRun(Cell0 + "\"TotalVang\":\"100\"}");
            // The first OnCollect comes before the prisoner is woken and is rejected; after
            // RoomClick and 1.5 s the gift is live, and collecting it pays 30 coins and adds 10
            // happiness.
            string output = run.Play("wait 0.5", "tap PrisonerRequest.0.OnCollect", "tap RoomUI.0.RoomClick", "wait 1.5",
                "tap PrisonerRequest.0.OnCollect", "wait 3", "show GameManager", "wait 3");
            Assert.Contains("error: no live PrisonerRequest.0", output);           // sleeping prisoners ask for nothing
            Assert.InRange(Coins(output)[0], 130, 133);                            // 30 times the cell's income of 1/s
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"happy0\": 35.0", prefs);                            // 25 + 10
            Assert.Contains("\"RequestIndex0\": 1", prefs);                        // the next gift waits for 50% happiness

            // With the dog boost saved as active for 300 s, the gift is collected without an
            // OnCollect tap, so coins and happiness end up as in the tapped run.
            var dog = new GameRun(Cell0 + "\"TotalVang\":\"100\",\"boost_DOG\":1,\"boost_time_DOG\":300}");
            output = dog.Play("wait 0.5", "tap RoomUI.0.RoomClick", "wait 9", "show GameManager", "wait 2");
            Assert.InRange(Coins(output)[0], 130, 139);                            // the gift, no tap; plus income
            Assert.Contains("\"happy0\": 35.0", File.ReadAllText(dog.Prefs));
        }
    }
}
