// Stand-in for the Remote Desktop ActiveX control (AxMSTSCLib): there is no COM here. This plain
// control connects to nothing: Connect writes what a real client would be told to standard output,
// and the session's events arrive through the form's message loop, as the real control's do.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MSTSCLib;

namespace AxMSTSCLib
{
    public delegate void IMsTscAxEvents_OnDisconnectedEventHandler(object sender, IMsTscAxEvents_OnDisconnectedEvent e);
    public delegate void IMsTscAxEvents_OnWarningEventHandler(object sender, IMsTscAxEvents_OnWarningEvent e);
    public delegate void IMsTscAxEvents_OnRemoteDesktopSizeChangeEventHandler(object sender, IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e);
    public delegate bool IMsTscAxEvents_OnConfirmCloseEventHandler(object sender, IMsTscAxEvents_OnConfirmCloseEvent e);
    public delegate void IMsTscAxEvents_OnRemoteProgramResultEventHandler(object sender, IMsTscAxEvents_OnRemoteProgramResultEvent e);
    public delegate void IMsTscAxEvents_OnRemoteProgramDisplayedEventHandler(object sender, IMsTscAxEvents_OnRemoteProgramDisplayedEvent e);
    public delegate void IMsTscAxEvents_OnLogonErrorEventHandler(object sender, IMsTscAxEvents_OnLogonErrorEvent e);
    public delegate void IMsTscAxEvents_OnUserNameAcquiredEventHandler(object sender, IMsTscAxEvents_OnUserNameAcquiredEvent e);

    public class IMsTscAxEvents_OnDisconnectedEvent
    {
        public int discReason;

        public IMsTscAxEvents_OnDisconnectedEvent(int discReason)
        {
            this.discReason = discReason;
        }
    }

    public class IMsTscAxEvents_OnRemoteProgramResultEvent
    {
        public string bstrRemoteProgram;
        public int lError;

        public IMsTscAxEvents_OnRemoteProgramResultEvent(string bstrRemoteProgram, int lError)
        {
            this.bstrRemoteProgram = bstrRemoteProgram;
            this.lError = lError;
        }
    }

    public class IMsTscAxEvents_OnUserNameAcquiredEvent
    {
        public string bstrUserName;
    }

    public class IMsTscAxEvents_OnWarningEvent { }
    public class IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent { }
    public class IMsTscAxEvents_OnConfirmCloseEvent { }
    public class IMsTscAxEvents_OnRemoteProgramDisplayedEvent { }
    public class IMsTscAxEvents_OnLogonErrorEvent { }

    public class AxMsRdpClient10 : AxMsRdpClient9NotSafeForScripting { }

    /// <summary>
    /// Derives from Control, unlike the real wrapper, which derives from AxHost and hosts the COM
    /// control, so OcxState here is a plain property that nothing reads.
    /// </summary>
    public class AxMsRdpClient9NotSafeForScripting : Control, ISupportInitialize, IMsRdpClientNonScriptable5
    {
        private readonly MsRdpClientAdvancedSettings advancedSettings = new MsRdpClientAdvancedSettings();
        private readonly MsRdpClientRemoteProgram remoteProgram;

        public AxMsRdpClient9NotSafeForScripting()
        {
            // Every ServerStartProgram call raises OnRemoteProgramResult at once with error 0,
            // unlike the real control, where the result comes back from the server.
            remoteProgram = new MsRdpClientRemoteProgram(program => OnRemoteProgramResult?.Invoke(this, new IMsTscAxEvents_OnRemoteProgramResultEvent(program, 0)));
        }

        /// <summary>
        /// Only OnConnecting, OnConnected, OnLoginComplete, OnDisconnected and
        /// OnRemoteProgramResult are ever raised by this stub; the real control also raises the
        /// others as a session runs.
        /// </summary>
        public event EventHandler OnConnecting;
        public event EventHandler OnConnected;
        public event EventHandler OnLoginComplete;
        public event EventHandler OnAuthenticationWarningDisplayed;
        public event EventHandler OnConnectionBarPullDown;
        public event IMsTscAxEvents_OnDisconnectedEventHandler OnDisconnected;
        public event IMsTscAxEvents_OnWarningEventHandler OnWarning;
        public event IMsTscAxEvents_OnRemoteDesktopSizeChangeEventHandler OnRemoteDesktopSizeChange;
        public event IMsTscAxEvents_OnConfirmCloseEventHandler OnConfirmClose;
        public event IMsTscAxEvents_OnRemoteProgramResultEventHandler OnRemoteProgramResult;
        public event IMsTscAxEvents_OnRemoteProgramDisplayedEventHandler OnRemoteProgramDisplayed;
        public event IMsTscAxEvents_OnLogonErrorEventHandler OnLogonError;
        public event IMsTscAxEvents_OnUserNameAcquiredEventHandler OnUserNameAcquired;

        public AxHost.State OcxState { get; set; }
        public string Server { get; set; }
        public string UserName { get; set; }
        public int DesktopWidth { get; set; }
        public int DesktopHeight { get; set; }
        public bool FullScreen { get; set; }
        public string ConnectionBarText { get; set; }
        public bool UseMultimon { get; set; }
        // 0 disconnected, 1 connected, 2 connecting.
        public short Connected { get; private set; }

        public MsRdpClientAdvancedSettings AdvancedSettings { get { return advancedSettings; } }
        public MsRdpClientAdvancedSettings AdvancedSettings4 { get { return advancedSettings; } }
        public MsRdpClientAdvancedSettings AdvancedSettings7 { get { return advancedSettings; } }
        public MsRdpClientAdvancedSettings AdvancedSettings9 { get { return advancedSettings; } }
        public MsRdpClientTransportSettings TransportSettings4 { get; } = new MsRdpClientTransportSettings();
        public MsRdpClientShell MsRdpClientShell { get; } = new MsRdpClientShell();
        public MsRdpClientRemoteProgram RemoteProgram { get { return remoteProgram; } }
        public MsRdpClientRemoteProgram RemoteProgram2 { get { return remoteProgram; } }

        /// <summary>
        /// Returns the control itself, whereas AxHost.GetOcx returns the underlying ActiveX object.
        /// </summary>
        public object GetOcx()
        {
            return this;
        }

        public void BeginInit() { }
        public void EndInit() { }

        public void Connect()
        {
            MsRdpClientAdvancedSettings s = advancedSettings;
            Console.WriteLine(string.Format("Connect: server {0}, user {1}, gateway {2} as {3}, password {4}, drives {5}, clipboard {6}, printers {7}, smart cards {8}, devices {9}, ports {10}, full screen {11}, remote program {12}",
                Server, UserName, TransportSettings4.GatewayHostname, TransportSettings4.GatewayUsername, s.ClearTextPassword == null ? "not set" : "set",
                s.RedirectDrives, s.RedirectClipboard, s.RedirectPrinters, s.RedirectSmartCards, s.RedirectDevices, s.RedirectPorts, FullScreen, remoteProgram.RemoteProgramMode));
            Connected = 2;
            Later(() =>
            {
                OnConnecting?.Invoke(this, EventArgs.Empty);
                Connected = 1;
                OnConnected?.Invoke(this, EventArgs.Empty);
                OnLoginComplete?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Disconnect()
        {
            Connected = 0;
            Later(() => OnDisconnected?.Invoke(this, new IMsTscAxEvents_OnDisconnectedEvent(1)));
        }

        public void SyncSessionDisplaySettings()
        {
            Console.WriteLine(string.Format("Sync session display: full screen {0}", FullScreen));
        }

        private void Later(Action action)
        {
            if (!IsHandleCreated) { CreateHandle(); }
            BeginInvoke(action);
        }
    }
}
