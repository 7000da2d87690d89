// Stand-in for the Android build's host side: the Java activity (with its billing and its camera
// through the tracker), which is not rebuilt. It answers what TAAndroidInterface calls, and each
// frame it sends the body-frames file's body, gestures and calibration info to the Calrevia
// object by message, as the Java side does, and the camera size once. Billing answers unpaid:
// initRechargeView opens the recharge view and returns true, and there are no coins; only a
// test's own call of MakePaid makes it paid.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Java class com.unity3d.player.UnityPlayer, whose currentActivity the scripts ask for.
/// </summary>
public class UnityPlayer
{
    public AndroidActivity currentActivity
    {
        get { return AndroidActivity.Instance; }
    }
}

public class AndroidActivity
{
    public static readonly AndroidActivity Instance = new AndroidActivity();

    /// <summary>
    /// The size of the silhouette the tracker makes.
    /// </summary>
    public const int SILHOUETTE_WIDTH = 160;
    public const int SILHOUETTE_HEIGHT = 120;

    private List<BodyFrame> frames = new List<BodyFrame>();
    private int next;
    private bool cameraSizeSent;
    private BodyFrame current = new BodyFrame();

    public bool LaunchFromZone;
    public bool Paid { get; private set; }
    public bool InfosViewOpen { get; private set; }
    public bool RechargeViewOpen { get; private set; }
    public bool Mirrored { get; private set; }
    public bool Exited { get; private set; }

    private AndroidActivity()
    {
        Host.RegisterJavaClass("com.unity3d.player.UnityPlayer", new UnityPlayer());
        Host.FrameStarting += SendFrame;
    }

    /// <summary>
    /// Starts the activity afresh, unpaid, playing these frames over and over.
    /// </summary>
    public void Start(List<BodyFrame> bodyFrames)
    {
        frames = bodyFrames;
        next = 0;
        cameraSizeSent = false;
        current = new BodyFrame();
        LaunchFromZone = false;
        Paid = false;
        InfosViewOpen = false;
        RechargeViewOpen = false;
        Mirrored = false;
        Exited = false;
    }

    /// <summary>
    /// A payment made in the recharge view, or ahead of it: from then on no recharge is needed,
    /// and an open recharge view closes and restarts the game.
    /// </summary>
    public void MakePaid()
    {
        Paid = true;
        if (RechargeViewOpen)
        {
            RechargeViewOpen = false;
            Send("restartGameAfterPay", "");
        }
    }

    private void SendFrame()
    {
        if (frames.Count == 0 || GameObject.FindWithTag("Calrevia") == null)
            return;
        if (!cameraSizeSent)
        {
            cameraSizeSent = true;
            Send("setCameraSize", BodyFrame.CAMERA_WIDTH + ";" + BodyFrame.CAMERA_HEIGHT);
        }
        current = frames[next];
        next = (next + 1) % frames.Count;
        if (!current.HasBody)
            return;
        Send("setBodyData", Body().BodyText);
        foreach (int gesture in current.Gestures)
            Send("setGestureId", gesture.ToString());
        if (current.CalibraInfo != null)
            Send("setCalibraInfo", current.CalibraInfo);
    }

    /// <summary>
    /// The current body, turned left for right while the tracker is mirrored.
    /// </summary>
    private BodyFrame Body()
    {
        if (!Mirrored || !current.HasBody)
            return current;
        BodyFrame mirrored = new BodyFrame();
        mirrored.Joints = (int[])current.Joints.Clone();
        for (int i = 0; i < mirrored.Joints.Length; i += 2)
            mirrored.Joints[i] = BodyFrame.CAMERA_WIDTH - mirrored.Joints[i];
        return mirrored;
    }

    private static void Send(string method, string data)
    {
        GameObject calrevia = GameObject.FindWithTag("Calrevia");
        if (calrevia != null)
            calrevia.SendMessage(method, data);
    }

    public byte getIsLaunchFromZone()
    {
        return (byte)(LaunchFromZone ? 1 : 0);
    }

    /// <summary>
    /// The silhouette of the current body, a byte a pixel (1 for the body), bottom row first as a
    /// texture's rows go, or null with nobody in view.
    /// </summary>
    public byte[] getIndicatorData()
    {
        if (!current.HasBody)
            return null;
        bool[] mask = Body().Mask(SILHOUETTE_WIDTH, SILHOUETTE_HEIGHT);
        byte[] data = new byte[mask.Length];
        for (int i = 0; i < data.Length; i++)
            data[i] = (byte)(mask[(SILHOUETTE_HEIGHT - 1 - i / SILHOUETTE_WIDTH) * SILHOUETTE_WIDTH + i % SILHOUETTE_WIDTH] ? 1 : 0);
        return data;
    }

    public int getCoinCount()
    {
        return 0;
    }

    public void initInfosView()
    {
        InfosViewOpen = true;
        Debug.Log("android: info view opened");
    }

    public bool initRechargeView()
    {
        if (Paid)
            return false;
        RechargeViewOpen = true;
        Debug.Log("android: recharge view opened");
        return true;
    }

    public void exitGame()
    {
        Exited = true;
        Debug.Log("android: exit game");
    }

    public void setTrackerMirror()
    {
        Mirrored = !Mirrored;
    }
}
