/*
 * Handles menu buttons: showing or hiding panels, and fading in a black panel before loading a
 * scene or quitting. SceneJump and QuitGame only record the action and start the timer; Update
 * carries it out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIJump : MonoBehaviour
{
    public Image BlackPanel;
    public AudioSource pressaudio;
    int timer;
    int state;
    bool timerisOn;
    int targetScene;
    public void OpenUI(GameObject AlertBG)
    {
        AlertBG.SetActive(true);
    }
    public void CloseUI(GameObject AlertBG)
    {
        AlertBG.SetActive(false);
    }
    public void SceneJump(int targetScene)
    {
        state = 1;
        timerisOn = true;
        this.targetScene = targetScene;
        pressaudio.Play();
    }
    public void QuitGame()
    {
        state = 2;
        timerisOn = true;
        pressaudio.Play();
    }
    void Update()
    {
        if (timerisOn)
        {
            timer += 1;
            BlackPanel.gameObject.SetActive(true);
            Color color = BlackPanel.color;
            // Alpha rises by 1/30 per frame; on the frame the timer passes 30 the stored action
            // runs and the timer resets.
            color.a = timer / 30f;
            BlackPanel.color = color;
        }
        if (timer > 30)
        {
            timerisOn = false;
            timer = 0;
            if (state == 1)
            {
                SceneManager.LoadScene(targetScene);
            }
            else if (state == 2)
            {
                Application.Quit();
            }
        }
    }
}
