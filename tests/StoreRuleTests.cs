/*
 * Checks store and popup rules: the dice's random pick, how a bought coin pack is identified, and
 * how the popup manager stacks, queues and dims popups.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FENLEVIA.BoomThrow.UI;
using FENLEVIA.Native;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class StoreRuleTests
    {
        [Fact]
        public void TheDiceNeverPicksAnOwnedBomb()
        {
            new Game();
            var section = Object.FindObjectOfType<BoomGetSection>();
            var getRandomId = typeof(BoomGetSection).GetMethod("GetRandomId", BindingFlags.Instance | BindingFlags.NonPublic);
            var owned = new List<int> { 0, 1, 2, 4, 5, 7 };

            // 200 draws from 8 ids with 0, 1, 2, 4, 5 and 7 owned must yield only 3 and 6.
            var picks = Enumerable.Range(0, 200).Select(_ => (int)getRandomId.Invoke(section, new object[] { 8, owned })).Distinct().OrderBy(i => i);

            Assert.Equal(new[] { 3, 6 }, picks);
        }

        [Fact]
        public void ACoinPackIsFoundByTheLastDigitOfItsId()
        {
            var listener = new GameObject("Billing").AddComponent<BillingListener>();
            var packs = new List<int>();
            listener.OnBuyedCoin += packs.Add;

            // "coin3" as a consumable raises pack 2, one less than its last digit, while the
            // non-consumable "coin1" raises nothing.
            listener.OnBuyed(ProductType.Consumable, "coin3");
            listener.OnBuyed(ProductType.NonConsumable, "coin1");

            Assert.Equal(new[] { 2 }, packs);
        }

        [Fact]
        public void PopupsStackOnceEachWithOneDimAndQueuedOnesWait()
        {
            var game = new Game();
            var popups = PopupManager.Instance;
            // The two backs close the title's promotions first.
            game.Run("back", "back");

            popups.ShowPopup(PopupType.SettingPopup);
            game.Run("wait 1");
            // Showing SettingPopup again does not stack it twice, and ContinuePopup shown with
            // true waits in the queue behind it.
            popups.ShowPopup(PopupType.SettingPopup);
            popups.ShowPopup(PopupType.ContinuePopup, true);
            game.Run("wait 1");
            Assert.Equal(new[] { PopupType.SettingPopup }, popups.popupStack);
            Assert.Single(popups.popupQueue);
            Assert.Single(Object.FindObjectsOfType<Dimming>());

            // Back closes the settings, the queued ContinuePopup takes its place, and one Dimming
            // stays throughout.
            var screen = game.Run("back", "wait 1", "screen");
            Assert.Equal(new[] { PopupType.ContinuePopup }, popups.popupStack);
            Assert.Contains("ContinuePopup", screen);
            Assert.DoesNotContain("SettingPopup", screen);
            Assert.Single(Object.FindObjectsOfType<Dimming>());
        }
    }
}
