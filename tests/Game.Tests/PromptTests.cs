/*
 * Plays the game through GameRun with scripted commands and checks the printed text and the saved
 * prefs file for the rating, update, Santa event, reminder, touch-setting and iOS review prompts.
 * Each test wraps the shared Played JSON fragment in braces, adding its own keys after a comma. It
 * then calls Play with an ordered list of waits, taps, shows and keys and searches the output that
 * comes back. Lines turns that output into whole lines with a given prefix, so exact counts prove
 * how often something was printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class PromptTests
    {
        // A saved game past the story and the tutorial.
        const string Saved = GameRun.Played;

        /// <summary>
        /// Splits on '\n' alone and keeps the lines that begin with start, so a prefix such as
        /// "Notification " catches every reminder line while Single or Equal on the result checks
        /// exact counts.
        /// </summary>
        static string[] Lines(string output, string start) => output.Split('\n').Where(l => l.StartsWith(start)).ToArray();

        [Fact]
        public void RatingIsSavedAndTheUpdatePromptShowsOnlyForANewerRemoteVersion()
        {
            var run = new GameRun("{" + Saved + "}");
            // The popup is opened three times: two NotGood answers raise rateCount to 2, and the
            // third opening is dismissed with OnBack before Escape is pressed.
            string first = run.Play("wait 1", "tap PopupRate.Active", "tap PopupRate.NotGood", "show TextDamage", "tap PopupRate.Active", "tap PopupRate.NotGood",
                "tap PopupRate.Active", "tap PopupRate.OnBack", "key Escape", "show PopupConfirm", "tap PopupUpdate.Check", "show PopupUpdate");
            Assert.Contains("textDisplay: Thankyou for your review!", first);
            Assert.Contains("popupConfirm/textTitle: Quit the game?", first); // the closed rating popup no longer takes the back key
            Assert.DoesNotContain("popupUpdate/", first);                    // remote version 55: no prompt
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"rateCount\": 2", prefs);
            Assert.DoesNotContain("IsRate", prefs);                          // two low ratings do not end the asking
            Assert.Contains("\"version_code\": 55", prefs);                 // the fetched remote config is kept

            // With version_code 56 saved, one above the remote 55, the update check now shows its
            // popup; the run logs two store links and leaves IsRate at 1.
            var newer = new GameRun("{" + Saved + ",\"version_code\":56}");
            string later = newer.Play("wait 1", "tap PopupRate.Active", "tap PopupRate.FiveStars",
                "tap PopupUpdate.Check", "show PopupUpdate", "tap PopupUpdate.OnUpdate", "tap PopupUpdate.OnBack", "show PopupUpdate");
            Assert.Contains("OpenURL market://details?id=com.razyaxidleycoonbasketballgames", later);
            Assert.Contains("\"IsRate\": 1", File.ReadAllText(newer.Prefs));
            // One Update line over two shows of PopupUpdate, because OnBack closed the popup
            // before the second show.
            Assert.Single(Lines(later, "GameManager/popupUpdate/Update: Update"));
            Assert.Contains("OpenURL market://details?id=com.idle.miner.inc.tycoon.prison.clicker.lantenia", later);
        }

        [Fact]
        public void SantaEventPastItsDeadlineSaysItEndedAndGrantsNothing()
        {
            var run = new GameRun("{" + Saved + ",\"sock\":1000}");
            // With 1000 socks saved but the event past its deadline, activating reports the end,
            // claiming finds no socks and buying only logs an unpaid santa payment.
            string output = run.Play("wait 1", "tap PopupNoel.OnActive", "show TextDamage", "tap PopupNoel.OnClaim", "show TextDamage.1",
                "tap PopupNoel.OnBuyNow", "tap PopupNoel.OnClickInfo", "show PopupManagerDetail", "tap PopupNoel.OnBack", "show PopupNoel");
            Assert.Contains("textDisplay: Event ended!", output);
            Assert.Contains("textDisplay: Not enough socks!", output);       // the socks count only while the event runs
            Assert.Contains("Adunion4Unity: pay 0 santa: not paid", output);
            Assert.Contains("popupManagerDetail/textName: Santa", output);
            Assert.DoesNotContain("Congratulation", output);
            Assert.DoesNotContain("popupNoel/", output);
            Assert.DoesNotContain("\"santa\"", File.ReadAllText(run.Prefs));
        }

        [Fact]
        public void LeavingSchedulesRemindersForCoinsAndABarrierUnderWay()
        {
            // Barrier 0 ends in two hours; barrier 1 is under way with no end time saved: no reminder.
            string end = DateTime.Now.AddHours(2).ToString();
            string output = new GameRun("{" + Saved + ",\"barrier_status0_0\":1,\"timeStartBarrier0_0\":\"" + end + "\",\"barrier_status1_0\":1}")
                .Play("wait 1", "tap RoomUI.OnUnlockClick", "wait 1");
            Assert.Contains("Notifications cancelled", output);
            string[] notes = Lines(output, "Notification ");
            // Eleven reminders: coins first at 7200 s, a recruitment report among them, and
            // barrier 0 last as number 11.
            Assert.Equal(11, notes.Length);
            Assert.Matches(@"^Notification 1 in 7200 s: Take more coins - Tap to collect [1-9][\d.]*K? coins!", notes[0]);
            Assert.Contains(notes, n => n.Contains("Recruitment Report!"));
            // The delay lies between 7000 and 7200 because the end time was set two hours ahead
            // before the run started, and a little of that time has passed by the time the
            // reminder is scheduled.
            int barrier = int.Parse(Regex.Match(Lines(output, "Notification 11 in ").Single(), @"in (\d+) s: Barrier Removed").Groups[1].Value);
            Assert.InRange(barrier, 7000, 7200);
        }

        [Fact]
        public void TouchSettingsChangeEasyTouchCamerasAndPickLayers()
        {
            string output = new GameRun("{" + Saved + "}").Play("wait 0.5", "tap MultiCameraUI.AddCamera2 true", "tap MultiCameraUI.AddCamera3 true",
                "tap MultiCameraUI.AddCamera2 false", "tap MultiLayerUI.SetAutoSelect false", "tap MultiLayerUI.SetAutoUpdate false",
                "tap MultiLayerUI.Layer1 true", "tap MultiLayerUI.Layer3 true", "tap MultiLayerUI.Layer2 false", "tap MultiLayerUI.Layer1 false");
            // Substring(19) drops the "EasyTouch cameras: " prefix; the three lines follow the
            // three AddCamera taps, keeping cameras in the order added and removing cam2 alone.
            Assert.Equal(new[] { "cam2", "cam2, cam3", "cam3" }, Lines(output, "EasyTouch cameras: ").Select(l => l.Substring(19).Trim()));
            Assert.Contains("EasyTouch auto-select: False", output);
            Assert.Contains("EasyTouch auto-update picked object: False", output);
            // Clearing a layer that is not on (layer 2) leaves the others as they are.
            Assert.Equal(new[] { "100000001", "10100000001", "10100000001", "10000000001" },
                Lines(output, "EasyTouch 3D pickable layers: ").Select(l => l.Substring(30).Trim()));
        }

        [Fact]
        public void IosReviewButtonShowsTheDialogResult()
        {
            // RateTest is shown before and after the click, and a single Result: True line over
            // both shows checks that the result is printed once.
            string output = new GameRun("{" + Saved + "}").Play("wait 0.5", "show RateTest", "tap RateTest.RateButtonClicked", "show RateTest");
            Assert.Contains("iOS review dialog requested", output);
            Assert.Single(Lines(output, "Canvas/RateTest/InfoText: Result: True"));
        }
    }
}
