// Stand-in for the body-tracking service, a device that is not rebuilt. It serves the SDK's pipe
// with the SDK's own frames, keeps the cameras, formats, receivers and gestures it is told, and
// after StartHEART plays a body-frames file (see BodyFrame) at about 30 frames a second.
// It has no licence server to ask, so ConnectService is always refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using FenreRen.Impl;

/// <summary>
/// Answers each SDK command from the state it keeps, replying on the same pipe. Once the heartbeat
/// starts, a background thread sends every frame of the file in a loop, and replies and frames
/// share the pipe through one write lock. Unlike a real tracker it sees nothing: its cameras are
/// only the count given on the command line, its camera and indicator pictures are the frame's
/// bones and face drawn in one flat colour on an empty background, its gestures come only from the
/// file, and its version text is fixed.
/// </summary>
public class TrackerService
{
    public const int LICENCE_REFUSED = 4001;
    public const int ERR_NO_CAMERA = 2001;
    public const int ERR_CAMERA_NOT_OPEN = 2002;
    public const int CAMERA_ALREADY_OPEN = 2004;
    public const int ERR_UNKNOWN_COMMAND = 9000;

    private const int FRAME_INTERVAL = 33;

    private readonly List<BodyFrame> frames;
    private readonly int cameraCount;

    private Stream pipe;
    private readonly object writeLock = new object();

    private int openCamera = -1;
    private int lastUsedCamera = -1;
    private int cameraWidth = BodyFrame.CAMERA_WIDTH;
    private int cameraHeight = BodyFrame.CAMERA_HEIGHT;
    private int cameraFrameRate = 30;
    private int indicatorWidth = 160;
    private int indicatorHeight = 120;
    private int indicatorMode = 1;
    private bool cameraReceiver;
    private bool indicatorReceiver;
    private bool gestureLayer;
    private readonly List<int> registeredGestures = new List<int>();
    private volatile Thread heart;

    public TrackerService(List<BodyFrame> frames, int cameraCount)
    {
        this.frames = frames;
        this.cameraCount = cameraCount;
    }

    /// <summary>
    /// TrackerService.exe FRAMES-FILE [--cameras N]
    /// </summary>
    public static void Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: TrackerService.exe FRAMES-FILE [--cameras N]");
            Environment.Exit(2);
        }
        int cameras = 2;
        for (int i = 1; i + 1 < args.Length; i++)
        {
            if (args[i] == "--cameras")
                cameras = int.Parse(args[i + 1]);
        }
        new TrackerService(BodyFrame.Load(args[0]), cameras).Serve();
    }

    /// <summary>
    /// Serves one SDK at a time on the pipe, and the next when it goes.
    /// </summary>
    public void Serve()
    {
        while (true)
        {
            using (NamedPipeServerStream server = new NamedPipeServerStream("RenbeTro", PipeDirection.InOut, 1))
            {
                Console.WriteLine("TrackerService: waiting on pipe RenbeTro");
                server.WaitForConnection();
                pipe = server;
                byte kind;
                byte[] payload;
                while ((payload = CNamedPipeClient.ReadFrame(server, out kind)) != null)
                {
                    if (kind == CNamedPipeClient.FRAME_BINARY)
                        Answer(new CFenreRenProtocolSwitcher(payload));
                }
                StopHeart();
                pipe = null;
            }
        }
    }

    private void Answer(CFenreRenProtocolSwitcher cmd)
    {
        byte cmdType = cmd.getCmd();
        MethodType method = (MethodType)cmd.getMethod();
        CFenreRenProtocolSwitcher reply = CFenreRenProtocolSwitcher.start(cmdType).aMethod((byte)method);
        switch (method)
        {
            case MethodType.connect_service:
            case MethodType.is_connected_service:
                reply.aInt(LICENCE_REFUSED);
                break;
            case MethodType.get_camera_list:
                reply.aInt(0).aInt(cameraCount);
                for (int i = 0; i < cameraCount; i++)
                    reply.aInt(i).aStr("Camera " + i).aInt(cameraWidth).aInt(cameraHeight).aInt(cameraFrameRate);
                break;
            case MethodType.open_camera:
                reply.aInt(OpenCamera(cmd.getNextInt()));
                break;
            case MethodType.close_camera:
                StopHeart();
                reply.aInt(openCamera < 0 ? ERR_CAMERA_NOT_OPEN : 0);
                openCamera = -1;
                break;
            case MethodType.get_last_used_camera:
                reply.aInt(0).aInt(lastUsedCamera);
                break;
            case MethodType.start_heart:
                reply.aInt(StartHeart());
                break;
            case MethodType.stop_heart:
                StopHeart();
                reply.aInt(0);
                break;
            case MethodType.set_camera_config:
                cameraWidth = cmd.getNextInt();
                cameraHeight = cmd.getNextInt();
                cameraFrameRate = cmd.getNextInt();
                reply.aInt(0);
                break;
            case MethodType.get_camera_config:
                reply.aInt(0).aInt(cameraWidth).aInt(cameraHeight);
                break;
            case MethodType.set_indicator_format:
                indicatorWidth = cmd.getNextInt();
                indicatorHeight = cmd.getNextInt();
                indicatorMode = cmd.getNextInt();
                reply.aInt(0);
                break;
            case MethodType.get_indicator_format:
                reply.aInt(0).aInt(indicatorWidth).aInt(indicatorHeight).aInt(indicatorMode);
                break;
            case MethodType.enable_camera_receiver:
                cameraReceiver = cmd.getNextInt() != 0;
                reply.aInt(0);
                break;
            case MethodType.enable_indicator_receiver:
                indicatorReceiver = cmd.getNextInt() != 0;
                reply.aInt(0);
                break;
            case MethodType.enable_gesture_layer:
                gestureLayer = cmd.getNextInt() != 0;
                reply.aInt(0);
                break;
            case MethodType.register_gesture:
                lock (registeredGestures)
                {
                    int gesture = cmd.getNextInt();
                    if (!registeredGestures.Contains(gesture))
                        registeredGestures.Add(gesture);
                }
                reply.aInt(0);
                break;
            case MethodType.unregister_gesture:
                lock (registeredGestures)
                {
                    registeredGestures.Remove(cmd.getNextInt());
                }
                reply.aInt(0);
                break;
            case MethodType.unregister_all_gestures:
                lock (registeredGestures)
                {
                    registeredGestures.Clear();
                }
                reply.aInt(0);
                break;
            case MethodType.get_version_info:
                reply.aInt(0).aStr("TrackerService stand-in 1.0");
                break;
            case MethodType.disconnect_service:
            case MethodType.check_alive_service:
            case MethodType.multiservice_init:
                reply.aInt(0);
                break;
            default:
                reply.aInt(ERR_UNKNOWN_COMMAND);
                break;
        }
        Send(reply);
    }

    private int OpenCamera(int index)
    {
        if (index < 0 || index >= cameraCount)
            return ERR_NO_CAMERA;
        if (index == openCamera)
            return CAMERA_ALREADY_OPEN;
        openCamera = index;
        lastUsedCamera = index;
        return 0;
    }

    private int StartHeart()
    {
        if (openCamera < 0)
            return ERR_CAMERA_NOT_OPEN;
        if (heart == null)
        {
            heart = new Thread(Beat);
            heart.IsBackground = true;
            heart.Start();
        }
        return 0;
    }

    private void StopHeart()
    {
        Thread running = heart;
        heart = null;
        if (running != null)
            running.Join();
    }

    /// <summary>
    /// Plays the frames over and over while the heartbeat runs.
    /// </summary>
    private void Beat()
    {
        for (int i = 0; heart == Thread.CurrentThread && frames.Count > 0; i = (i + 1) % frames.Count)
        {
            SendFrame(frames[i]);
            Thread.Sleep(FRAME_INTERVAL);
        }
    }

    private void SendFrame(BodyFrame frame)
    {
        CFenreRenProtocolSwitcher update = Feedback(MethodType.tracker_update).aInt(frame.HasBody ? 1 : 0);
        if (frame.HasBody)
        {
            for (int j = 0; j < 20; j += 2)
                update.aFloat(frame.Joints[j] * cameraWidth * 1f / BodyFrame.CAMERA_WIDTH).aFloat(frame.Joints[j + 1] * cameraHeight * 1f / BodyFrame.CAMERA_HEIGHT).aFloat(0);
        }
        update.aInt(frame.Gestures.Length);
        foreach (int gesture in frame.Gestures)
            update.aInt(gesture);
        Send(update);

        if (indicatorReceiver)
            Send(Feedback(MethodType.indicator_update).aBytes(Image(frame, indicatorWidth, indicatorHeight, indicatorMode == 0 ? 1 : 4)).aInt(indicatorWidth).aInt(indicatorHeight).aInt(indicatorMode));
        if (cameraReceiver)
            Send(Feedback(MethodType.camera_update).aBytes(Image(frame, cameraWidth, cameraHeight, 3)).aInt(cameraWidth).aInt(cameraHeight).aInt(3));

        List<int> layerGestures;
        lock (registeredGestures)
        {
            layerGestures = registeredGestures.FindAll(g => gestureLayer && frame.HasBody && Array.IndexOf(frame.Gestures, g) != -1);
        }
        if (layerGestures.Count > 0)
        {
            CFenreRenProtocolSwitcher layer = Feedback(MethodType.gesture_layer_update).aInt(1).aInt(layerGestures.Count);
            foreach (int gesture in layerGestures)
                layer.aInt(gesture);
            Send(layer);
        }
    }

    /// <summary>
    /// The body drawn at w x h: one byte a pixel (0 or 255), or four (alpha, then the colour) in
    /// the colour mode, or three (the colour) for the camera.
    /// </summary>
    private static byte[] Image(BodyFrame frame, int w, int h, int bytesPerPixel)
    {
        bool[] mask = frame.Mask(w, h);
        byte[] image = new byte[w * h * bytesPerPixel];
        byte[] body = bytesPerPixel == 1 ? new byte[] { 255 } : bytesPerPixel == 3 ? new byte[] { 157, 122, 178 } : new byte[] { 255, 157, 122, 178 };
        for (int i = 0; i < mask.Length; i++)
        {
            if (mask[i])
                body.CopyTo(image, i * bytesPerPixel);
        }
        return image;
    }

    private static CFenreRenProtocolSwitcher Feedback(MethodType method)
    {
        return CFenreRenProtocolSwitcher.start((int)CmdType.feedback).aMethod((byte)method);
    }

    private void Send(CFenreRenProtocolSwitcher frame)
    {
        lock (writeLock)
        {
            Stream current = pipe;
            if (current != null)
                CNamedPipeClient.WriteFrame(current, CNamedPipeClient.FRAME_BINARY, frame.end());
        }
    }
}
