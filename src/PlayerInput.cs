/*
 * Turns screen input into jumps. While the on-screen joystick is pushed, its negated direction
 * becomes jumpDir, and releasing the mouse button or touch calls PlayerController.Jump with the
 * last stored direction. Helper methods detect swipes, single taps and double taps from the same
 * pointer and raise their events. They share timing fields, so a swipe or double tap cancels a
 * pending single tap.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    #region Variables
    public delegate void InputEvent();
    public PlayerController playerController;
    public DynamicJoystick joystick;
    [HideInInspector] public float[] jumpDir;
    public InputEvent SwipeLeft, SwipeRight, SwipeUp, SwipeDown, Tap, DoubleTap;

    private Vector2 inputStartPosition = Vector2.zero;
    private bool hasSwiped = false;

    [SerializeField] private float movementRatio;
    float sensitivity;

    float timeSinceLastTap = 10f;
    float timeSinceFingerOn = 10f;
    float tapsTimeWindow = 0.2f;
    bool chargeSimpleTap;
    bool isDoubleTap;
    bool lastFrameWasOn;
    float delayBeforeSimpleTap;

    #endregion
    private void Awake()
    {
        if (joystick == null)
        {
            joystick = GameObject.FindGameObjectWithTag("Joystick").GetComponent<DynamicJoystick>();
        }
        if (playerController == null)
        {
            playerController = GetComponent<PlayerController>();
        }

        // sensitivity is a fraction of the screen width in pixels; movementRatio 0.1 on a
        // 1080-wide screen needs a 108-pixel swipe.
        sensitivity = Screen.width * movementRatio;
    }

    void Update()
    {
        if (joystick.Direction != Vector2.zero)
        {
            // The value persists after the stick returns to zero, so a release uses the last
            // non-zero direction; before any push, jumpDir is null and Jump receives null.
            jumpDir = new float[2] { -joystick.Direction.x, -joystick.Direction.y };
        }
        if (Input.GetMouseButtonUp(0))
            playerController.Jump(jumpDir);
    }
    
    #region Input Method
    void CheckInputForSwipes()
    {
        if (Input.GetMouseButtonDown(0))
        {
            inputStartPosition = Input.mousePosition;
            hasSwiped = false;
        }

        // hasSwiped limits each press to one swipe event.
        if (Input.GetMouseButton(0) && !hasSwiped)
        {
            CheckSwipe(inputStartPosition, Input.mousePosition);
        }
    }

    void CheckInputForSimpleTap()
    {
        if (Input.GetMouseButtonDown(0))
        {
            chargeSimpleTap = false;
            lastFrameWasOn = true;
            timeSinceFingerOn = 0;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // A release that was neither a swipe nor the end of a double tap starts a 0.2 s wait;
            // Tap fires only if the wait runs out, and a new press before then cancels it.
            if (lastFrameWasOn || timeSinceFingerOn < 0.2f)
            {
                if (!hasSwiped && !isDoubleTap)
                {
                    chargeSimpleTap = true;
                    delayBeforeSimpleTap = 0;
                }
            }
            lastFrameWasOn = false;
            isDoubleTap = false;
        }

        if (chargeSimpleTap == true)
        {
            // Unscaled time keeps tap timing working when Time.timeScale changes.
            delayBeforeSimpleTap += Time.unscaledDeltaTime;
            if (delayBeforeSimpleTap > tapsTimeWindow)
            {
                chargeSimpleTap = false;
                Tap?.Invoke();
            }
        }
        timeSinceFingerOn += Time.unscaledDeltaTime;
    }

    void CheckInputForDoubleTaps()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Presses 0.15 s apart give DoubleTap; timeSinceLastTap is then pushed to 10, so a
            // third quick press starts a new pair instead of firing again.
            if (timeSinceLastTap < tapsTimeWindow)
            {
                DoubleTap?.Invoke();
                timeSinceLastTap = 10f;
                isDoubleTap = true;
            }
            else
            {
                timeSinceLastTap = 0f;
            }
        }
        timeSinceLastTap += Time.unscaledDeltaTime;
    }
    #endregion


    void CheckSwipe(Vector2 initialPosition, Vector2 currentPosition)
    {
        float swipedDistanceHorizontally = currentPosition.x - initialPosition.x;
        float swipedDistanceVertically = currentPosition.y - initialPosition.y;

        // The larger axis decides the direction, and a tie counts as horizontal. With sensitivity
        // 100, a drag of (-120, 50) fires SwipeLeft, while (60, 90) fires nothing yet.
        if (Mathf.Abs(swipedDistanceHorizontally) >= Mathf.Abs(swipedDistanceVertically))
        {
            if (swipedDistanceHorizontally < -sensitivity)
            {
                SwipeLeft?.Invoke();
                hasSwiped = true;
                // Setting timeSinceLastTap to 10 keeps a press right after a swipe from counting
                // as a double tap.
                timeSinceLastTap = 10f;
            }
            else if (swipedDistanceHorizontally > sensitivity)
            {
                SwipeRight?.Invoke();
                hasSwiped = true;
                timeSinceLastTap = 10f;
            }
        }
        else
        {
            if(swipedDistanceVertically < -sensitivity)
            {
                SwipeDown?.Invoke();
                hasSwiped = true;
                timeSinceLastTap = 10f;
            }
            else if (swipedDistanceVertically > sensitivity)
            {
                SwipeUp?.Invoke();
                hasSwiped = true;
                timeSinceLastTap = 10f;
            }
        }
    }
}
