/*
 * Builds the run scene in code and drives it: music, player, corridor controller, direction alert
 * and UI are created in that order and wired to one another as an inspector would. The corridor
 * controller gets nine prefabs, kept out of the scene, each with an alert window and an alert
 * animator at the same list index. Only Instantiate copies of the prefabs run. Swipe and Frames
 * advance the Engine. The helpers attach an Animator, Text or AudioSource whose clip is only a
 * length.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Does Unity's part for the run scene: builds it in code, wired as the inspector would, and feeds
/// swipes and frames. Art and sound are blank placeholders; a clip is only a length.
/// </summary>
public class RunScene
{
    public AudioLoop music;
    public HungController player;
    public ControlCorridors corridors;
    public DirectionAlert alert;
    public UIJump ui;
    public GameObject panel;

    public static RunScene Build()
    {
        // Tests call Build directly, without LoadScene, so it clears the running scene itself.
        Engine.Clear();
        RunScene scene = new RunScene();

        GameObject musicObject = new GameObject("Music");
        scene.music = musicObject.AddComponent<AudioLoop>();
        scene.music.audioSource_GameObject = musicObject.AddComponent<AudioSource>();
        scene.music.audioIntroClip = new AudioClip("intro", 4);
        scene.music.audioLoopClip = new AudioClip("loop", 8);
        scene.music.audioEndClip = new AudioClip("end", 6);

        GameObject playerObject = new GameObject("Hung");
        HungController player = playerObject.AddComponent<HungController>();
        player.hungTrigger = playerObject.AddComponent<HungTrigger>();
        player.hungTrigger.coinText1 = Label("Coins1");
        player.hungTrigger.coinText2 = Label("Coins2");
        player.HungAnim = Animated(playerObject, "Run", 0.6f);
        string[] playerStates = { "Run", "Jump", "Slide", "Fall", "Caught" };
        // Starts at 1: State values 1 to 4 lead to Jump, Slide, Fall and Caught. State 0 has no
        // transition, so once a state has played through, the Animator goes back to the state it
        // came from.
        for (int state = 1; state < playerStates.Length; state++)
        {
            player.HungAnim.AddTransition("State", state, playerStates[state]);
        }
        scene.player = player;

        GameObject controlObject = new GameObject("ControlCorridors");
        ControlCorridors corridors = controlObject.AddComponent<ControlCorridors>();
        corridors.corridorsParent = new GameObject("Corridors").transform;
        string[] tags = { "Forward", "Left", "Right", "ForwardLeft&Right", "ForwardUp", "ForwardDown", "ForwardCoin", "ForwardCoinLeft", "ForwardCoinRight" };
        // Only four named states: prefabs 0 to 3 start as Forward, Left, Right and Left
        // (ForwardLeft&Right begins turned left), and prefabs 4 to 8 start as corridor_Forward.
        string[] states = { "corridor_Forward", "corridor_Left", "corridor_Right", "corridor_Left" };
        for (int i = 0; i < tags.Length; i++)
        {
            GameObject prefab = new GameObject("Corridor" + i, false);
            prefab.tag = tags[i];
            // A 3 second clip at speed 1 adds 0.02 / 3, about 0.0067, to normalized time per
            // frame. So the 0.2 alert start comes after about 30 frames and the 0.45 end after
            // about 68.
            Animated(prefab, i < states.Length ? states[i] : "corridor_Forward", 3);
            if (tags[i].StartsWith("ForwardCoin"))
            {
                // Only indexes 6 to 8, the ForwardCoin tags, get coins.
                CoinRow(prefab.transform);
            }
            corridors.corridors.Add(prefab);
            corridors.corridorsAlertStartTime.Add(0.2f);
            corridors.corridorsAlertEndTime.Add(0.45f);
            corridors.corridorsAlert.Add(Animated(new GameObject("Alert" + i), "Panel_ArrowEnd", 1));
        }
        // The first corridor is a copy of prefab 0, Forward, and it also counts as the last one.
        corridors.nextCorridor = Object.Instantiate(corridors.corridors[0], corridors.corridorsParent.position, corridors.corridorsParent.rotation, corridors.corridorsParent);
        corridors.lastCorridor = corridors.nextCorridor;
        corridors.moveCamera = new GameObject("Camera");
        Animated(corridors.moveCamera, "camera_Move", 3);
        corridors.Gangs = new GameObject("Gangs").transform;
        corridors.Gangs.position = new Vector3(0, 0, -1.5f);
        GameObject endObject = new GameObject("EndView");
        endObject.SetActive(false);
        corridors.EndView = endObject.AddComponent<VideoPlayer>();
        corridors.EndView.targetTexture = new RenderTexture();
        corridors.Bgm = scene.music;
        corridors.PassedAudio = Sound("Passed", 0.5f);
        corridors.HitAudio = Sound("Hit", 0.5f);
        corridors.meter1 = Label("Meter1");
        corridors.meter2 = Label("Meter2");
        corridors.CanvasBack = new GameObject("CanvasBack");
        corridors.hungController = player;
        scene.corridors = corridors;
        player.controlCorridors = corridors;

        scene.alert = new GameObject("DirectionAlert").AddComponent<DirectionAlert>();
        scene.alert.createCorridors = corridors;
        player.directionAlert = scene.alert;

        scene.ui = new GameObject("UIJump").AddComponent<UIJump>();
        GameObject blackObject = new GameObject("BlackPanel");
        blackObject.SetActive(false);
        scene.ui.BlackPanel = blackObject.AddComponent<Image>();
        scene.ui.pressaudio = Sound("Press", 0.3f);
        scene.panel = new GameObject("AlertBG");
        scene.panel.SetActive(false);
        return scene;
    }

    // A swipe: press at one point, release on the next frame 100 pixels away (dx, dy).
    public static void Swipe(float dx, float dy)
    {
        Input.mousePosition = new Vector3(200, 200, 0);
        // The press counts only for the frame below, because Input clears it at the end of each
        // frame. So the release comes a frame later, at the moved position.
        Input.Press(KeyCode.Mouse0);
        Engine.Frame();
        Input.mousePosition = new Vector3(200 + dx, 200 + dy, 0);
        Input.Release(KeyCode.Mouse0);
        Engine.Frame();
    }

    public static void Frames(int count)
    {
        // Stops early once the quit flag is set.
        for (int i = 0; i < count && !Application.isQuitting; i++)
        {
            Engine.Frame();
        }
    }

    static Animator Animated(GameObject owner, string state, float clipLength)
    {
        Animator animator = owner.AddComponent<Animator>();
        // Normalized time grows by speed * 0.02 / clipLength per frame.
        animator.clipLength = clipLength;
        animator.Play(state);
        return animator;
    }

    static Text Label(string name)
    {
        Text label = new GameObject(name).AddComponent<Text>();
        label.text = "0";
        return label;
    }

    static AudioSource Sound(string name, float length)
    {
        AudioSource source = new GameObject(name).AddComponent<AudioSource>();
        source.clip = new AudioClip(name, length);
        return source;
    }

    // A row of coins, each turning, touchable and with its own sound.
    static void CoinRow(Transform corridor)
    {
        // The row and its coins are built outside the scene, under the prefab. Instantiate copies
        // children, so each corridor copy gets its own row in the scene.
        GameObject row = new GameObject("Coins", false);
        row.transform.SetParent(corridor);
        row.AddComponent<Coins>();
        for (int i = 0; i < 5; i++)
        {
            GameObject coin = new GameObject("Coin" + i, false);
            coin.tag = "Coin";
            coin.transform.SetParent(row.transform);
            Animated(coin, "Idle", 1);
            coin.AddComponent<Collider>();
            coin.AddComponent<AudioSource>().clip = new AudioClip("coin", 0.3f);
            // Marks the coin as still showing; Program and the tests treat its absence as touched.
            coin.AddComponent<Renderer>();
        }
    }
}
