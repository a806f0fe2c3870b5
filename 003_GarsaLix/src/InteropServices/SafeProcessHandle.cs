/*
 * Owns a native handle and closes it through NativeMethods.CloseHandle when the handle is
 * released; the base class treats zero and minus one as invalid, so those values are never closed.
 */
namespace GarsaLix.InteropServices
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    using System.Security.Permissions;
    using System.Runtime.Versioning;
    using Microsoft.Win32;
    using Microsoft.Win32.SafeHandles;
    [SecurityCritical]
    public sealed class SafeProcessHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeProcessHandle()
            : base(ownsHandle: true)
        {
        }
        public SafeProcessHandle(IntPtr handle)
            : base(ownsHandle: true)
        {
            base.SetHandle(handle);
        }
        [SecurityCritical]
        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(this.handle);
        }
        public static SafeProcessHandle InvalidHandle
        {
            // Each read builds a new instance around zero, which the base class counts as invalid.
            get { return new SafeProcessHandle(IntPtr.Zero); }
        }
    }
}
