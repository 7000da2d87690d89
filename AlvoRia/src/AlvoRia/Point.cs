/*
 * Mutable x/y pair; because it is a class, an edit is seen through every reference.
 */
namespace AlvoRia
{
    public class Point
    {
        public float x;
        public float y;

        public Point(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
