// Stand-in for the touch-input library the game uses (not that library): TouchManager turns Unity's
// Input into touch, drag and flick events each frame.
using System;
using UnityEngine;

public class CustomInput
{
    public Vector2 ScreenPosition { get; internal set; }
    public Vector2 DeltaPosition { get; internal set; }
}

public class CustomInputEventArgs : EventArgs
{
    public CustomInput Input { get; internal set; }
}

public class FlickEventArgs : EventArgs
{
    public Vector2 MovedDistance { get; internal set; }
    public float ElapsedTime { get; internal set; }
}

public class TouchManager : MonoBehaviour
{
    // A release at least flickDistance pixels from the press, within flickTime seconds, is a flick.
    const float flickDistance = 50f;
    const float flickTime = 0.5f;

    public static TouchManager Instance { get; private set; }

    public event EventHandler<CustomInputEventArgs> TouchStart;
    public event EventHandler<CustomInputEventArgs> TouchEnd;
    public event EventHandler<CustomInputEventArgs> Drag;
    public event EventHandler<FlickEventArgs> FlickStart;
    public event EventHandler<FlickEventArgs> FlickComplete;

    Vector2 pressPosition;
    Vector2 lastPosition;
    float pressTime;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    CustomInputEventArgs Args(Vector2 position, Vector2 delta)
    {
        return new CustomInputEventArgs { Input = new CustomInput { ScreenPosition = position, DeltaPosition = delta } };
    }

    void Update()
    {
        Vector2 position = UnityEngine.Input.mousePosition;
        if (UnityEngine.Input.GetMouseButtonDown(0))
        {
            pressPosition = lastPosition = position;
            pressTime = Time.realtimeSinceStartup;
            if (TouchStart != null) TouchStart(this, Args(position, Vector2.zero));
        }
        else if (UnityEngine.Input.GetMouseButton(0) && position != lastPosition)
        {
            if (Drag != null) Drag(this, Args(position, position - lastPosition));
            lastPosition = position;
        }
        else if (UnityEngine.Input.GetMouseButtonUp(0))
        {
            if (TouchEnd != null) TouchEnd(this, Args(position, position - lastPosition));
            FlickEventArgs flick = new FlickEventArgs { MovedDistance = position - pressPosition, ElapsedTime = Time.realtimeSinceStartup - pressTime };
            if (flick.MovedDistance.magnitude >= flickDistance && flick.ElapsedTime <= flickTime)
            {
                if (FlickStart != null) FlickStart(this, flick);
                if (FlickComplete != null) FlickComplete(this, flick);
            }
        }
    }
}
