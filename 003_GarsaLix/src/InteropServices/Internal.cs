using System;
using GarsaLix.Linq;
using System.Windows;
using System.Windows.Interop;

namespace GarsaLix.InteropServices
{
    /// <summary>
    /// Fields follow the Win32 order. Right and Bottom are edge coordinates, not width and height.
    /// </summary>
    internal struct RECT
    {
        public int Left, Top, Right, Bottom;
    }

    /// <summary>
    /// Window enumeration callback. Returning false stops the enumeration early.
    /// </summary>
    internal delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

    /// <summary>
    /// Bits for the flags member of a window placement structure. Combine them with bitwise or.
    /// </summary>
    [Flags]
    internal enum PlacementFlags : uint
    {
        /// <summary>
        /// If the calling thread belongs to a process that is not idle (as specified by GetProcessIsIdle) 
        /// and the showCmd member is SW_SHOWMINIMIZED, the minimized window is restored to its maximized position, 
        /// but is not activated. By default, a minimized window restores to its original position when the user restores it. 
        /// This value is only valid when used with the SW_SHOWMINIMIZED value for the showCmd member.
        /// </summary>
        WPF_SETMINPOSITION = 0x0001,

        /// <summary>
        /// If the calling thread belongs to a process that is not idle (as specified by GetProcessIsIdle) 
        /// and the showCmd member is SW_SHOWMINIMIZED, the window is restored to its maximized position, 
        /// but is not activated.
        /// </summary>
        WPF_RESTORETOMAXIMIZED = 0x0002,

        /// <summary>
        /// If the calling thread belongs to a different thread than the one that created the window, 
        /// the system posts the request to the thread that created the window, and returns immediately; 
        /// it does not wait for the request to finish. If this flag is not set, the system sends the request 
        /// to the thread that created the window, and does not return until the request is finished. 
        /// When setting window placement, always set this flag to prevent thread deadlocks that can occur if any of the 
        /// functions in the placement sequence wait for a window that is on the same thread.
        /// </summary>
        WPF_ASYNCWINDOWPLACEMENT = 0x0004
    }

    /// <summary>
    /// Rights requested when opening a process handle. Combine only the ones the later calls need.
    /// </summary>
    [Flags]
    public enum ProcessAccessFlags
    {
        // All of the access rights below combined.
        AllAccess = 0x0010067B,

        // Required to create a thread.
        CreateThread = 0x0002,

        // Required to duplicate a handle using DuplicateHandle.
        DuplicateHandle = 0x0040,

        // Required to retrieve certain information about a process, 
        // such as its token, exit code, and priority class
        QueryInformation = 0x0400,

        // Required to set certain information about a process, 
        // such as its priority class.
        SetInformation = 0x0200,

        // Required to terminate a process using TerminateProcess.
        Terminate = 0x0001,

        // Required to perform an operation on the address space of a process 
        // (see VirtualProtectEx and WriteProcessMemory).
        VMOperation = 0x0008,

        // Required to read memory in a process using ReadProcessMemory.
        VMRead = 0x0010,

        // Required to write to memory in a process using WriteProcessMemory.
        VMWrite = 0x0020,

        // Required to wait for the process to terminate using the wait functions.
        Synchronize = 0x00100000
    }

    /// <summary>
    /// PROCESS_NAME_NATIVE yields a device path such as \Device\HarddiskVolume2\..., which
    /// GetDosPath can map back to a drive letter path.
    /// </summary>
    public enum QueryFullProcessImageNameFlags
    {
        PROCESS_NAME_WIN32 = 0x00000000,
        PROCESS_NAME_NATIVE = 0x00000001
    }
}
