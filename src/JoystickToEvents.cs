/*
 * Turns the horizontal and vertical input axes into a speed from 0 to 1 and a signed turn from -1
 * to 1, relative to the character's facing and measured in the camera's ground-plane frame.
 */
using UnityEngine;

public class JoystickToEvents : MonoBehaviour {
    public static void Do(Transform root, Transform camera, ref float speed, ref float direction)
    {
        Vector3 forward = root.forward;

        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");
        Vector3 axis = new Vector3(x, 0, z);

        Vector3 worldForward = camera.forward;
        worldForward.y = 0.0f;
        // Pushing up then moves along the camera's flattened forward rather than world +Z.
        var rotation = Quaternion.FromToRotation(Vector3.forward, worldForward);
        var desired = rotation * axis;

        var joystick = new Vector2(x, z);

        speed = Mathf.Clamp(joystick.magnitude, 0.0f, 1.0f);
        if (speed > 0.01f)
        {
            var cross = Vector3.Cross(forward, desired);
            // Dividing by 180 maps 90 degrees to 0.5; a negative cross.y means the target lies to
            // the left, so the result becomes -0.5.
            direction = Vector3.Angle(forward, desired) / 180.0f * (cross.y < 0.0f ? -1.0f : 1.0f);
        }
        else
            direction = 0.0f;
    }
}
