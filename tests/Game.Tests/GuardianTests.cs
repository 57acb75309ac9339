/*
 * Drives the game through GameRun with saved games built by hand, so the guardian list, cash and
 * timers start in a known state. Guardian and Guardians assemble that list in the nested,
 * quote-escaped form the prefs file stores it in. Each test reads the text the game prints after
 * its show commands, then reads the prefs file the game wrote to check what it saved. The first
 * test launches the same run twice, so its second launch starts from what the first launch saved.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class GuardianTests
    {
        // A saved game past the story and the tutorials; the rest of the JSON follows.
        const string Saved = "{" + GameRun.Played + ",";

        // A saved guardian (ManagerData's JSON, quoted inside the "listManager" string).
        static string Guardian(string name, int type, int ability, int level, int exp, int room, int ability1 = 0)
        {
            // Every quote is written as \\\" so the output holds \" and this object can sit inside
            // the quoted listManager string. For Guardian("Old1", 0, 0, 1, 0, -1) the text holds
            // \"name\":\"Old1\", \"level\":1, \"exp\":0 and \"roomIndex\":-1. The health, control,
            // manage, rate, expMax and lastRoomIndex values are the same for every guardian built
            // here.
            return $"{{\\\"type\\\":{type},\\\"name\\\":\\\"{name}\\\",\\\"healthBase\\\":20,\\\"controlBase\\\":10,\\\"manage\\\":2,\\\"abilityType\\\":{ability},\\\"abilityType1\\\":{ability1},"
                + $"\\\"abilityRate\\\":0.5,\\\"level\\\":{level},\\\"exp\\\":{exp},\\\"expMax\\\":10,\\\"roomIndex\\\":{room},\\\"lastRoomIndex\\\":-1}}";
        }

        static string Guardians(params string[] guardians)
        {
            // Wraps the joined objects as {\"listManager\":[...]} and quotes the whole thing as
            // the value of the outer listManager key. With no arguments the list is empty.
            return "\"listManager\":\"{\\\"listManager\\\":[" + string.Join(",", guardians) + "]}\"";
        }

        [Fact]
        public void HiredCandidateJoinsTheGuardiansAFullListRefusesAndAnExtraSlotCostsCash()
        {
            // Nine guardians of ten slots; ten hours since the last candidate: three are waiting.
            string since = System.DateTime.Now.AddHours(-10).ToString();
            // Nine guardians with roomIndex -1 sit in no cell. Starting cash is 150 so that one
            // 100-cash slot can be bought and the next one refused. The tenth list entry is then
            // left for a hired candidate.
            var run = new GameRun(Saved + "\"TotalTien\":150,\"timeNew\":\"" + since + "\","
                + Guardians(Enumerable.Range(1, 9).Select(i => Guardian("Old" + i, 0, 0, 1, 0, -1)).ToArray()) + "}");
            // The first show comes before any tap, so it lists all three waiting candidates.
            // Rejecting Candidate.1 and hiring 0 and 2 then act on known entries. The second hire
            // meets a full list, which raises PopupConfirm.
            string output = run.Play("wait 1", "tap PopupCandidates.OnActive", "wait 0.5", "show PopupCandidates",
                "tap Candidate.1.OnReject", "tap PopupCandidates.OnWatchAds", "wait 0.3", "show PopupCandidates", "show GameManager",
                "tap PopupCandidates.OnMoreSlotClick", "tap PopupMoreCandidate.OnBuyClick", "show PopupCandidates",
                "tap PopupCandidates.OnMoreSlotClick", "tap PopupMoreCandidate.OnBuyClick", "show GameManager", "tap PopupMoreCandidate.Deactive",
                "tap Candidate.0.OnHire", "tap Candidate.2.OnHire", "show PopupConfirm", "tap PopupConfirm.OnYesClick", "wait 1",
                "show PopupManager", "show GameManager");
            // Element 1 is the text between the first and second show PopupCandidates, which is
            // the untouched list.
            string first = output.Split("> show PopupCandidates")[1];
            // Captures each candidate's name up to the line end. The later checks refer to them as
            // names[0], names[1] and names[2].
            string[] names = Regex.Matches(first, @"Candidate\(Clone\)/textName: (.+)\n").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(3, names.Length);
            Assert.Contains("PopupCandidates/textStatus: Full slots\n", output);
            Assert.Contains("PopupCandidates/textStatus: 01:59:5", output);         // the ad skipped an hour of the three
            Assert.Contains("textDisplay: Skip 1 hours\n", output);
            Assert.Contains("PopupCandidates/slot: Slot: 2/4\n", output);           // 100 cash for a fourth slot
            Assert.Contains("textDisplay: Not enough cash\n", output);              // the fifth costs 200
            Assert.Contains("popupConfirm/textTitle: Out of Slot\n", output);       // the tenth guardian filled the list
            // The hired candidate, names[0], shows up among the guardians. Candidate.2 is the one
            // refused by Out of Slot.
            Assert.Contains("popupManager/grid/ManagerPrefab(Clone)/textName: " + names[0] + "\n", output);
            // Nine saved guardians plus names[0] make 10 of 10.
            Assert.Contains("popupManager/totalCount: 10/10\n", output);
            // 150 - 100 for the fourth slot leaves 50. The 200-cash fifth slot is refused, so
            // nothing more is taken.
            Assert.Contains("GameManager/textTotalTien: 50\n", output);
            // The prefs file is read only after Play has waited for the game to exit, so it holds
            // everything the game saved.
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains(names[0], prefs);
            Assert.DoesNotContain(names[1], prefs);                                // rejected: neither hired nor kept
            Assert.Contains(names[2], prefs);                                      // still waiting in its slot
            // The bought candidate slot is counted under this key, in the spacing the game writes.
            Assert.Contains("\"recuirt_slot\": 1", prefs);

            // A second launch of the same run reads the prefs the first one saved, so names[2] is
            // still waiting to be rejected.
            string rejected = run.Play("wait 1", "tap PopupCandidates.OnActive", "wait 0.5", "tap PopupCandidates.OnRejectAllClick", "show PopupCandidates");
            Assert.DoesNotContain("Candidate(Clone)", rejected);
            Assert.DoesNotContain(names[2], File.ReadAllText(run.Prefs));
            // A fresh run with only the ten-hour-old timer and no guardians or cash, so three
            // candidates wait and reject-all must clear all of them.
            string three = new GameRun(Saved + "\"timeNew\":\"" + since + "\"}").Play("wait 1", "tap PopupCandidates.OnActive", "wait 0.5",
                "tap PopupCandidates.OnRejectAllClick", "show PopupCandidates");
            Assert.DoesNotContain("Candidate(Clone)", three);                       // every one of three goes

            // A bought slot closes its popup for the back key too: the second press asks to quit.
            string later = System.DateTime.Now.AddHours(1).ToString();
            // A timer one hour ahead means no candidate is due. 100 cash buys exactly one slot.
            // The daily reward popup is closed first so it doesn't take the back key.
            string bought = new GameRun(Saved + "\"TotalTien\":100,\"timeNew\":\"" + later + "\"}").Play("wait 1", "tap PopupDailyReward.OnClose",
                "tap PopupCandidates.OnActive", "tap PopupCandidates.OnMoreSlotClick", "tap PopupMoreCandidate.OnBuyClick", "key Escape", "key Escape", "show PopupConfirm");
            Assert.Contains("popupConfirm/textTitle: Quit the game?", bought);
        }

        [Fact]
        public void AssignedGuardianRaisesItsCellsIncomeUntilRemovedAndGuardianSlotsGrow()
        {
            // Cell 1 open and asleep; two guardians, one raising a cell's income by half (and bringing gifts: a high ability type).
            var run = new GameRun(Saved + "\"RoomState0\":3,\"TotalTien\":200,"
                + Guardians(Guardian("Ada Stone", 80, 1, 1, 0, -1, (int)ManagerData.TYPE_ABILITY.AUTO_GIFT), Guardian("Bo Reed", 0, 0, 3, 0, -1)) + "}");
            // The chooser is shown four times: before assigning, after Assign, after
            // RemoveManager, and after reopening for cell 0.
            string output = run.Play("wait 1", "tap PopupDailyReward.OnClose", "tap RoomUI.0.OnChoseManager", "show PopupChoseManager", "tap ButtonManager.1.OnClickDetail",
                "show PopupManagerDetail", "tap PopupManagerDetail.Assign", "show PopupChoseManager", "show RoomUI.0",
                "tap PopupChoseManager.RemoveManager", "show PopupChoseManager", "tap PopupChoseManager.Deactive",
                "tap RoomUI.0.OnChoseManager", "show PopupChoseManager", "tap PopupChoseManager.Deactive",
                "tap BottomButton.0.OnClick", "wait 1", "show PopupManager", "tap PopupManager.OnSort", "show PopupManager",
                "tap PopupManager.OnMoreSlot", "tap PopupMoreSlot.OnBuyClick", "tap PopupManager.OnMoreSlot", "tap PopupMoreSlot.OnVideoClick",
                "wait 0.3", "tap PopupManager.OnMoreSlot", "tap PopupMoreSlot.OnBuyClick", "show PopupManager", "show GameManager",
                "key Escape", "key Escape", "show PopupConfirm");
            // cell[1] to cell[4] hold the text after each of the four show PopupChoseManager
            // commands, in that order.
            string[] cell = output.Split("> show PopupChoseManager");
            Assert.Contains("textRoomName: Cell 1-1\n", cell[1]);
            Assert.Contains("textValue: 3\n", cell[1]);
            Assert.Contains("textHp: 0\n", cell[1]);                                 // no guardian yet
            Assert.Contains("popupManagerDetail/textName: Ada Stone\n", output);
            Assert.Contains("popupManagerDetail/textAbility1: Increase cell's revenue by 50%.\n", output);
            Assert.Contains("btManager/textName: Ada Stone\n", cell[2]);            // she sits in the cell
            Assert.Contains("textValue: 4\n", cell[2]);                              // 3 and half as much again
            Assert.Contains("Room0/RoomUI(Clone)/textCoinValue: 4\n", output);
            Assert.Contains("textValue: 3\n", cell[3]);                              // removed again
            Assert.Contains("textHp: 0\n", cell[3]);
            // The pattern escapes the parentheses so they match literally. Removing Ada must not
            // leave her listed twice.
            Assert.Equal(2, Regex.Matches(cell[4], "popupChoseManager/grid/ManagerPrefab\\(Clone\\)/textName").Count);  // reopened: each guardian once
            Assert.Contains("popupManager/textSort: Sort By RARE\n", output);
            Assert.Contains("popupManager/textSort: Sort By STATUS\n", output);
            // Two guardians of the ten starting slots.
            Assert.Contains("popupManager/totalCount: 2/10\n", output);
            Assert.Contains("popupManager/totalCount: 2/16\n", output);             // 150 cash for five slots, an ad for one
            Assert.Contains("textDisplay: Not enough cash\n", output);
            // 200 - 150 for the five slots leaves 50. The second 150-cash buy is refused with Not
            // enough cash.
            Assert.Contains("GameManager/textTotalTien: 50\n", output);
            Assert.Contains("popupConfirm/textTitle: Quit the game?", output);     // the slots bought closed for the back key
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"buy_slot\": 1", prefs);
            Assert.Contains("\"free_slot\": 1", prefs);
            // The pattern is \"roomIndex\":0 in its escaped saved form, so it fails only if a
            // guardian was saved still sitting in cell 0 after the removal.
            Assert.DoesNotContain("\\\"roomIndex\\\":0", prefs);
        }

        [Fact]
        public void TappingNearAGuardianReadyToLevelUpRaisesItsLevel()
        {
            // Both guardians are ready: Ada in cell 1 (at the screen's middle), Bo in cell 2 below it.
            var run = new GameRun(Saved + "\"RoomState0\":3,\"RoomState1\":3,"
                + Guardians(Guardian("Ada Stone", 80, 1, 1, 10, 0), Guardian("Bo Reed", 0, 0, 3, 10, 1)) + "}");
            // (100, 100) is far from both cells. (540, 960) is the screen's middle, where Ada's
            // cell is.
            string output = run.Play("wait 1", "touch 100 100", "wait 0.3", "show GameManager", "touch 540 960", "show GameManager");
            string[] shown = output.Split("> show GameManager");
            Assert.DoesNotContain("textDisplay: Hp+", shown[1]);                   // too far from both
            Assert.Contains("textDisplay: Hp+", shown[2]);
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\\\"name\\\":\\\"Ada Stone\\\"", prefs);
            // The pattern needs a literal backslash before each quote. [^}]* keeps the match
            // inside Ada's own object, so her level must now be 2.
            Assert.Matches("Ada Stone[^}]*\\\\\"level\\\\\":2,", prefs);
            // Bo stays at level 3: the touch near Ada raises only her.
            Assert.Matches("Bo Reed[^}]*\\\\\"level\\\\\":3,", prefs);
        }
    }
}
