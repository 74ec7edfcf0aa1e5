// The two scenes, "Main Menu" and "Main Scene", built as Unity's scene files would set them up: every
// field that the scripts read, each button wired to its handler, the chip and card prefabs. The screen
// is about 1920 x 1080 around 0; panels that slide in wait at local x -2500.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code, in place of a scene file. Host.Load calls a builder with loading set,
/// so AddComponent here holds back Awake until the whole scene exists. Load then wakes every
/// behaviour, with every cross-reference below already filled in.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must run before the first scene load. Host.Load looks the name up in Host.scenes, and a name
    /// that was never registered throws KeyNotFoundException in the frame that loads it.
    /// </summary>
    public static void Register()
    {
        Host.scenes["Main Menu"] = MainMenu;
        Host.scenes["Main Scene"] = MainScene;
    }

    static void MainMenu()
    {
        // Each keeper is a root tagged with its own name, so FindGameObjectWithTag can reach it.
        // Load destroys every root not marked by DontDestroyOnLoad, so these survive a change of
        // scene only if something marks them kept.
        Keeper("Options Data").AddComponent<OptionsData>();
        Keeper("Data To Keep").AddComponent<DataToKeep>();

        // The menu root sits at 0,0, so its buttons' local y values of 100, 0 and -100 are also
        // their world positions.
        GameObject menu = Make("Main Menu", null);
        MainMenuController mmc = menu.AddComponent<MainMenuController>();
        // Screen reports the first root's AudioSource. Here that is the menu's own source, so the
        // menu shows "music 0.5" before anything changes the volume.
        mmc.ac = Music(menu);
        // Game.Click matches a path by its end, so "click New Game" finds "Main Menu/New Game" and
        // invokes the listener added here.
        Press(Make("New Game", menu.transform, 0, 100), mmc.NewGameButton);
        Press(Make("Options", menu.transform, 0, 0), mmc.OptionsButton);
        Press(Make("Quit", menu.transform, 0, -100), mmc.QuitButton);

        // A full-screen black overlay with alpha 0 and no sprite prints nothing in Screen, because
        // only an alpha above 0 is shown. Being inactive, it is hidden from Find as well.
        mmc.optionsBackingPanel = Overlay("Options Backing", 0, false);
        // The panel waits at x -2500. OnScreen needs |x| below 1000, so the panel and its buttons
        // cannot be found or clicked until it is moved near 0.
        mmc.optionsPanel = Options(mmc.MusicButton, mmc.VibrationsButton, mmc.OptionsBackButton, out mmc.musicButtonText, out mmc.vibrationButtonText);
        mmc.quitBackingPanel = Overlay("Quit Backing", 0, false);
        mmc.quitPanel = Ask(Make("Quit Panel", null, -2500), "Quit the game?", mmc.QuitYes, mmc.QuitNo);

        // This is made last among the menu's roots, so it is last in drawing order and in front of
        // everything. At alpha 1 and active, the menu starts black.
        mmc.fadePanel = Overlay("Fade Panel", 1, true);
    }

    /// <summary>
    /// All six controllers share one object, and the next lines set by hand every reference between
    /// them that an inspector would otherwise hold.
    /// </summary>
    static void MainScene()
    {
        GameObject game = Make("Game Controller", null);
        // The tag lets scripts reach this object through FindGameObjectWithTag. It is the only
        // object made with this tag in the scene.
        game.tag = "GameController";
        GameController gc = game.AddComponent<GameController>();
        BettingController bc = game.AddComponent<BettingController>();
        CardController cc = game.AddComponent<CardController>();
        DealingUIController duic = game.AddComponent<DealingUIController>();
        LastThreeCardsController ltcc = game.AddComponent<LastThreeCardsController>();
        InfoPanelController ipc = game.AddComponent<InfoPanelController>();
        ipc.ac = Music(game);
        // Chained assignments give each listed controller the same instance, for example every
        // ltcc field below points at the one LastThreeCardsController.
        gc.ltcc = bc.ltcc = cc.ltcc = ipc.ltcc = ltcc;
        bc.gc = cc.gc = ltcc.gc = gc;
        bc.cc = duic.cc = ltcc.cc = ipc.cc = cc;
        cc.bc = duic.bc = ltcc.bc = bc;
        cc.duic = ltcc.duic = ipc.duic = duic;
        bc.baseValue = 10;
        bc.maxBet = 50;
        bc.winColour = Color.green;
        bc.loseColor = Color.red;
        // The list is created here so that it is empty rather than null when the scripts first
        // read it.
        cc.dealtCards = new List<CardData>();

        bc.yourMoneyText = Label(Make("Money", null, -700, 450), "");
        // One transform serves as gc's chipPilePos and bc's chipStack. The RectTransform cast
        // always succeeds because Make gives every object a RectTransform.
        GameObject pile = Make("Chip Pile", null, -750, -350, 100, 60);
        gc.chipPilePos = pile.transform;
        bc.chipStack = (RectTransform)pile.transform;
        bc.bankPos = Make("Bank", null, 750, -350).transform;
        Make("Temp Chip Parent", null).tag = "Temp Chip Parent";

        // MakePrefab keeps the chip out of the scene, so it is not listed by Roots and not woken.
        // Its "Value" child is made after the marking but is still out of the scene, because
        // inScene checks the root.
        GameObject chip = Host.MakePrefab(Make("Chip", null, 0, 0, 60, 60));
        ChipPrefabScript chipScript = chip.AddComponent<ChipPrefabScript>();
        // These fields point into the prefab. When the prefab is cloned, Host.Clone redirects them
        // to the clone's own RectTransform and Text.
        chipScript.rect = (RectTransform)chip.transform;
        chipScript.number = Label(Make("Value", chip.transform), "");
        gc.chipPrefab = chip;
        duic.cardPrefab = Host.MakePrefab(Card("Card", null, 0, 0).gameObject);
        // A sprite is only its name here, so Screen prints a suit image as "[spades]".
        duic.spades = new Sprite { name = "spades" };
        duic.hearts = new Sprite { name = "hearts" };
        duic.diamonds = new Sprite { name = "diamonds" };
        duic.clubs = new Sprite { name = "clubs" };

        // There are sixteen labels, one per board; board i shows spots[i - 1], for example Board
        // 14 shows "Higher".
        string[] spots = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "Higher", "Odd", "Even" };
        for (int i = 1; i <= 16; i++)
        {
            // Boards 1 to 8 form a top row at y 300 and boards 9 to 16 a lower row at y 50. Each
            // row runs from x -700 to 700 in steps of 200. For example, Board 10 has (10 - 1) % 8
            // = 1, which gives x -500 and y 50.
            GameObject board = Make("Board " + i, null, -700 + 200 * ((i - 1) % 8), i <= 8 ? 300 : 50);
            BoardNumberScript b = board.AddComponent<BoardNumberScript>();
            b.number = i;
            b.card = (RectTransform)Label(Make("Card", board.transform, 0, 0, 80, 100), spots[i - 1]).transform;
            b.winLoseBorder = Picture(Make("Border", board.transform), Color.white);
            // Each board has its own "Bet" button, reached as, for example, "click Board 3/Bet".
            b.button = Press(Make("Bet", board.transform), b.WhenClickedOn);
            // Both lists take the boards in the same order, so index k in either one holds Board k
            // + 1.
            gc.boards.Add(board);
            bc.boards.Add(b);
        }

        duic.dealersCardPos = Make("Banker's Card", null, -150, -250).transform;
        duic.playerCardPos = Make("Player's Card", null, 150, -250).transform;
        duic.dealerStack = Make("Dealer Stack", null, 450, -250).transform;
        duic.discardTarget = Make("Discard", null, -450, -250).transform;
        duic.cardParent = Make("Card Parent", null).transform;
        cc.dealerBlocker = Make("Dealer Blocker", null);
        // The blocker starts inactive, so it is invisible to Find and Screen until a script turns
        // it on.
        cc.dealerBlocker.SetActive(false);
        Press(Make("Deal", null, 750, -200), cc.DealCards);
        Press(Make("Info", null, 800, 450), ipc.InfoButton);
        Press(Make("Options", null, 600, 450), ipc.OptionsButton);
        Press(Make("Quit", null, 400, 450), ipc.QuitToMenuButton);
        Press(Make("Last Cards Test", null, -800, -480), cc.LastCardsTest);

        ipc.infoBlocker = Overlay("Info Blocker", 0, false);
        ipc.infoPanel = Make("Info Panel", null, -2500);
        Press(Make("Back", ipc.infoPanel.transform, 0, -450), ipc.BackButton);
        for (int number = 1; number <= 13; number++)
        {
            // The thirteen collections are named "A" to "K" and sit at local x -720 + 120 *
            // number, from -600 for A to 840 for K. Their four slots sit at y 300, 150, 0 and
            // -150. All of them inherit the panel's x of -2500, so they stay off screen while the
            // panel waits.
            CardCollectionScript collection = Make(spots[number - 1], ipc.infoPanel.transform, -720 + 120 * number, 0).AddComponent<CardCollectionScript>();
            collection.number = number;
            for (int slot = 1; slot <= 4; slot++) collection.cardList.Add(Card("Slot " + slot, collection.transform, 0, 450 - 150 * slot));
            ipc.cardCollections.Add(collection);
        }

        ipc.optionsBlocker = Overlay("Options Blocker", 0, false);
        ipc.optionsPanel = Options(ipc.MusicButton, ipc.VibrationsButton, ipc.OptionsBackButton, out ipc.musicButtonText, out ipc.vibrationButtonText);
        ipc.QuitAreYouSurePanel = Ask(Make("Quit Panel", null, -2500), "Quit to the menu?", ipc.QuitAreYouSureYes, ipc.QuitAreYouSureNo);
        bc.outOfMoneyBlockingPanel = Overlay("Out Of Money Blocker", 0, false);
        bc.outOfMoneyPanel = Ask(Make("Out Of Money Panel", null, -2500), "Out of money. Take another $ 100?", bc.OutOfMoneyYes, bc.OutOfMoneyNo);
        ltcc.blocker = Overlay("Final Cards Blocker", 0, false);
        gc.lastThreeCardsConfirmPanel = Ask(Make("Final Cards Panel", null, -2500), "Bet on the order of the last three cards?",
            cc.LastThreeCardsConfirmYes, cc.LastThreeCardsConfirmNo);

        gc.lastThreeCardsPanel = Make("Last Three Cards Panel", null, -2500);
        Transform panel = gc.lastThreeCardsPanel.transform;
        // The three shown cards are parented to this child rather than to the panel itself. Each
        // drag script is given the same transform as lastCardParent.
        ltcc.lastCardParent = Make("Cards", panel).transform;
        Transform[] positions = new Transform[3];
        CardPrefabScript[] shown = new CardPrefabScript[3];
        for (int i = 0; i < 3; i++)
        {
            // Each position marker and its shown card share a local spot: x -300, 0 or 300 at y
            // 250. The cards' parent "Cards" sits at 0, so the two coincide in world space.
            positions[i] = Make("Card Pos " + (i + 1), panel, -300 + 300 * i, 250).transform;
            shown[i] = Card("Card " + (i + 1), ltcc.lastCardParent, -300 + 300 * i, 250);
            CardDraggingScript dragging = shown[i].gameObject.AddComponent<CardDraggingScript>();
            dragging.cardNo = i + 1;
            dragging.lastCardParent = ltcc.lastCardParent;
            // Each drop space is 100 x 140 at y -100, under its card's column. gc.lastThreeCards
            // and ltcc.cardSpaces receive the spaces in the same order.
            GameObject space = Make("Space " + (i + 1), panel, -300 + 300 * i, -100, 100, 140);
            space.AddComponent<LastCardSpaceScript>();
            Picture(Make("Outline", space.transform), Color.white, new Sprite { name = "card space" });
            gc.lastThreeCards.Add(space);
            ltcc.cardSpaces.Add(space.transform);
        }
        ltcc.firstCardPos = positions[0];
        ltcc.secondCardPos = positions[1];
        ltcc.thirdCardPos = positions[2];
        ltcc.firstCardCPS = shown[0];
        ltcc.secondCardCPS = shown[1];
        ltcc.thirdCardCPS = shown[2];
        // The pile's button is wired first and then deactivated. Until a script activates it, Find
        // cannot reach it, so "click Dealer Pile" is refused.
        ltcc.dealerPile = Press(Make("Dealer Pile", panel, 650, 250), ltcc.DealButton).gameObject;
        ltcc.dealerPile.SetActive(false);
        ltcc.dealerText = Label(Make("Dealer Text", panel, 650, 150), "Deal").gameObject;
        ltcc.dealerText.SetActive(false);
        ltcc.plus = Press(Make("Plus", panel, 650, -50), ltcc.PlusButton);
        ltcc.minus = Press(Make("Minus", panel, 650, -250), ltcc.MinusButton);
        // Minus starts non-interactable, so Game.Click refuses it until a script sets it on again.
        ltcc.minus.interactable = false;
        ltcc.ltcBetAmt = Label(Make("Bet", panel, 650, -150), "");

        // The board is made at 0,0, on screen by position, and is hidden only by being inactive.
        ltcc.GameOverBoard = Ask(Make("Game Over Board", null), "Play again?", ltcc.GameOverYes, ltcc.GameOverNo);
        ltcc.GameOverBoard.SetActive(false);
        ltcc.gameOverMoney = Label(Make("Money", ltcc.GameOverBoard.transform, 0, 200), "");

        // One fade overlay is shared by three controllers. As the last root it is drawn in front
        // of the whole table, and at alpha 1 the scene starts black.
        gc.fadeImage = bc.fadeImage = ltcc.fadeImage = Overlay("Fade", 1, true);
    }

    /// <summary>
    /// SetParent keeps the world position, which is 0 for a new object, before localPosition is
    /// set. So x and y are always relative to the parent. Every object made this way has a
    /// RectTransform.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).rect = new Rect(0, 0, width, height);
        return go;
    }

    static GameObject Keeper(string tag)
    {
        GameObject go = Make(tag, null);
        go.tag = tag;
        return go;
    }

    static Text Label(GameObject go, string text)
    {
        Text label = go.AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(GameObject go, Color colour, Sprite sprite = null)
    {
        Image image = go.AddComponent<Image>();
        image.color = colour;
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// The overlay is black at the given alpha and 1920 x 1080, which covers the whole screen
    /// around 0.
    /// </summary>
    static Image Overlay(string name, float alpha, bool active)
    {
        Image overlay = Picture(Make(name, null, 0, 0, 1920, 1080), new Color(0, 0, 0, alpha));
        overlay.gameObject.SetActive(active);
        return overlay;
    }

    /// <summary>A panel waiting at the left with the music and vibrations buttons, their labels, and Back.</summary>
    static GameObject Options(Action music, Action vibrations, Action back, out Text musicText, out Text vibrationText)
    {
        GameObject panel = Make("Options Panel", null, -2500);
        // Each label is a child of its button, so the click path stays "Options Panel/Music" while
        // the Text is handed back through the out parameter.
        musicText = Label(Make("Label", Press(Make("Music", panel.transform, 0, 100), music).transform), "");
        vibrationText = Label(Make("Label", Press(Make("Vibrations", panel.transform, 0, 0), vibrations).transform), "");
        Press(Make("Back", panel.transform, 0, -100), back);
        return panel;
    }

    /// <summary>
    /// Yes and No sit 100 either side of centre. The panel passed in comes back so the caller can
    /// store it.
    /// </summary>
    static GameObject Ask(GameObject panel, string question, Action yes, Action no)
    {
        Label(Make("Question", panel.transform, 0, 100), question);
        Press(Make("Yes", panel.transform, -100, 0), yes);
        Press(Make("No", panel.transform, 100, 0), no);
        return panel;
    }

    static Button Press(GameObject go, Action onClick)
    {
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// A card is 100 x 140 with three children: a white suit image, an empty number text and a back
    /// image with the sprite "card back".
    /// </summary>
    static CardPrefabScript Card(string name, Transform parent, float x, float y)
    {
        CardPrefabScript card = Make(name, parent, x, y, 100, 140).AddComponent<CardPrefabScript>();
        card.suit = Picture(Make("Suit", card.transform), Color.white);
        card.number = Label(Make("Number", card.transform), "");
        card.cardBack = Picture(Make("Back", card.transform), Color.white, new Sprite { name = "card back" }).gameObject;
        return card;
    }

    /// <summary>The music's AudioSource, set in the AudioController's serialized field as the inspector would.</summary>
    static AudioController Music(GameObject go)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.volume = 0.5f;
        AudioController ac = go.AddComponent<AudioController>();
        // musicAS is not public, so it is set through reflection. If no instance field has that
        // name, GetField returns null and SetValue throws NullReferenceException while the scene
        // is being built.
        typeof(AudioController).GetField("musicAS", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ac, source);
        return ac;
    }
}
