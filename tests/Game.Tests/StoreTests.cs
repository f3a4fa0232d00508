/*
 * Tests two store behaviours: the promotion flag a product takes from its description, and the
 * path from a locked button in the older mobile menu to the paywall. The first test only builds
 * products and reads IsInPromo. The second creates the save and configuration managers and runs
 * frames before building any menu piece. It then puts the paywall into the menu entry point's
 * private popup list and builds a locker over a menu that is switched off and on again. Finally it
 * clicks the locked button and checks that the paywall popup is shown with its key.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class StoreTests : EngineTest
{
    [Fact]
    public void AProductWhoseDescriptionStartsWithAHashIsInPromotion()
    {
        // The leading '#' in the fourth argument is what marks the promotion; the same product
        // without it is not in promotion.
        Assert.True(new InAppProductData("pack", "Pack", "0.99", "#Half price").IsInPromo);
        Assert.False(new InAppProductData("pack", "Pack", "0.99", "All the karts").IsInPromo);
    }

    // The older mobile menu: without the premium pack, the locker's buttons are locked, and a locked
    // button opens the paywall popup.
    [Fact]
    public void WithoutThePremiumPackALockedButtonOpensThePaywall()
    {
        new GameObject("SaveManager").AddComponent<Galnovo.SaveManagerSteam>();
        new GameObject("GameConfigurator").AddComponent<GameConfigurator>();
        new GameObject("GameSaveManager").AddComponent<GameSaveManager>();
        // Three frames let the managers finish their start-up before the menu objects that depend
        // on them are created.
        Engine.RunFrames(3);

        GameObject entryObject = new GameObject("MenuEntryPoint");
        MenuEntryPoint entryPoint = entryObject.AddComponent<MenuEntryPoint>();
        Popup3Choices paywall = new GameObject("Paywall").AddComponent<Popup3Choices>();
        paywall.Text = paywall.gameObject.AddComponent<UILocalize>();
        // m_popups is private, so reflection sets it, with the paywall as its only popup.
        typeof(MenuEntryPoint).GetField("m_popups", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(entryPoint, new AbstractPopup[] { paywall });
        Assert.False(paywall.gameObject.activeSelf);

        GameObject button = new GameObject("Button");
        MessageButton message = button.AddComponent<MessageButton>();
        GameObject premiumOnly = new GameObject("PremiumOnly");
        GameObject menu = new GameObject("Menu");
        // A component added to an inactive object does not wake until the object is activated, so
        // the locker only reads its arrays once they are all filled and the menu is switched on
        // again.
        menu.SetActive(false);
        Locker locker = menu.AddComponent<Locker>();
        locker.buttonToLock = new[] { button };
        locker.buttonToDisable = new[] { premiumOnly };
        locker.textureToLock = new GameObject[0];
        menu.SetActive(true);
        Engine.Frame();

        // Locking disabled the button's message component, hid the premium-only object and gave
        // the button a UILockButton, whose click the test then sends.
        Assert.False(message.enabled);
        Assert.False(premiumOnly.activeSelf);
        button.GetComponent<UILockButton>().OnClick();
        Assert.True(paywall.gameObject.activeSelf);
        Assert.Equal("MENU_POPUP_RATING", paywall.Text.key);
    }
}
