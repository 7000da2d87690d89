/*
 * Builds a lookup table that maps an input value to a depth by linear interpolation between
 * reference points. The constructor multiplies each point's x by the multiplier in place, which
 * changes the caller's Point objects. It then stores one interpolated depth for each integer
 * scaled x. GetDepth scales its input the same way, reads the table and clamps values outside the
 * range.
 */
using System.Collections;

namespace AlvoRia
{
    public class DepthHolder
    {
        private Point[] _refPoints;
        private ArrayList _results;
        private int _start;
        private int _end;
        private float _startDepth;
        private float _endDepth;
        private int _multiplier;

        public DepthHolder(Point[] refPoints, int multiplier)
        {
            _refPoints = refPoints;
            _multiplier = multiplier;
            _results = new ArrayList();
            Preprocess();
            ProcessValues();
        }

        private void Preprocess()
        {
            foreach (Point point in _refPoints)
            {
                point.x *= _multiplier;
            }
        }

        private void ProcessValues()
        {
            int count = _refPoints.Length;
            _start = (int)_refPoints[0].x;
            _end = (int)_refPoints[count - 1].x;
            _startDepth = _refPoints[0].y;
            _endDepth = _refPoints[count - 1].y;
            for (int i = 0; i < count - 1; i++)
            {
                Point from = _refPoints[i];
                Point to = _refPoints[i + 1];
                int fromX = (int)from.x;
                int toX = (int)to.x;
                for (int x = fromX; x < toX; x++)
                {
                    float value = GetRelValue(fromX, x, toX, from.y, to.y);
                    _results.Add(value);
                }
            }
        }

        /// <summary>
        /// Points (1,10) and (2,20) with multiplier 10 give entries for x 10 to 19. GetDepth(1.5)
        /// reads index 5 and returns 15, while 0.5 returns 10 and 2.5 returns 20.
        /// </summary>
        public float GetDepth(float value)
        {
            int scaled = (int)(value * _multiplier);
            if (scaled <= _start)
            {
                return _startDepth;
            }
            if (scaled >= _end)
            {
                return _endDepth;
            }
            int index = scaled - _start;
            return (float)_results[index];
        }

        private float GetRelValue(float min1, float val1, float max1, float min2, float max2)
        {
            return min2 + (max2 - min2) * (val1 - min1) / (max1 - min1);
        }
    }
}
