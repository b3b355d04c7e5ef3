/*
 * Starts EvleFen.exe under mono once per session, passing a flag, the host, a user name, a
 * DPAPI-protected password and optionally a program path and its arguments. It then polls the
 * child's captured standard output and the X display's window titles until expected lines or
 * windows appear. The static constructor prepares a settings folder that every child inherits
 * through XDG_CONFIG_HOME. The X11 helper sends window-manager close requests and a Return key
 * press to drive the form's dialogs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;

namespace EvleFen.Tests
{
    // Each test starts EvleFen.exe as the README does, under the display that xvfb-run gives, and
    // reads what the program and the stand-in control print.
    public class SessionTests
    {
        const string Host = "host1.corp.example";
        /// <summary>
        /// Holds EvleFen.exe and userpreferences.json, and is each child's working directory.
        /// </summary>
        static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string Password;

        /// <summary>
        /// Runs once before the first test, so the variable set here is already in the environment
        /// that every Session's ProcessStartInfo copies.
        /// </summary>
        static SessionTests()
        {
            // The tests' own settings folder holds userpreferences.json and the user's DPAPI key.
            string config = Path.Combine(Path.GetTempPath(), "evlefen-tests-" + Process.GetCurrentProcess().Id);
            // Naming the folder after this process's id keeps test runs in separate processes from
            // sharing one settings folder.
            Directory.CreateDirectory(Path.Combine(config, "VeldatoApp"));
            File.Copy(Path.Combine(Folder, "userpreferences.json"), Path.Combine(config, "VeldatoApp", "userpreferences.json"), true);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            // Protected with no entropy and the current-user scope, so the child can undo it only
            // if it runs as the same user and also passes null entropy.
            Password = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes("s3cret"), null, DataProtectionScope.CurrentUser));
        }

        [Fact]
        public void DesktopSessionConnectsWithTheProfileAndGateway()
        {
            using (Session session = new Session("0", Host, "alice", Password))
            {
                Assert.True(Until(() => session.Output.Contains("Logged in")), session.Output);
                Assert.Contains("Connect: server host1.corp.example, user alice@corp.example, gateway connect.corp.example as alice@corp.example, password set, drives True, clipboard True, printers False, smart cards False, devices True, ports False, full screen False, remote program False", session.Output);
                Assert.Contains("Connected to session", session.Output);
                // Minimize, then restore, as a window manager marks them: the restore leaves full screen.
                IntPtr window = IntPtr.Zero;
                Assert.True(Until(() => (window = Window("Veldato App: alice on " + Host)) != IntPtr.Zero));
                // Setting _NET_WM_STATE to hidden is how a window manager marks a minimized
                // window.
                Run("xprop", "-id " + window + " -f _NET_WM_STATE 32a -set _NET_WM_STATE _NET_WM_STATE_HIDDEN");
                // Splitting on "Resizing" gives one more part than there are matches, so a length
                // above 2 means at least two resizes were printed.
                Assert.True(Until(() => session.Output.Split(new[] { "Resizing" }, StringSplitOptions.None).Length > 2), session.Output);
                // Removing the state marks the window as restored, which must sync the display
                // with full screen off.
                Run("xprop", "-id " + window + " -remove _NET_WM_STATE");
                Assert.True(Until(() => session.Output.Contains("Sync session display: full screen False")), session.Output);
            }
        }

        [Fact]
        public void RemoteAppSessionStartsTheProgramOnceConnected()
        {
            // Each argument is quoted separately, so "-a" and "b" arrive as two arguments and come
            // back joined by a space; the working folder /apps is the program path's folder.
            using (Session session = new Session("1", Host, "alice@corp.example", Password, "/apps/calc.exe", "-a", "b"))
            {
                Assert.True(Until(() => session.Output.Contains("Logged in")), session.Output);
                Assert.Contains("user alice@corp.example, gateway connect.corp.example as alice@corp.example, password set, drives True", session.Output);
                Assert.Contains("full screen True, remote program True", session.Output);
                Assert.Contains("Start program /apps/calc.exe in /apps with arguments -a b", session.Output);
                Assert.Contains("Attempted to launch /apps/calc.exe with the result 0", session.Output);
            }
            // With the same flag but no program path, the session connects and no program is
            // started.
            using (Session session = new Session("1", Host, "alice", Password))
            {
                Assert.True(Until(() => session.Output.Contains("Logged in")), session.Output);
                Assert.DoesNotContain("Start program", session.Output);
            }
        }

        [Fact]
        public void UserNameWithDomainIsKeptAndPicksTheProfileBeforeIt()
        {
            using (Session session = new Session("0", Host, "alice@other.example", Password))
            {
                Assert.True(Until(() => session.Output.Contains("Logged in")), session.Output);
                Assert.Contains("user alice@other.example, gateway connect.corp.example as alice@other.example, password set", session.Output);
            }
        }

        [Fact]
        public void PasswordThatDoesNotDecryptIsNotSetAndTheSessionGoesOn()
        {
            // This is valid base64, so Convert.FromBase64String accepts it, but
            // ProtectedData.Unprotect throws on it; the program prints the failure and connects
            // without a password.
            using (Session session = new Session("0", Host, "alice", "bm90IGVuY3J5cHRlZA=="))
            {
                Assert.True(Until(() => session.Output.Contains("Logged in")), session.Output);
                Assert.Contains("failed to decrypt password.", session.Output);
                Assert.Contains("password not set", session.Output);
            }
        }

        [Fact]
        public void UserWithNoProfileGetsTheErrorAndNoConnection()
        {
            // bob has no profile, so an error window is expected and Connect must never be
            // reached.
            using (Session session = new Session("0", Host, "bob", Password))
            {
                Assert.True(Until(() => Window("Error Connecting") != IntPtr.Zero), session.Output);
                Assert.DoesNotContain("Connect:", session.Output);
            }
        }

        [Fact]
        public void ClosingAConnectedWindowAsksThenStaysOnCancelAndDisconnectsOnOk()
        {
            using (Session session = new Session("0", Host, "alice", Password))
            {
                IntPtr window = IntPtr.Zero, dialog = IntPtr.Zero;
                Assert.True(Until(() => session.Output.Contains("Logged in") && (window = Window("Veldato App: alice on " + Host)) != IntPtr.Zero), session.Output);
                // The first close request only opens the confirmation dialog; closing that dialog
                // through its close box must leave the session window open.
                X11.Close(window);
                Assert.True(Until(() => (dialog = Window("Are you sure?")) != IntPtr.Zero));
                X11.Close(dialog);
                Assert.True(Until(() => Window("Are you sure?") == IntPtr.Zero));
                X11.Close(window);
                Assert.True(Until(() => (dialog = Window("Are you sure?")) != IntPtr.Zero));
                Assert.DoesNotContain("Disconnected", session.Output);
                // Return presses the dialog's default button, which disconnects; the stub then
                // reports reason 1 and the program exits.
                X11.PressReturn(dialog);
                Assert.True(Until(() => session.Exited), session.Output);
                Assert.Contains("Disconnected from host 1", session.Output);
            }
        }

        /// <summary>
        /// Checks the condition up to 300 times, sleeping 100 ms between checks (about 30 seconds),
        /// and then checks once more, so the result reflects the latest state even when time runs
        /// out.
        /// </summary>
        static bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++) { Thread.Sleep(100); }
            return condition();
        }

        // The id of the top-level window with this title, or zero while there is none.
        static IntPtr Window(string title)
        {
            // xwininfo prints "Window id: 0x" and the hex id, then a space and the quoted name;
            // skipping those 13 characters and splitting at the space leaves the hex digits, so
            // "Window id: 0x1a00005 ..." gives 0x1a00005. An unknown title prints nothing of this
            // to standard output, which gives zero.
            string found = Run("xwininfo", "-name \"" + title + "\"");
            int at = found.IndexOf("Window id: 0x");
            return at < 0 ? IntPtr.Zero : new IntPtr(Convert.ToInt64(found.Substring(at + 13).Split(' ')[0], 16));
        }

        // What an X tool prints.
        static string Run(string tool, string args)
        {
            ProcessStartInfo start = new ProcessStartInfo(tool, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                // Reading to the end before waiting keeps a full output pipe from blocking the
                // tool while WaitForExit waits for it.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        sealed class Session : IDisposable
        {
            private readonly Process process;
            private readonly StringBuilder output = new StringBuilder();

            public Session(params string[] args)
            {
                ProcessStartInfo start = new ProcessStartInfo("mono", "EvleFen.exe " + string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Folder };
                // MONO_IOMAP=all makes Mono match file paths without regard to case and accept
                // backslash separators.
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                process = Process.Start(start);
                // The handler runs on another thread while the test reads Output, so both sides
                // lock the builder; the final null Data at end of stream appends an empty line.
                process.OutputDataReceived += (sender, e) => { lock (output) { output.AppendLine(e.Data); } };
                // Reading starts only here, after the handler is attached, so no early line is
                // lost.
                process.BeginOutputReadLine();
            }

            public string Output { get { lock (output) { return output.ToString(); } } }
            public bool Exited { get { return process.HasExited; } }

            public void Dispose()
            {
                // A session still running after a failed assertion is killed, so no form is left
                // open for later tests.
                if (!process.HasExited) { process.Kill(); }
                process.Dispose();
            }
        }

        // Sends what a window manager and a keyboard would: the close request of a window's close
        // box, and the Return key.
        static class X11
        {
            [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
            [DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
            [DllImport("libX11.so.6")] static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
            [DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xevent);
            [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
            [DllImport("libX11.so.6")] static extern IntPtr XSetErrorHandler(ErrorHandler handler);
            delegate int ErrorHandler(IntPtr display, IntPtr error);
            // A window that has closed by then is no error of the test's: the assertions tell.
            static readonly ErrorHandler ignore = (display, error) => 0;

            public static void Close(IntPtr window)
            {
                // A ClientMessage of WM_PROTOCOLS with WM_DELETE_WINDOW, format 32.
                Send(window, 0, (display, xevent) =>
                {
                    // On 64-bit Xlib each event field takes one long: type (ClientMessage is 33),
                    // serial, send_event, display, window, then message_type at 5, format at 6 and
                    // data.l[0] at 7.
                    xevent[0] = 33;
                    xevent[5] = (long)XInternAtom(display, "WM_PROTOCOLS", false);
                    xevent[6] = 32;
                    xevent[7] = (long)XInternAtom(display, "WM_DELETE_WINDOW", false);
                });
            }

            public static void PressReturn(IntPtr window)
            {
                // A KeyPress: keycode stands beside the state field, then same_screen.
                Send(window, 1, (display, xevent) =>
                {
                    // Type 2 is KeyPress; long 10 holds state in its low half and keycode in its
                    // high half on little-endian, so shifting the keycode of keysym 0xff0d
                    // (Return) by 32 leaves state at zero, and long 11 sets same_screen.
                    xevent[0] = 2;
                    xevent[10] = (long)XKeysymToKeycode(display, new IntPtr(0xff0d)) << 32;
                    xevent[11] = 1;
                });
            }

            /// <summary>
            /// The mask is 0 for the close message and 1 (KeyPressMask) for the key.
            /// </summary>
            static void Send(IntPtr window, long mask, Action<IntPtr, long[]> fill)
            {
                XSetErrorHandler(ignore);
                // A fresh connection to the display named by DISPLAY is opened for each event;
                // XCloseDisplay flushes the queued XSendEvent, so the event goes out before this
                // method returns.
                IntPtr display = XOpenDisplay(null);
                long[] xevent = new long[24];
                xevent[4] = (long)window;
                fill(display, xevent);
                XSendEvent(display, window, true, new IntPtr(mask), xevent);
                XCloseDisplay(display);
            }
        }
    }
}
