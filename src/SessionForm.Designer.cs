using AxMSTSCLib;
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace EvleFen
{
    public partial class SessionForm : Form
	{
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;

        private AxMSTSCLib.AxMsRdpClient10 axMsRdpClient101;

        private AxMSTSCLib.AxMsRdpClient10 axMsRdpClient102;

		private AxMsRdpClient9NotSafeForScripting ardp;

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SessionForm));
            this.axMsRdpClient101 = new AxMSTSCLib.AxMsRdpClient10();
            this.axMsRdpClient102 = new AxMSTSCLib.AxMsRdpClient10();
            this.ardp = new AxMsRdpClient9NotSafeForScripting();
            ((System.ComponentModel.ISupportInitialize)(this.axMsRdpClient101)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axMsRdpClient102)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ardp)).BeginInit();
            this.SuspendLayout();
            // 
            // axMsRdpClient101
            // 
            this.axMsRdpClient101.Enabled = true;
            this.axMsRdpClient101.Location = new System.Drawing.Point(0, 0);
            this.axMsRdpClient101.Name = "axMsRdpClient101";
            this.axMsRdpClient101.TabIndex = 0;
            // 
            // axMsRdpClient102
            // 
            this.axMsRdpClient102.Enabled = true;
            this.axMsRdpClient102.Location = new System.Drawing.Point(0, 0);
            this.axMsRdpClient102.Name = "axMsRdpClient102";
            this.axMsRdpClient102.TabIndex = 0;
            // 
            // ardp
            // 
            this.ardp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ardp.Enabled = true;
            this.ardp.Location = new System.Drawing.Point(0, 0);
            this.ardp.Name = "ardp";
            this.ardp.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("ardp.OcxState")));
            this.ardp.Size = new System.Drawing.Size(1264, 681);
            this.ardp.TabIndex = 10;
            this.ardp.OnConnecting += new System.EventHandler(ardp_OnConnecting);
            this.ardp.OnConnected += new System.EventHandler(ardp_OnConnected);
            this.ardp.OnLoginComplete += new System.EventHandler(ardp_OnLoginComplete);
            this.ardp.OnDisconnected += new AxMSTSCLib.IMsTscAxEvents_OnDisconnectedEventHandler(ardp_OnDisconnected);
            this.ardp.OnWarning += new AxMSTSCLib.IMsTscAxEvents_OnWarningEventHandler(ardp_OnWarning);
            this.ardp.OnRemoteDesktopSizeChange += new AxMSTSCLib.IMsTscAxEvents_OnRemoteDesktopSizeChangeEventHandler(ardp_OnRemoteDesktopSizeChange);
            this.ardp.OnConfirmClose += new AxMSTSCLib.IMsTscAxEvents_OnConfirmCloseEventHandler(ardp_OnConfirmClose);
            this.ardp.OnAuthenticationWarningDisplayed += new EventHandler(ardp_OnAuthenticationWarningDisplayed);
		    this.ardp.OnRemoteProgramResult += new IMsTscAxEvents_OnRemoteProgramResultEventHandler(ardp_OnRemoteProgramResult);
		    this.ardp.OnRemoteProgramDisplayed += new IMsTscAxEvents_OnRemoteProgramDisplayedEventHandler(ardp_OnRemoteProgramDisplayed);
   		    this.ardp.OnLogonError += new IMsTscAxEvents_OnLogonErrorEventHandler(ardp_OnLogonError);
		    this.ardp.OnUserNameAcquired += new AxMSTSCLib.IMsTscAxEvents_OnUserNameAcquiredEventHandler(ardp_OnUserNameAcquired);
			this.ardp.OnConnectionBarPullDown += new EventHandler(ardp_OnConnectionBarPullDown);
            this.ardp.Validating += new System.ComponentModel.CancelEventHandler(ardp_Validating);
            // 
            // SessionForm
            // 
            this.AccessibleName = "VeldatoAppSession";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ClientSize = new System.Drawing.Size(1264, 681);
            this.Controls.Add(this.ardp);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SessionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VeldatoApp";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SessionForm_FormClosing);
            this.ResizeBegin += new EventHandler(this.SessionForm_ResizeBegin);
			this.Resize += new EventHandler(this.SessionForm_Resize);
			((System.ComponentModel.ISupportInitialize)(this.axMsRdpClient101)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axMsRdpClient102)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ardp)).EndInit();
            this.ResumeLayout(false);
        }
		public void shellconnect()
		{ 
//the rdp string must be in the form of 
//"redirectclipboard:i:1\r\n" +
//"redirectprinters:i:1\r\n" +
// where "\r\n" appears at the end of each value pair within the string.
ardp.MsRdpClientShell.RdpFileContents = "gatewayhostname:s:connect.gateway.example\r\n" +
"redirectclipboard:i:1\r\n" +
"redirectprinters:i:1\r\n" +
"redirectcomports:i:0\r\n" +
"redirectsmartcards:i:1\r\n" +
"devicestoredirect:s:*\r\n" +
"drivestoredirect:s:*\r\n" +
"redirectdrives:i:1\r\n" +
"session bpp:i:32\r\n" +
"prompt for credentials on client:i:1\r\n" +
"span monitors:i:0\r\n" +
"use multimon:i:0\r\n" +
"remoteapplicationmode:i:1\r\n" +
"allow font smoothing:i:1\r\n" +
"promptcredentialonce:i:1\r\n" +
"videoplaybackmode:i:1\r\n" +
"audiocapturemode:i:1\r\n" +
"gatewayusagemethod:i:1\r\n" +
"gatewayprofileusagemethod:i:1\r\n" +
"gatewaycredentialssource:i:0\r\n" +
"full address:s:connect.gateway.example\r\n" +
"alternate shell:s:||win32calc\r\n" +
"remoteapplicationprogram:s:||win32calc\r\n" +
"remoteapplicationname:s:win32calc\r\n" +
"remoteapplicationcmdline:s:\r\n" +
"workspace id:s:connect.gateway.example\r\n" +
"use redirection server name:i:1\r\n" +
"loadbalanceinfo:s:tsv://MS Terminal Services Plugin.1.VeldatoApp\r\n" +
"alternate full address:s:connect.gateway.example\r\n" +
"signscope:s:Full Address,Alternate Full Address,Use Redirection Server Name,GatewayHostname,GatewayUsageMethod,GatewayProfileUsageMethod,GatewayCredentialsSource,PromptCredentialOnce,Alternate Shell,RemoteApplicationProgram,RemoteApplicationMode,RemoteApplicationName,RemoteApplicationCmdLine,RedirectDrives,RedirectPrinters,RedirectCOMPorts,RedirectSmartCards,RedirectClipboard,DevicesToRedirect,DrivesToRedirect,LoadBalanceInfo\r\n" +
"signature:s:AQABAAEAAADTEQAAMIIRzwYJKoZIhvcNAQcCoIIRwDCCEbwCAQExDzANBglghkgB  ZQMEAgEFADALBgkqhkiG9w0BBwGggg8IMIIDSjCCAjKgAwIBAgIQRK+wgNajJ7qJ  MDmGLvhAazANBgkqhkiG9w0BAQUFADA/MSQwIgYDVQQKExtEaWdpdGFsIFNpZ25h  dHVyZSBUcnVzdCBDby4xFzAVBgNVBAMTDkRTVCBSb290IENBIFgzMB4XDTAwMDkz  MDIxMTIxOVoXDTIxMDkzMDE0MDExNVowPzEkMCIGA1UEChMbRGlnaXRhbCBTaWdu  YXR1cmUgVHJ1c3QgQ28uMRcwFQYDVQQDEw5EU1QgUm9vdCBDQSBYMzCCASIwDQYJ  KoZIhvcNAQEBBQADggEPADCCAQoCggEBAN+v6ZdQCINXtMxiZfaQguzH0yxrMMpb  7NnDfcdAwRgUi+DoM3ZJKuM/IUmTrE4Orz5Iy2Xu/NMhD2XSKtkyj4zl93ewEnu1  lcCJo6m67XMuegwGMoOifooUMM0RoOEqOLl5CjH9UL2AZd+3UWODyOKIYepLYYHs  Umu5ouJLGiifSKOeDNoJjj4XLh7dIN9bxiqKqy69cK3FCxolkHRyxXtqqzTWMIn/  5WgTe1QLyNau7Fqckh49ZLOMxt+/yUFw7BZy1SbsOFU5Q9D8/RhcQPGX69Wam40d  utolucbY38EVAjqr2m7xPi71XAicPNaDaeQQmxkqtilX4+U9m5/wAl0CAwEAAaNC  MEAwDwYDVR0TAQH/BAUwAwEB/zAOBgNVHQ8BAf8EBAMCAQYwHQYDVR0OBBYEFMSn  saR7LHH62+FLkHX/xBVghYkQMA0GCSqGSIb3DQEBBQUAA4IBAQCjGiybFwBcqR7u  KGY3Or+Dxz9LwwmglSBd49lZRNI+DT69ikugdB/OEIKcdBodfpga3csTS7MgROSR  6cz8faXbauX+5v3gTt23ADq1cEmv8uXrAvHRAosZy5Q6XkjEGB5YGV8eAlrwDPGx  rancWYaLbumR9YbK+rlmM6pZW87ipxZzR8srzJmwN0jP41ZL9c8PDHIyh8bwRLtT  cm1D9SZImlJnt1ir/md2cXjbDaJWFBM5JDGFoqgCWjBH4d1QB7wCCZAA62RjYJsW  vIjJEubSfZGL+T0yjWW06XyxV3bqxbYoOb8VZRzI9neWagqNdwvYkQsEjgfbKbYK  7p2CNTUQMIIEkjCCA3qgAwIBAgIQCgFBQgAAAVOFc2oLheynCDANBgkqhkiG9w0B  AQsFADA/MSQwIgYDVQQKExtEaWdpdGFsIFNpZ25hdHVyZSBUcnVzdCBDby4xFzAV  BgNVBAMTDkRTVCBSb290IENBIFgzMB4XDTE2MDMxNzE2NDA0NloXDTIxMDMxNzE2  NDA0NlowSjELMAkGA1UEBhMCVVMxFjAUBgNVBAoTDUxldCdzIEVuY3J5cHQxIzAh  BgNVBAMTGkxldCdzIEVuY3J5cHQgQXV0aG9yaXR5IFgzMIIBIjANBgkqhkiG9w0B  AQEFAAOCAQ8AMIIBCgKCAQEAnNMM8FrlLke3cl03g7NoYzDq1zUmGSXhvb418XCS  L7e4S0EFq6meNQhY7LEqxGiHC6PjdeTm86dicbp5gWAf15Gan/PQeGdxyGkOlZHP  /uaZ6WA8SMx+yk13EiSdRxta67nsHjcAHJyse6cF6s5K671B5TaYucv9bTyWaN8j  KkKQDIZ0Z8h/pZq4UmEUEz9l6YKHy9v6Dlb2honzhT+Xhq+w3Brvaw2VFn3EK6Bl  spkENnWAa6xK8xuQSXgvopZPKiAlKQTGdMDQMc2PMTiVFrqoM7hD8bEfwzB/onkx  Ez0tNvjj/PIzark5McWvxI0NHWQWM6r6hCm21AvA2H3DkwIDAQABo4IBfTCCAXkw  EgYDVR0TAQH/BAgwBgEB/wIBADAOBgNVHQ8BAf8EBAMCAYYwfwYIKwYBBQUHAQEE  czBxMDIGCCsGAQUFBzABhiZodHRwOi8vaXNyZy50cnVzdGlkLm9jc3AuaWRlbnRy  dXN0LmNvbTA7BggrBgEFBQcwAoYvaHR0cDovL2FwcHMuaWRlbnRydXN0LmNvbS9y  b290cy9kc3Ryb290Y2F4My5wN2MwHwYDVR0jBBgwFoAUxKexpHsscfrb4UuQdf/E  FWCFiRAwVAYDVR0gBE0wSzAIBgZngQwBAgEwPwYLKwYBBAGC3xMBAQEwMDAuBggr  BgEFBQcCARYiaHR0cDovL2Nwcy5yb290LXgxLmxldHNlbmNyeXB0Lm9yZzA8BgNV  HR8ENTAzMDGgL6AthitodHRwOi8vY3JsLmlkZW50cnVzdC5jb20vRFNUUk9PVENB  WDNDUkwuY3JsMB0GA1UdDgQWBBSoSmpjBH3duubRObemRWXv86jsoTANBgkqhkiG  9w0BAQsFAAOCAQEA3TPXEfNjWDjdGBX7CVW+dla5cEilaUcne8IkCJLxWh9KEik3  JHRRHGJouM2VcGfl96S8TihRzZvoroed6ti6WqEBmtzw3Wodatg+VyOeph4EYpr/  1wXKtx8/wApIvJSwtmVi4MFU5aMqrSDE6ea73Mj2tcMyo5jMd6jmeWUHK8so/joW  UoHOUgwuX4Po1QYz+3dszkDqMp4fklxBwXRsW10KXzPMTZ+sOPAveyxindmjkW8l  Gy+QsRlGPfZ+G6Z6h7mjem0Y+iWlkYcV4PIWL1iwBi8saCbGS5jN2p8M+X+Q7UNK  EkROb3N6KOqkqm57TH2H3eDJAkSnh6/DNFu0QjCCByAwggYIoAMCAQICEgPorhr2  T+/2q1CjSnY69vFn0jANBgkqhkiG9w0BAQsFADBKMQswCQYDVQQGEwJVUzEWMBQG  A1UEChMNTGV0J3MgRW5jcnlwdDEjMCEGA1UEAxMaTGV0J3MgRW5jcnlwdCBBdXRo  b3JpdHkgWDMwHhcNMTgwOTE3MTIzMDMxWhcNMTgxMjE2MTIzMDMxWjAgMR4wHAYD  VQQDDBUqLmdyb3Vwc2FsZXMuZWF6eS5hcHAwggIiMA0GCSqGSIb3DQEBAQUAA4IC  DwAwggIKAoICAQCvcdGvWpk3SDuoWp5L7QklmNZMMg9qCJWgfMRaQMGkkz4f2vZ0  E/9INiYyebfLsd80qzitNUja+HzQKFdJ4qYbOfcI01JhSL6u0sT58L1JVyOpdiqJ  OMdW7V7Z1ak4HNMZ/vP2iRZEC8thD08Rmd89XWagWMtPIMyUVaTuf55CcFzb+9ex  u+NjxvcKsjB+pY4TTvh8+ZWUgP78FGUmZRm9BhsK3bgjLHW4m4uC03Cvo3MAxHlS  jrdKdh0ho2w72/KDEmNhCnrHL+cxvIxTlbeULtbnRpj2KPQD2kHeQ6YIhXsXFuVN  AegqLOW8CVgm5hpYvR9OpzB4DC6M1Sb+tnKR6UlslpbI9t0f8R5CCCiM44c0HVFT  /rtRWMBiJCsiu9eQJtOep8qqje1hEQa/QXbImv5w7Pjk0lDXw0THwhGTFlB6ldVh  rrEbSLBVGYM9TB7pC64KiA2dqUQ3hxt72dPTJxm3CpNFPoWEaSKLg0rgZnqAysyr  h/6THzH6XOEgJnYW0AgpV0/izA6rYuo133Rt0kXZ34lAfhBeVnF0tcrwo0i6Epkv  S8J0i68RU2thK+MS09WKrDdU3sTCBo0QBHXGLkZwy4AbWCyh9lr2JbZ9n00b6UTg  FSGnshOJ2fjVfYEqMoCQ02J+q6P+sA4HQfX+oDAccKu3+suMrDJ5N5ky5QIDAQAB  o4IDKDCCAyQwDgYDVR0PAQH/BAQDAgWgMB0GA1UdJQQWMBQGCCsGAQUFBwMBBggr  BgEFBQcDAjAMBgNVHRMBAf8EAjAAMB0GA1UdDgQWBBQXdPTIY+pMkiluZsdAB5QG  Sqa16zAfBgNVHSMEGDAWgBSoSmpjBH3duubRObemRWXv86jsoTBvBggrBgEFBQcB  AQRjMGEwLgYIKwYBBQUHMAGGImh0dHA6Ly9vY3NwLmludC14My5sZXRzZW5jcnlw  dC5vcmcwLwYIKwYBBQUHMAKGI2h0dHA6Ly9jZXJ0LmludC14My5sZXRzZW5jcnlw  dC5vcmcvMCwGA1UdEQQlMCOCCiouZWF6eS5hcHCCFSouZ3JvdXBzYWxlcy5lYXp5  LmFwcDCB/gYDVR0gBIH2MIHzMAgGBmeBDAECATCB5gYLKwYBBAGC3xMBAQEwgdYw  JgYIKwYBBQUHAgEWGmh0dHA6Ly9jcHMubGV0c2VuY3J5cHQub3JnMIGrBggrBgEF  BQcCAjCBngyBm1RoaXMgQ2VydGlmaWNhdGUgbWF5IG9ubHkgYmUgcmVsaWVkIHVw  b24gYnkgUmVseWluZyBQYXJ0aWVzIGFuZCBvbmx5IGluIGFjY29yZGFuY2Ugd2l0  aCB0aGUgQ2VydGlmaWNhdGUgUG9saWN5IGZvdW5kIGF0IGh0dHBzOi8vbGV0c2Vu  Y3J5cHQub3JnL3JlcG9zaXRvcnkvMIIBAwYKKwYBBAHWeQIEAgSB9ASB8QDvAHUA  23Sv7ssp7LH+yj5xbSzluaq7NveEcYPHXZ1PN7Yfv2QAAAFl57myzwAABAMARjBE  AiAyYApqhBLZt7IGrxCGAViQCfo2WeSJyo1oh6cByaXeFwIgEt7qyeo6Efo3Pg4w  HOvteVKgnRTf4i+Oz+hpBTDlKPIAdgApPFGWVMg5ZbqqUPxYB9S3b79Yeily3KTD  DPTlRUf0eAAAAWXnubLeAAAEAwBHMEUCIQD8BHPZj9b2xzFLqsulxqKOk1caNIvq  e3szU54o4977vAIgd4fDB3ps4Nq3SJgmx9c8LJFzmGF9neJCwcg+q0Y1D/AwDQYJ  KoZIhvcNAQELBQADggEBAJYwNuaUlVwu7NilltgBLlmgcRP43CQ+QW1Dyl9OosP3  N2K6e5inh6gRr7tiRT+fL0sK/EjP75R4gXaIFH6Kx2EsaUJPrdjbNyHb1hC8R5ZD  ByYD0Y9GssuhgDFJeCBNOvU9IamA932XdDkrlt6uFMrR61hDXzc0e2IxRA6bMZPy  579NZD/u/f84TBvEz++8RVcn59MB/yeLZWYjdTvySzbkol/N8AVYkYtgEwYz661S  y9WbM8RV/ur0q7o2PvbDI/F0vj1Gs9nyC94Lw19OxKE3BAdh9PN2/EQCUkHsIPYo  JLfcEvfqeF/AnqdaCTZAeaLgdIdL2Em2S1dEk6IL7OIxggKLMIIChwIBATBgMEox  CzAJBgNVBAYTAlVTMRYwFAYDVQQKEw1MZXQncyBFbmNyeXB0MSMwIQYDVQQDExpM  ZXQncyBFbmNyeXB0IEF1dGhvcml0eSBYMwISA+iuGvZP7/arUKNKdjr28WfSMA0G  CWCGSAFlAwQCAQUAMA0GCSqGSIb3DQEBAQUABIICAGb+ai8iXVCAtk88Xhvhsxjn  6nJibKrqh4fp0XLNxmvti349zSuVVYmYkLKeTFh7VZFEbOkSa6HhHdbJfq1aEaST  Y9w+LJarEkx5dETWFzqkoDVHROofSTomxky3rRu2kEpm2pp3AJrYrMB41tZtVsyq  fczquzjJWEEkO5DWGYY6vYDSL1oJUBPv5/4GlVW8m2dnpXaHQHlZsnwEmg7pFbcg  v8e3TaSKN6eoLbUZsq3EXzJkCS5S5Sv5jCFO2MS8t8UwUe5urRuW4VhIItN57WmA  xXpW6xdkIxOlj5v+GmlBjP3BD3tKg+6ORxZ4QZ1f94X+HDxcEzpoQ2Hn4bWxNHXU  bAv0sF5GN0/jJry4c3EWMSUHZhOSAr8m0pnQO1BnV8+f/MSGoIi17kRlFizbpnV+  Y0rVzaTpzzQHubF68Vrj5N2lKnqpd7vbiyJX95+JO3y66Mycs+WYxalQD+g/BXWp  xBF78BJ03J9hSxcd8mxrcQyzdXJ4IgdJ1uX/NpwKVxt2flVkDfxejx28xev5iGeG  M5ZmR+F8SGwNgksAhMNlzGM0sWk4KXEimdVCiID9VdriD3WmGglDJ5OF2WCpEFs1  MlIS6N8ssOz2vlNarJrP46iL02M38oTx0ccD4bAhDDeHEnYsiEcX19FabARcvKPQ  JIVrR0sjInORANY8LH2m\r\n" +
"                    ";
        }
        private void ardp_OnAuthenticationWarningDisplayed(object sender, EventArgs e)
		{
			Console.WriteLine("Display authentication warning");
			Console.WriteLine(string.Format("type of sender: {0}", sender.GetType()));
		}
        private void ardp_OnWarning(object sender, IMsTscAxEvents_OnWarningEvent e)
        {
            Console.WriteLine("Display warning");
        }
        private bool ardp_OnConfirmClose(object sender, IMsTscAxEvents_OnConfirmCloseEvent e)
		{
			Console.WriteLine("confirm close");
			return false;
		}
		private void ardp_OnRemoteDesktopSizeChange(object sender, AxMSTSCLib.IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e)
		{
		}
		private FormWindowState lastWindowState = FormWindowState.Normal;
		private void SessionForm_Resize(object sender, EventArgs e)
		{
			Console.WriteLine(string.Format("Resizing: width {0} {1} height {2} {3}", DesktopBounds.Width, Screen.GetBounds(this).Width, DesktopBounds.Height, Screen.GetBounds(this).Height));
			try
			{
				if (this.WindowState != lastWindowState)
				{
					lastWindowState = this.WindowState;
					if (this.WindowState == FormWindowState.Maximized)
					{
						ardp.FullScreen = true;
					        ardp.SyncSessionDisplaySettings();
					}
					if (this.WindowState == FormWindowState.Normal)
					{
					ardp.FullScreen = false;
					        ardp.SyncSessionDisplaySettings();
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(string.Format("an error occured while resizing. {0}", ex));
			}
		}
		private void SessionForm_ResizeBegin(object sender, EventArgs e)
		{
		}
		private void SessionForm_ResizeEnd(object sender, EventArgs e)
		{
		}
		private void ardp_OnAutoReconnected(object sender, EventArgs e)
		{
		}
		private void ardp_OnLogonError(object sender, AxMSTSCLib.IMsTscAxEvents_OnLogonErrorEvent e)
		{
            Console.WriteLine(string.Format("There was an error while logging on: {0}", e));
		}
		private void ardp_OnConnecting(object sender, System.EventArgs e)
		{
			
			Console.WriteLine(string.Format("connecting {0}", e));
		}
		private void ardp_OnConnected(object sender, System.EventArgs e)
        {
			Console.WriteLine(string.Format("Connected to session: {0}",e));
            if (Connection == ConnectionType.remoteapp)
            {
				Console.WriteLine("session type is remoteapp");
                string[] cmdArgs = Environment.GetCommandLineArgs();
				if (cmdArgs.Length > 6)
				{
					string remoteAppParameters = string.Join(" ", cmdArgs, 6, cmdArgs.Length - 6);
					ardp.RemoteProgram2.ServerStartProgram(cmdArgs[5], null, System.IO.Directory.GetParent(cmdArgs[5]).FullName, false, remoteAppParameters, false);
				}
				else if (cmdArgs.Length > 5)
				{
					Console.WriteLine(cmdArgs[5]);
					ardp.RemoteProgram2.ServerStartProgram(cmdArgs[5], null, System.IO.Directory.GetParent(cmdArgs[5]).FullName, false, null, false);
				}
            }
			else
			{
				Console.WriteLine("Rdp_Connected");
			}
		}
		
        
		private void ardp_OnDisconnected(object sender, IMsTscAxEvents_OnDisconnectedEvent e)
        {
			Console.WriteLine(string.Format("Disconnected from host {0}, {1}", e.discReason, e));
			this.Close();
        }
        private void ardp_OnLoginComplete(object sender, System.EventArgs e)
        {
			Console.WriteLine(string.Format("Logged in: {0}", e));
        }
		private void ardp_OnUserNameAcquired(object sender, IMsTscAxEvents_OnUserNameAcquiredEvent e)
        {
			Console.WriteLine(string.Format("Got username {0}, {1}", e.bstrUserName, e));
        }
        private void ardp_Validating(object sender, CancelEventArgs e)
        {
            Console.WriteLine(string.Format("Validating connection {0}", e));
        }
		private void ardp_OnConnectionBarPullDown(object sender, EventArgs e)
		{
			Console.WriteLine(sender.GetType());
		}
		private void ardp_OnRemoteProgramDisplayed(object sender, IMsTscAxEvents_OnRemoteProgramDisplayedEvent e)
        {
			Console.WriteLine("Rdp_Connected");
        }
		private void ardp_OnRemoteProgramResult(object sender, IMsTscAxEvents_OnRemoteProgramResultEvent e)
        {
			Console.WriteLine(string.Format("Attempted to launch {0} with the result {1}", e.bstrRemoteProgram, e.lError));
        }

        private void SessionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult confirmresult = DialogResult.None;
            try
            {
                if (ardp.Connected.ToString() == "1" || ardp.Connected.ToString() == "2")
                {
                    confirmresult = MessageBox.Show("Closing this window will disconnect the current VeldatoApp session.", "Are you sure?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (confirmresult == DialogResult.OK)
                    {
                        ardp.Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error disconnecting from remote desktop. Error:  " + ex.Message, "Error Disconnecting", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            e.Cancel = (confirmresult == DialogResult.Cancel);
        }

    }
}
