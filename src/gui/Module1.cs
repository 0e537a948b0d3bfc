namespace gui
{
    public static unsafe class Module1
    {
        /// <summary>
        /// The site's name, set by the program
        /// </summary>
        public static sbyte* gui_site_name;

        /// <returns>The number of bytes before the first 0, at most maxlen</returns>
        public static uint strnlen(sbyte* s, uint maxlen)
        {
            uint n = 0;
            // Stops at maxlen, so s need not hold a 0 there. maxlen 0 gives 0.
            while (n < maxlen && s[n] != 0)
                n++;
            return n;
        }
    }
}
