/*
 * Opens a registry root key on the local machine in a chosen 32-bit or 64-bit registry view.
 * OpenBaseKey compares the requested view with the bitness of the process. On a mismatch it picks
 * one of two routes by runtime version: from .NET 4 it finds the framework's RegistryView and
 * RegistryKey.OpenBaseKey by reflection, otherwise it calls RegOpenKeyEx with the view flag and
 * wraps the raw handle in a RegistryKey through reflected constructors. Both routes return null
 * instead of throwing when a reflected type or member is missing or the native call fails, so
 * callers must check the result.
 */
using System;
using System.Reflection;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.AccessControl;

using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace Lantevex.ShapeChef.Common.Utilities.Registry
{
	public static class RegistryKeyExtensions
	{
		/// <summary>
		/// The hive is passed as the enum value itself, which the native call takes as the
		/// predefined root key handle; the return value is a Win32 error code, with zero meaning
		/// success.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto)]
		private extern static int RegOpenKeyEx(
			RegistryHive hKey,
			string lpSubKey,
			int ulOptions,
			int samDesired,
			out IntPtr phkResult);

		#region Internals

		/// <summary>
		/// Pointer size gives the bitness of the running process: 4 bytes in a 32-bit process, 8 in
		/// a 64-bit one.
		/// </summary>
		private static bool Is32()
		{
			return IntPtr.Size == 4;
		}

		private static bool Is64()
		{
			return IntPtr.Size == 8;
		}

		#endregion Internals

		/// <summary>
		/// Opens a new <see cref="RegistryKey">RegistryKey</see> that represents the requested key on a local machine with the specified registry view.
		/// </summary>
		/// <param name="hKey">The HKEY to open.</param>
		/// <param name="view">The registry view to use.</param>
		/// <returns>The requested registry key.</returns>
		/// <remarks><c>OpenBaseKey</c> equals <see cref="RegistryKey">RegistryKey</see>'s <c>OpenRemoteBaseKey</c> when the specified registry view equals that of the current process.</remarks>
		public static RegistryKey OpenBaseKey(RegistryHive hKey, RegistryViewEx view)
		{
			// No redirection is needed when the view is the default or already matches the
			// process, so the ordinary key is opened; an empty machine name means the local
			// machine.
			if (view == RegistryViewEx.Default || Is32() && view == RegistryViewEx.Registry32 || Is64() && view == RegistryViewEx.Registry64)
			{
				return RegistryKey.OpenRemoteBaseKey(hKey, string.Empty);
			}

			// .NET 4.0 has OpenBaseKey
			if (Environment.Version.Major >= 4)
			{
				return OpenBaseKeyLatest(hKey, view);
			}
			else
			{
				return OpenBaseKeyLegacy(hKey, view);
			}
		}

		#region OpenBaseKey

		private static RegistryKey OpenBaseKeyLatest(RegistryHive hive, RegistryViewEx view)
		{
			// Resolved by name rather than referenced directly, so a runtime without the type
			// yields null instead of a load failure.
			Type type = typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.RegistryView");
			if (type == null)
			{
				return null;
			}
			// The numeric value of view is reused unchanged as a RegistryView value.
			object viewObj = Enum.ToObject(type, (int)view);
			if (viewObj == null)
			{
				return null;
			}

			Type[] paramTypes = new[] { typeof(RegistryHive), type };
			// Only the exact overload OpenBaseKey(RegistryHive, RegistryView) matches; a null
			// result means it is absent.
			MethodInfo method = typeof(RegistryKey).GetMethod("OpenBaseKey", BindingFlags.Public | BindingFlags.Static, null, paramTypes, null);
			if (method == null)
			{
				return null;
			}
			RegistryKey key = method.Invoke(null, new object[] { hive, viewObj }) as RegistryKey;
			return key;
		}

		private static RegistryKey OpenBaseKeyLegacy(RegistryHive hive, RegistryViewEx view)
		{
			IntPtr result;
			// KEY_READ (131097) + view
			if (RegOpenKeyEx(hive, string.Empty, 0, 131097 | (int)view, out result) != 0)
			{
				// Any nonzero error code from the native call ends here with null.
				return null;
			}
			// The key is wrapped read-only and as owner of the handle, so disposing the returned
			// key closes it.
			return ConvertSafeHandle(result, false, true);
		}

		/// <summary>
		/// Builds a RegistryKey around a raw handle in two reflected steps: first a
		/// SafeRegistryHandle from its (IntPtr, bool) constructor, then the RegistryKey constructor
		/// that takes that handle and the writable flag. Non-public constructors are searched too.
		/// </summary>
		private static RegistryKey ConvertSafeHandle(IntPtr hKey, bool writable, bool ownsHandle)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

			SafeHandle handle;
			Type type = typeof(SafeHandleZeroOrMinusOneIsInvalid).Assembly.GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");
			if (type == null)
			{
				return null;
			}
			object[] paramValues = new object[] { hKey, ownsHandle };
			Type[] paramTypes = new[] { typeof(IntPtr), typeof(bool) };
			ConstructorInfo cons = type.GetConstructor(flags, null, paramTypes, null);
			if (cons == null)
			{
				return null;
			}
			handle = cons.Invoke(paramValues) as SafeHandle;
			if (handle == null)
			{
				return null;
			}

			RegistryKey key = null;
			type = typeof(RegistryKey);
			// The handle's runtime type is used so that the constructor lookup matches its exact
			// parameter type.
			paramTypes = new[] { handle.GetType(), typeof(bool) };
			cons = type.GetConstructor(flags, null, paramTypes, null);
			if (cons == null)
			{
				return null;
			}
			key = cons.Invoke(new object[] { handle, writable }) as RegistryKey;
			return key;
		}

		#endregion OpenBaseKey
	}
}
