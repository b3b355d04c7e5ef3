// Stand-in for the Remote Desktop ActiveX control (MSTSCLib): there is no COM here. These objects
// hold the settings the form gives them; only starting a remote program reports and answers.
using System;

namespace MSTSCLib
{
    public interface IMsRdpClientNonScriptable5
    {
        string ConnectionBarText { get; set; }
        bool UseMultimon { get; set; }
    }

    public class MsRdpClientAdvancedSettings
    {
        public string ClearTextPassword { get; set; }
        public int AuthenticationLevel { get; set; }
        public bool ConnectToServerConsole { get; set; }
        public bool EnableCredSspSupport { get; set; }
        public bool EnableAutoReconnect { get; set; }
        public bool SmartSizing { get; set; }
        public bool ConnectionBarShowMinimizeButton { get; set; }
        public bool DisplayConnectionBar { get; set; }
        public int ContainerHandledFullScreen { get; set; }
        public bool RedirectDrives { get; set; }
        public bool RedirectClipboard { get; set; }
        public bool RedirectPrinters { get; set; }
        public bool RedirectSmartCards { get; set; }
        public bool RedirectDevices { get; set; }
        public bool RedirectPorts { get; set; }
    }

    public class MsRdpClientTransportSettings
    {
        public string GatewayHostname { get; set; }
        public string GatewayUsername { get; set; }
        public string GatewayPassword { get; set; }
        public int GatewayCredsSource { get; set; }
        public int GatewayUsageMethod { get; set; }
        public int GatewayProfileUsageMethod { get; set; }
    }

    public class MsRdpClientShell
    {
        public string RdpFileContents { get; set; }
    }

    public class MsRdpClientRemoteProgram
    {
        private readonly Action<string> started;

        public MsRdpClientRemoteProgram(Action<string> started)
        {
            this.started = started;
        }

        public bool RemoteProgramMode { get; set; }

        /// <summary>
        /// Ignores file and both expand flags and launches nothing, unlike the real control, which
        /// asks the server to start the program with them.
        /// </summary>
        public void ServerStartProgram(string program, string file, string workingFolder, bool expandWorkingFolder, string arguments, bool expandArguments)
        {
            Console.WriteLine(string.Format("Start program {0} in {1} with arguments {2}", program, workingFolder, arguments));
            started(program);
        }
    }
}
