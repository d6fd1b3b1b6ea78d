/*
 * Turns mouse or touch swipes into direction codes and tilt into sideways movement. A swipe is
 * classified on release; left and right codes go to ControlCorridors only while the direction
 * alert is on, while up and down codes go at any time and also set HungAnim's State. Once
 * ControlCorridors clears controllerAvalible after a miss, this input stops and the animator state
 * is left to ControlCorridors.
 */
using UnityEngine;

public class HungController : MonoBehaviour
{
    public DirectionAlert directionAlert;
    public ControlCorridors controlCorridors;
    public Animator HungAnim;
    public HungTrigger hungTrigger;

    public bool controllerAvalible = true;

    Vector3 HungPos;

    Vector2 downpos= new Vector2(0,0);
    Vector2 uponpos= new Vector2(0, 0);

    bool fingerup;
    int PassButton;
    void Start()
    {
        HungPos = transform.position;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            downpos = Input.mousePosition;
        }

        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            fingerup = true;
            uponpos =Input.mousePosition;
            PassButton = 0;

            // Codes: 1 left, 2 right, 3 up, 4 down. Mostly sideways swipes are left or right,
            // others up or down; a tap with no movement gives no code.
            if (uponpos.x < downpos.x)
            {
                // Example: press at (100,100), release at (40,90): |dx| 60 beats |dy| 10, so code
                // 1; a tie goes to the vertical branch.
                if (Mathf.Abs(downpos.x - uponpos.x)> Mathf.Abs(downpos.y - uponpos.y))
                {
                    PassButton = 1;
                } 
                else
                {
                    
                    if (uponpos.y < downpos.y)
                    {
                        PassButton = 4;
                    }
                    if (uponpos.y > downpos.y)
                    {
                        PassButton = 3;
                    }
                    
                }
            }
            else
            {
                if (Mathf.Abs(downpos.x - uponpos.x) > Mathf.Abs(downpos.y - uponpos.y))
                {
                    PassButton = 2;
                }
                else
                {
                    if (uponpos.y < downpos.y)
                    {
                        PassButton = 4;
                    }
                    if (uponpos.y > downpos.y)
                    {
                        PassButton = 3;
                    }
                }
            }
        }

        if (controllerAvalible)
        {
            // State is reset to 0 every frame, so a value of 1 or 2 set below lasts one frame.
            HungAnim.SetInteger("State", 0);

            if (directionAlert.AlertisOn && fingerup)
            {
                if (PassButton == 1 || PassButton == 2)
                {
                    controlCorridors.PassButton = PassButton;
                    fingerup = false;
                }
            }
            if (fingerup)
            {
                if (PassButton == 3)
                {
                    HungAnim.SetInteger("State", 1);
                    controlCorridors.PassButton = PassButton;
                    fingerup = false;
                }
                else if (PassButton == 4)
                {
                    HungAnim.SetInteger("State", 2);
                    controlCorridors.PassButton = PassButton;
                    fingerup = false;
                }
            }
            // Tilt moves the object 0.1 units per unit of acceleration each frame, clamped to x in
            // [-0.5, 0.5]; y and z stay at the start position.
            HungPos.x += Input.acceleration.x * 0.1f;

            if (HungPos.x < -0.5f)
            {
                HungPos.x = -0.5f;
            }
            if (HungPos.x > 0.5f)
            {
                HungPos.x = 0.5f;
            }

            transform.position = HungPos;

        }
    }
}
