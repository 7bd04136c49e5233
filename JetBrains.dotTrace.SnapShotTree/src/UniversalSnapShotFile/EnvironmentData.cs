/*
 * Describes the profiled process's launch environment, read from a snapshot's environment record.
 * FromStream picks a reader by record version and returns null for any version other than 0. The
 * version 0 reader pulls its fields in a fixed order through ReadStrArr and UnicodeStringReader.
 */
using System;
using System.IO;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	public class EnvironmentData
	{
		private readonly string[] myArguments;
		private readonly string myWorkingDirectory;
		private readonly string[] myEnvironmentData;
		private readonly string[] myArchitecture;
		private readonly string[] myMachineName;
		private readonly string[] myNumberOfProcessors;

		private readonly DateTime myStartDate;

		public string[] Arguments
		{
			get
			{
				return myArguments;
			}
		}

		public string WorkingDirectory
		{
			get
			{
				return myWorkingDirectory;
			}
		}

		public string[] Environments
		{
			get
			{
				return myEnvironmentData;
			}
		}

		public string[] Architecture
		{
			get
			{
				return myArchitecture;
			}
		}

		public string[] MachineName
		{
			get
			{
				return myMachineName;
			}
		}

		public string[] NumberOfProcessors
		{
			get
			{
				return myNumberOfProcessors;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return myStartDate;
			}
		}

		public EnvironmentData ( string[] arguments, string workingDirectory, string[] environmentData, string[] architectureData, 
			string[] machineName, string[] numberOfProcessorsData, DateTime startDate )
		{
			myArguments = arguments;
			myWorkingDirectory = workingDirectory;
			myEnvironmentData = environmentData;
			myArchitecture = architectureData;
			myMachineName = machineName;
			myNumberOfProcessors = numberOfProcessorsData;
			myStartDate = startDate;
		}

		public static EnvironmentData FromStream ( BinaryReader rd, uint version )
		{
			switch ( version )
			{
				case 0:
					return FromStreamVersion0 ( rd );
			}

			return null;
		}

		public static EnvironmentData FromStreamVersion0 ( BinaryReader rd )
		{
			// C# evaluates arguments left to right, so this order is the on-disk layout:
			// arguments, working directory, environment, architecture, machine name, processor
			// count, then the start date as Int64 ticks.
			return new EnvironmentData ( ReadStrArr ( rd ), 
				UnicodeStringReader.Read ( rd ),
				ReadStrArr ( rd ),
				ReadStrArr ( rd ),
				ReadStrArr ( rd ),
				ReadStrArr ( rd ),
				new DateTime ( rd.ReadInt64() ) 
			);
		}

		private static string[] ReadStrArr ( BinaryReader rd )
		{
			// Reads an Int16 element count and then that many length-prefixed strings. A count of
			// 0 gives an empty array, and a negative count makes the array creation throw.
			var result = new string[rd.ReadInt16()];
			for ( int i = 0; i < result.Length; ++ i )
				result[i] = UnicodeStringReader.Read ( rd );

			return result;
		}
	}
}
