/*
 * Plays an intro clip, then repeats a loop clip, and switches to an end clip when End is called;
 * Update polls the one AudioSource and restarts the loop clip whenever the intro or loop clip has
 * stopped.
 */
using UnityEngine;

public class AudioLoop : MonoBehaviour
{
    public AudioClip audioIntroClip;
    public AudioClip audioLoopClip;
    public AudioClip audioEndClip;
    public AudioSource audioSource_GameObject;

    // Start is called before the first frame update
    void Start()
    {
        playAudio(audioIntroClip);
    }

    // Update is called once per frame
    void Update()
    {
        //第一段Intro结束之后，开始循环
        if (audioSource_GameObject.isPlaying == false && audioSource_GameObject.clip == audioIntroClip)
        {
            playAudio(audioLoopClip);
        }
        else if (audioSource_GameObject.isPlaying == false && audioSource_GameObject.clip == audioLoopClip)
        {
            playAudio(audioLoopClip);
        }
    }
    private void playAudio(AudioClip clip)
    {
        audioSource_GameObject.clip = clip;
        audioSource_GameObject.Play();
    }
    /// <summary>
    /// After the end clip is set, neither branch in Update matches it, so it plays once and is not
    /// restarted.
    /// </summary>
    public void End()
    {
        playAudio(audioEndClip);
    }
}
