/*
 * Provides a text console for debug output. On Windows it uses kernel32 to reuse the process's
 * console window or create one, then writes with WriteConsole. On other platforms it uses the
 * process's own standard streams. The static constructor runs before any member is first used, so
 * Out and Error are set before the static Write and WriteLine helpers forward to them.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util
{
	internal class ConsoleHelper
	{
		private const string KERNEL32 = "kernel32.dll";
		private const uint ENABLE_PROCESSED_INPUT		= 0x0001;
		private const uint ENABLE_LINE_INPUT			= 0x0002;
		private const uint ENABLE_ECHO_INPUT			= 0x0004;
		private const uint ENABLE_WINDOW_INPUT			= 0x0008;
		private const uint ENABLE_MOUSE_INPUT			= 0x0010;
		private const uint ENABLE_PROCESSED_OUTPUT		= 0x0001;
		private const uint ENABLE_WRAP_AT_EOL_OUTPUT	= 0x0002;
		private const uint STD_INPUT_HANDLE				= 0xfffffff6;
		private const uint STD_OUTPUT_HANDLE			= 0xfffffff5;
		private const uint STD_ERROR_HANDLE				= 0xfffffff4;
		private const uint INVALID_HANDLE_VALUE			= 0xffffffff;

		private static System.IO.TextWriter stdOutWriter = null;
		private static System.IO.TextWriter stdErrWriter = null;


		// INTERFACE
		[DllImport(KERNEL32)]
		private static extern bool AllocConsole();

		[DllImport(KERNEL32)]
		private static extern bool FreeConsole();

		[DllImport(KERNEL32)]
		private static extern uint GetStdHandle(uint nStdHandle);

		[DllImport(KERNEL32)]
		private static extern bool WriteConsole(
				uint   hConsoleOutput,		// HANDLE to a console screen buffer 
				string message,				// message to write to console
				int    nNumberOfCharsToWrite,
				ref int lpNumberOfCharsWritten, 
				IntPtr lpReserved
			);

		[DllImport(KERNEL32)]
		private static extern bool SetConsoleMode(
				uint nConsoleHandle,
				uint dwMode		// handle to a CONSOLE mode value
			);

		[DllImport(KERNEL32)]
		private static extern uint GetConsoleWindow();


		[DllImport(KERNEL32)]
		private static extern bool SetConsoleTitle(string title);


		private static uint hConsoleWindow = 0;


		static ConsoleHelper()
		{
			// Off Windows there is no kernel32: the process's own standard streams do the work.
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				stdOutWriter = System.Console.Out;
				stdErrWriter = System.Console.Error;
				return;
			}
			// Check whether the app had a console
			hConsoleWindow = GetConsoleWindow();
			// A zero window handle means the process has no console yet, so one is allocated and
			// given a title. If a console already exists, it is reused as it is.
			if (hConsoleWindow==0)
			{
				AllocConsole();
				// now this app has a console
				hConsoleWindow = GetConsoleWindow();
				SetConsoleTitle("MelbeTra debug console");
			}

			// initialize console features
			SetConsoleMode( GetStdHandle(STD_ERROR_HANDLE), (ENABLE_PROCESSED_OUTPUT | ENABLE_WRAP_AT_EOL_OUTPUT) );

			// create std.out console
			stdOutWriter = System.IO.TextWriter.Synchronized(new ConsoleHelper.ConsoleTextWriter(GetStdHandle(STD_OUTPUT_HANDLE)));
			// Output and error each get their own writer around the handle from GetStdHandle. Only
			// the error handle had its mode set above, to processed output with wrapping at line
			// end. Each writer is wrapped by TextWriter.Synchronized, so concurrent writes to it
			// are serialized.
			stdErrWriter = System.IO.TextWriter.Synchronized(new ConsoleHelper.ConsoleTextWriter(GetStdHandle(STD_ERROR_HANDLE)));
		}


		/// <summary>
		/// Sends strings straight to a console handle. Only Write(string) and WriteLine(string) are
		/// overridden, and the base TextWriter routes its format overloads into them.
		/// </summary>
		public class ConsoleTextWriter : TextWriter
		{
			private uint hConsoleOutput;        // cached console-output handle

			private static Encoding ourEncoding = new ASCIIEncoding();

			public override Encoding Encoding
			{
				// The reported encoding is ASCII, but Write hands the string to WriteConsole
				// directly and never consults it.
				get { return ourEncoding; }
			}

			internal ConsoleTextWriter(uint hOutput)
			{
				this.hConsoleOutput = hOutput;
			}

			public override void Write(string message)
			{
				int numChars = 0;
				// message must not be null, since its Length is read. Both the count of characters
				// written and the returned success flag are ignored, so a failed write goes
				// unnoticed.
				WriteConsole( this.hConsoleOutput, message, message.Length, ref numChars, System.IntPtr.Zero );
			}

			public override void WriteLine(string message)
			{
				// Appends a bare line feed, not TextWriter.NewLine, and writes everything in a
				// single Write call.
				this.Write(message + '\n');
			}
		}


		public static TextWriter Out
		{
			get
			{
				return stdOutWriter;
			}
		}

		public static TextWriter Error
		{
			get
			{
				return stdErrWriter;
			}
		}

		public static void Write(string message)
		{
			Out.Write(message);
		}

		public static void WriteLine(string message)
		{
			Out.WriteLine(message + '\n');
		}

		public static void Write( string format, params object[] arg )
		{
			// Formatting is done by the TextWriter that Out returns. On Windows the formatted
			// string then reaches ConsoleTextWriter.Write.
			Out.Write(format,arg);
		}

		public static void WriteLine( string format, params object[] arg )
		{
			Out.WriteLine(format,arg);
		}

		public static void Main()
		{
			ConsoleHelper.WriteLine("Hello, world");
			ConsoleHelper.WriteLine("Test");

			while (true) ;
		}
	}
}
