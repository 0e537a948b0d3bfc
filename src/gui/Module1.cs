using System.Runtime.InteropServices;

namespace gui
{
    public static unsafe class Module1
    {
        /// <summary>
        /// The site's name, set by the program
        /// </summary>
        public static sbyte* gui_site_name;

        /// <summary>
        /// Allocates size bytes of unmanaged memory, freed with HGlobal.Free
        /// </summary>
        public static void* rl(int size)
        {
            return (void*)Marshal.AllocHGlobal(size);
        }

        /// <returns>The number of bytes before the first 0, at most maxlen</returns>
        public static uint strnlen(sbyte* s, uint maxlen)
        {
            uint n = 0;
            while (n < maxlen && s[n] != 0)
                n++;
            return n;
        }
    }
}
