using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;
using JetBrains.MelbeTra.Util;

namespace MelbeTra
{
	/**
	 * Build process has finished.
	 * 
	 * @param exitCode Build process exit code.
	 **/
	public delegate void BuildProcessFinishHandler( int exitCode );

	/**
	 * Provides static method that launches a new NAnt build process.
	 **/
	public class NantBuildLauncher
	{
		// Only one build process at a time.
		private static Process buildProcess = null;
		// Monitor used for thread synchronization.
		private static Object sync = new Object();

		public static event BuildProcessFinishHandler buildFinished;

		/**
		 * Launches a new NAnt build process. The new process output
		 * stream is redirected. NAnt build output is processed by
		 * BuildListener.Run method. Note that only one
		 * build is allowed and launching a new build before
		 * the previous one finishes will display an error message.
		 * 
		 * @param target NAntTarget describing how to build.
		 * @param async Passed on to BuildListener.Run; if true, the NAnt pane
		 *        is cleared before the build starts.
		 **/
		public static void LaunchBuild(NantTarget target, bool async)
		{
			//Build command-line
			StringBuilder sb = new StringBuilder();
			// These are the target's own properties or the shared global table; each row becomes a
			// -D:name=value definition.
			PropertiesTable properties = target.Properties;
			sb.Append(" -buildfile:" + QuoteArgument(target.BuildFile));
			// An empty target name leaves out the target argument; a null name would throw here.
			if (!target.Name.Equals("")) sb.Append(" " + QuoteArgument(target.Name));
			foreach (System.Data.DataRow row in properties.Rows)
			{
				String propName = (String)row["Name"];
				String propValue = (String)row["Value"];
				sb.Append(" -D:"+ QuoteArgument(propName +"=" + propValue));
			}

			// The working directory is the build file's folder, so relative paths in the build
			// file resolve against it.
			LaunchBuild(Options.NAntPath, sb.ToString(), Path.GetDirectoryName(target.BuildFile), async);
		}

		/**
		 * Quotes a value so that it is passed as a single command-line argument.
		 **/
		private static String QuoteArgument(String value)
		{
			if (value == null) value = "";
			// Backslashes before a quote are doubled and the quote is escaped, following the
			// Windows command-line parsing rules. For example a\" becomes a\\\".
			value = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
			// Trailing backslashes are doubled so that they do not escape the closing quote. For
			// example C:\dir\ becomes "C:\dir\\".
			value = Regex.Replace(value, "(\\\\+)$", "$1$1");
			return "\"" + value + "\"";
		}
	
		/// <summary>
		/// At most one build process exists at a time. The buildProcess field is the only busy
		/// flag, and it is reset by BuildFinished, TerminateBuild or a failed start.
		/// </summary>
		private static void LaunchBuild( string nantPath, string nantArgs, string workingDirectory, bool async)
		{
			lock (sync)
			{
				// Only one build at the same time.
				if (buildProcess!=null)
				{
					MessageBox.Show("Build is still in progress, can't launch new build!");
					return;
				}

				buildProcess = new Process();

				buildProcess.StartInfo.FileName = nantPath;
				buildProcess.StartInfo.Arguments = nantArgs;
				buildProcess.StartInfo.WorkingDirectory = workingDirectory;
				buildProcess.StartInfo.UseShellExecute = false;
				buildProcess.StartInfo.CreateNoWindow = true;
				// Both streams are redirected, so the listener must drain them or the child
				// process can block on a full pipe.
				buildProcess.StartInfo.RedirectStandardOutput = true;
				buildProcess.StartInfo.RedirectStandardError = true;

				// Clear nant pane to get ready for new output
				if (async)
				{
					NantBuildManager.ClearNantPane();
				}

				try
				{
					buildProcess.Start();
				}
				catch(System.ComponentModel.Win32Exception e)
				{
					MessageBox.Show("Cannot spawn build process. Details:" + e, "NAnt build");
					// Resets the busy flag so that a failed start does not block every later
					// build.
					buildProcess=null;
					return;
				}
				BuildListener.Run(buildProcess, async);
			}
		}

		/**
		 * Method called when the build process ends.
		 **/
		public static void BuildFinished(int exitCode)
		{
			// Runs outside the lock. Throws NullReferenceException if no handler is subscribed,
			// although both static constructors subscribe one.
			buildProcess=null;
			buildFinished(exitCode);
		}

		/**
		 * Terminates the current build if it is running. Does nothing otherwise.
		 **/
		public static void TerminateBuild()
		{
			lock (sync)
			{
				if (buildProcess!=null)
				{
					try
					{
						// Kill can throw if the process has already exited. The finally still
						// clears the flag, but the exception propagates.
						buildProcess.Kill();
					}
					finally
					{
						buildProcess = null;
					}
				}
			}
		}
	}
}
