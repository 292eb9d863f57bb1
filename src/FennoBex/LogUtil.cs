/*
 * Writes log messages to standard output with Console.WriteLine; warnings and errors print exactly
 * as plain log messages do, and an exception prints only its Message.
 */
using System;
using UnityEngine;

namespace FennoBex
{
	public static class LogUtil
	{
		public static void log(object obj, UnityEngine.Object context = null)
		{
			// A null obj throws NullReferenceException here from the ToString call.
			Console.WriteLine(obj.ToString());
		}

		public static void logWarning(object obj, UnityEngine.Object context = null)
		{
			Console.WriteLine(obj.ToString());
		}

		public static void logError(object obj, UnityEngine.Object context = null)
		{
			Console.WriteLine(obj.ToString());
		}

		public static void logException(Exception ex, UnityEngine.Object context = null)
		{
			Console.WriteLine(ex.Message);
		}

		public static void logLine(string msg)
		{
			Console.WriteLine(msg);
		}
	}
}
