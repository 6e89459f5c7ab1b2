// Stand-in for the Joystick Pack's DynamicJoystick: centred where the pointer is pressed, its
// direction is the pointer's offset over the radius, clamped to length 1, and zero once released.
using UnityEngine;

public class DynamicJoystick : MonoBehaviour
{
    [SerializeField] private float radius = 150;

    public Vector2 Direction => Input.GetMouseButton(0) ? Vector2.ClampMagnitude(((Vector2)Input.mousePosition - Input.pressPosition) / radius, 1) : Vector2.zero;
}
