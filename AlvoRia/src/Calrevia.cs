/*
 * Unity component that feeds body and gesture input into the AlvoRia managers and drives them
 * every frame. The first instance to reach Start caches both singletons. The setBodyData overloads
 * forward frames to BodyDataManager and reset a timer, and setGestureId queues left gestures.
 * Update notifies detectors, then responders, then sets the tracking flags from the time since the
 * last frame.
 */
using UnityEngine;

public class Calrevia : MonoBehaviour
{
    private static Calrevia _instance;
    private static AlvoRia.BodyDataManager _bodyDataManager;
    private static AlvoRia.GestureManager _gestureManager;
    public static bool loseTracker;
    private float trackingTimeCount;
    public static bool positionTooClose;
    public static bool isTracking = true;

    private void Awake()
    {
    }

    /// <summary>
    /// The ratio is the configured resolution divided by the camera's, and 1f forces float
    /// division: a configured width of 640 and a camera width of 320 give 2.
    /// </summary>
    public void setCamerResolution(int width, int height)
    {
        TAGlobal.g_CameraRatio_X = TAGlobal.g_CameraResolutionWidth * 1f / width;
        TAGlobal.g_CameraRatio_Y = TAGlobal.g_CameraResolutionHeight * 1f / height;
    }

    public void restartGameAfterPay(string data)
    {
        GameController.levelIndex = 0;
        PRPlayer.Reset();
        GameController.reduiceCoin = true;
        Application.LoadLevelAsync("loading");
    }

    /// <summary>
    /// Expects "width;height"; a missing or non-numeric part throws before any ratio changes.
    /// </summary>
    public void setCameraSize(string datas)
    {
        string[] parts = datas.Split(new char[] { ';' });
        int width = int.Parse(parts[0]);
        int height = int.Parse(parts[1]);
        setCamerResolution(width, height);
    }

    private void Start()
    {
        if (_instance == null)
        {
            _instance = this;
            _bodyDataManager = AlvoRia.BodyDataManager.GetInstance();
            _gestureManager = AlvoRia.GestureManager.GetInstance();
        }
    }

    private void Update()
    {
        if (_bodyDataManager != null)
        {
            _bodyDataManager.NotifyDetectors();
        }
        if (_gestureManager != null)
        {
            _gestureManager.NotifyResponders();
        }
        // Without body data, loseTracker is set after 2 seconds, and isTracking is cleared after 4
        // seconds outside the editor. Both recover on the first frame after a setBodyData resets
        // the timer.
        trackingTimeCount += Time.deltaTime;
        if (trackingTimeCount >= 2f)
        {
            loseTracker = true;
        }
        else
        {
            loseTracker = false;
        }
        if (trackingTimeCount >= 4f && !Application.isEditor)
        {
            isTracking = false;
        }
        else
        {
            isTracking = true;
        }
    }

    /// <summary>
    /// The timer is reset only after parsing succeeds, so a malformed string that throws leaves the
    /// timer running.
    /// </summary>
    public void setBodyData(string datas)
    {
        string[] parts = datas.Split(new char[] { ';' });
        if (_bodyDataManager != null)
        {
            _bodyDataManager.ReceiveBodyDataStr(parts);
        }
        trackingTimeCount = 0f;
    }

    public void setCalibraInfo(string datas)
    {
        string[] parts = datas.Split(new char[] { ';' });
        if (parts.Length >= 2)
        {
            // byte.Parse throws for values outside 0 to 255, and nothing changes when there are
            // fewer than two parts.
            TAGlobal.trackerOverlapInfo = byte.Parse(parts[0]);
            TAGlobal.trackerWarningInfo = byte.Parse(parts[1]);
        }
    }

    public void setBodyData(int[] datas)
    {
        if (_bodyDataManager != null)
        {
            _bodyDataManager.ReceiveBodyData2(datas);
        }
        trackingTimeCount = 0f;
    }

    public void setBodyData(IxraVia.MobiBody mobiBody)
    {
        if (_bodyDataManager != null)
        {
            _bodyDataManager.ReceiveBodyDataS(mobiBody);
        }
        trackingTimeCount = 0f;
    }

    public void setGestureId(string gestureId)
    {
        setGestureId(int.Parse(gestureId));
    }

    public void setGestureId(int gestureId)
    {
        if (_gestureManager != null)
        {
            _gestureManager.ReceiveLGesture(gestureId);
        }
    }

    public void stopJavaService()
    {
        TAAndroidService service = GetComponent<TAAndroidService>();
        if (service != null)
        {
            service.stopJavaService();
        }
    }

    private void OnDestroy()
    {
        stopJavaService();
    }
}
