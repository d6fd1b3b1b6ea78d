/*
 * Spawns corridor prefabs one after another under one parent and reads the current corridor's
 * animation progress each frame to decide whether the player's swipe matched it before its alert
 * window closed. HungController writes the swipe code into PassButton, DirectionAlert raises and
 * lowers the alert from the same cached progress, and this class sets isPassed and AlertEndisOn in
 * return. A miss freezes the corridors, moves HungController's object and Gangs to final
 * positions, and then starts the EndView video. FixedUpdate turns elapsed fixed steps into the
 * distance text and into a speed factor that each new corridor takes on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class ControlCorridors : MonoBehaviour
{
    /// <summary>
    /// The corridors, corridorsAlertStartTime, corridorsAlertEndTime and corridorsAlert lists are
    /// all indexed by nextCorridorsIndex, so they need matching lengths and order.
    /// </summary>
    public List<GameObject> corridors = new List<GameObject>();
    public List<float> corridorsAlertStartTime = new List<float>();
    public List<float> corridorsAlertEndTime = new List<float>();
    public List<Animator> corridorsAlert = new List<Animator>();
    public GameObject moveCamera;
    [HideInInspector] public bool isStarting = true;
    [HideInInspector] public int nextCorridorsIndex;
    public GameObject nextCorridor;
    public GameObject lastCorridor;
    public float Timescales = 1f;
    /// <summary>
    /// Fixed-step counter; it starts at 60 so the distance shown begins at zero.
    /// </summary>
    public int TimeCount = 60;

    public Transform corridorsParent;
    public HungController hungController;
    public HungTrigger hungTrigger;
    public Transform Gangs;

    public VideoPlayer EndView;
    public AudioLoop Bgm;
    public AudioSource PassedAudio;
    public AudioSource HitAudio;

    public int meters;
    public Text meter1;
    public Text meter2;

    bool playing = true;
    bool passOnce = true;
    public bool SuperMode;
    public bool isPassed;
    /// <summary>
    /// Swipe code from HungController: 1 left, 2 right, 3 up, 4 down, 0 none.
    /// </summary>
    public int PassButton;

    public GameObject CanvasBack;

    [HideInInspector] public AnimatorStateInfo nextCorridorAnimInfo;
    [HideInInspector] public AnimatorStateInfo lastCorridorAnimInfo;
    int NextRandom;
    int LastRandom;

    void Start() {

    }
    void Update()
    {
        if (playing)
            Gangs.position = Vector3.MoveTowards(Gangs.position,new Vector3(0,0,-0.5f), 0.008f);

        // Create never picks index 0, and a corridor at that index always counts as passed.
        if (nextCorridorsIndex == 0)
        {
            isPassed = true;
        }

        // Outside an alert window any stored swipe is discarded, so only swipes made while the
        // arrow is shown can count.
        if (!hungController.directionAlert.AlertisOn)
        {
            PassButton = 0;
        }

        if (nextCorridor!= null)
        { 
            if (nextCorridor.GetComponent<Animator>()!=null)
            {
                // The state info is kept in a public field for DirectionAlert; once the animator
                // is destroyed after a miss, the field keeps its last value.
                nextCorridorAnimInfo = nextCorridor.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            }

            // Halfway through the current corridor's animation the next one is spawned, and the
            // current one becomes lastCorridor.
            if (nextCorridorAnimInfo.normalizedTime > 0.495)
            {
                Create();
            }
            if (hungController.directionAlert.AlertisOn)
            {
                if ((nextCorridorAnimInfo.IsName("corridor_Left")) && (PassButton==1))
                {
                    isPassed = true;
                    // passOnce keeps the pass sound and the alert to a single time per
                    // corridor while the checks run every frame.
                    if (passOnce)
                    {
                        PassedAudio.Play();
                        hungController.directionAlert.AlertEndisOn = 1;
                        passOnce = false;
                    }
                }    
                if ((nextCorridorAnimInfo.IsName("corridor_Right")) && (PassButton==2))
                {
                    isPassed = true;
                    if (passOnce)
                    {
                        PassedAudio.Play();
                        hungController.directionAlert.AlertEndisOn = 1;
                        passOnce = false;
                    }
                }
                // On a corridor tagged ForwardLeft&Right that is playing its left animation, a
                // right swipe also passes and switches it to the right animation at the same
                // normalized time, so it carries on from the same point.
                if ((nextCorridorAnimInfo.IsName("corridor_Left")) && (PassButton == 2)&&(nextCorridor.gameObject.tag == "ForwardLeft&Right"))
                {
                    isPassed = true;
                    if (passOnce)
                    {
                        PassedAudio.Play();
                        hungController.directionAlert.AlertEndisOn = 1;
                        passOnce = false;
                    }
                    nextCorridor.GetComponent<Animator>().Play("corridor_Right", 0, nextCorridorAnimInfo.normalizedTime);
                }
                if ((nextCorridorAnimInfo.IsName("corridor_Forward")) && (PassButton == 3) && (nextCorridor.gameObject.tag == "ForwardUp"))
                {
                    isPassed = true;
                    if (passOnce)
                    {
                        PassedAudio.Play();
                        hungController.directionAlert.AlertEndisOn = 1;
                        passOnce = false;
                    }
                }     
                if ((nextCorridorAnimInfo.IsName("corridor_Forward")) && (PassButton == 4) && (nextCorridor.gameObject.tag == "ForwardDown"))
                {
                    isPassed = true;
                    if (passOnce)
                    {
                        PassedAudio.Play();
                        hungController.directionAlert.AlertEndisOn = 1;
                        passOnce = false;
                    }
                }
                // Coin corridors pass with no swipe and end the alert at once, without the pass
                // sound.
                if ((nextCorridor.gameObject.tag == "ForwardCoin") || (nextCorridor.gameObject.tag == "ForwardCoinLeft") || (nextCorridor.gameObject.tag == "ForwardCoinRight"))
                {
                    isPassed = true;
                    if (passOnce)
                    {
                        hungController.directionAlert.AlertEndisOn = 1;
                        passOnce = false;
                    }
                }
            }

            // SuperMode forces a pass here, but the Slide and Jump checks below can still clear
            // it.
            if (SuperMode)
            {
                isPassed = true;
            }

            // Past the alert end time the result is settled; this block then runs every frame,
            // since the cached state info keeps the same time after the animators are gone.
            if (nextCorridorAnimInfo.normalizedTime > corridorsAlertEndTime[nextCorridorsIndex])
            {
                // Being in the Slide state on an up corridor, or in Jump on a down corridor,
                // counts as a miss even after a matching swipe.
                if (nextCorridor.gameObject.tag == "ForwardUp")
                {
                    if (hungController.HungAnim.GetCurrentAnimatorStateInfo(0).IsName("Slide"))
                    {
                        isPassed = false;
                    }
                }
                if (nextCorridor.gameObject.tag == "ForwardDown")
                {
                    if (hungController.HungAnim.GetCurrentAnimatorStateInfo(0).IsName("Jump"))
                    {
                        isPassed = false;
                    }
                }

                if (!isPassed)
                {
                    playing = false;
                    if (HitAudio != null)
                    {
                        HitAudio.Play();
                        // Nulling the source makes the hit sound play once although this branch
                        // repeats every frame.
                        HitAudio = null;
                    }
                    EndView.targetTexture.Release();
                    hungController.controllerAvalible = false;
                    // Destroying these animators freezes the corridors and the camera where they
                    // are.
                    Destroy(nextCorridor.GetComponent<Animator>());
                    Destroy(lastCorridor.GetComponent<Animator>());
                    Destroy(moveCamera.GetComponent<Animator>());
                    // Each frame the corridor parent steps 0.1 units toward z = 0 on a forward
                    // corridor, or toward z = -1 otherwise.
                    if (nextCorridorAnimInfo.IsName("corridor_Forward"))
                    {
                        corridorsParent.position = Vector3.MoveTowards(corridorsParent.position, new Vector3(0, 0, 0), 0.1f);
                    }
                    else
                    {
                        corridorsParent.position = Vector3.MoveTowards(corridorsParent.position, new Vector3(0, 0, -1), 0.1f);
                    }

                    // The two miss cases differ only in the State value and the target positions;
                    // the video starts once Gangs is within 0.1 of its target z.
                    if (nextCorridor.gameObject.tag == "ForwardUp")
                    {
                        hungController.HungAnim.SetInteger("State", 3);
                        hungController.transform.position = Vector3.MoveTowards(hungController.transform.position,
                            new Vector3(0, 0, 2), 0.1f);
                        Gangs.position = Vector3.MoveTowards(Gangs.position, new Vector3(0, 0, 3), 0.08f);
                        if(Gangs.position.z > 2.9f)
                        {
                            EndView.gameObject.SetActive(true);
                            EndView.Play();
                            // Setting isPassed stops this miss branch on later frames unless the
                            // Slide check above clears it again.
                            isPassed = true;
                            Bgm.End();
                            CanvasBack.SetActive(false);
                        }
                    }
                    else
                    {
                        hungController.HungAnim.SetInteger("State", 4);
                        hungController.transform.position = Vector3.MoveTowards(hungController.transform.position,
                            new Vector3(0, 0, 1.5f), 0.1f);
                        Gangs.position = Vector3.MoveTowards(Gangs.position, new Vector3(0, 0, 2.5f), 0.08f);
                        if (Gangs.position.z > 2.4f)
                        {
                            EndView.gameObject.SetActive(true);
                            EndView.Play();
                            isPassed = true;
                            Bgm.End();
                            CanvasBack.SetActive(false);
                        }
                    }
                    hungController.directionAlert.AlertEndisOn = 1;
                }
            }
        }
    }
    void FixedUpdate() {
        // Distance is 8 per 60 fixed steps past the first 60, e.g. TimeCount 180 gives (120 / 60)
        // * 8 = 16.
        meters = (int)((TimeCount - 60) / 60f * 8);
        meter1.text = meters.ToString();
        meter2.text = meters.ToString();

        if(playing)
        TimeCount++;
        // Timescales = 1 + TimeCount / 14400 is recomputed until it reaches 1.5 (TimeCount 7200),
        // then stays fixed.
        if (Timescales < 1.5f)
        {
            Timescales = 1 + (float)TimeCount / 14400;
        }
    }
    /// <summary>
    /// Spawns a random corridor at the parent's pose and applies the current speed factor to its
    /// animator and to HungAnim; passOnce is reset so this corridor can play its own pass sound.
    /// </summary>
    private void Create()
    {
        passOnce = true;
        lastCorridor = nextCorridor;
        // Random.Range with integers excludes its upper bound, so the pick lies in 1..Count-1 and
        // is retried until it differs from the previous pick held in LastRandom.
        while (NextRandom == LastRandom)
        {
            NextRandom = Random.Range(1, corridors.Count);
        }
        LastRandom = NextRandom;
        nextCorridorsIndex = NextRandom;
        nextCorridor = Instantiate(corridors[nextCorridorsIndex], corridorsParent.position, corridorsParent.rotation,corridorsParent);
        nextCorridor.GetComponent<Animator>().speed = Timescales;
        hungController.HungAnim.speed = Timescales;
    }
    private void Create(int index)
    {
        passOnce = true;
        Destroy(lastCorridor.gameObject);
        lastCorridor = nextCorridor;
        nextCorridorsIndex = index;
        nextCorridor = Instantiate(corridors[nextCorridorsIndex], corridorsParent.position, corridorsParent.rotation, corridorsParent);
        nextCorridor.GetComponent<Animator>().speed = Timescales;
        hungController.HungAnim.speed = Timescales;
    }
}
