/*
 * Starts one remote session from command-line arguments. The constructor reads argument 1 to
 * choose desktop or remote-app mode, then passes arguments 2 to 4 (host, user, encrypted password)
 * to one of two launch methods. Each launch method derives a domain from the host, loads the
 * user's profile from a JSON preferences file in the roaming application-data folder, decrypts the
 * password, copies the profile's redirection flags onto ardp, points ardp at a gateway and calls
 * Connect. Later progress arrives through ardp's event handlers: in remote-app mode the connected
 * handler starts the program named in argument 5, and a disconnect closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EvleFen
{
    public partial class SessionForm : Form
	{
        public SessionForm()
        {
            // InitializeComponent has to run first because both launch methods configure ardp,
            // which it creates.
            InitializeComponent();
            // Index 0 is the executable path, so at least five entries are needed; with fewer, the
            // indexing below throws before any connection starts.
            string[] cmdArgs = Environment.GetCommandLineArgs();

            // Only "0" and "1" are recognised. Any other value logs and leaves Connection
            // unchanged, which for a fresh static field is its default, desktop, so the desktop
            // launch below still runs.
            if (cmdArgs[1] == "0")
            { Connection = ConnectionType.desktop; }
            else if (cmdArgs[1] == "1")
            {
                Connection = ConnectionType.remoteapp;
                // In remote-app mode the host form and its taskbar entry are hidden, so only the
                // remote program's own windows are seen.
                this.Opacity = 0;
                ShowInTaskbar = false;
            }
            else { Console.WriteLine("connection type not remoteapp or desktop"); }

            if (Connection == ConnectionType.desktop)
            {
                Console.WriteLine(String.Format(" connection type was desktop, {0}", cmdArgs[1]));
                this.launchRemoteDesktop(cmdArgs[2],cmdArgs[3],cmdArgs[4]);
            }
            else if (Connection == ConnectionType.remoteapp)
            {
                Console.WriteLine(String.Format("Connection type was remote app {0}", cmdArgs[1]));
                this.launchRemoteApp(cmdArgs[2], cmdArgs[3], cmdArgs[4]);
            }
            else { Console.WriteLine("connection type not remoteapp or desktop"); }

        }
		/// <summary>
		/// Static, so every SessionForm in the process shares it; ardp_OnConnected reads it to
		/// decide whether to start a remote program.
		/// </summary>
		private static ConnectionType Connection;
		
		public enum ConnectionType
		{
			desktop,
			remoteapp
		}

		/// <summary>
		/// Any exception from reading preferences, looking up the profile or setting up ardp lands
		/// in the catch at the end, which shows a message box and skips Connect.
		/// </summary>
		private void launchRemoteDesktop(string hostname, string username, string password)
		{
			try
			{
                Console.WriteLine(string.Format("username {0}", username));
				ardp.Server = hostname;
				this.Text = string.Format("Veldato App: {0} on {1}", username, hostname);
				// Everything after the first dot: "rdsh01.corp.example" gives "corp.example". With
				// no dot, IndexOf returns -1, so the whole host name is used.
				string domain = hostname.Substring(hostname.IndexOf('.') + 1);
				Console.WriteLine(string.Format("fqdn {0}", domain));
				VeldatoAppDataCrypt.UserPreferences prefs = Newtonsoft.Json.JsonConvert.DeserializeObject<VeldatoAppDataCrypt.UserPreferences>(System.IO.File.ReadAllText(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"VeldatoApp\userpreferences.json")));
				Console.WriteLine(string.Format(" Path to preferences {0}", System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"VeldatoApp\userpreferences.json")));
				Console.WriteLine(string.Format("Preferences for user {0}",username));
				VeldatoAppDataCrypt.Profile userProfile;
				if (username.Contains("@")) { 
					ardp.UserName = username;
					userProfile = prefs.profiles[username.Split('@')[0]]; 
				}
				else { 
					ardp.UserName = string.Format("{0}@{1}", username, domain);
					userProfile = prefs.profiles[username];
				}
				// On success password now holds plain text and is reused below as the gateway
				// password; on failure it keeps its encrypted text and the launch goes on without
				// ClearTextPassword.
				if(decryptCredential(ref password))
				{
					ardp.AdvancedSettings9.ClearTextPassword = password;
				}
				else
				{
					Console.WriteLine("failed to decrypt password.");
				}

				// Sizes come from the screen the form is on, so the remote desktop matches that
				// monitor's full resolution.
				Size desktopSize = new Size(Screen.GetBounds(this).Width, Screen.GetBounds(this).Height);
				// The remote-app path sets this to 2 instead.
				ardp.AdvancedSettings9.AuthenticationLevel = 1;
				ardp.AdvancedSettings4.ConnectToServerConsole = false;
				ardp.AdvancedSettings9.EnableCredSspSupport = true;
				ardp.AdvancedSettings9.EnableAutoReconnect = true;
				ardp.AdvancedSettings9.SmartSizing = true;
				ardp.AdvancedSettings9.ConnectionBarShowMinimizeButton = false;
				ardp.DesktopWidth = Screen.GetBounds(this).Width;
				ardp.DesktopHeight = Screen.GetBounds(this).Height;
				ardp.MaximumSize = desktopSize;
				MSTSCLib.IMsRdpClientNonScriptable5 clientNS = (MSTSCLib.IMsRdpClientNonScriptable5)ardp.GetOcx();
				clientNS.ConnectionBarText = String.Format("Veldato App: {0} on {1}", username, hostname);
				///CLIENT SETTINGS
				if (userProfile.rdpsettings.redirectdrives == "i:1")
				{
					// Profile values keep the RDP-file type prefix, so only the exact text "i:1"
					// turns a redirection on; any other value, null included, turns it off. The
					// checks below follow the same rule, except devicestoredirect, which must be
					// "s:*".
					ardp.AdvancedSettings9.RedirectDrives = true;
				}
				else
				{
					ardp.AdvancedSettings9.RedirectDrives = false;
				}

				if (userProfile.rdpsettings.redirectclipboard == "i:1")
				{ ardp.AdvancedSettings9.RedirectClipboard = true; }
				else
				{
					ardp.AdvancedSettings9.RedirectClipboard = false;
				}
				if (userProfile.rdpsettings.redirectprinters == "i:1")
				{ ardp.AdvancedSettings9.RedirectPrinters = true; }
				else
				{
					ardp.AdvancedSettings9.RedirectPrinters = false;
				}
				if (userProfile.rdpsettings.redirectsmartcards == "i:1")
				{ ardp.AdvancedSettings9.RedirectSmartCards = true; }
				else
				{
					ardp.AdvancedSettings9.RedirectSmartCards = false;
				}
				if (userProfile.rdpsettings.devicestoredirect == "s:*")
				{ ardp.AdvancedSettings9.RedirectDevices = true; }
				else
				{
					ardp.AdvancedSettings9.RedirectDevices = false;
				}
                if (userProfile.rdpsettings.displayconnectionbar == "i:1")
                { ardp.AdvancedSettings9.DisplayConnectionBar = true; }
                else
                { ardp.AdvancedSettings9.DisplayConnectionBar = false; }
				// "i:2" starts the session full screen; any other value leaves the form in a
				// normal window.
				if (userProfile.rdpsettings.screenmodeid == "i:2")
				{
					ardp.FullScreen = true;
				}
				else
				{
				this.WindowState = FormWindowState.Normal;
				}
				if (userProfile.rdpsettings.redirectcomports == "i:1")
				{
					ardp.AdvancedSettings9.RedirectPorts = true;
				}
				else
				{
					ardp.AdvancedSettings9.RedirectPorts = false;
				}
				// The gateway name is built from the derived domain: "corp.example" gives
				// "connect.corp.example".
				ardp.TransportSettings4.GatewayHostname = String.Format("connect.{0}", domain);
				ardp.TransportSettings4.GatewayUsername = ardp.UserName;
				ardp.TransportSettings4.GatewayPassword = password;
				// These three values are the same ones shellconnect writes as
				// gatewaycredentialssource, gatewayusagemethod and gatewayprofileusagemethod.
				ardp.TransportSettings4.GatewayCredsSource = 0;
				ardp.TransportSettings4.GatewayUsageMethod = 1;
				ardp.TransportSettings4.GatewayProfileUsageMethod = 1;
				ardp.Connect();
			}
			catch (Exception ex)
			{
				MessageBox.Show(String.Concat("Error connecting to remote desktop ", hostname, " Error:  ", ex), "Error Connecting", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}

		}

		/// <summary>
		/// Follows the same steps as launchRemoteDesktop, but without the window title, connection
		/// bar text or screen-mode setting, and it switches ardp into remote-program mode instead.
		/// </summary>
		private void launchRemoteApp(string hostname, string username, string password)
		{
			try
			{
				ardp.Server = hostname;
				string domain = hostname.Substring(hostname.IndexOf('.') + 1);
				Console.WriteLine(string.Format("fqdn {0}", domain));
				VeldatoAppDataCrypt.UserPreferences prefs = Newtonsoft.Json.JsonConvert.DeserializeObject<VeldatoAppDataCrypt.UserPreferences>(System.IO.File.ReadAllText(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"VeldatoApp\userpreferences.json")));
				Console.WriteLine(string.Format(" Path to preferences {0}", System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"VeldatoApp\userpreferences.json")));
				Console.WriteLine(string.Format("Preferences for user {0}", username));
				VeldatoAppDataCrypt.Profile userProfile;
				if (username.Contains("@"))
				{
					ardp.UserName = username;
					userProfile = prefs.profiles[username.Split('@')[0]];
				}
				else
				{
					ardp.UserName = string.Format("{0}@{1}", username, domain);
					userProfile = prefs.profiles[username];
				}
				if (decryptCredential(ref password))
				{
					ardp.AdvancedSettings9.ClearTextPassword = password;
				}
				else
				{
					Console.WriteLine("failed to decrypt password.");
				}

				ardp.AdvancedSettings9.AuthenticationLevel = 2;
				ardp.AdvancedSettings4.ConnectToServerConsole = false;
				ardp.AdvancedSettings7.EnableCredSspSupport = true;

				// The form handles full-screen changes itself, in SessionForm_Resize.
				ardp.AdvancedSettings.ContainerHandledFullScreen = 1;
				MSTSCLib.IMsRdpClientNonScriptable5 clientNS = (MSTSCLib.IMsRdpClientNonScriptable5)ardp.GetOcx();
				// Multiple monitors are used only when more than one screen is attached.
				if (Screen.AllScreens.Length > 1)
				{ clientNS.UseMultimon = true; }
				else
				{ clientNS.UseMultimon = false; }
				// Full screen is forced here, whatever the profile says; SessionForm_Resize later
				// toggles it as the window state changes.
				ardp.RemoteProgram.RemoteProgramMode = true;
				ardp.FullScreen = true;
				Size desktopSize = new Size(Screen.GetBounds(this).Width, Screen.GetBounds(this).Height);
				ardp.DesktopWidth = Screen.GetBounds(this).Width;
				ardp.DesktopHeight = Screen.GetBounds(this).Height;
				ardp.MaximumSize = desktopSize;

				///CLIENT SETTINGS
				if (userProfile.rdpsettings.redirectdrives == "i:1")
				{
					ardp.AdvancedSettings9.RedirectDrives = true;
				}
				else
				{
					ardp.AdvancedSettings9.RedirectDrives = false;
				}

				if (userProfile.rdpsettings.redirectclipboard == "i:1")
				{ ardp.AdvancedSettings9.RedirectClipboard = true; }
				else
				{
					ardp.AdvancedSettings9.RedirectClipboard = false;
				}
				if (userProfile.rdpsettings.redirectprinters == "i:1")
				{ ardp.AdvancedSettings9.RedirectPrinters = true; }
				else
				{
					ardp.AdvancedSettings9.RedirectPrinters = false;
				}
				if (userProfile.rdpsettings.redirectsmartcards == "i:1")
				{ ardp.AdvancedSettings9.RedirectSmartCards = true; }
				else
				{
					ardp.AdvancedSettings9.RedirectSmartCards = false;
				}
				if (userProfile.rdpsettings.devicestoredirect == "s:*")
				{ ardp.AdvancedSettings9.RedirectDevices = true; }
				else
				{
					ardp.AdvancedSettings9.RedirectDevices = false;
				}
				if (userProfile.rdpsettings.redirectcomports == "i:1")
				{
					ardp.AdvancedSettings9.RedirectPorts = true;
				}
				else
				{
					ardp.AdvancedSettings9.RedirectPorts = false;
				}
				ardp.TransportSettings4.GatewayHostname = String.Format("connect.{0}", domain);
				ardp.TransportSettings4.GatewayUsername = ardp.UserName;
				ardp.TransportSettings4.GatewayPassword = password;
				ardp.TransportSettings4.GatewayCredsSource = 0;
				ardp.TransportSettings4.GatewayUsageMethod = 1;
				ardp.TransportSettings4.GatewayProfileUsageMethod = 1;
				Console.WriteLine(String.Format(" connection info {0} {1} {2} {3}", ardp.UserName, ardp.Server, ardp.TransportSettings4.GatewayHostname, ardp.TransportSettings4.GatewayUsername));
				// Connect returns before the session is up; ardp_OnConnected then starts argument
				// 5, e.g. "C:\Apps\tool.exe -a -b" as arguments 5 to 7 runs tool.exe in C:\Apps
				// with "-a -b".
				ardp.Connect();
			}
			catch (Exception ex)
			{
				MessageBox.Show(String.Concat("Error connecting to remote application ", hostname, " Error:  ", ex), "Error Connecting", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		private void connectd()
		{
		}
		/// <summary>
		/// Returns true and replaces the caller's string with the decrypted text only when Decrypt
		/// succeeds; on any exception the string is left unchanged and false is returned.
		/// </summary>
		private bool decryptCredential(ref string securestring)
		{
			string entropy = null;
			string description = "Password";
			try
			{
				securestring = VeldatoAppDataCrypt.DPAPI.Decrypt(securestring, entropy, ref description);
				return true;
			}
			catch (Exception ex)
			{
				// Logs the outer message first, then each inner exception's message in turn, until
				// InnerException is null.
				for (Exception inner = ex; inner != null; inner = inner.InnerException)
				{
					Console.WriteLine(inner.Message);
				}
				return false;
			}
			
		}
        private void disconnectButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Connected is compared as text; values 1 and 2 count as a live session, and any
                // other value skips Disconnect.
                if (ardp.Connected.ToString() == "1" || ardp.Connected.ToString() == "2")
                {
                    ardp.Disconnect();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error disconnecting from remote desktop. Error:  " + ex.Message, "Error Disconnecting", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
