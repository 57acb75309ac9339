/*
 * Plays the shop, trial and settings screens through GameRun and checks the printed text and the
 * saved prefs. Saved is an open JSON fragment with the first cell open and 600 TotalTien, and each
 * test adds its own keys and the closing brace. Purchases made with TotalTien or ads change the
 * counters and prefs, while the paid packs tried here log only an unpaid payment and leave no pack
 * key. The settings test calls Play twice on one run, so the second call starts from the prefs the
 * first one wrote.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        // A saved game past the story and the tutorials, its first cell open, with 600 cash.
        const string Saved = "{" + GameRun.Played + ",\"RoomState0\":3,\"TotalTien\":600";

        [Fact]
        public void ShopSellsCoinsForCashGivesFreeCashAndTheDogAfterItsAdsButNoUnpaidPack()
        {
            var run = new GameRun(Saved + ",\"dog_ads\":1}");
            // Items 6 and 8 are bought through the confirm popup for 50 and 500, leaving 50, so
            // item 7 at 250 is refused. Free cash is tapped four times: three claims bring 50 to
            // 80 and the fourth meets the wait. With dog_ads saved at 1, the first ad tap on item
            // 12 leaves it at Get Free and the second grants the dog pack.
            string output = run.Play("wait 1", "tap BottomButton.1.OnClick", "wait 1", "show ShopItem.6",
                "tap ShopItem.6.OnClick", "show PopupConfirm", "tap PopupConfirm.OnYesClick",
                "tap ShopItem.8.OnClick", "tap PopupConfirm.OnYesClick", "show GameManager",
                "tap ShopItem.7.OnClick", "show GameManager", "tap ShopItem.0.OnClick", "wait 0.5", "show GameManager",
                "tap FreeCash.OnClick", "tap FreeCash.OnClick", "tap FreeCash.OnClick", "tap FreeCash.OnClick", "wait 3",
                "show FreeCash", "show GameManager",
                "tap ShopItem.12.OnWatchAds", "wait 0.5", "show ShopItem.12", "tap ShopItem.12.OnWatchAds", "show PopupPurchaseComplete",
                "tap PopupPurchaseComplete.OnClose", "tap ShopItem.0.OnShowReview girl1", "show PopupManagerDetail");
            Assert.Contains("COIN_PACK1/textValue: +9K", output);
            Assert.Contains("popupConfirm/textMess: Do you want to buy Coin Pack 1\n", output);
            Assert.Contains("GameManager/textTotalTien: 50\n", output);        // 600 - 50 - 500
            // The coins come to 75 + 9K + 180K = 189.075K, so the display may show 189K or one
            // decimal place.
            Assert.Matches("textTotalVang: 189(\\.\\d)?K", output);              // 75 + 9K + 180K
            Assert.Contains("textDisplay: Not enough cash", output);           // the 250 pack
            Assert.Contains("pay 0 cash_pack1: not paid", output);
            Assert.Contains("FREE_CASH/textPrice: 5:59:", output);              // three a day, then a wait
            Assert.Contains("GameManager/textTotalTien: 80\n", output);
            Assert.Contains("DOG_PACK/textAdsValue: Get Free", output);
            Assert.Contains("You got the cute dogs.", output);
            Assert.Contains("popupManagerDetail/textName: Jennifer", output);
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"dog_pack\": 1", prefs);
            Assert.Contains("\"TotalTien\": 80", prefs);
        }

        [Fact]
        public void TrialsSwitchTheDogOrGunBoostOnUpToTheDailyLimitAndBuyingStaysUnpaid()
        {
            // A dog boost left from the last game with 3 s to go: granted again, its old countdown must not end it.
            var run = new GameRun(Saved + ",\"BoostTimeDog\":2,\"saveAdsDayDOG\":" + DateTime.Now.Day + ",\"boost_DOG\":1,\"boost_time_DOG\":3}");
            string output = run.Play("wait 1", "tap PopupTrial.OnDogClick", "show PopupTrial", "tap PopupTrial.OnFreeClick", "wait 1.5",
                "show BoostManager", "tap PopupTrial.OnDogClick", "show PopupTrial", "tap PopupTrial.OnTrialClick", "wait 0.5",
                "tap PopupTrial.OnDogClick", "show PopupTrial", "tap PopupTrial.OnBuyClick", "tap PopupTrial.OnBack",
                "tap PopupTrial.OnGunClick", "tap PopupTrial.OnFreeClick", "show GameManager",
                "tap PopupTrial.OnStarterClick", "tap PopupTrial.OnBuyClick", "tap PopupTrial.OnBack", "show GameManager", "wait 1");
            // shown[1] to shown[3] follow the three shows of PopupTrial: before the free try,
            // after it, and after the ad trial.
            string[] shown = output.Split("> show PopupTrial");
            Assert.Contains("PopupTrial/btFree", shown[1]);                     // first the free try
            Assert.DoesNotContain("PopupTrial/btTrial", shown[1]);
            Assert.Contains("PopupTrial/btTrial", shown[2]);                    // then ad trials
            Assert.DoesNotContain("PopupTrial/btFree", shown[2]);
            Assert.DoesNotContain("PopupTrial/btTrial", shown[3]);              // four a day
            Assert.Matches("textDogTime: 04:5[6-9]", output);                   // five minutes
            Assert.Contains("pay 7 dog_pack: not paid", output);
            Assert.Contains("textDisplay: You are hiring guns for the next fight.", output);
            Assert.Contains("pay 6 start_pack: not paid", output);
            Assert.Contains("GameManager/textTotalTien: 600", output);
            string prefs = File.ReadAllText(run.Prefs);
            Assert.Contains("\"boost_DOG\": 1", prefs);
            Assert.Contains("\"BoostTimeDog\": 4", prefs);
            Assert.Contains("\"boost_AUTO_TAP\": 1", prefs);
            // No key ending in _pack is written, so neither the dog pack nor the starter pack is
            // granted by the unpaid buys.
            Assert.DoesNotContain("_pack\"", prefs);
        }

        [Fact]
        public void SettingsSwitchesAreSavedAndObeyedAndTheLanguageRelabelsTheScene()
        {
            var run = new GameRun(Saved + "}");
            // Music, sound and quality are switched off before the upgrade, which then plays no
            // sound and shows no Level +1 text; the language is then set to Vietnamese and the
            // bare show prints the relabelled scene.
            string first = run.Play("wait 1", "tap Setting.Active", "show Setting", "tap Setting.OnSwitchMusic", "tap Setting.OnSwitchSound",
                "tap Setting.OnSwitchQuality", "tap RoomUI.0.OnUpgradeClick", "show GameManager", "tap Setting.OnSwitchLanguage",
                "tap Setting.OnSelectLanguage Vietnamese", "wait 1", "tap Setting.Active", "show", "tap Setting.OnBackLanguage", "tap Setting.OnBack");
            Assert.Contains("Canvas/Setting/Music: Music", first);
            Assert.Contains("MasterAudio: stop everything", first);
            Assert.DoesNotContain("play upgrade", first);
            Assert.DoesNotContain("Level +1", first);
            Assert.Contains("Canvas/Hud/Settings: Cài đặt", first);
            Assert.Contains("Canvas/Setting/Music: Âm nhạc", first);
            // The second Play starts from the prefs of the first, so the switches begin off and
            // the labels stay Vietnamese until the OnSwitch taps turn music, sound and effects
            // back on.
            string later = run.Play("wait 1", "tap Setting.Active", "show Setting", "tap RoomUI.0.OnUpgradeClick", "show GameManager", "tap Setting.OnBackUpClick",
                "tap Setting.OnSwitchMusic", "tap Setting.OnSwitchSound", "tap Setting.OnSwitchQuality", "tap RoomUI.0.OnUpgradeClick", "show GameManager", "key Escape", "show");
            string[] parts = later.Split("> tap Setting.OnSwitchMusic");
            Assert.DoesNotContain("MasterAudio: play", parts[0]);               // music, sounds and effects stay off
            Assert.DoesNotContain("Level +1", parts[0]);
            Assert.Contains("Canvas/Setting/Sound: Âm thanh", parts[0]);
            Assert.Contains("MasterAudio: play Bg", parts[1]);                  // switched on again
            Assert.Contains("MasterAudio: play upgrade", parts[1]);
            Assert.Contains("textDisplay: Level +1", parts[1]);
            // Everything from the Escape onward is checked, so neither settings lines nor the quit
            // prompt may appear after it.
            string closed = later.Substring(later.IndexOf("> key Escape"));
            Assert.DoesNotContain("Canvas/Setting/", closed);                   // the back key closed the settings, not the game
            Assert.DoesNotContain("Quit the game?", closed);
        }
    }
}
