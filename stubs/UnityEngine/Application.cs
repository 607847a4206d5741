// Stand-in for Unity's Application, SystemInfo and Debug: not the engine, only what the library and its
// host call, answered from this machine.
namespace UnityEngine
{
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Security.Cryptography;
	using System.Text;

	public enum RuntimePlatform
	{
		LinuxPlayer,
		IPhonePlayer
	}

	public static class Application
	{
		/// <summary>
		/// Set by the host to a folder that exists.
		/// </summary>
		public static string persistentDataPath = string.Empty;
		public static bool isMobilePlatform = false;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static readonly bool isEditor = false;
		public static readonly string productName = Assembly.GetEntryAssembly().GetName().Name;
		public static readonly string unityVersion = "stand-in-1.0";
	}

	public static class SystemInfo
	{
		public static readonly string deviceUniqueIdentifier = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", string.Empty);
		public static readonly string operatingSystem = RuntimeInformation.OSDescription;
		public static readonly string deviceModel = RuntimeInformation.OSArchitecture.ToString();
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Console.WriteLine(format, args);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Console.WriteLine("Warning: " + format, args);
		}
	}
}
