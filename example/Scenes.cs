// The host's part of the engine: the two scenes of the build list, built in code as their scene
// files would hold them, every object and public field set before Awake. Art and sounds are
// blank placeholders.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;

public static class Scenes
{
    /// <summary>
    /// Builds the first scene: a canvas with the "Jugar" label and the LoadScene component that
    /// Program's "scene N" command finds, whose fade panel is an Image on its own child object.
    /// </summary>
    public static void Menu()
    {
        GameObject canvas = Node("Canvas", null);
        Text("BotonJugar", canvas, "Jugar");
        canvas.AddComponent<LoadScene>().panel = Add<Image>("PanelFade", canvas);
    }

    /// <summary>
    /// Runs inside Engine.Load while its loading flag is set, so AddComponent here calls no Awake
    /// and every reference below is in place before the Awakes that Load calls once this returns.
    /// </summary>
    public static void Battle()
    {
        GameObject canvas = Node("Canvas", null);
        // One fade panel is shared: UIShake and LoadScene both get this same Image.
        Image fadePanel = Add<Image>("PanelFade", canvas);
        UIShake shake = canvas.AddComponent<UIShake>();
        shake.panel = fadePanel;
        canvas.AddComponent<LoadScene>().panel = fadePanel;

        // Héroe
        GameObject heroObject = Node("Jugador", canvas);
        Player player = heroObject.AddComponent<Player>();
        player.playerImage = Add<Image>("Lobo", heroObject);
        player.spriteAnimator = player.playerImage.gameObject.AddComponent<SpriteSequenceAnimator>();
        // The chained assignments make normalMat the very Material on the wolf image and
        // normalSprite the very Sprite it shows, not copies.
        player.normalMat = player.playerImage.material = new Material { name = "Normal" };
        player.normalSprite = player.playerImage.sprite = Art("LoboNormal");
        // One MaskEffect for each of the three mask card types.
        player.maskEffects = new List<MaskEffect>
        {
            Mask(Card.CardType.MascaraAtaque, "Ataque"),
            Mask(Card.CardType.MascaraDefensa, "Defensa"),
            Mask(Card.CardType.MascaraUtilidad, "Utilidad")
        };
        player.visualEffectAttack = Add<VisualEffect>("VFXAtaque", heroObject);
        player.visualEffectGotAttack = Add<VisualEffect>("VFXGolpeRecibido", heroObject);
        player.audioSource = heroObject.AddComponent<AudioSource>();
        player.audioClipHit = new AudioClip { name = "Golpe" };
        player.audioClipEnemyHit = new AudioClip { name = "GolpeEnemigo" };
        player.textHealth = Text("VidaJugador", heroObject);
        player.shieldAmount = Text("Escudo", heroObject);

        MaskCutsceneController cutscene = Add<MaskCutsceneController>("Cutscene", canvas);
        cutscene.playerImage = Add<Image>("CutsceneLobo", cutscene.gameObject);
        cutscene.maskImage = Add<Image>("CutsceneMascara", cutscene.gameObject);
        cutscene.bannerImage = Add<Image>("Banner", cutscene.gameObject);
        cutscene.flashImage = Add<Image>("Flash", cutscene.gameObject);
        // The cutscene's wolf, mask and banner images start inactive; the flash image is left
        // active.
        cutscene.playerImage.gameObject.SetActive(false);
        cutscene.maskImage.gameObject.SetActive(false);
        cutscene.bannerImage.gameObject.SetActive(false);
        // One curve object serves all three fields; Linear(0, 0, 1, 1) returns its input clamped
        // to 0..1, so Evaluate(0.25f) gives 0.25 and Evaluate(2f) gives 1.
        cutscene.bannerCurve = cutscene.moveCurve = cutscene.flashCurve = AnimationCurve.Linear(0, 0, 1, 1);
        cutscene.playerStartOffset = new Vector2(-800, 0);
        cutscene.maskStartOffset = new Vector2(800, 0);
        cutscene.bannerStartOffset = new Vector2(0, 400);
        cutscene.centerForMask = new Vector2(150, 50);
        player.maskCutsceneController = cutscene;

        // Enemigo
        GameObject enemyObject = Node("Enemigo", canvas);
        Enemy enemy = enemyObject.AddComponent<Enemy>();
        enemy.enemyImage = Add<Image>("EnemigoImagen", enemyObject);
        // The enemy's animator gets a single entry, state "Idle" with folder "EnemyIdle".
        enemy.enemyImage.gameObject.AddComponent<SpriteSequenceAnimatorEnemy>().animationsConfig.Add(
            new SpriteSequenceAnimatorEnemy.AnimationEntry { stateName = "Idle", folderName = "EnemyIdle" });
        enemy.textHealth = Text("VidaEnemigo", enemyObject);

        // Mano, mazo y sonido
        HandManager hand = Add<HandManager>("Mano", canvas);
        // handTransform is the hand's own transform, placed 400 units below the canvas origin.
        hand.handTransform = hand.transform;
        hand.transform.localPosition = new Vector3(0, -400, 0);
        hand.drawCurve = AnimationCurve.Linear(0, 0, 1, 1);
        // The card template is built once and taken out of the scene, so it never gets Awake,
        // Start or Update; only its clones do.
        hand.cardPrefab = CardPrefab();
        // This same DeckManager reaches TurnManager below as turns.deck.
        hand.deckManager = Add<DeckManager>("Mazo", canvas);

        AudioManager audio = Add<AudioManager>("Audio", canvas);
        audio.sfxSource = audio.gameObject.AddComponent<AudioSource>();
        audio.uiSource = audio.gameObject.AddComponent<AudioSource>();
        audio.combatSource = audio.gameObject.AddComponent<AudioSource>();

        // BattleManager and TurnManager are root objects outside the canvas; Program reaches the
        // battle through BattleManager.Instance.
        BattleManager battle = Add<BattleManager>("BattleManager", null);
        battle.player = player;
        battle.enemy = enemy;
        battle.hand = hand;

        TurnManager turns = Add<TurnManager>("TurnManager", null);
        turns.hand = hand;
        turns.deck = hand.deckManager;
        turns.enemy = enemy;
        turns.player = player;
        turns.uiShake = shake;
        turns.energyText = Text("Energia", canvas);
        turns.turnText = Text("Turno", canvas);
        turns.enemyIntentText = Text("Intencion", enemyObject);
        turns.turnUI = Add<Image>("TurnoUI", canvas);
        // The bonus labels carry the fixed texts "+3" and "+2" and are handed over as whole
        // GameObjects.
        turns.PlusDañoJugadorUI = Text("MasDañoJugador", heroObject, "+3").gameObject;
        turns.PlusDañoEnemyUI = Text("MasDañoEnemigo", enemyObject, "+2").gameObject;
        // The reflect text sits in its own container node; the burn label under BurnUI has no
        // field and is reachable only through that node.
        turns.DañoRelejoEnemyContainer = Node("Reflejo", enemyObject);
        turns.DañoRelejoEnemyUI = Text("ReflejoTexto", turns.DañoRelejoEnemyContainer);
        turns.BurnUI = Node("Quemadura", heroObject);
        Text("QuemaduraTexto", turns.BurnUI);

        // Pantalla final
        turns.fadeCanvas = Add<CanvasGroup>("FadeFinal", canvas);
        // The end screen's fade group and container start inactive, so Engine gives their
        // components no Start or Update and PrintScreen skips their labels until something
        // activates them.
        turns.fadeCanvas.gameObject.SetActive(false);
        turns.container = Node("Final", canvas);
        turns.container.SetActive(false);
        turns.resultImage = Add<Image>("ResultadoImagen", turns.container);
        turns.resultText = Text("Resultado", turns.container);
        // The menu button is only a label with text.
        Text("BotonMenu", turns.container, "Volver al menú");
        turns.winSprite = Art("Victoria");
        turns.loseSprite = Art("Derrota");
        // The music source starts with the battle clip; the ending clip is kept apart in musicEnd.
        turns.music = Add<AudioSource>("Musica", canvas);
        turns.music.clip = new AudioClip { name = "MusicaBatalla" };
        turns.musicEnd = new AudioClip { name = "MusicaFinal" };
    }

    /// <summary>
    /// Builds the card template with every CardDisplay reference set, then hands it to
    /// Engine.MakePrefab, which removes the whole hierarchy from the scene's object list before it
    /// becomes HandManager's cardPrefab.
    /// </summary>
    static GameObject CardPrefab()
    {
        GameObject card = Node("Carta", null);
        CardDisplay display = card.AddComponent<CardDisplay>();
        card.AddComponent<CardMovement>();
        display.cardImage = card.AddComponent<Image>();
        display.spriteImage = Add<Image>("Arte", card);
        display.typeIconImage = Add<Image>("Icono", card);
        display.cardTextImage = Add<Image>("FondoTexto", card);
        display.nameText = Text("Nombre", card);
        display.cardText = Text("Texto", card);
        display.energyCostText = Text("Coste", card);
        display.typeSprites = new List<CardSprite>();
        // Enum.GetValues gives every CardType its own entry named after it: MascaraAtaque gets
        // sprite "ArteMascaraAtaque" and icon "IconoMascaraAtaque".
        foreach (Card.CardType type in System.Enum.GetValues(typeof(Card.CardType)))
            display.typeSprites.Add(new CardSprite { type = type, sprite = Art("Arte" + type), spriteIcon = Art("Icono" + type) });
        return Engine.MakePrefab(card);
    }

    /// <summary>
    /// For example, Mask(MascaraDefensa, "Defensa") gives outline material "ContornoDefensa" and
    /// wolf sprite "LoboDefensa".
    /// </summary>
    static MaskEffect Mask(Card.CardType type, string name)
    {
        return new MaskEffect
        {
            maskType = type,
            outlineMaterial = new Material { name = "Contorno" + name },
            playerSprite = Art("Lobo" + name)
        };
    }

    /// <summary>
    /// A null parent leaves the object at the root; false keeps the local position, rotation and
    /// scale instead of world ones.
    /// </summary>
    static GameObject Node(string name, GameObject parent)
    {
        var node = new GameObject(name);
        node.transform.SetParent(parent?.transform, false);
        return node;
    }

    /// <summary>
    /// Each call makes a new object named name under parent and adds one T to it, so every
    /// component built here has an object of its own.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// The text defaults to empty, and PrintScreen skips empty labels, so such a label shows only
    /// once game code writes to it.
    /// </summary>
    static TMP_Text Text(string name, GameObject parent, string text = "")
    {
        TMP_Text label = Add<TMP_Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The sprite carries only its name, which PrintScreen prints for the wolf and enemy images.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }
}
