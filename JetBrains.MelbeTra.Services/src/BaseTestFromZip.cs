using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.ProjectModel.Test;

public abstract class BaseTestFromZip : BaseTestWithEditor
{
	private String myTempDirPath;
	private ArrayList myFiles = new ArrayList();

	/// <summary>
	/// The folder the archive is unpacked to, for the run.
	/// </summary>
	protected String TempDirPath
	{
		get
		{
			return myTempDirPath;
		}
	}

	protected override String LocalTestDataPath
	{
		get
		{
			return myTempDirPath;
		}
	}

	/// <summary>
	/// unpackCmd is a program name, a space, then an argument format in which {0} is the archive
	/// and {1} the target directory. It is split at the first space only, so the arguments may
	/// contain spaces.
	/// </summary>
	public void Run(String sourceZip, String[] libraries, String unpackCmd)
	{
		// GetTempFileName reserves a unique path by creating a file. The file is deleted so the
		// same path can be used as a directory.
		myTempDirPath = Path.GetTempFileName();
		File.Delete(myTempDirPath);
		Directory.CreateDirectory(myTempDirPath);

		String[] commandParts = unpackCmd.Split(new char[]{' '}, 2);
		Process process = new Process();
		process.StartInfo.CreateNoWindow = true;
		process.StartInfo.FileName = commandParts[0];
		process.StartInfo.Arguments = String.Format(commandParts[1], sourceZip, myTempDirPath);
		// If the unpacker cannot start, the run returns without testing anything.
		if (!process.Start())
		{
			Console.WriteLine("Could not start process {0}", process.StartInfo.FileName);
			return;
		}
		process.WaitForExit();

		myFiles.Clear();
		CollectFiles(myTempDirPath);
		// The archive must unpack to "test.sln" at its root. Every .cs file under the directory,
		// at any depth, is passed along.
		DoTestSolution((String[])myFiles.ToArray(typeof(String)), libraries, true);
		Directory.Delete(myTempDirPath, true);
	}

	/// <summary>
	/// One project of the files and libraries; a test that opens the unpacked solution itself does so
	/// here. The engine's test projects always reference mscorlib.
	/// </summary>
	protected virtual void DoTestSolution(String[] fileSet, String[] libraries, bool referenceMsCorLib)
	{
		DoTestSolution(Path.Combine(myTempDirPath, "test.sln"), fileSet, libraries);
	}

	private void CollectFiles(String dir)
	{
		foreach (String file in Directory.GetFiles(dir, "*.cs"))
		{
			myFiles.Add(file);
		}

		foreach (String subDir in Directory.GetDirectories(dir))
		{
			CollectFiles(subDir);
		}
	}
}
