// Stand-in for EasyTouch's joystick: while held, it sends On_JoystickMoveStart, then On_JoystickMove every frame, to its receiver;
// On_JoystickMoveEnd when let go. joystickValue is the axis scaled by the joystick's speed.
using UnityEngine;

public class MovingJoystick
{
    public Vector2 joystickAxis;
    public Vector2 joystickValue;
}

public class EasyJoystick : MonoBehaviour
{
    public GameObject receiver;
    public Vector2 speed = new Vector2(1f, 1f);

    bool held;
    bool moving;
    Vector2 axis;

    // For the host: the player's thumb.
    public void Hold(Vector2 joystickAxis)
    {
        axis = joystickAxis;
        held = true;
    }

    public void Release()
    {
        if (moving) receiver.SendMessage("On_JoystickMoveEnd", Current());
        held = false;
        moving = false;
    }

    MovingJoystick Current()
    {
        return new MovingJoystick { joystickAxis = axis, joystickValue = new Vector2(axis.x * speed.x, axis.y * speed.y) };
    }

    void Update()
    {
        if (!held) return;
        receiver.SendMessage(moving ? "On_JoystickMove" : "On_JoystickMoveStart", Current());
        moving = true;
    }
}
