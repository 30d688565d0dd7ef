    /// <summary>
    /// Keeps one shared static byte array, which starts out null.
    /// </summary>
    class BmpImageStorage
    {
        public static byte[] LastRenderedBitmapData = null;
    }
