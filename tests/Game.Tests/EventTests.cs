using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class EventTests
    {
        // A saved game past the story and the tutorials but the ones left out, with more keys.
        static string Saved(string more, params string[] left) => "{\"story1\":1,\"tutorial_index\":4" + more
            + string.Concat(new[] { "boost_tut", "manager_tut", "monster_tut", "reset_tut" }.Except(left).Select(k => $",\"{k}\":1")) + "}";
        // ... with cells 1-4 open (no guardians: each falls at once), the monster day due, and taps
        // strong enough (tap-damage skill 100) to kill the five day-1 monsters at one tap.
        const string Event = ",\"RoomState0\":3,\"RoomState1\":3,\"RoomState2\":3,\"RoomState3\":3,\"EventTime0\":\"01/01/2026 00:00:00\",\"TAP_DAMAGE_UpgradeTime\":100";

        static string Pref(GameRun run, string key) => Regex.Match(File.ReadAllText(run.Prefs), $"\"{key}\": \"?([^\",\\n]*)").Groups[1].Value;

        [Fact]
        public void MonsterDayIsLostCellByCellThenSkippedForCashAndWonByTappingTheCell()
        {
            var run = new GameRun(Saved(Event + ",\"TotalTien\":5"));
            string output = run.Play("wait 1.5", "show GameManager", "tap GameManager.OnMonsterClick", "tap PopupMonster.Fight", "wait 22",
                "show PopupLose", "tap PopupLose.OnShopGem", "wait 1", "show PopupShop", "tap PopupLose.Onback", "wait 1", "tap GameManager.OnMonsterClick",
                "tap PopupMonster.Fight", "show PopupMonster", "tap PopupMonster.SkipMonster", "wait 1.2", "tap PopupMonster.Fight", "wait 1",
                "tap RoomController.3.RoomClick", "wait 2", "show GameManager", "tap PopupWin.OnOpenAds", "wait 1", "show PopupOpenChest");
            string[] part = output.Split("> show ");
            Assert.Contains("textCountDown: Ready\n", part[1]);
            Assert.Contains("MasterAudio: play gameover", part[1]);                   // the four cells fell
            Assert.Contains("popupLose/Day0: Day 1\n", part[2]);
            Assert.Contains("PopupShop/Items/FREE_CASH/textName: Free Cash\n", part[3]); // the shop tab opened
            Assert.DoesNotContain("play Battle", part[3]);                            // Fight before Ready does nothing
            Assert.Contains("popupMonster/textCountDown: 00:0", part[4]);            // Onback: 10 s to the next try
            Assert.Contains("popupMonster/textSkipCash: 1\n", part[4]);
            Assert.Contains("MasterAudio: play Battle", part[4]);
            Assert.Contains("MasterAudio: play mummy", part[4]);
            Assert.Contains("textDay: Day 2\n", part[5]);
            Assert.Contains("textTotalTien: 4\n", part[5]);                          // 1 cash skipped the wait
            Assert.Contains("Adunion4Unity: video", part[5]);
            Assert.Contains("popupChestOpen/textCash: +1\n", part[6]);               // first clear of day 1
            Assert.Equal("2", Pref(run, "EventDay0"));
            Assert.Equal("5", Pref(run, "TotalTien"));
        }

        [Fact]
        public void TutorialStepsAdvanceToTheEndAndAreSaved()
        {
            // The first game (rich): talks skipped one tap each, the hole opens cell 1 (an early tap on it does
            // nothing); cell 1 at level 100 hands on to unlocking cell 2 (ArrowCheck1), opening it ends that part (ArrowCheck2).
            var run = new GameRun("{\"story1\":1,\"TotalVang\":\"1e9\"}");
            string first = run.Play("wait 2", "tap TutorialView.OnClickHole", "show TutorialView", "tap TutorialView.OnSkipText", "wait 2",
                "tap TutorialView.OnSkipText", "wait 2", "tap TutorialView.OnSkipText", "wait 2", "tap TutorialView.OnSkipText", "wait 0.5",
                "tap TutorialView.OnClickHole", "wait 3", "show GameManager", "tap GameManager.OnChangeUpgradeTypeClick",
                "tap GameManager.OnChangeUpgradeTypeClick", "tap GameManager.OnChangeUpgradeTypeClick", "wait 0.5", "tap RoomUI.0.OnUpgradeClick",
                "tap RoomUI.0.OnUpgradeClick", "wait 0.5", "tap RoomUI.1.OnUnlockClick", "wait 1", "show GameManager");
            string[] part = first.Split("> show ");
            Assert.Contains("TutorialView/textMessage: Welcome, warden!", part[1]);
            Assert.DoesNotContain("play cell_unlock", part[0]);
            Assert.Contains("play cell_unlock", part[1]);
            Assert.Contains("textMissionDetail: Upgrade the Gold Mine's cell 1 to level 25\n", part[2]); // tutorial_index 1
            Assert.Contains("textMissionDetail: Win against any monsters\n", part[3]);
            Assert.Equal("4", Pref(run, "tutorial_index"));
            Assert.Equal("3", Pref(run, "RoomState1"));

            // Day 1's monsters stop the game until the cell is tapped through the hole.
            run = new GameRun(Saved(Event + ",\"TotalHuyChuong\":\"100\"", "monster_tut", "reset_tut"));
            string monster = run.Play("wait 1.5", "tap GameManager.OnMonsterClick", "tap PopupMonster.Fight", "wait 5.5", "show TutorialView",
                "tap TutorialView.OnClickHole", "tap TutorialView.OnSkipText", "wait 2", "show TutorialView", "tap TutorialView.OnClickHole",
                "wait 2", "show GameManager");
            part = monster.Split("> show ");
            Assert.Contains("textMessage: Monsters are attacking the prison!\n", part[1]);
            Assert.DoesNotContain("play mummy", part[1]);                              // the hole is not open yet
            Assert.Contains("textMessage: Tap the cell to hit them!\n", part[2]);
            Assert.Contains("textDay: Day 2\n", part[3]);
            Assert.Equal("1", Pref(run, "monster_tut"));
            // The map tab's first visit upgrades the motel through the hole.
            string reset = run.Play("wait 1", "tap BottomButton.4.OnClick", "wait 2.5", "show TutorialView", "tap TutorialView.OnClickHole",
                "wait 2", "tap TutorialView.OnClickHole", "wait 0.5", "show ResetSkillItem.0");
            Assert.Contains("textMessage: Tap here to upgrade!\n", reset);
            Assert.Contains("Skill0/textUpgrade: Level 2\n", reset);
            Assert.Equal("1", Pref(run, "reset_tut"));
            Assert.Equal("1", Pref(run, "VALUE_ONLINE_UpgradeTime"));
        }

        [Fact]
        public void BackKeyClosesTheTopPopupElseAsksToQuitAndTabsSwitchViews()
        {
            // Before the guardian tutorial the tabs are locked.
            string locked = new GameRun(Saved("", "manager_tut")).Play("wait 1", "tap BottomButton.4.OnClick", "wait 1", "show WorldMap");
            Assert.DoesNotContain("play click", locked);
            Assert.DoesNotContain("MineItem1/textPrice", locked);
            string output = new GameRun(Saved("")).Play("wait 1", "tap GameManager.OnMonsterClick", "show PopupMonster", "key Escape",
                "show PopupMonster", "key Escape", "show PopupConfirm", "tap PopupConfirm.OnNoClick", "tap BottomButton.0.OnClick", "wait 1",
                "show PopupManager", "tap BottomButton.4.OnClick", "wait 1", "show WorldMap", "key Escape", "tap PopupConfirm.OnYesClick", "show");
            string[] part = output.Split("> ");
            Assert.Contains("textTitle: Mummy - Level 01\n", part[3]);
            Assert.DoesNotContain("popupMonster", part[5]);                           // Escape closed it
            Assert.Contains("popupConfirm/textTitle: Quit the game?\n", part[7]);
            Assert.Contains("popupManager/textSort: Sort By RARE\n", part[11]);
            Assert.Contains("WorldMap/Map/MineItem1/textPrice: 10M\n", part[14]);
            Assert.DoesNotContain("> show\n", output);                               // Yes quit before the last command
            Assert.Contains("bye", part[16]);
        }
    }
}
