/*
 * Opens a registry hive on the local machine in a requested 32-bit or 64-bit view. OpenBaseKey
 * takes the plain route when the default view is requested or the requested view matches the
 * process's own pointer size. Otherwise, on runtime version 4 or later, it calls the runtime's
 * RegistryKey.OpenBaseKey through reflection. On older runtimes it opens the hive with
 * RegOpenKeyEx and wraps the raw handle in a RegistryKey built through non-public constructors. A
 * failed reflection lookup or native call yields null rather than an exception.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Lantevex.QuataTor.Common.Utilities.Registry
{
    public static class RegistryKeyExtensions
    {
        /// <summary>
        /// Takes RegistryHive as the hive handle, since that enum's values are the predefined hive
        /// handle values; it returns a Win32 error code, zero on success.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Auto)]
        private static extern int RegOpenKeyEx(RegistryHive hKey, string lpSubKey, Int32 ulOptions, int samDesired, out IntPtr phkResult);

        /// <summary>
        /// Bitness is judged from the pointer size of the running process.
        /// </summary>
        private static bool Is32BitOperatingSystem()
        {
            return IntPtr.Size == 4;
        }

        private static bool Is64BitOperatingSystem()
        {
            return IntPtr.Size == 8;
        }

        public static RegistryKey OpenBaseKey(RegistryHive hKey, RegistryViewEx view)
        {
            // No view redirection is needed here, so the hive is opened normally; an empty machine
            // name makes OpenRemoteBaseKey open the local hive.
            if (view == RegistryViewEx.Default || (Is32BitOperatingSystem() && (view == RegistryViewEx.Registry32)) || (Is64BitOperatingSystem() && (view == RegistryViewEx.Registry64)))
                return RegistryKey.OpenRemoteBaseKey(hKey, String.Empty);

            // RegistryView and the matching OpenBaseKey overload are sought by reflection only
            // from runtime version 4; older runtimes fall back to the native call.
            if (Environment.Version.Major >= 4)
                return OpenBaseKeyDotNet4(hKey, view);
            else
                return OpenBaseKeyDotNet2Plus(hKey, view);
        }

        private static RegistryKey OpenBaseKeyDotNet4(RegistryHive hKey, RegistryViewEx view)
        {
            var viewType = typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.RegistryView");
            if (viewType == null) return null;

            // Converts by number, so this relies on the RegistryViewEx values matching those of
            // RegistryView.
            var viewInstance = Enum.ToObject(viewType, (int)view);
            if (viewInstance == null) return null;

            var paramTypes = new[] { typeof(RegistryHive), viewType };
            var method = typeof(RegistryKey).GetMethod("OpenBaseKey", BindingFlags.Static | BindingFlags.Public, null, paramTypes, null);
            if (method == null) return null;

            return (method.Invoke(null, new object[] { hKey, viewInstance })) as RegistryKey;
        }

        private static RegistryKey OpenBaseKeyDotNet2Plus(RegistryHive hKey, RegistryViewEx view)
        {
            IntPtr handle = IntPtr.Zero;
            // Combines a fixed access mask with the numeric view value; any nonzero error code
            // gives null.
            if (RegOpenKeyEx(hKey, String.Empty, 0, 131097 | (int)view, out handle) != 0)
                return null;

            // The key is read-only and owns the handle, so disposing the returned key releases it.
            return CreateRegistryKeyObject(handle, false, true);
        }

        private static RegistryKey CreateRegistryKeyObject(IntPtr handle, bool writable, bool ownsHandle)
        {
            const BindingFlags InstanceMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            // SafeRegistryHandle is looked up by name in the assembly that defines
            // SafeHandleZeroOrMinusOneIsInvalid, and its (IntPtr, bool) constructor is searched
            // among non-public ones too.
            var safeRegistryHandleType = typeof(Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid).Assembly.GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");
            if (safeRegistryHandleType == null) return null;

            var safeRegistryHandleTypes = new[] { typeof(IntPtr), typeof(bool) };
            var safeRegistryHandleConstructor = safeRegistryHandleType.GetConstructor(InstanceMethod, null, safeRegistryHandleTypes, null);
            if (safeRegistryHandleConstructor == null) return null;

            var safeRegistryHandle = safeRegistryHandleConstructor.Invoke(new object[] { handle, ownsHandle });
            if (safeRegistryHandle == null) return null;


            // Uses RegistryKey's constructor that takes the safe handle and a writable flag.
            var registryKeyConstructor = typeof(RegistryKey).GetConstructor(InstanceMethod, null, new[] { safeRegistryHandleType, typeof(bool) }, null);
            if (registryKeyConstructor == null) return null;

            return registryKeyConstructor.Invoke(new object[] { safeRegistryHandle, writable }) as RegistryKey;
        }
    }
}
