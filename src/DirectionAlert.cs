/*
 * Drives the direction arrow for the current corridor from the animation progress that
 * ControlCorridors caches. Two flags step from 0 to 1 when a threshold is crossed and to 2 once
 * handled, so the start and end actions run a single time per corridor; both reset to 0 while a
 * new corridor is under 10% progress.
 */
using UnityEngine;

public class DirectionAlert : MonoBehaviour
{
    public ControlCorridors createCorridors;

    public bool AlertisOn;
    [HideInInspector] public int AlertStartisOn;
    [HideInInspector] public int AlertEndisOn;

    // Start is called before the first frame update
    void Start()
    {
        // Alert animators stay frozen until their corridor's window opens.
        for (int i = 0; i < createCorridors.corridorsAlert.Count; i++)
        {
            createCorridors.corridorsAlert[i].speed = 0;

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (createCorridors.nextCorridor.GetComponent<Animator>() != null)
        {
            if (createCorridors.nextCorridorAnimInfo.normalizedTime < 0.1f)
            {
                AlertStartisOn = 0;
                AlertEndisOn = 0;
            }

            if (createCorridors.nextCorridorAnimInfo.normalizedTime > createCorridors.corridorsAlertStartTime[createCorridors.nextCorridorsIndex])
            {
                if (AlertStartisOn == 0)
                    AlertStartisOn= 1;
            }
            if (createCorridors.nextCorridorAnimInfo.normalizedTime > createCorridors.corridorsAlertEndTime[createCorridors.nextCorridorsIndex])
            {
                if (AlertEndisOn == 0)
                    AlertEndisOn = 1;
            }
        }

        if (AlertStartisOn == 1)
        {
            createCorridors.corridorsAlert[createCorridors.nextCorridorsIndex].speed = 1;
            createCorridors.corridorsAlert[createCorridors.nextCorridorsIndex].Play("Panel_ArrowStart");

            AlertisOn = true;
            AlertStartisOn = 2;
            // Opening the window clears isPassed, so the player has to earn the pass with a swipe.
            createCorridors.isPassed = false;
        }
        // ControlCorridors can also set AlertEndisOn to 1 early on a pass; since the flag then
        // reaches 2, the end threshold does not replay the arrow.
        if(AlertEndisOn == 1)
        {
            createCorridors.corridorsAlert[createCorridors.nextCorridorsIndex].Play("Panel_ArrowEnd");
            AlertisOn = false;
            AlertEndisOn = 2;
        }

    }
}
