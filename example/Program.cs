/*
 * Runs the run scene from typed console commands, one per line, and prints a one-line status after
 * each command it knows. Scene index 0 is registered as a builder that stores the new RunScene in
 * the static field, and LoadScene(0) runs that builder at once. Swipes, tilt and waits go through
 * RunScene and Input, which move the Engine frame loop. Coin, open, close, scene and quit call the
 * scene's objects directly.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does Unity's part on typed commands, one a line, and prints what the player would
/// see after each one.
/// </summary>
public static class Program
{
    /// <summary>
    /// Replaced every time scene 0 is loaded, since the registered builder assigns it.
    /// </summary>
    static RunScene scene;

    public static void Main()
    {
        SceneManager.scenes.Add(() => { scene = RunScene.Build(); });
        SceneManager.LoadScene(0);
        Console.WriteLine("Commands: left, right, up, down, tap, tilt X, wait N, coin, open, close, scene N, quit");
        string line;
        // The loop ends when input runs out (ReadLine gives null) or when the quit flag is set;
        // the flag is checked before the next line is read.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float number = 0;
            // Needs exactly two words, with a second that parses in the invariant culture: "wait
            // 50" gives 50, while "wait" or "wait 5 0" leaves hasNumber false and falls through to
            // unknown.
            bool hasNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            string command = words.Length == 0 ? "" : words[0];
            if (command == "left" || command == "right" || command == "up" || command == "down" || command == "tap")
            {
                // Offsets of 100 pixels: left (-100, 0), right (100, 0), up (0, 100), down (0,
                // -100); tap is (0, 0), a release where the press was.
                RunScene.Swipe(command == "left" ? -100 : command == "right" ? 100 : 0, command == "up" ? 100 : command == "down" ? -100 : 0);
            }
            else if (command == "tilt" && hasNumber)
            {
                Input.acceleration = new Vector3(number, 0, 0);
            }
            else if (command == "wait" && hasNumber)
            {
                // The cast drops the fraction, so "wait 2.9" runs 2 frames and a negative count
                // runs none.
                RunScene.Frames((int)number);
            }
            else if (command == "coin")
            {
                TouchCoin();
            }
            else if (command == "open")
            {
                scene.ui.OpenUI(scene.panel);
            }
            else if (command == "close")
            {
                scene.ui.CloseUI(scene.panel);
            }
            else if (command == "scene" && hasNumber)
            {
                scene.ui.SceneJump((int)number);
            }
            else if (command == "quit")
            {
                scene.ui.QuitGame();
            }
            else
            {
                Console.WriteLine("unknown command: " + line.Trim());
                // Skips the status line for unrecognized input.
                continue;
            }
            Console.WriteLine(Status());
        }
        if (Application.isQuitting)
        {
            Console.WriteLine("The game quit.");
        }
    }

    // The player's trigger touches the first coin of the current corridor that still shows.
    static void TouchCoin()
    {
        // Coins sit two levels down, as corridor, then row, then coin. A coin keeps its Renderer
        // until touched, as the tests show, so the first one with a Renderer is untouched.
        // Corridors built without a coin row have no children and fall through to the message.
        foreach (Transform row in scene.corridors.nextCorridor.transform)
        {
            foreach (Transform coin in row)
            {
                if (coin.GetComponent<Renderer>() != null)
                {
                    // Sends OnTriggerEnter to each running script on the player object, with the
                    // coin's collider as the other.
                    Engine.Trigger(scene.player.gameObject, coin.GetComponent<Collider>());
                    return;
                }
            }
        }
        Console.WriteLine("no coin to touch in this corridor");
    }

    static string Status()
    {
        ControlCorridors corridors = scene.corridors;
        AnimatorStateInfo corridor = corridors.nextCorridorAnimInfo;
        HungTrigger trigger = scene.player.hungTrigger;
        // One line built in a fixed order; StateName gives "?" when the animator is in none of the
        // listed states, and "hit sound played" shows once HitAudio has been set to null.
        string text = "meters " + corridors.meter1.text + "/" + corridors.meter2.text + " coins " + trigger.coinText1.text + "/" + trigger.coinText2.text
            + " | corridor " + corridors.nextCorridor.tag + " " + StateName(corridor, "corridor_Forward", "corridor_Left", "corridor_Right")
            + " " + corridor.normalizedTime.ToString("0.000", CultureInfo.InvariantCulture)
            + (scene.alert.AlertisOn ? " ALERT" : "") + (corridors.isPassed ? " passed" : " not passed")
            + " | player x " + scene.player.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture)
            + " " + StateName(scene.player.HungAnim.GetCurrentAnimatorStateInfo(0), "Run", "Jump", "Slide", "Fall", "Caught")
            + " | chasers z " + corridors.Gangs.position.z.ToString("0.00", CultureInfo.InvariantCulture)
            + " | music " + (scene.music.audioSource_GameObject.isPlaying ? scene.music.audioSource_GameObject.clip.name : "none")
            + (corridors.PassedAudio.isPlaying ? " | pass sound" : "") + (corridors.HitAudio == null ? " | hit sound played" : "")
            + " | panel " + (scene.panel.activeSelf ? "open" : "closed");
        if (!corridors.CanvasBack.activeSelf)
        {
            text += " | CanvasBack hidden";
        }
        if (scene.ui.BlackPanel.gameObject.activeSelf)
        {
            text += " | black " + scene.ui.BlackPanel.color.a.ToString("0.00", CultureInfo.InvariantCulture);
        }
        if (corridors.EndView.isPlaying)
        {
            text += " | ENDING VIDEO PLAYING";
        }
        return text;
    }

    static string StateName(AnimatorStateInfo info, params string[] names)
    {
        foreach (string name in names)
        {
            if (info.IsName(name))
            {
                return name;
            }
        }
        return "?";
    }
}
