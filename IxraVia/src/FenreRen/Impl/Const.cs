namespace FenreRen.Impl
{
    public static class Const
    {
        /// <summary>
        /// The tag written before each value of a binary frame.
        /// </summary>
        public enum DATA_TYPE : byte
        {
            DTINT = 1,
            DTFLOAT = 2,
            DTSTRING = 3,
            DTBYTES = 4
        }

        /// <summary>
        /// Answered by the SDK itself when the service cannot be reached or does not reply.
        /// </summary>
        public const int ERR_NO_SERVICE = -1;
    }
}
