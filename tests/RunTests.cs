/*
 * Tests the run scene through the Engine frame loop, feeding in swipes, tilt and triggers as
 * Program does. Begin resets the static tilt and quit flag, builds the scene and runs one frame so
 * each script's Start has run. PutNext swaps in a chosen corridor prefab, and FramesUntil advances
 * to a point in the corridor's animation. Failed reads the end of a run from HitAudio having been
 * set to null. The passing window used throughout is the 0.2 to 0.45 normalized time that RunScene
 * gives each corridor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each test builds the example's run scene and runs it through the stand-in's frame loop.
public class RunTests
{
    static RunScene Begin()
    {
        Input.acceleration = new Vector3(0, 0, 0);
        Application.isQuitting = false;
        RunScene scene = RunScene.Build();
        Engine.Frame();
        return scene;
    }

    // Puts the corridor of the given index next, as the inspector would.
    static GameObject PutNext(RunScene scene, int index)
    {
        ControlCorridors corridors = scene.corridors;
        corridors.nextCorridorsIndex = index;
        // The prefab's Animator never steps, so the new copy starts its corridor at normalized
        // time 0.
        corridors.nextCorridor = Object.Instantiate(corridors.corridors[index], corridors.corridorsParent.position, corridors.corridorsParent.rotation, corridors.corridorsParent);
        return corridors.nextCorridor;
    }

    static void FramesUntil(RunScene scene, float normalizedTime)
    {
        // Stops on the first frame that takes normalized time past the value; with the 3 second
        // corridor clip, 0.2 is passed after about 30 frames. The cap of 500 keeps the loop finite
        // if the value is never passed.
        for (int i = 0; i < 500 && scene.corridors.nextCorridorAnimInfo.normalizedTime <= normalizedTime; i++)
        {
            Engine.Frame();
        }
    }

    static bool Failed(RunScene scene)
    {
        return scene.corridors.HitAudio == null;
    }

    [Fact]
    public void MusicPlaysIntroThenLoopsUntilTheEndClip()
    {
        RunScene scene = Begin();
        // SuperMode keeps the run going through 700 frames of unpassed corridors. The 4 second
        // intro lasts 200 frames of 0.02 s, so 201 more frames put the loop on. The 6 second end
        // clip lasts 300 frames, so after 301 it has stopped.
        scene.corridors.SuperMode = true;
        AudioSource source = scene.music.audioSource_GameObject;
        Assert.Same(scene.music.audioIntroClip, source.clip);
        RunScene.Frames(201);
        Assert.Same(scene.music.audioLoopClip, source.clip);
        RunScene.Frames(500);
        Assert.True(source.isPlaying);
        scene.music.End();
        RunScene.Frames(301);
        Assert.Same(scene.music.audioEndClip, source.clip);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void CoinRowTurnsAsAWave()
    {
        RunScene scene = Begin();
        GameObject corridor = PutNext(scene, 6);
        Engine.Frame();
        foreach (Transform row in corridor.transform)
        {
            Coins coins = row.GetComponent<Coins>();
            Assert.Equal(5, coins.coins.Count);
            for (int i = 0; i < coins.coins.Count; i++)
            {
                AnimatorStateInfo info = coins.coins[i].GetCurrentAnimatorStateInfo(0);
                Assert.True(info.IsName("Ratate"));
                // One frame after PutNext, each coin has stepped once by 0.02 (clip length 1) from
                // a start of i / 18. So coin 3 reads 3 / 18 + 0.02, about 0.1867.
                Assert.Equal(i / 18f + Engine.deltaTime, info.normalizedTime, 4);
            }
        }
    }

    [Fact]
    public void TouchingACoinCountsItOnBothTexts()
    {
        RunScene scene = Begin();
        GameObject corridor = PutNext(scene, 6);
        Engine.Frame();
        Transform coin = null;
        foreach (Transform row in corridor.transform)
        {
            foreach (Transform child in row)
            {
                coin = coin ?? child;
            }
        }
        HungTrigger trigger = scene.player.hungTrigger;
        Engine.Trigger(scene.player.gameObject, coin.GetComponent<Collider>());
        Assert.Null(coin.GetComponent<Renderer>());
        Assert.True(coin.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("1", trigger.coinText1.text);
        Assert.Equal("1", trigger.coinText2.text);
        // An untagged collider is not a coin and leaves the count at 1.
        Engine.Trigger(scene.player.gameObject, new GameObject("Wall").AddComponent<Collider>());
        Assert.Equal(1, trigger.coinsNum);
    }

    [Fact]
    public void SwipesAndTiltDriveThePlayer()
    {
        RunScene scene = Begin();
        Animator anim = scene.player.HungAnim;
        // A left swipe before the alert waits for it.
        RunScene.Swipe(-100, 0);
        Assert.Equal(0, scene.corridors.PassButton);
        Input.acceleration = new Vector3(1, 0, 0);
        RunScene.Frames(3);
        // Tilt 1 moves the player 0.1 per frame: 0.3 after 3 frames, then held at 0.5 however long
        // the tilt lasts. The same holds to the left, at -0.5.
        Assert.Equal(0.3f, scene.player.transform.position.x, 4);
        RunScene.Frames(10);
        Assert.Equal(0.5f, scene.player.transform.position.x, 4);
        Input.acceleration = new Vector3(-1, 0, 0);
        RunScene.Frames(20);
        Assert.Equal(-0.5f, scene.player.transform.position.x, 4);
        FramesUntil(scene, 0.2f);
        Assert.True(scene.alert.AlertisOn);
        Assert.Equal(1, scene.corridors.PassButton);
        RunScene.Swipe(0, 100);
        // State 1 and 2 are Jump and Slide in the player's transitions.
        Assert.Equal(1, anim.GetInteger("State"));
        Assert.Equal(3, scene.corridors.PassButton);
        RunScene.Swipe(0, -100);
        Assert.Equal(2, anim.GetInteger("State"));
        Assert.Equal(4, scene.corridors.PassButton);
        // A tap gives no code, so the slide does not fire again.
        RunScene.Swipe(0, 0);
        Assert.Equal(0, anim.GetInteger("State"));
    }

    [Fact]
    public void CorridorsStreamAndMetersGrow()
    {
        RunScene scene = Begin();
        ControlCorridors corridors = scene.corridors;
        corridors.SuperMode = true;
        RunScene.Frames(121);
        Assert.Equal("16", corridors.meter1.text);
        Assert.Equal("16", corridors.meter2.text);
        int spawned = 0;
        for (int frame = 0; frame < 2000; frame++)
        {
            GameObject current = corridors.nextCorridor;
            int index = corridors.nextCorridorsIndex;
            float time = current.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
            Engine.Frame();
            // The time is read before the frame, so the switch is expected in the frame that
            // starts past 0.495.
            Assert.Equal(time > 0.495f, corridors.nextCorridor != current);
            if (corridors.nextCorridor != current)
            {
                spawned++;
                Assert.NotEqual(0, corridors.nextCorridorsIndex);
                Assert.NotEqual(index, corridors.nextCorridorsIndex);
                Assert.Same(current, corridors.lastCorridor);
                Assert.Equal(corridors.Timescales, corridors.nextCorridor.GetComponent<Animator>().speed);
                Assert.Equal(corridors.Timescales, scene.player.HungAnim.speed);
            }
        }
        Assert.True(spawned > 20);
        Assert.True(corridors.Timescales > 1.1f);
    }

    /// <summary>
    /// Each row gives a corridor index, a swipe the corridor does not accept and the one it does:
    /// Left (1) wants left, Right (2) right, ForwardUp (4) up and ForwardDown (5) down.
    /// </summary>
    [Theory]
    [InlineData(1, 100, 0, -100, 0)]
    [InlineData(2, -100, 0, 100, 0)]
    [InlineData(4, -100, 0, 0, 100)]
    [InlineData(5, 100, 0, 0, -100)]
    public void TheSwipeTheCorridorNeedsPassesIt(int index, float wrongX, float wrongY, float rightX, float rightY)
    {
        RunScene scene = Begin();
        PutNext(scene, index);
        FramesUntil(scene, 0.2f);
        Assert.True(scene.alert.AlertisOn);
        Assert.False(scene.corridors.isPassed);
        RunScene.Swipe(wrongX, wrongY);
        Assert.False(scene.corridors.isPassed);
        Assert.False(scene.corridors.PassedAudio.isPlaying);
        RunScene.Swipe(rightX, rightY);
        Assert.True(scene.corridors.isPassed);
        Assert.True(scene.corridors.PassedAudio.isPlaying);
        Assert.False(scene.alert.AlertisOn);
        FramesUntil(scene, 0.46f);
        // 0.46 is just past the 0.45 end of the alert window, where an unpassed corridor would
        // fail.
        Assert.False(Failed(scene));
    }

    [Fact]
    public void AnUnpassedCorridorEndsTheRun()
    {
        RunScene scene = Begin();
        ControlCorridors corridors = scene.corridors;
        // Kept before the run, since failing sets the HitAudio field to null.
        AudioSource hit = corridors.HitAudio;
        PutNext(scene, 1);
        FramesUntil(scene, 0.44f);
        Assert.False(Failed(scene));
        FramesUntil(scene, 0.45f);
        Assert.True(hit.isPlaying);
        // With the Animators gone, the corridor and camera animations stop advancing.
        Assert.Null(corridors.nextCorridor.GetComponent<Animator>());
        Assert.Null(corridors.lastCorridor.GetComponent<Animator>());
        Assert.Null(corridors.moveCamera.GetComponent<Animator>());
        Assert.False(corridors.EndView.isPlaying);
        string meters = corridors.meter1.text;
        // 60 frames outlast the 0.5 second hit sound (25 frames) and bring the ending: meters
        // frozen, video and end music playing, CanvasBack hidden and State 4, Caught.
        RunScene.Frames(60);
        Assert.False(hit.isPlaying);
        Assert.Equal(meters, corridors.meter1.text);
        Assert.True(corridors.EndView.isPlaying);
        Assert.Same(scene.music.audioEndClip, scene.music.audioSource_GameObject.clip);
        Assert.False(corridors.CanvasBack.activeSelf);
        Assert.Equal(4, scene.player.HungAnim.GetInteger("State"));
    }

    [Fact]
    public void UIJumpShowsPanelsFadesAndLoadsOrQuits()
    {
        RunScene scene = Begin();
        scene.ui.OpenUI(scene.panel);
        Assert.True(scene.panel.activeSelf);
        scene.ui.CloseUI(scene.panel);
        Assert.False(scene.panel.activeSelf);
        RunScene loaded = null;
        // The scene list is static, so it is replaced here with one builder that records what it
        // builds.
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(() => { loaded = RunScene.Build(); });
        scene.ui.SceneJump(0);
        Assert.True(scene.ui.pressaudio.isPlaying);
        // The fade takes 30 frames to reach full alpha, and the scene loads only on the frame
        // after.
        RunScene.Frames(30);
        Assert.Equal(1f, scene.ui.BlackPanel.color.a, 4);
        Assert.True(scene.ui.BlackPanel.gameObject.activeSelf);
        Assert.Null(loaded);
        Engine.Frame();
        Assert.NotNull(loaded);
        loaded.ui.QuitGame();
        RunScene.Frames(30);
        Assert.False(Application.isQuitting);
        Engine.Frame();
        Assert.True(Application.isQuitting);
        // Reset because the flag is static, and RunScene.Frames stops while it is set.
        Application.isQuitting = false;
    }

    [Fact]
    public void ARightSwipeSwitchesForwardLeftAndRightToTheRight()
    {
        RunScene scene = Begin();
        GameObject corridor = PutNext(scene, 3);
        FramesUntil(scene, 0.2f);
        Animator animator = corridor.GetComponent<Animator>();
        float time = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        RunScene.Swipe(100, 0);
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        Assert.True(info.IsName("corridor_Right"));
        // Switching to corridor_Right keeps normalized time: the two swipe frames add 2 * 0.02 /
        // 3, about 0.0133, to the time read before.
        Assert.Equal(time + 2 * Engine.deltaTime / 3, info.normalizedTime, 4);
        Assert.True(scene.corridors.isPassed);
    }

    [Fact]
    public void CoinCorridorsAndSuperModePassWithNoSwipe()
    {
        // Coin corridors 6 to 8 pass without a swipe; Left (1) passes only because SuperMode is on
        // for it.
        int[] passing = { 6, 7, 8, 1 };
        foreach (int index in passing)
        {
            RunScene scene = Begin();
            scene.corridors.SuperMode = index == 1;
            PutNext(scene, index);
            FramesUntil(scene, 0.46f);
            Assert.False(Failed(scene));
        }
    }

    /// <summary>
    /// The first swipe passes the corridor, and the opposite one at 0.42, still inside the alert
    /// window, makes it fail. The failing State is 3 (Fall) after a slide on ForwardUp and 4
    /// (Caught) after a jump on ForwardDown.
    /// </summary>
    [Theory]
    [InlineData(4, 100, -100, 3)]
    [InlineData(5, -100, 100, 4)]
    public void ASlideOnUpOrAJumpOnDownFails(int index, float first, float second, int state)
    {
        RunScene scene = Begin();
        PutNext(scene, index);
        FramesUntil(scene, 0.2f);
        RunScene.Swipe(0, first);
        Assert.True(scene.corridors.isPassed);
        FramesUntil(scene, 0.42f);
        RunScene.Swipe(0, second);
        FramesUntil(scene, 0.46f);
        Assert.True(Failed(scene));
        Engine.Frame();
        Assert.Equal(state, scene.player.HungAnim.GetInteger("State"));
    }
}
