// Stand-in for the on-screen sticks of a joystick asset (outside code, not here): a stick holds
// the offset it is dragged to, at most 1 long, and 0 once released.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal { get; private set; }
    public float Vertical { get; private set; }

    public void Drag(Vector2 offset)
    {
        offset = offset.magnitude > 1 ? offset.normalized : offset;
        Horizontal = offset.x;
        Vertical = offset.y;
    }

    public void Release() => Drag(Vector2.zero);
}

/// <summary>The aiming stick; it is not a Joystick, so FindObjectOfType&lt;Joystick&gt; finds the
/// left one only.</summary>
public class RightJoystick : MonoBehaviour
{
    readonly Joystick stick = new Joystick();
    public float Horizontal => stick.Horizontal;
    public float Vertical => stick.Vertical;
    public void Drag(Vector2 offset) => stick.Drag(offset);
    public void Release() => stick.Release();
}
