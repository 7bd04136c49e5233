/*
 * Builds the in-memory call tree from a snapshot's thread records. The constructor groups the
 * record readers by the thread id each one starts with and loads one merged tree per id. It keeps
 * the threads that hold more than one node and hangs them under a synthetic root whose time is
 * their sum. ReadData decodes raw node values, stripping the invalid-time flag and dividing time
 * by the CPU speed. ThreadReader supplies 32- or 64-bit ids depending on the record version.
 */
using JetBrains.MelbeTra.Shell.Progress;
using System;
using System.Collections;
using System.IO;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	#region ThreadsLoaderAndMerger

	internal partial class ThreadsLoaderAndMerger
	{
		// In mask BitMask held ulong or On or Off invalid time profiling mode

		private const ulong MASK_INVALID_TIME = 0x4000000000000000;

		// I know it is not constant, but this really acts as const throuout the all object life.

		private readonly ulong myCPUSpeed;
		private readonly SignatureCollectionData mySignatureCollectionData;
		private readonly IProgressIndicator myProgressIdicator;
		/// <summary>
		/// One shared zero-length array serves every leaf, so leaves do not allocate their own.
		/// </summary>
		private static readonly SnapShotNode[] EmptyChildrenCollection;
		public readonly SnapShotNode RootNode;
		/// <summary>
		/// Stays null when no kept thread has the first thread id.
		/// </summary>
		public readonly SnapShotNode FirstThreadNode;

		public ThreadsLoaderAndMerger( IProgressIndicator pi, ThreadReader[] threadReaders, SignatureCollectionData signatureCollectionData, ulong cpuSpeed, ulong firstThreadId )
		{
			mySignatureCollectionData = signatureCollectionData;
			myCPUSpeed = cpuSpeed;
			myProgressIdicator = pi;

			// load and merge each thread snapshot

			MelbeTra.Util.OneToManyMap combinator = new MelbeTra.Util.OneToManyMap();
			// The first id in each record is its thread id; records with the same id end up in one
			// group.
			foreach ( ThreadReader threadReader in threadReaders )
				combinator.AddValue ( threadReader.ReadId ( myProgressIdicator ), threadReader );

			ArrayList threadNodes = new ArrayList();

			float summaryTime = 0;
			// Starts at 1 to count the synthetic root itself.
			int subTreeSize = 1;
			ThreadReader[] stateReaders;
			foreach ( ulong id in combinator.Keys )
			{
				stateReaders = (ThreadReader[])combinator.GetValues(id).ToArray(typeof(ThreadReader));

				// Reads and discards the next id from each reader in the group, moving each stream
				// past it before the merged load.
				foreach ( ThreadReader reader in stateReaders )
					reader.ReadId ( myProgressIdicator );

				SnapShotNode threadNode = LoadMergedNode ( 0, stateReaders );
				// A thread whose merged tree is a single node is dropped and adds nothing to the
				// root.
				if ( threadNode.SubTreeSize > 1 )
				{
					threadNode.Data.Signature = new FunctionSignature ( id );
					if ( id == firstThreadId )
						FirstThreadNode = threadNode;

					// Resets the thread's time to the sum of its children's times; e.g. time 10
					// with children 3 and 4 becomes 7.
					threadNode.FixTimeToOwnTime ();
					threadNode.Parent = null; // root node
					threadNodes.Add ( threadNode );
					summaryTime += threadNode.Time;
					subTreeSize += threadNode.SubTreeSize;
				}
			}

			ProfData rootNodeData;
			// The synthetic root has zero calls, valid time and the total time of the kept
			// threads.
			rootNodeData.Signature = FunctionSignature.RootSignature;
			rootNodeData.NumberOfCalls = 0;
			rootNodeData.Time = summaryTime;
			rootNodeData.TimeIsValid = true;

			SnapShotNode rootNode = new SnapShotNode ( rootNodeData );
			rootNode.SubTreeSize = subTreeSize;
			rootNode.Children = (SnapShotNode[])threadNodes.ToArray ( typeof(SnapShotNode) );

			foreach ( SnapShotNode node in threadNodes )
				node.Parent = rootNode;

			RootNode = rootNode;
		}

		/// <summary>
		/// Loads one node and, recursively, its whole subtree from a single reader. SubTreeSize
		/// counts the node plus all its descendants, and recursion depth equals tree depth.
		/// </summary>
		private SnapShotNode LoadAloneNode ( ulong fid, ThreadReader reader )
		{
			// Read node attributes

			DataContainer nodeData = ReadData ( reader.Reader );

			// create node

			ProfData data;
			data.TimeIsValid = nodeData.TimeIsValid;
			data.Time = nodeData.Time;
			data.NumberOfCalls = nodeData.NumberOfCalls;
			data.Signature = mySignatureCollectionData[fid];
			// Id 0 may map to no signature; any other unknown id aborts loading.
			if ( fid != 0 && data.Signature == null )
				throw new ApplicationException ( "Unknown function identifier" );

			SnapShotNode node = new SnapShotNode ( data );
			node.Children = nodeData.NumberOfChildren > 0 ? new SnapShotNode[nodeData.NumberOfChildren] : EmptyChildrenCollection;

			// load child nodes

			node.SubTreeSize = 1;

			for ( uint i = 0; i < nodeData.NumberOfChildren; i ++ )
			{
				// Read child info and load it recursively

				SnapShotNode childNode = LoadAloneNode ( reader.ReadId ( myProgressIdicator ), reader );

				childNode.Parent = node;
				node.SubTreeSize += childNode.SubTreeSize;

				// Add child to resulting list

				node.Children[i] = childNode;
			}

			return node;
		}

		/// <summary>
		/// Reads 16 bytes: a UInt32 call count, a UInt64 time and a UInt32 child count.
		/// </summary>
		private DataContainer ReadData ( BinaryReader rd )
		{
			// Read node data

			uint numOfCalls = rd.ReadUInt32();
			ulong time = rd.ReadUInt64();
			uint numOfChildren = rd.ReadUInt32();

			// every child record holds at least a 4-byte id and 16 bytes of node data
			long remaining = rd.BaseStream.Length - rd.BaseStream.Position;
			if ( numOfChildren > remaining / 20 )
				throw new ApplicationException ( "Invalid number of child nodes" );
			
			myProgressIdicator.Advance(16);

			// Bit 62 flags an invalid time and is cleared before conversion. For example,
			// 0x4000000000001388 becomes 5000, and with a CPU speed of 1000 the time is 5.
			bool isTimeValid = (time & MASK_INVALID_TIME) == 0;
			if ( !isTimeValid )
				time &= ~MASK_INVALID_TIME;

			DataContainer result;

			result.TimeIsValid = isTimeValid;
			result.Time = time / (float)myCPUSpeed;
			result.NumberOfCalls = numOfCalls;
			result.NumberOfChildren = numOfChildren;

			return result;
		}

		#region Nested type : ThreadReader

		public class ThreadReader
		{
			private ushort myVersion;

			private ReadIdDelegate myReadId;

			public BinaryReader Reader;

			public delegate ulong ReadIdDelegate ( IProgressIndicator pi );

			public ushort Version
			{
				get
				{
					return myVersion;
				}
				set
				{
					myVersion = value;
					// Version 0 records use 32-bit ids and version 1 uses 64-bit ids. Any other
					// version throws, and Version must be set before ReadId is used.
					switch ( myVersion )
					{
						case 0:
							myReadId = new ReadIdDelegate ( ReadId32 );
							break;
						case 1:
							myReadId = new ReadIdDelegate ( ReadId64 );
							break;
						default:
							throw new ApplicationException ( "Unknown CPU thread record version" );
					}
				}
			}

			public ReadIdDelegate ReadId
			{
				get
				{
					return myReadId;
				}
			}

			private ulong ReadId64 ( IProgressIndicator pi )
			{
				ulong id = Reader.ReadUInt64();
				pi.Advance(8);

				return id;
			}

			/// <summary>
			/// The 32-bit id is widened to ulong, and progress advances by the 4 bytes read.
			/// </summary>
			private ulong ReadId32 ( IProgressIndicator pi )
			{
				uint id = Reader.ReadUInt32();
				pi.Advance(4);

				return id;
			}
		}

		#endregion

		#region Nested type : DataContainer

		/// <summary>
		/// Holds decoded node values before a signature is attached.
		/// </summary>
		private struct DataContainer
		{
			public bool TimeIsValid;
			public float Time;
			public uint NumberOfCalls;
			public uint NumberOfChildren;
		}

		#endregion

		static ThreadsLoaderAndMerger()
		{
			EmptyChildrenCollection = new SnapShotNode[0];
		}
	}

	#endregion
}
