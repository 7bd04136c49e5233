/*
 * Checks how two CPU thread records from a natively generated file are merged into one call tree.
 * The test opens two independent readers on the file and positions each at the body of one thread
 * record. It registers seven signatures, then runs the loader with a CPU speed of 1000 and first
 * thread id 0 before checking the merged shape.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using NUnit.Framework;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	[TestFixture]
	public class ThreadsMergingTest
	{
		[DllImport ( "JetBrains.dotTrace.Core.ia32.dll", EntryPoint = "?Test_CreateDataFileForMergingTest@@YGPB_WXZ", CharSet = CharSet.Unicode, SetLastError=true )]
		private static extern string CreateDataFileForMergingTest();

		[Test]
		public void Test1()
		{
			// Returns the path of the generated file.
			string fileName = CreateDataFileForMergingTest();

			ThreadsLoaderAndMerger.ThreadReader reader1 = new ThreadsLoaderAndMerger.ThreadReader();
			reader1.Reader = new BinaryReader ( File.OpenRead ( fileName ) );

			// FormatSignature
			Assert.IsTrue ( reader1.Reader.ReadUInt32() == DataFormat.FormatSignature.SIGNATURE );

			// HeaderRecord
			RecordHeader hr1 = RecordHeader.FromStream ( reader1.Reader );
			Assert.IsTrue ( hr1.Type == CPUThreadRecord.RecordType );
			// Setting Version picks the id width before any id is read.
			reader1.Version = hr1.Version;

			ThreadsLoaderAndMerger.ThreadReader reader2 = new ThreadsLoaderAndMerger.ThreadReader();
			reader2.Reader = new BinaryReader ( File.OpenRead ( fileName ) );
			// The second reader skips the first record's body to land on the second record's
			// header.
			reader2.Reader.BaseStream.Position = reader1.Reader.BaseStream.Position + hr1.Size;

			RecordHeader hr2 = RecordHeader.FromStream ( reader2.Reader );
			Assert.IsTrue ( hr2.Type == CPUThreadRecord.RecordType );
			reader2.Version = hr2.Version;

			SignatureCollectionData signatureCollectionData = new SignatureCollectionData();
			// Even ids 0 to 12 map to signatures named "0" to "6", so the checks below can look
			// nodes up by id.
			signatureCollectionData.Add ( 0, new FunctionSignature ( "0", "", "", "", 0, true ) );
			signatureCollectionData.Add ( 2, new FunctionSignature ( "1", "", "", "", 0, true ) );
			signatureCollectionData.Add ( 4, new FunctionSignature ( "2", "", "", "", 0, true ) );
			signatureCollectionData.Add ( 6, new FunctionSignature ( "3", "", "", "", 0, true ) );
			signatureCollectionData.Add ( 8, new FunctionSignature ( "4", "", "", "", 0, true ) );
			signatureCollectionData.Add ( 10, new FunctionSignature ( "5", "", "", "", 0, true ) );
			signatureCollectionData.Add ( 12, new FunctionSignature ( "6", "", "", "", 0, true ) );

			var nullProgress = NullProgressIndicator.INSTANCE;
			ThreadsLoaderAndMerger loaderMerger = new ThreadsLoaderAndMerger ( nullProgress, new ThreadsLoaderAndMerger.ThreadReader[] { reader2, reader1 }, signatureCollectionData, 1000, 0 );

			// after merging

			SnapShotNodeAssert.NodeChildrens ( loaderMerger.RootNode, 1 );
			// The root is expected to have a single thread child that holds calls from both
			// records.
			SnapShotNode threadNode = loaderMerger.RootNode.Children[0];
			SnapShotNodeAssert.NodeChildrens ( threadNode, 3 );

			SnapShotNode node2 = SnapShotNodeAssert.ContainChild ( threadNode, signatureCollectionData[2] );
			// Signature 2 shows 2 calls and has children 6 and 8, each also called twice.
			SnapShotNodeAssert.NodeChildrens ( node2, 2 ); SnapShotNodeAssert.NumOfCall ( node2, 2 );

			SnapShotNode node6 = SnapShotNodeAssert.ContainChild ( node2, signatureCollectionData[6] );
			SnapShotNodeAssert.Leaf ( node6 ); SnapShotNodeAssert.NumOfCall ( node6, 2 );

			SnapShotNode node8 = SnapShotNodeAssert.ContainChild ( node2, signatureCollectionData[8] );
			SnapShotNodeAssert.Leaf ( node8 ); SnapShotNodeAssert.NumOfCall ( node8, 2 );

			SnapShotNode node4 = SnapShotNodeAssert.ContainChild ( threadNode, signatureCollectionData[4] );
			SnapShotNodeAssert.NodeChildrens ( node4, 2 ); SnapShotNodeAssert.NumOfCall ( node4, 2 );
			SnapShotNode node8prime = SnapShotNodeAssert.ContainChild ( node4, signatureCollectionData[8] );
			// Signature 8 is called once under 4 but twice under 2: same-signature nodes merge
			// only under the same parent path.
			SnapShotNodeAssert.Leaf ( node8prime ); SnapShotNodeAssert.NumOfCall ( node8prime, 1 );
			SnapShotNode node10 = SnapShotNodeAssert.ContainChild ( node4, signatureCollectionData[10] );
			SnapShotNodeAssert.Leaf ( node10 ); SnapShotNodeAssert.NumOfCall ( node10, 1 );

			SnapShotNode node12 = SnapShotNodeAssert.ContainChild ( threadNode, signatureCollectionData[12] );
			// Signature 12 is expected as a leaf called once.
			SnapShotNodeAssert.NodeChildrens ( node12, 0 ); SnapShotNodeAssert.NumOfCall ( node12, 1 );
		}
	}
}
