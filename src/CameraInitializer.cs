/*
 * Moves the camera tagged MainCamera to the transform tagged MainCameraPos over duration seconds.
 * InitializeCamera records the start and end pose, and Update then interpolates position and
 * rotation each frame and calls the optional callback once at the end.
 */
using UnityEngine;
using System;

public class CameraInitializer : MonoBehaviour {
    public float duration = 1.0f;

    bool isInitializing;

    Transform cameraTransform;
    Vector3 sourcePosition, destPosition;
    Quaternion sourceRotation, destRotation;
    float stepTimer;

    public delegate void InitializeFinishedDelegate();
    private InitializeFinishedDelegate initializeFinishedFuncs;

    void Start()
    {
        stepTimer = 0.0f;
        isInitializing = false;
    }


    void Update () {
        if (isInitializing)
        {
            stepTimer += Time.deltaTime;

            // t is clamped to 1. With duration 1 and stepTimer 0.5, the camera is halfway along
            // its path.
            float t = Math.Min(stepTimer / duration, 1.0f);
            cameraTransform.rotation = Quaternion.Slerp(sourceRotation, destRotation, t);
            cameraTransform.position = Vector3.Lerp( sourcePosition, destPosition, t );

            if (stepTimer >= duration)
            {
                if (initializeFinishedFuncs != null)
                    initializeFinishedFuncs();
                isInitializing = false;
            }
        }
	}

    public void InitializeCamera( InitializeFinishedDelegate initializeFinishedFunc = null )
    {
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        GameObject pos = GameObject.FindGameObjectWithTag("MainCameraPos");

        cameraTransform = camera.transform;
        // The camera is reparented first. The poses below are read in world space, so the
        // reparenting does not shift them.
        cameraTransform.SetParent(pos.transform);

        sourcePosition = camera.transform.position;
        sourceRotation = camera.transform.rotation;

        destPosition = pos.transform.position;
        destRotation = pos.transform.rotation;

        // Any earlier callback is replaced; null means nothing is called at the end.
        initializeFinishedFuncs = initializeFinishedFunc;
        isInitializing = true;
    }
}
