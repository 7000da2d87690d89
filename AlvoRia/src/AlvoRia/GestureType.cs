/*
 * Holds named gesture IDs as compile-time constants; C# copies const values into each referencing
 * assembly when that assembly is compiled.
 */
namespace AlvoRia
{
    public class GestureType
    {
        public const int GES_HANDS_FAR = 39;
        public const int GES_HANDS_CLOSE = 40;
        public const int GES_LEFT_HAND_UP = 31;
        public const int GES_LEFT_HAND_RIGHT = 28;
        public const int GES_RIGHT_HAND_LEFT = 29;
        public const int GES_RIGHT_HAND_UP = 33;
        public const int GES_LEFT_EXTEND = 75;
        public const int GES_RIGHT_EXTEND = 74;
    }
}
