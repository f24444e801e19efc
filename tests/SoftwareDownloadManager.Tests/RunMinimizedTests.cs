using System;
using System.Runtime.InteropServices;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    // The /RunMinimized switch, on the command line as the program reads it at its start
    [Collection("Server")]
    public class RunMinimizedTests
    {
        // The arguments of the process that Environment.GetCommandLineArgs gives under Mono
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int iCount, string[] astrArguments);

        [DllImport("libX11.so.6")]
        static extern IntPtr XOpenDisplay(IntPtr pName);
        [DllImport("libX11.so.6")]
        static extern IntPtr XDefaultRootWindow(IntPtr pDisplay);
        [DllImport("libX11.so.6")]
        static extern int XSelectInput(IntPtr pDisplay, IntPtr pWindow, IntPtr pEventMask);
        [DllImport("libX11.so.6")]
        static extern int XSync(IntPtr pDisplay, bool bDiscard);
        [DllImport("libX11.so.6")]
        static extern IntPtr XInternAtom(IntPtr pDisplay, string strName, bool bOnlyIfExists);
        [DllImport("libX11.so.6")]
        static extern int XPending(IntPtr pDisplay);
        [DllImport("libX11.so.6")]
        static extern int XNextEvent(IntPtr pDisplay, long[] alEvent);
        [DllImport("libX11.so.6")]
        static extern int XCloseDisplay(IntPtr pDisplay);

        [Fact]
        public void RunMinimizedAsksTheWindowManagerToIconifyTheWindow()
        {
            // Xvfb has no window manager, which alone would minimize the window and then report it so:
            // the request that it is sent, a client message to the root window, is watched instead
            IntPtr pDisplay = XOpenDisplay(IntPtr.Zero);
            XSelectInput(pDisplay, XDefaultRootWindow(pDisplay), (IntPtr)(1 << 19));
            XSync(pDisplay, false);
            string[] astrArguments = Environment.GetCommandLineArgs();
            mono_runtime_set_main_args(2, new[] { typeof(formMain).Assembly.Location, "/RunMinimized" });
            try
            {
                using (new ProgramRun())
                {
                    // WM_CHANGE_STATE to IconicState; no other window of the start is minimized
                    long lChangeState = (long)XInternAtom(pDisplay, "WM_CHANGE_STATE", false);
                    long[] alEvent = new long[24];
                    int iIconify = 0;
                    while (XPending(pDisplay) > 0)
                    {
                        XNextEvent(pDisplay, alEvent);
                        iIconify += ((int)alEvent[0] == 33 && alEvent[5] == lChangeState && alEvent[7] == 3) ? 1 : 0;
                    }
                    Assert.Equal(1, iIconify);
                }
            }
            finally
            {
                mono_runtime_set_main_args(astrArguments.Length, astrArguments);
                XCloseDisplay(pDisplay);
            }
        }
    }
}
