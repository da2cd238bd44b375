/*
 * Opens a native console window through kernel32 calls when the class is first used outside the
 * editor. The static constructor logs at error level, then starts a thread that allocates the
 * console, gets a handle with GetStdHandle and writes five characters to it.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

public static class WindowsConsole
{
    [DllImport("kernel32.dll", EntryPoint = "AllocConsole")]
    private static extern bool AllocConsole();

    [DllImport("kernel32.dll", EntryPoint = "SetConsoleTitle")]
    private static extern bool SetConsoleTitle(string title);

    [DllImport("kernel32.dll", EntryPoint = "WriteConsole")]
    private static extern bool WriteConsole(IntPtr hOutput, string buffer, int charsToWrite, out int charsWritten, IntPtr reserved);

    [DllImport("kernel32.dll", EntryPoint = "GetStdHandle")]
    private static extern IntPtr GetStdHandle(int handleType);

    private static IntPtr outHandle;

    static WindowsConsole()
    {
        Debug.LogError("WindowsConsole class init");

        if(!Application.isEditor)
        {
            // The work runs on a separate thread, so the constructor returns without waiting for
            // it.
            Thread thread = new Thread(() =>
            {
                AllocConsole();
                Debug.LogError("console");
                outHandle = GetStdHandle(-11);
                int charsWritten;
                WriteConsole(outHandle, "hello", 5, out charsWritten, IntPtr.Zero);
                
            });
            thread.Start();
            
        }
    }
}
