// Part of the stand-ins (stubs/): one frame of the body-frames file that the tracking service
// stand-in and the Android activity stand-in play.
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A line of a body-frames file: 20 integers separated by ';' (x then y, in camera pixels of
/// 320x240, for hip, upBody, shoulderL, shoulderR, neck, face, elbowL, handL, elbowR, handR),
/// then optionally '|' and gesture codes separated by ';', then optionally '|' and the
/// calibration info "overlap;warning". An empty line is a frame with nobody in view.
/// </summary>
public class BodyFrame
{
    public const int CAMERA_WIDTH = 320;
    public const int CAMERA_HEIGHT = 240;

    /// <summary>
    /// Joints as body-part indexes into Joints/2, linked as the skeleton draws them.
    /// </summary>
    public static readonly int[,] Bones = { { 0, 1 }, { 1, 4 }, { 4, 5 }, { 4, 2 }, { 4, 3 }, { 2, 6 }, { 6, 7 }, { 3, 8 }, { 8, 9 } };

    public int[] Joints;
    public int[] Gestures = new int[0];
    public string CalibraInfo;

    public bool HasBody
    {
        get { return Joints != null; }
    }

    /// <summary>
    /// The joints as Calrevia.setBodyData(string) reads them.
    /// </summary>
    public string BodyText
    {
        get { return string.Join(";", Array.ConvertAll(Joints, j => j.ToString())); }
    }

    public static BodyFrame Parse(string line)
    {
        BodyFrame frame = new BodyFrame();
        string[] parts = line.Trim().Split('|');
        if (parts[0].Length == 0)
            return frame;

        frame.Joints = ParseInts(parts[0]);
        if (frame.Joints.Length != 20)
            throw new FormatException("a body needs 20 integers: " + line);
        if (parts.Length > 1)
            frame.Gestures = ParseInts(parts[1]);
        if (parts.Length > 2 && parts[2].Length > 0)
            frame.CalibraInfo = parts[2];
        return frame;
    }

    public static List<BodyFrame> Load(string path)
    {
        List<BodyFrame> frames = new List<BodyFrame>();
        foreach (string line in File.ReadAllLines(path))
            frames.Add(Parse(line));
        return frames;
    }

    private static int[] ParseInts(string text)
    {
        if (text.Trim().Length == 0)
            return new int[0];
        return Array.ConvertAll(text.Split(';'), s => int.Parse(s.Trim()));
    }

    /// <summary>
    /// The body as a w x h mask, top row first: the bones drawn as thick lines and the face as a
    /// disc, scaled from camera pixels.
    /// </summary>
    public bool[] Mask(int w, int h)
    {
        bool[] mask = new bool[w * h];
        if (!HasBody)
            return mask;

        float sx = w * 1f / CAMERA_WIDTH;
        float sy = h * 1f / CAMERA_HEIGHT;
        int radius = Math.Max(1, w / 50);
        for (int b = 0; b < Bones.GetLength(0); b++)
        {
            float x0 = Joints[Bones[b, 0] * 2] * sx, y0 = Joints[Bones[b, 0] * 2 + 1] * sy;
            float x1 = Joints[Bones[b, 1] * 2] * sx, y1 = Joints[Bones[b, 1] * 2 + 1] * sy;
            int steps = (int)Math.Max(Math.Abs(x1 - x0), Math.Abs(y1 - y0)) + 1;
            for (int s = 0; s <= steps; s++)
                Disc(mask, w, h, x0 + (x1 - x0) * s / steps, y0 + (y1 - y0) * s / steps, radius);
        }
        Disc(mask, w, h, Joints[10] * sx, Joints[11] * sy, radius * 3);
        return mask;
    }

    private static void Disc(bool[] mask, int w, int h, float cx, float cy, int r)
    {
        for (int y = (int)cy - r; y <= (int)cy + r; y++)
        {
            for (int x = (int)cx - r; x <= (int)cx + r; x++)
            {
                if (x >= 0 && y >= 0 && x < w && y < h && (x - cx) * (x - cx) + (y - cy) * (y - cy) <= r * r)
                    mask[y * w + x] = true;
            }
        }
    }
}
