/*
 * Once StartTimer is called, waits two seconds of real time and then starts loading the Bar scene
 * asynchronously. It also keeps the screen in landscape, following the device.
 */
using UnityEngine;

public class DelayLoadLevel : MonoBehaviour
{
    float delay = 2f;
    float startTime = -1;

    virtual public void Awake()
    {
    }

    void Update()
    {
        // A startTime of -1 means the timer is idle. Real time is used, so a timeScale of zero
        // does not stall the countdown.
        if (startTime != -1 && delay + startTime < Time.realtimeSinceStartup)
        {
            Application.LoadLevelAsync(eLevel.Bar.ToString());
            // Resetting to idle means the load starts only once.
            startTime = -1;
        }
        // Face-up, face-down and unknown orientations keep the current screen orientation. Any
        // orientation other than LandscapeLeft forces LandscapeRight.
        switch (Input.deviceOrientation)
        {
            case DeviceOrientation.FaceDown:
            case DeviceOrientation.FaceUp:
            case DeviceOrientation.Unknown:
                break;
            case DeviceOrientation.LandscapeLeft:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
            default:
                Screen.orientation = ScreenOrientation.LandscapeRight;
                break;
        }
    }

    public void StartTimer()
    {
        startTime = Time.realtimeSinceStartup;
    }
}
