// Stands in for the Android host (Java.*, Javax.*, Android.Runtime of Mono.Android): not the real thing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Java.Lang
{
    public partial class Object
    {
        static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
        static long nextHandle;
        IntPtr handle;
        public Object() { }
        /// <summary>A token standing for the Java peer; JNIEnv resolves it back to this object.</summary>
        public IntPtr Handle => handle != IntPtr.Zero ? handle : (handle = Register(this));
        /// <summary>
        /// Gives a new empty Class on every call, unlike Java, where getClass names the object's
        /// runtime class.
        /// </summary>
        public Class Class => new Class();
        internal static IntPtr Register(object o) { lock (handles) { var h = (IntPtr)(++nextHandle); handles[h] = o; return h; } }
        internal static object Resolve(IntPtr h) { lock (handles) return h == IntPtr.Zero ? null : handles.TryGetValue(h, out var o) ? o : null; }
        internal static void Release(IntPtr h) { lock (handles) handles.Remove(h); }
        public static implicit operator Object(string s) => s == null ? null : new String(s);
    }
    public sealed partial class Class : Object { }
    public sealed partial class String : Object, ICharSequence
    {
        readonly string value;
        public String(string s) { value = s ?? ""; }
        public override string ToString() => value;
    }
    public partial interface ICharSequence { }
    public partial class Throwable : System.Exception
    {
        public Throwable(string message) : base(message) { }
    }
    public partial class Exception : Throwable
    {
        public Exception(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public partial class IOException : Java.Lang.Exception { public IOException(string m = null) : base(m) { } }
    public partial class FileNotFoundException : IOException { public FileNotFoundException(string m = null) : base(m) { } }

    public partial class File : Java.Lang.Object
    {
        public string Path { get; }
        public File(string path) { Path = path; }
        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child)) { }
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        /// <summary>
        /// CreateDirectory throws where it cannot create the folder, as when a file has the path;
        /// Java's mkdirs returns false.
        /// </summary>
        public bool Mkdirs() { if (Directory.Exists(Path)) return false; Directory.CreateDirectory(Path); return true; }
        public File[] ListFiles() => Directory.Exists(Path) ? Directory.GetFileSystemEntries(Path).Select(p => new File(p)).ToArray() : null;
        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
            if (Directory.Exists(Path) && !Directory.EnumerateFileSystemEntries(Path).Any()) { Directory.Delete(Path); return true; }
            return false;
        }
        public override string ToString() => Path;
    }
}

namespace Java.Net
{
    public partial class UnknownHostException : Java.IO.IOException { }
}

namespace Java.Util
{
    public partial interface IEnumeration
    {
        bool HasMoreElements { get; }
        Java.Lang.Object NextElement();
    }
}

namespace Javax.Crypto
{
    public partial interface ISecretKey
    {
        byte[] GetEncoded();
        string Algorithm { get; }
        string Format { get; }
    }
}

namespace Java.Security
{
    /// <summary>A key store holding secret-key entries, saved as JSON to the stream the caller gives.</summary>
    public partial class KeyStore : Java.Lang.Object
    {
        public static string DefaultType => "BKS";
        readonly Dictionary<string, IEntry> entries = new Dictionary<string, IEntry>();
        bool loaded;
        KeyStore() { }
        /// <summary>
        /// The type is ignored, unlike Java, which throws KeyStoreException for a type no provider
        /// supports.
        /// </summary>
        public static KeyStore GetInstance(string type) => new KeyStore();
        void Check() { if (!loaded) throw new KeyStoreException("Uninitialized keystore"); }
        /// <summary>A null stream makes an empty store, as in Java.</summary>
        public void Load(Stream stream, char[] password)
        {
            // The password is ignored and the stream is plain JSON, unlike Java, which uses the
            // password to check the store's integrity.
            entries.Clear();
            if (stream != null)
                foreach (var e in JsonSerializer.Deserialize<Dictionary<string, string[]>>(stream))
                    entries[e.Key] = new SecretKeyEntry(new RawKey(Convert.FromBase64String(e.Value[0]), e.Value[1]));
            loaded = true;
        }
        public void Store(Stream stream, char[] password)
        {
            Check();
            // Only secret-key entries are written, so other entries vanish after a Store and Load.
            JsonSerializer.Serialize(stream, entries.Where(e => e.Value is SecretKeyEntry).ToDictionary(e => e.Key,
                e => { var k = ((SecretKeyEntry)e.Value).SecretKey; return new[] { Convert.ToBase64String(k.GetEncoded()), k.Algorithm }; }));
        }
        public Java.Util.IEnumeration Aliases() { Check(); return new Enumeration(entries.Keys.ToList()); }
        public IEntry GetEntry(string alias, IProtectionParameter protParam) { Check(); return entries.TryGetValue(alias, out var e) ? e : null; }
        public void SetEntry(string alias, IEntry entry, IProtectionParameter protParam) { Check(); entries[alias] = entry; }
        public void DeleteEntry(string alias) { Check(); entries.Remove(alias); }

        public partial interface IEntry { }
        public partial interface IProtectionParameter { }
        public partial class PasswordProtection : Java.Lang.Object, IProtectionParameter
        {
            /// <summary>
            /// The password is not kept, unlike Java, whose PasswordProtection returns it from
            /// getPassword.
            /// </summary>
            public PasswordProtection(char[] password) { }
        }
        public sealed partial class SecretKeyEntry : Java.Lang.Object, IEntry
        {
            public Javax.Crypto.ISecretKey SecretKey { get; }
            public SecretKeyEntry(Javax.Crypto.ISecretKey secretKey) { SecretKey = secretKey; }
        }
        sealed class RawKey : Java.Lang.Object, Javax.Crypto.ISecretKey
        {
            readonly byte[] bytes;
            public RawKey(byte[] b, string algorithm) { bytes = b; Algorithm = algorithm; }
            public byte[] GetEncoded() => bytes;
            public string Algorithm { get; }
            public string Format => "RAW";
        }
        sealed class Enumeration : Java.Lang.Object, Java.Util.IEnumeration
        {
            readonly List<string> items; int i;
            public Enumeration(List<string> l) { items = l; }
            public bool HasMoreElements => i < items.Count;
            public Java.Lang.Object NextElement() => items[i++];
        }
    }
    public partial class KeyStoreException : Java.Lang.Exception { public KeyStoreException(string m) : base(m) { } }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed partial class GeneratedEnumAttribute : Attribute { }

    public static partial class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    public partial struct JValue
    {
        public readonly IntPtr Handle;
        public JValue(IntPtr handle) { Handle = handle; }
    }

    /// <summary>JNI calls over the stand-in's handles: a method id names a method, found by reflection when called.</summary>
    public static partial class JNIEnv
    {
        static readonly List<string> methods = new List<string> { null };
        public static IntPtr GetMethodID(IntPtr klass, string name, string signature)
        {
            // Class and signature are dropped: CallVoidMethod takes the first public method
            // matching this name in any case and the argument count, where JNI matches the exact
            // signature.
            lock (methods) { methods.Add(name); return (IntPtr)(methods.Count - 1); }
        }
        public static IntPtr NewArray(char[] array) => array == null ? IntPtr.Zero : Java.Lang.Object.Register(array.Clone());
        public static void CopyArray(IntPtr src, char[] dest) { if (Java.Lang.Object.Resolve(src) is char[] a) Array.Copy(a, dest, Math.Min(a.Length, dest.Length)); }
        public static void DeleteLocalRef(IntPtr handle) => Java.Lang.Object.Release(handle);
        public static void CallVoidMethod(IntPtr obj, IntPtr methodId, params JValue[] args)
        {
            var target = Java.Lang.Object.Resolve(obj);
            string name; lock (methods) name = methods[(int)methodId];
            var m = target.GetType().GetMethods().First(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && x.GetParameters().Length == args.Length);
            try { m.Invoke(target, args.Select(a => Java.Lang.Object.Resolve(a.Handle)).ToArray()); }
            catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
