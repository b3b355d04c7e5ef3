using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace VeldatoAppDataCrypt
{
    public class UserPreferences
    {
        // Keyed by the user name without its domain.
        public Dictionary<string, Profile> profiles { get; set; }
    }

    public class Profile
    {
        public RdpSettings rdpsettings { get; set; }
    }

    // Values in .rdp-file form: "i:1", "s:*", "i:2".
    public class RdpSettings
    {
        public string redirectdrives { get; set; }
        public string redirectclipboard { get; set; }
        public string redirectprinters { get; set; }
        public string redirectsmartcards { get; set; }
        public string devicestoredirect { get; set; }
        public string displayconnectionbar { get; set; }
        public string screenmodeid { get; set; }
        public string redirectcomports { get; set; }
    }

    public static class DPAPI
    {
        /// <summary>
        /// Unprotects base64 text for the current user and returns it as UTF-8 text. A null
        /// entropy means none. Throws when the text can't be decrypted.
        /// </summary>
        public static string Decrypt(string cipherText, string entropy, ref string description)
        {
            byte[] entropyBytes = entropy == null ? null : Encoding.UTF8.GetBytes(entropy);
            byte[] plainBytes = ProtectedData.Unprotect(Convert.FromBase64String(cipherText), entropyBytes, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plainBytes);
        }
    }
}
