/*
 * Keeps one user session in an Android KeyStore persisted to a private app file. AddCredential
 * packs the session fields into one colon-separated string, stores it as a secret key entry under
 * a fixed alias and saves the file. GetSavedCredential reads the entry back and splits it into
 * fields, and RemoveCredential deletes it. The store, its protection object and the context are
 * static and shared, and each method calls CreateStore itself when the store is not yet set.
 */
using System;
using System.Text;

namespace RalreLor.Droid
{
	public class AndroidKeyChainUtility
{
    static readonly char[] _Password = null;
    /// <summary>
    /// Serialises reading the store file in CreateStore and writing it in _Save, so a load cannot
    /// see a half-written file from a concurrent save.
    /// </summary>
    static readonly object fileLock = new object();
    static Android.Content.Context context;
    static Java.Security.KeyStore ks;
    static Java.Security.KeyStore.PasswordProtection prot;
    const string FileName = "NMLW.Sessions";

    public AndroidKeyChainUtility()
    {
    }
    private static System.IntPtr id_load_Ljava_io_InputStream_arrayC;
    
    static public void CreateStore()
    {
        context = Android.App.Application.Context;
        ks = Java.Security.KeyStore.GetInstance(Java.Security.KeyStore.DefaultType);
        prot = new Java.Security.KeyStore.PasswordProtection(_Password);
        try
        {

            lock (fileLock)
            {
                using (var s = context.OpenFileInput(FileName))
                {
                    ks.Load(s, _Password);
                }
            }

        }
        catch (Java.IO.FileNotFoundException)
        {
            LoadEmptyKeyStore(_Password);
        }

    }
    static public string[] GetSavedCredential()
    {
       
        string[] AccountDetails = new string[] { };
        try
        {
            if (ks == null)
            {
                CreateStore();
            }
            // The alias is "-NMLW"; matching by suffix with ordinal comparison also accepts
            // aliases that carry a prefix before it.
            string myAlias = MakeAlias("NMLW");
            Java.Util.IEnumeration e = ks.Aliases();
            while (e.HasMoreElements)
            {
                var refAlias = e.NextElement().ToString();
                if (refAlias.EndsWith(myAlias, StringComparison.Ordinal))
                {
                    var val = ks.GetEntry(refAlias, prot) as Java.Security.KeyStore.SecretKeyEntry;
                    if (val != null)
                    {
                        AccountDetails = new string[11];
                        var bytes = val.SecretKey.GetEncoded();
                        // Splits on ':' into the fields AddCredential joined, in the same order:
                        // AccessKey, SecretKey, Window, Subscriber, SubscriptionExpires,
                        // StreamingType, BitRate, MemberName, UserName, SubscriberCategory,
                        // AutoRenew.
                        AccountDetails = Encoding.UTF8.GetString(bytes).Split(':');
                        continue;
                    }
                    else
                    {
                        AccountDetails = new String[] { };
                        continue;
                    }
                }
                else
                {
                    AccountDetails = new String[] { };
                    continue;
                }
            }
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine(ex.Message);
            AccountDetails = new String[] { };
        }
        return AccountDetails;
    }

    static public void RemoveCredential()
    {
        try
        {
            // Only non-free users have their entry deleted and the file saved; for free users
            // nothing changes.
            if (Globals.IsFreeUser == false)
            {
                if (ks == null)
                {
                    CreateStore();
                }
                string myAlias = MakeAlias("NMLW");
                ks.DeleteEntry(myAlias);
                _Save();
            }
        }
        catch (System.Exception ex) {
            System.Console.WriteLine(ex.Message);
        }

    }

    /// <summary>
    /// Not wrapped in a try, so exceptions from creating, setting or saving the entry reach the
    /// caller, unlike in the other public methods.
    /// </summary>
    static public void AddCredential(string UserName, SessionModel currentsession)
    {
        RemoveCredential();
        if (ks == null)
        {
            CreateStore();
        }
        string myAlias = MakeAlias("NMLW");
        // Fields are joined with ':', so SubscriptionExpires has its colons replaced by '_' first;
        // e.g. a time of 10:30 becomes 10_30, which keeps the split in GetSavedCredential at
        // eleven fields.
        Java.Security.KeyStore.SecretKeyEntry PasswordEntry = new Java.Security.KeyStore.SecretKeyEntry(new SecretAccount((currentsession.AccessKey + ":" + currentsession.SecretKey + ":" + currentsession.Window.ToString() + ":" + currentsession.Subscriber + ":" + currentsession.SubscriptionExpires.Replace(":", "_") + ":" + currentsession.StreamingType + ":" + currentsession.BitRate + ":" + currentsession.MemberName + ":" + UserName + ":" + currentsession.SubscriberCategory+ ":" + currentsession.AutoRenew)));
        ks.SetEntry(myAlias, PasswordEntry, prot);
        _Save();

    }
    static void _Save()
    {
        lock (fileLock)
        {
            using (var s = context.OpenFileOutput(FileName, Android.Content.FileCreationMode.Private))
            {
                ks.Store(s, _Password);
            }
        }
    }
    static string MakeAlias(string serviceId)
    {
        return "-" + serviceId;

    }
    /// <summary>
    /// Calls KeyStore.load through raw JNI with a null stream handle, which in Java initialises an
    /// empty store; the JNI method ID is looked up only on the first call and cached in the static
    /// field.
    /// </summary>
    static void LoadEmptyKeyStore(char[] password)
    {
        if (id_load_Ljava_io_InputStream_arrayC == System.IntPtr.Zero)
            id_load_Ljava_io_InputStream_arrayC = Android.Runtime.JNIEnv.GetMethodID(ks.Class.Handle, "load", "(Ljava/io/InputStream;[C)V");
        IntPtr native_stream = IntPtr.Zero;
        var native_password = Android.Runtime.JNIEnv.NewArray(password);
        Android.Runtime.JNIEnv.CallVoidMethod(ks.Handle, id_load_Ljava_io_InputStream_arrayC, new Android.Runtime.JValue[] { new Android.Runtime.JValue(native_stream), new Android.Runtime.JValue(native_password) });
        Android.Runtime.JNIEnv.DeleteLocalRef(native_stream);
        if (password != null)
        {
            Android.Runtime.JNIEnv.CopyArray(native_password, password);
            Android.Runtime.JNIEnv.DeleteLocalRef(native_password);
        }
    }

    /// <summary>
    /// Wraps the session text's UTF-8 bytes as a secret key with RAW algorithm and format, so a
    /// plain string can be stored as a KeyStore.SecretKeyEntry and read back with GetEncoded.
    /// </summary>
    class SecretAccount : Java.Lang.Object, Javax.Crypto.ISecretKey
    {
        byte[] bytes;
        public SecretAccount(string sessionText)
        {
            bytes = Encoding.UTF8.GetBytes(sessionText);
        }

        public byte[] GetEncoded()
        {
            return bytes;
        }

        public string Algorithm => "RAW";

        public string Format => "RAW";
    }

}
}
