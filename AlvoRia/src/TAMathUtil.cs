/*
 * Static helpers that clamp a value and map it linearly from one range onto another.
 */
using UnityEngine;
public class TAMathUtil
{
    public TAMathUtil() { }
    void Start() { }
    void Update() { }

    //线性插值
    public static float getLinearInterpolation(float minx, float miny, float maxx, float maxy, float x)
    {
        // For the range (0,0)-(10,100), x=15 is clamped to 10 and maps to 100.
        x = clamp(x, minx, maxx);
        return (x - minx) * (maxy - miny) / (maxx - minx) + miny;
    }

    public static float getLinearInterpolationNoClamp(float minx, float miny, float maxx, float maxy, float x)
    {
        // Extrapolates outside the range: x=15 gives 150.
        return (x - minx) * (maxy - miny) / (maxx - minx) + miny;
    }
    
    public static float clamp(float v, float min, float max)
    {
        if (v < min)
        {
            return min;
        }
        else
        {
            if (v > max)
            {
                return max;
            }
        }
        return v;
    }
}
