// Stands in for the Unity engine: Animator, audio, video, UI and scene loading. There is no
// picture or sound: a clip is only a length, and the host gives each Animator its clip length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }

    public class Animator : Component
    {
        public float speed = 1;
        public float clipLength = 1;
        string state;
        float normalizedTime;
        string returnState;
        Dictionary<string, int> integers = new Dictionary<string, int>();
        List<(string parameter, int value, string state)> transitions = new List<(string parameter, int value, string state)>();

        public void Play(string stateName)
        {
            Play(stateName, 0, 0);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            this.normalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo(state, normalizedTime);
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public int GetInteger(string name)
        {
            integers.TryGetValue(name, out int value);
            return value;
        }

        // Set by the host, as an animator controller: while the parameter holds the value the state
        // plays; once it has played through, the Animator goes back to the state it came from.
        public void AddTransition(string parameter, int value, string stateName)
        {
            transitions.Add((parameter, value, stateName));
        }

        internal void Step(float deltaTime)
        {
            // Keeps growing past 1, as a looping state's does.
            normalizedTime += speed * deltaTime / clipLength;
            foreach ((string parameter, int value, string state) transition in transitions)
            {
                if (GetInteger(transition.parameter) == transition.value && state != transition.state)
                {
                    returnState = returnState ?? state;
                    Play(transition.state);
                    return;
                }
            }
            if (returnState != null && normalizedTime >= 1)
            {
                Play(returnState);
                returnState = null;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        float time;

        public bool isPlaying { get; private set; }

        // Restarts the clip from its beginning.
        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
        }

        internal void Step(float deltaTime)
        {
            time += deltaTime;
            if (isPlaying && time >= clip.length)
            {
                isPlaying = false;
            }
        }
    }

    public class Collider : Component
    {
    }

    public class Renderer : Component
    {
    }

    public class RenderTexture : Object
    {
        // There is no picture to free.
        public void Release()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        public RenderTexture targetTexture;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host's scenes by index; loading one ends the running scene and builds that one.
        public static List<Action> scenes = new List<Action>();

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
            {
                Console.WriteLine("Scene " + sceneBuildIndex + " couldn't be loaded: the host has no scene of that index");
                return;
            }
            Engine.Clear();
            scenes[sceneBuildIndex]();
        }
    }
}
