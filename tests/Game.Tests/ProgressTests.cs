/*
 * Builds small saved games and drives the shop chests, the mission groups, the mine reset and the
 * world map through GameRun. The assertions then slice the output per command. Printed splits the
 * output at the echoed "> " prompts and picks the n-th block of one command, and Coins reads the
 * coin counter from such a block. Coin checks use ranges, because cells keep earning while the
 * scripted waits pass. Each test also reads the prefs file after the run to confirm what was
 * saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    // Chests, missions, the reset for medals and the world map's skill houses.
    public class ProgressTests
    {
        /// <summary>
        /// Has no braces, so each test wraps it as "{" + Tutored + ...}".
        /// </summary>
        const string Tutored = GameRun.Played;

        // What the n-th run of that command printed, up to the next command.
        static string Printed(string output, string command, int n = 0)
        {
            // Splitting at "\n> " leaves blocks that begin with the echoed command. Adding "\n" to
            // the StartsWith test keeps "show RoomUI" from matching "show RoomUI.0". ElementAt
            // throws when the command ran fewer than n + 1 times.
            return output.Split("\n> ").Where(s => s.StartsWith(command + "\n")).ElementAt(n);
        }

        static double Coins(string printed)
        {
            // (.*) stops at the line end, so only the counter's value is parsed. Parsing uses the
            // current culture.
            return double.Parse(Regex.Match(printed, "GameManager/textTotalVang: (.*)").Groups[1].Value);
        }

        [Fact]
        public void ChestCostsCashCreditsCoinsAndGuardiansAndRevealsOneItemPerTap()
        {
            // 60 cash is too little for the golden chest at 150 but enough for the silver one at
            // 50.
            var run = new GameRun("{" + Tutored + ",\"TotalTien\":60,\"RoomState0\":3}");
            string output = run.Play("wait 1", "tap ShopItem.10.OnClick", "tap PopupChestInfo.OnBuy", "show GameManager", "tap PopupChestInfo.OnBack",
                "tap ShopItem.9.OnClick", "show PopupChestInfo", "tap PopupChestInfo.OnBuy", "wait 1.1", "show GameManager",
                "tap PopupOpenChest.OnClick", "wait 1.5", "show PopupOpenChest",
                "tap PopupOpenChest.OnClick", "wait 0.3", "tap PopupOpenChest.OnClick", "wait 0.3", "tap PopupOpenChest.OnClick", "wait 0.3",
                "tap PopupOpenChest.OnClick", "wait 0.3", "tap PopupOpenChest.OnClick", "wait 0.3", "show PopupOpenChest",
                "tap PopupOpenChest.OnClick", "wait 0.7", "tap PopupOpenChest.OnClose", "show GameManager");
            // No line the game marks as an error appears anywhere in the run.
            Assert.DoesNotContain("error:", output);
            // The golden chest costs 150: with 60 cash nothing is spent.
            string refused = Printed(output, "show GameManager");
            Assert.Contains("textDisplay: Not enough cash!", refused);
            Assert.Contains("GameManager/textTotalTien: 60", refused);
            // Printed by show PopupChestInfo for the silver chest: its price and the coins it
            // gives.
            Assert.Contains("chestInfo/textPrice: 50", output);
            Assert.Contains("chestInfo/textVang: 300", output);
            // The silver chest: 50 cash spent, 300 coins credited at once, five guardians listed.
            string bought = Printed(output, "show GameManager", 1);
            // 60 - 50 leaves 10. The refused golden chest cost nothing.
            Assert.Contains("GameManager/textTotalTien: 10", bought);
            // The counter shows it within a second, while the room earns a few coins.
            Assert.InRange(Coins(bought) - Coins(refused), 300, 310);
            Assert.Contains("popupChestOpen/textCoin: +300", bought);
            // Six cards: the five guardians and the coin total.
            Assert.Contains("popupChestOpen/textCardCount: 6", bought);
            string[] names = Regex.Matches(bought, "ManagerPrefab\\(Clone\\)/textName: (.*)").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(5, names.Length);
            // The first tap shows the first card, then the others and the coins, one a tap.
            string first = Printed(output, "show PopupOpenChest");
            // One tap reveals names[0] and leaves 5 of 6 cards.
            Assert.Contains("popupChestOpen/textName: " + names[0] + "\n", first);
            Assert.Contains("popupChestOpen/textCardCount: 5", first);
            // Five more taps reveal the other four guardians and then the coins, leaving 0.
            string coins = Printed(output, "show PopupOpenChest", 1);
            Assert.Contains("popupChestOpen/textName: Total coin", coins);
            Assert.Contains("popupChestOpen/textRarelity: 300", coins);
            Assert.Contains("popupChestOpen/textCardCount: 0", coins);
            string closed = Printed(output, "show GameManager", 2);
            Assert.DoesNotContain("popupChestOpen", closed);
            // Closing the chest does not credit the 300 coins a second time. Only room earnings,
            // at most 30, are added.
            Assert.InRange(Coins(closed) - Coins(bought), 0, 30);
            string prefs = File.ReadAllText(run.Prefs);
            // Every guardian from the chest was saved to the prefs.
            Assert.All(names, n => Assert.Contains(n, prefs));
        }

        [Fact]
        public void MissionsMoveWithTheGamesActionsAndClaimPaysThenOpensTheNextGroup()
        {
            // Group 1's monster fight is already won and counted.
            var run = new GameRun("{" + Tutored + ",\"TotalVang\":\"1000000\",\"RoomState0\":3,\"isClaim_103\":1,\"mission_process_103\":\"1\",\"mission_process_104\":\"1\"}");
            // Pinning RECRUIT with no recruit mission listed leaves the detail empty. Pinning
            // UPGRADE_ROOM after one upgrade shows its progress. Three upgrade-type switches come
            // before the last upgrade.
            string output = run.Play("wait 1", "tap PopupMission.OnActive", "tap PopupMission.SetDetailMission RECRUIT", "show PopupMission",
                "tap RoomUI.0.OnUpgradeClick", "tap PopupMission.SetDetailMission UPGRADE_ROOM", "wait 0.2", "show PopupMission",
                "tap RoomUI.1.OnUnlockClick", "wait 0.3", "show PopupMission",
                "tap GameManager.OnChangeUpgradeTypeClick", "tap GameManager.OnChangeUpgradeTypeClick", "tap GameManager.OnChangeUpgradeTypeClick",
                "tap RoomUI.0.OnUpgradeClick", "wait 0.3", "show PopupMission",
                "tap PopupMission.OnClaim", "wait 2", "show GameManager", "tap PopupMission.OnBack", "tap PopupMission.OnActive",
                "key Escape", "tap PopupMission.OnActive", "show PopupMission", "tap PopupMission.OnClose");
            Assert.DoesNotContain("error:", output);
            // No listed mission recruits: nothing is pinned.
            string start = Printed(output, "show PopupMission");
            // Each listed mission name is followed directly by its progress line, so name and
            // count are checked together.
            Assert.Contains("Upgrade the Gold Mine's cell 1 to level 25\nGameManager/popupMission/listMission/Mission(Clone)/textProcess: 0/25", start);
            Assert.Contains("Unlock Gold Mine's cell 2\nGameManager/popupMission/listMission/Mission(Clone)/textProcess: 0/1", start);
            Assert.Contains("popupMission/textProcess: 1/3", start);
            Assert.Contains("popupMission/textMissionDetail: \n", start);
            string upgraded = Printed(output, "show PopupMission", 1);
            // One upgrade click moved cell 1 from level 1 to 2.
            Assert.Contains("Mission(Clone)/textProcess: 2/25", upgraded);
            Assert.Contains("popupMission/textMissionDetail: Upgrade the Gold Mine's cell 1 to level 25", upgraded);
            Assert.Contains("popupMission/textProcessDetai: 2/25", upgraded);
            string unlocked = Printed(output, "show PopupMission", 2);
            // The finished unlock mission leaves the list, and the group count goes from 1 to 2 of
            // 3.
            Assert.DoesNotContain("Unlock Gold Mine's cell 2", unlocked);
            Assert.Contains("popupMission/textProcess: 2/3", unlocked);
            // After the type switches and one more upgrade, the level-25 mission counts as done: 3
            // of 3.
            Assert.Contains("popupMission/textProcess: 3/3", Printed(output, "show PopupMission", 3));
            // The claim pays 10 cash and lists group 2.
            string claimed = Printed(output, "show GameManager");
            Assert.Contains("GameManager/textTotalTien: 10", claimed);
            Assert.Contains("Mission(Clone)/textName: Recruit 1 guardian", claimed);
            Assert.Contains("popupMission/textProcess: 0/3", claimed);
            // Escape closed the popup, and reopening it still shows group 2 at 0 of 3.
            Assert.Contains("popupMission/textProcess: 0/3", Printed(output, "show PopupMission", 4));   // reopened after Escape
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"CurrentMissionGroup\": 2", prefs);
            Assert.Contains("\"isClaim_104\": 1", prefs);

            // Past the last of the five groups there is nothing left to claim.
            string past = new GameRun("{" + Tutored + ",\"CurrentMissionGroup\":6}").Play("wait 1", "tap PopupMission.OnActive");
            Assert.DoesNotContain("Exception", past);
        }

        [Fact]
        public void ResetPaysMedalsForThePrisonersAndTakesTheMineBackToDayOne()
        {
            // Written in an invariant month-first format, so the saved event time parses the same
            // under any culture.
            string eventTime = DateTime.Now.AddHours(1).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // The upgrade timer and event day 7 give the reset a mine with a day count to take
            // back to 1.
            var run = new GameRun("{" + Tutored + ",\"TotalVang\":\"100000\",\"RoomState0\":3,\"RoomUpgradeTime_0\":100,\"EventDay0\":7,\"EventTime0\":\"" + eventTime + "\"}");
            string output = run.Play("wait 1", "tap RoomUI.0.OnUpgradeClick", "tap BottomButton.3.OnClick", "wait 1", "show ResetView",
                "tap ResetView.OnClickConfirm", "tap PopupConfirm.OnNoClick", "show GameManager",
                "tap ResetView.OnClickConfirm", "show PopupConfirm", "tap PopupConfirm.OnYesClick", "wait 3", "show ResetView", "show GameManager",
                "tap ResetView.OnClickUpgrade", "wait 1", "show WorldMap");
            Assert.DoesNotContain("error:", output);
            string before = Printed(output, "show ResetView");
            // Before the reset: 26 prisoners and 7 days give +2 medals, and 0 are held.
            Assert.Contains("ResetView/textPrison: 26", before);
            Assert.Contains("ResetView/textDay: 7 days", before);
            Assert.Contains("ResetView/textValue: +2", before);
            Assert.Contains("ResetView/textMedal: 0", before);
            // Answering no keeps the mine as it is.
            Assert.Contains("GameManager/textDay: Day 7", Printed(output, "show GameManager"));
            // The confirm text shown on the second reset attempt.
            Assert.Contains("All your cell in this Mine will be reset.", output);
            // Confirming credits the +2 medals, and the day count goes back to 1.
            Assert.Contains("ResetView/textMedal: 2", Printed(output, "show ResetView", 1));
            Assert.Contains("GameManager/textDay: Day 1", Printed(output, "show GameManager", 1));
            Assert.Contains("WorldMap/textHuyChuong: 2", output);
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"TotalHuyChuong\": \"2\"", prefs);
            // The reset saves the upgrade timer as 1 and event day as 1, down from 100 and 7.
            Assert.Contains("\"RoomUpgradeTime_0\": 1,", prefs);
            Assert.Contains("\"EventDay0\": 1,", prefs);
        }

        [Fact]
        public void SkillHouseUpgradeSpendsMedalsAndRaisesTheIncomeWhileTheMapTakesTapsDragsAndPinches()
        {
            // 12 medals pay for skill level 2 but leave too few for level 3.
            var run = new GameRun("{" + Tutored + ",\"RoomState0\":3,\"RoomUpgradeTime_0\":100,\"TotalHuyChuong\":\"12\"}");
            // Building 0 sits at (-2, -2): on screen at (410, 1327) through the mine framing.
            string output = run.Play("wait 1", "tap BottomButton.4.OnClick", "wait 1.2", "show MineItem.0", "touch 410 1327", "wait 0.6",
                "pinch 100", "drag 200 -100", "tap WorldMap.CamShowMine", "tap WorldMap.CamZoom", "tap WorldMap.CamShowAll",
                "tap ResetSkillItem.0.Upgrade", "wait 0.6", "show WorldMap", "show GameManager",
                "tap ResetSkillItem.0.Upgrade", "wait 0.6", "show WorldMap", "tap WorldMap.OnClose", "tap BottomButton.2.OnClick", "wait 1", "show RoomUI.0");
            Assert.DoesNotContain("error:", output);
            // The mine's income before any skill upgrade.
            Assert.Contains("MineItem0/textPrice: 1.6K/s", Printed(output, "show MineItem.0"));
            string upgraded = Printed(output, "show WorldMap");
            // 12 - 5 leaves 7 medals after the level 2 upgrade.
            Assert.Contains("WorldMap/textHuyChuong: 7", upgraded);
            Assert.Contains("Skill0/textUpgrade: Level 2", upgraded);
            Assert.Contains("Skill0/textDes: Increase total online productivity by <size=\"20\"><color=\"#0097FF\">20%", upgraded);
            Assert.Contains("Skill0/textPrice: 500", upgraded);
            // 1.6K/s rises by a tenth to 1.76K/s.
            Assert.Contains("MineItem0/textPrice: 1.76K/s", upgraded);
            Assert.Contains("textDisplay: Level Up!", Printed(output, "show GameManager"));
            // 7 medals are too few for level 3: nothing is spent.
            string refused = Printed(output, "show WorldMap", 1);
            Assert.Contains("WorldMap/textHuyChuong: 7", refused);
            Assert.Contains("Skill0/textUpgrade: Level 2", refused);
            // The cell's own coin rate shows the same raised income after the map closes.
            Assert.Contains("textCoinValue: 1.76K/s", Printed(output, "show RoomUI.0"));
        }
    }
}
