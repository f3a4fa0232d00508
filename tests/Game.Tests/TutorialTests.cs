/*
 * Tests the tutorial menu page and the in-race tutorial by building both scenes by hand and
 * driving them through their events. BuildPage creates the managers and fills the player's
 * tutorial item tables, one per enum value. It then wires every private field of MenuHDTutorial
 * and its detail container through reflection, with widgets named so the tests can find them.
 * BuildTutorialTrack creates the race managers and one hidden panel per tutorial state, each given
 * the state it hands on to. The tests then send page orders, tab toggles, selections, submits and
 * success calls, and check which lists, panels, input types and states result.
 */
using System;
using System.Reflection;
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : EngineTest
{

    // An inspector EnumArray of the menu: its nested type, filled in enum order.
    private static void SetArray(object target, string field, Array values)
    {
        // The field's own declared type is created, with its non-public constructor allowed, and
        // filled through its int indexer before being assigned. For example, the two tab toggles
        // land at indices 0 and 1, so the controls tab comes first and the bonus tab second.
        object array = Activator.CreateInstance(target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).FieldType, true);
        PropertyInfo item = array.GetType().GetProperty("Item", new[] { typeof(int) });
        for (int i = 0; i < values.Length; i++)
        {
            item.SetValue(array, values.GetValue(i), new object[] { i });
        }
        Set(target, field, array);
    }

    /// <summary>
    /// Creates a named object under the given parent and returns the component added to it, so a
    /// test can later find it by that name.
    /// </summary>
    private static T Widget<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    private static TutorialItem Item(TutorialItem.TUTORIAL_TYPE type, int index)
    {
        TutorialItem item = ScriptableObject.CreateInstance<TutorialItem>();
        item.tutoType = type;
        // Only the kind that matches the item's type takes the index; the other kind stays at 0.
        // For example, a BONUS item with index 4 has bonus type 4 and controls type 0.
        item.controlsType = (TutorialItem.CONTROLS_TYPE)(type == TutorialItem.TUTORIAL_TYPE.CONTROLS ? index : 0);
        item.bonusType = (TutorialItem.BONUS_TYPE)(type == TutorialItem.TUTORIAL_TYPE.BONUS ? index : 0);
        // Keys join type, field and index, so CONTROLS with index 4 gives "CONTROLS_TITLE_4", the
        // very text the test expects on the fourth control button.
        item.titleLocalizationKey = type + "_TITLE_" + index;
        item.mainLocalizationKey = type + "_MAIN_" + index;
        item.secondaryLocalizationKey = type + "_SECONDARY_" + index;
        item.mainTextIcons = new InputEnums.INPUT_ACTION[0];
        item.secondaryTextIcons = new InputEnums.INPUT_ACTION[0];
        item.additionalSprites = new Sprite[0];
        return item;
    }

    // The tutorial page as its prefab holds it, with the items the tutorial bundle gives.
    private static MenuHDContainer BuildPage()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<GameManager>();
        managers.AddComponent<GameConfigurator>();
        managers.AddComponent<InputManager>();
        managers.AddComponent<GkNetMgr>();
        managers.AddComponent<LocalizationManager>();
        managers.AddComponent<UIColors>();
        // The bonus sprite set is given an empty instance rather than left unset.
        Set(managers.AddComponent<UISprites>(), "m_tutoBonusIcons", new UISprites.TutoBonusSprites());

        // One item and one button per enum value, so item i, button i and enum value i all match.
        int nbControls = Enum.GetValues(typeof(TutorialItem.CONTROLS_TYPE)).Length;
        int nbBonus = Enum.GetValues(typeof(TutorialItem.BONUS_TYPE)).Length;
        for (int i = 0; i < nbControls; i++)
        {
            PlayerGameEntities.TutoControlsItems[i] = Item(TutorialItem.TUTORIAL_TYPE.CONTROLS, i);
        }
        for (int i = 0; i < nbBonus; i++)
        {
            PlayerGameEntities.TutoBonusItems[i] = Item(TutorialItem.TUTORIAL_TYPE.BONUS, i);
        }

        MenuHDContainer page = HudTests.Page<SingleMenuHDContainer>(PAGE.TUTORIAL);
        Transform root = page.transform;
        MenuHDTutorial menu = page.gameObject.AddComponent<MenuHDTutorial>();
        // Index 0 holds the controls tab and its text and index 1 holds the bonus tab and its
        // text, in enum order.
        SetArray(menu, "m_tabs", new[] { Widget<Toggle>("ControlsTab", root), Widget<Toggle>("BonusTab", root) });
        SetArray(menu, "m_tabsTexts", new[] { Widget<TextMeshProUGUI>("ControlsTabText", root), Widget<TextMeshProUGUI>("BonusTabText", root) });
        ScrollRect scrollRect = Widget<ScrollRect>("Scroll", root);
        scrollRect.content = Widget<RectTransform>("Content", root);
        scrollRect.viewport = Widget<RectTransform>("Viewport", root);
        Set(menu, "m_controlsScrollRect", scrollRect);
        Set(menu, "m_controlsListCanvas", Widget<Canvas>("ControlsList", root));
        Set(menu, "m_bonusListCanvas", Widget<Canvas>("BonusList", root));

        TutorialItemContainer container = Widget<TutorialItemContainer>("Detail", root);
        container.gameObject.AddComponent<Animator>();
        // The main image sits inside its own frame because the test checks the frame's activity,
        // read as the image's parent.
        Set(container, "m_mainImage", Widget<Image>("Icon", Widget<RectTransform>("IconFrame", root).transform));
        // Each label object is named after its field, so the test can find it with GameObject.Find
        // using that same string.
        foreach (string label in new[] { "m_titleLabel", "m_mainSubTitleLabel", "m_mainDescriptionLabel", "m_secondarySubTitleLabel", "m_secondaryDescriptionLabel" })
        {
            Set(container, label, Widget<TextMeshProUGUI>(label, root));
        }
        Set(container, "m_additionalImages", new Image[0]);
        Set(menu, "m_tutoContainer", container);

        TutorialControlsButton[] controls = new TutorialControlsButton[nbControls];
        for (int i = 0; i < nbControls; i++)
        {
            // Each control button is named "Control" plus its index and given a text child, so the
            // test reads button 4's title from the child under "Control4".
            controls[i] = Widget<BetterButton>("Control" + i, root).gameObject.AddComponent<TutorialControlsButton>();
            controls[i].gameObject.AddComponent<RectTransform>();
            Widget<TextMeshProUGUI>("Label", controls[i].transform);
        }
        SetArray(menu, "m_controlsButtons", controls);
        TutorialBonusButton[] bonus = new TutorialBonusButton[nbBonus];
        for (int i = 0; i < nbBonus; i++)
        {
            // Bonus buttons have no label of their own; the test finds a selected bonus item's
            // title in the info box text instead.
            bonus[i] = Widget<BetterButton>("Bonus" + i, root).gameObject.AddComponent<TutorialBonusButton>();
        }
        SetArray(menu, "m_bonusButtons", bonus);

        Set(menu, "m_submitButton", Widget<RectTransform>("Submit", root).gameObject);
        InfoBox infoBox = Widget<InfoBox>("InfoBox", root);
        Set(infoBox, "m_label", Widget<TextMeshProUGUI>("InfoText", root));
        Set(menu, "m_infoBox", infoBox);
        Set(menu, "m_filters", new GameObject[0]);
        return page;
    }

    [Fact]
    public void TheTutorialMenuListsTheControlsAndPowerUpsAndOpensAnItemsDetailAndComesBack()
    {
        // Entered as the main menu and the pause enter it, once the page manager has loaded it.
        MenuTests.BuildMenus(HudTests.Page<EmptyMenuHDContainer>(PAGE.MAIN_MENU), BuildPage());
        // A single frame lets the page manager carry out the order before the test looks up the
        // built objects.
        MenuManager.OrderNextMenu(PAGE.TUTORIAL);
        Engine.RunFrames(1);
        MenuHDTutorial menu = UnityEngine.Object.FindObjectOfType<MenuHDTutorial>();
        Canvas controlsList = GameObject.Find("ControlsList").GetComponent<Canvas>();
        Canvas bonusList = GameObject.Find("BonusList").GetComponent<Canvas>();
        GameObject detail = HudTests.Get<TutorialItemContainer>(menu, "m_tutoContainer").gameObject;
        GameObject iconFrame = HudTests.Get<Image>(detail.GetComponent<TutorialItemContainer>(), "m_mainImage").transform.parent.gameObject;

        // On entry the controls list is the one shown, and the detail is hidden.
        Assert.True(controlsList.enabled);
        Assert.False(bonusList.enabled);
        Assert.False(detail.activeSelf);
        Assert.Equal("CONTROLS_TITLE_4", GameObject.Find("Control4").GetComponentInChildren<TextMeshProUGUI>().text);

        // Setting isOn runs the toggle's listeners at once, so the canvases have already switched
        // by the next assert.
        GameObject.Find("BonusTab").GetComponent<Toggle>().isOn = true;
        Assert.False(controlsList.enabled);
        Assert.True(bonusList.enabled);
        BetterButton pie = GameObject.Find("Bonus4").GetComponent<BetterButton>();
        // Selecting a bonus button writes that item's title into the info box.
        GkEventSystem.Current.SelectButton(pie, 0);
        Assert.Equal("BONUS_TITLE_4", GameObject.Find("InfoText").GetComponent<TextMeshProUGUI>().text);

        // Clicking opens the detail for the clicked item and hides the list.
        pie.onClick.Invoke();
        Assert.True(detail.activeSelf);
        Assert.False(bonusList.enabled);
        Assert.Equal("BONUS_TITLE_4", GameObject.Find("m_titleLabel").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("BONUS_MAIN_4", GameObject.Find("m_mainDescriptionLabel").GetComponent<TextMeshProUGUI>().text);
        Assert.True(iconFrame.activeSelf);

        // In the detail, moving the selection shows the next item; cancel plays the hiding
        // animation, whose end event brings the list back.
        GkEventSystem.Current.SelectButton(GameObject.Find("Bonus5").GetComponent<BetterButton>(), 0);
        Assert.Equal("BONUS_TITLE_5", GameObject.Find("m_titleLabel").GetComponent<TextMeshProUGUI>().text);
        // Cancel only starts hiding, so the detail stays active until OnFinishHiding, the
        // animation's end event, which the test calls itself.
        menu.OnCancelAction();
        Assert.True(detail.activeSelf);
        detail.GetComponent<TutorialItemContainer>().OnFinishHiding();
        Assert.False(detail.activeSelf);
        Assert.True(bonusList.enabled);

        // The second cancel, from the list, leaves the page and goes back to the main menu.
        menu.OnCancelAction();
        Assert.Equal(PAGE.MAIN_MENU, MenuManager.CurrentPage);
    }

    // A tutorial track with its local player, its AIs and the tutorial's step panels, each hidden
    // until its step comes.
    private static TutorialGameMode BuildTutorialTrack(out IGTutorialState[] panels)
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<SoundManager>();
        managers.AddComponent<GameManager>();
        managers.AddComponent<GameSettings>();
        managers.AddComponent<GameConfigurator>().GameModeType = E_GameModeType.TUTORIAL;
        managers.AddComponent<RandomManager>();
        managers.AddComponent<GkNetMgr>();
        managers.AddComponent<GkInputModule>();
        managers.AddComponent<GameOptionManager>();
        new GameObject("Race").AddComponent<RcRace>();
        GameObject mainCamera = new GameObject("MainCamera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraBase>();

        GameObject modeObject = new GameObject("GameMode");
        TutorialGameMode mode = modeObject.AddComponent<TutorialGameMode>();
        modeObject.AddComponent<RaceTutorialGameState>();

        // Both arrays are indexed by ETutorialState value: panel i is the panel of state i, is
        // named after it and hands on to nextStates[i]. The tests therefore reach a state's panel
        // as panels[(int)state].
        Type[] panelTypes = { typeof(AccelerationTutorialState), typeof(IGTutorialState), typeof(IGTutorialState), typeof(DirecTactTutorialState), typeof(ChooseControlTutorialState), typeof(DriftTutorialState), typeof(IGTutorialState), typeof(IGTutorialState), typeof(IGTutorialState) };
        ETutorialState[] nextStates = { ETutorialState.Direction, ETutorialState.Drift, ETutorialState.Drift, ETutorialState.ChooseControl, ETutorialState.Drift, ETutorialState.End, ETutorialState.End, ETutorialState.End, ETutorialState.Drift };
        panels = new IGTutorialState[panelTypes.Length];
        for (int i = 0; i < panels.Length; i++)
        {
            GameObject panel = new GameObject(((ETutorialState)i).ToString());
            // Each panel is switched off before its component is added, so it starts hidden and
            // does not wake until its step shows it.
            panel.SetActive(false);
            panels[i] = (IGTutorialState)panel.AddComponent(panelTypes[i]);
            panels[i].ENextState = nextStates[i];
        }
        Set(mode, "m_panels", panels);
        return mode;
    }

    private static void Submit()
    {
        // Sends a submit for player 0, as a pressed confirm button would.
        GkInputModule.Instance.SubmitAction(0, new BaseEventData(EventSystem.current));
    }

    [Fact]
    public void TheInRaceTutorialGoesFromStepToStepAsEachSucceedsAndEndsAtItsLastStep()
    {
        TutorialGameMode mode = BuildTutorialTrack(out IGTutorialState[] panels);
        Engine.RunFrames(1);
        // Switching to the race state enables the tutorial race state, but the tutorial is not yet
        // launched.
        mode.SetGameState(E_GameState.Race);
        Assert.True(mode.GetComponent<RaceTutorialGameState>().enabled);
        Assert.False(mode.Launched);

        // The first panel comes a second after the race state woke.
        Assert.True(Engine.RunUntil(() => mode.Launched, 200));
        Assert.Equal(ETutorialState.Acceleration, mode.TutorialState);
        Assert.True(panels[(int)ETutorialState.Acceleration].gameObject.activeSelf);

        // Each submit moves to the current panel's next state and hides the panel being left.
        Submit();
        Assert.Equal(ETutorialState.Direction, mode.TutorialState);
        Assert.False(panels[(int)ETutorialState.Acceleration].gameObject.activeSelf);
        Submit();
        Assert.Equal(ETutorialState.Drift, mode.TutorialState);

        // The drift is graded: an attempt sends back to try again, a perfect one on to the end.
        mode.DriftSuccessLevel = 1;
        mode.OnSuccess();
        Assert.Equal(ETutorialState.Drift_TryAgain, mode.TutorialState);
        Submit();
        Assert.Equal(ETutorialState.Drift, mode.TutorialState);
        mode.DriftSuccessLevel = 3;
        mode.OnSuccess();
        Assert.Equal(ETutorialState.Drift_Perfect, mode.TutorialState);
        Submit();
        Assert.Equal(ETutorialState.End, mode.TutorialState);
        Assert.False(panels[(int)ETutorialState.Drift_Perfect].gameObject.activeSelf);

        // Once the tutorial is at End, a further success leaves the state unchanged.
        mode.OnSuccess();
        Assert.Equal(ETutorialState.End, mode.TutorialState);
    }

    [Fact]
    public void ChoosingAControlTypeSetsAndSavesItWhereTryingOneDoesNot()
    {
        TutorialGameMode mode = BuildTutorialTrack(out IGTutorialState[] panels);
        Engine.RunFrames(1);
        // The acceleration panel is rerouted so that the first submit reaches the touch steering
        // step.
        panels[(int)ETutorialState.Acceleration].ENextState = ETutorialState.Direction_Tact;
        mode.FirstPanel();
        Submit();

        // The touch steering step tries touch without saving it.
        Assert.Equal(ETutorialState.Direction_Tact, mode.TutorialState);
        Assert.Equal(E_InputType.Touched, GameOptionManager.Instance.InputType);
        // The touch input is applied to the options, but no "InputType" key is written to
        // PlayerPrefs.
        Assert.False(PlayerPrefs.HasKey("InputType"));
        Submit();

        // The choice waits for one of its buttons: submit does not close it.
        Assert.Equal(ETutorialState.ChooseControl, mode.TutorialState);
        // Even a frame after the choice panel appears, a submit leaves it open.
        Engine.RunFrames(1);
        Submit();
        Assert.Equal(ETutorialState.ChooseControl, mode.TutorialState);
        // Time is stopped here so the asserts can show that choosing a control restores the time
        // scale to 1.
        Time.timeScale = 0f;
        ChooseControlTutorialState choice = (ChooseControlTutorialState)panels[(int)ETutorialState.ChooseControl];
        // Choosing gyroscope sets the option and saves it under "InputType", hides the choice
        // panel and moves on to its next state, Drift.
        choice.OnSelectGyro();
        Assert.Equal(E_InputType.Gyroscopic, GameOptionManager.Instance.InputType);
        Assert.Equal((int)E_InputType.Gyroscopic, PlayerPrefs.GetInt("InputType"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(choice.gameObject.activeSelf);
        Assert.Equal(ETutorialState.Drift, mode.TutorialState);
    }
}
