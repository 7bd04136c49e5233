/*
 * Maps numeric function ids from a snapshot to parsed FunctionSignature objects. FromStream reads
 * version 0 as a count followed by id/string pairs, parses every string with one shared extractor,
 * then fills the map. Any other version yields null.
 */
using System;
using System.Collections;
using System.IO;
using JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	internal class SignatureCollectionData
	{
		// map signatures ids to data strucures descriptors (parent ids)

		private readonly Hashtable mySignatureNameToId = new Hashtable();

		/// <summary>
		/// Returns null for an id that was never added.
		/// </summary>
		public FunctionSignature this[ulong id]
		{
			get
			{
				object i = mySignatureNameToId[id];
				return (FunctionSignature)i;
			}
		}

		/// <summary>
		/// Hashtable.Add throws on a duplicate id.
		/// </summary>
		public void Add ( ulong id, FunctionSignature fsig )
		{
			mySignatureNameToId.Add ( id, fsig );
		}

		public static SignatureCollectionData FromStream ( BinaryReader rd, uint version, IProgressIndicator pi )
		{
			switch ( version )
			{
				case 0:
					return FromStreamVersion0 ( rd, pi );
			}

			return null;
		}

		public static SignatureCollectionData FromStreamVersion0 ( BinaryReader rd, IProgressIndicator pi )
		{
			uint count = rd.ReadUInt32();

			// every signature entry holds at least an 8-byte id and a 2-byte string length
			long remaining = rd.BaseStream.Length - rd.BaseStream.Position;
			// For example, 25 bytes left allow at most 2 signatures, so a count of 3 is rejected
			// before any array is allocated.
			if ( count > remaining / 10 )
				throw new ApplicationException ( "Invalid number of signatures" );
			// The progress total is count + 100: one unit per raw entry read, then 100 spread
			// evenly over parsing.
			pi.Start ( (int)count + 100 );

			String[] signatures = new string[count];
			ulong[] signatureIds = new ulong[count];

			// read signatures
			{
				for ( uint i = 0; i < count; i++, pi.Advance(1) )
				{
					signatureIds[i] = rd.ReadUInt64();
					signatures[i] = UnicodeStringReader.Read( rd );
				}
			}

			FunctionSignature[] builtSigs = new FunctionSignature[count];
			{
				StringSigExtractor sigExtractor = new StringSigExtractor();

				double step = 100.0 / count;

				// build objects from them
				for ( uint i = 0; i < count; i++, pi.Advance(step) )
					builtSigs[i] = FunctionSignature.FromString( sigExtractor, signatures[i] );
			}


			pi.Stop();
			SignatureCollectionData collectionData = new SignatureCollectionData();
			for ( uint i = 0; i < count; i ++ )
				collectionData.Add ( signatureIds[i], builtSigs[i] );

			return collectionData;
		}
	}
}
