/*
 * Each frame reads the joystick speed and turn and passes them to Locomotion, scaled to a speed up
 * to 6 and a turn within ±180 degrees.
 */
using UnityEngine;

public class LocomotionPlayer : MonoBehaviour
{
    protected Animator animator;

    private float speed;
    private float direction;
    private Locomotion locomotion;

    void Start()
    {
        animator = GetComponent<Animator>();
        locomotion = new Locomotion(animator);
    }
    
    void Update()
    {
        // Without an Animator the component disables itself, and the check below skips this frame.
        if (null == animator)
        {
            enabled = false;
        }
        if (animator && Camera.main)
        {
            JoystickToEvents.Do(transform, Camera.main.transform, ref speed, ref direction);
            locomotion.Do(speed * 6.0f, direction * 180.0f);
        }
    }
}
