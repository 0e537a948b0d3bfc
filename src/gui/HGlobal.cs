using System;
using System.Runtime.InteropServices;

namespace gui
{
    public static unsafe class HGlobal
    {
        /// <summary>
        /// Frees what Module1.rl allocated
        /// </summary>
        public static void Free(void* p)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }
}
