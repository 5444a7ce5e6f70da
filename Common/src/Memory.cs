/*
 * Queries physical memory through WMI and fills byte blocks with a value through the C runtime
 * memset.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace Common;

public class Memory
{
    //http://msdn.microsoft.com/en-us/library/1b0yd3zh%28v=VS.80%29.aspx
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr memset(IntPtr dest, int c, int count);

    public static ulong GetFreeSystemMemory()
    {
        var mc = new ManagementObjectSearcher("SELECT FreePhysicalMemory FROM Win32_OperatingSystem");
        foreach (ManagementObject moReturn in mc.Get())
            foreach (PropertyData prop in moReturn.Properties)
                if (prop.Name == "FreePhysicalMemory")
                    return (ulong)prop.Value * 1024;

        throw new Exception("Free Physical Memory cannot be inquired");
    }

    public static ulong GetTotalSystemMemory()
    {
        var mc = new ManagementObjectSearcher("SELECT TotalVisibleMemorySize FROM Win32_OperatingSystem");
        foreach (ManagementObject moReturn in mc.Get())
            foreach (PropertyData prop in moReturn.Properties)
                if (prop.Name == "TotalVisibleMemorySize")
                    return (ulong)prop.Value * 1024;

        throw new Exception("Total Physical Memory cannot be inquired");
    }

    public static unsafe void Memset(byte[] a, byte value, int count)
    {
        // Pinning stops the garbage collector from moving the array while native code writes to
        // it. count must not exceed a.Length, because memset does no bounds check.
        fixed (byte* p = a)
        {
            memset((IntPtr)p, value, count);
        }
    }

    public static void Memset(byte[] a, byte value)
    {
        Memset(a, value, a.Length);
    }

    public static void Memset(IntPtr ptr, byte value, int count)
    {
        // The caller owns ptr and must make sure that count writable bytes lie behind it.
        memset(ptr, value, count);
    }
}
