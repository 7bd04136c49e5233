/*
 * Loads a CPU snapshot file into a call tree plus its properties. The private constructor checks
 * the leading format value and walks the header-prefixed records until the end marker. It then
 * hands the collected thread readers, signatures and CPU data to ThreadsLoaderAndMerger. Any
 * exception is kept in LoadingException instead of escaping, and the static loaders turn a stored
 * exception into an error dialog and a null result.
 */
using JetBrains.MelbeTra.Shell.Progress;
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	public class UniversalSnapShotFile
	{
		public readonly SnapShotProperties SnapshotProperties;
		public readonly SnapShotNode RootNode;
		public readonly SnapShotNode FirstThreadNode;

		private readonly Exception LoadingException;

		public static UniversalSnapShotFile LoadWithoutProgressWindow(string filename)
		{
			return LoadWithProgressWindow (NullProgressIndicator.INSTANCE, filename);
		}

		public static UniversalSnapShotFile LoadWithProgressWindow(IProgressIndicator pi, string filename)
		{
			UniversalSnapShotFile snapshot = new UniversalSnapShotFile (pi, filename);

			if (snapshot.LoadingException != null)
			{
				// The exception message is used as a format string, with the file name as its
				// argument.
				MessageBox.Show( string.Format ( snapshot.LoadingException.Message, filename ), "Cannot open snapshot", MessageBoxButtons.OK, MessageBoxIcon.Error );
				return null;
			}

			return snapshot;
		}

		private UniversalSnapShotFile ( IProgressIndicator pi, string filename )
		{
			try
			{
				using(var reader = new BinaryReader( File.OpenRead( filename ) ))
				{
					//assume, that file is loaded totally (work, unless size of their goes higher, then Int.MaxValue)
					pi.Start((int)reader.BaseStream.Length);

					uint formatId = reader.ReadUInt32();
					switch ( formatId )
					{
						case DataFormat.FormatSignature.SIGNATURE:
						{
							ArrayList threadReaders = new ArrayList();

							// The finally block closes every per-thread stream whether merging
							// succeeds or throws; the using block closes the main reader.
							try
							{
								EnvironmentData envData = null;
								CPUEnvironmentData cpuEnvironmentData = null;
								SignatureCollectionData signatureCollectionData = null;

								RecordHeader header;
								// read records from file
								for (;;)
								{
									header = RecordHeader.FromStream(reader);

									switch (header.Type)
									{
										case EndOfDataRecord.RecordType:
											// goto leaves both the switch and the endless loop.
											goto ExitReadRecordLoop; // execute next code

										case EnvironmentRecord.RecordType:
											envData = EnvironmentData.FromStream(reader, header.Version);
											continue;

										case CPUEnvironmentRecord.RecordType:
											cpuEnvironmentData = CPUEnvironmentData.FromStream(reader, header.Version);
											continue;

										case SignatureCollectionRecord.RecordType:
											// The sub-indicator is sized by the record's body
											// length.
											signatureCollectionData = SignatureCollectionData.FromStream(reader, header.Version, 
												new SubProgressIndicator(pi, header.Size));
											continue;

										case CPUThreadRecord.RecordType:
											var threadReader = new ThreadsLoaderAndMerger.ThreadReader();
											threadReader.Version = header.Version;
											// Each thread record gets its own stream positioned at
											// its body, so the merger can read the records
											// independently while the main reader seeks past them.
											threadReader.Reader = new BinaryReader(File.OpenRead(filename));
											threadReader.Reader.BaseStream.Position = reader.BaseStream.Position;
											threadReaders.Add(threadReader);
											reader.BaseStream.Seek(header.Size, SeekOrigin.Current);
											continue;

										default:
											// Unknown record types are skipped by their size, and
											// the loop goes on.
											reader.BaseStream.Seek(header.Size, SeekOrigin.Current);
											break;
									}
								} // end of for(;;)

								ExitReadRecordLoop:;
								
								// ------------------ read section is over, now is merging -----------------------

								SnapshotProperties = new SnapShotProperties(envData, cpuEnvironmentData);

								// Needs a CPU environment record: without one cpuEnvironmentData
								// is null, so this line throws and the exception ends up in
								// LoadingException.
								ThreadsLoaderAndMerger loaderMerger = 
									new ThreadsLoaderAndMerger(pi, (ThreadsLoaderAndMerger.ThreadReader[])threadReaders.ToArray(typeof(ThreadsLoaderAndMerger.ThreadReader)), signatureCollectionData, cpuEnvironmentData.CPUSpeed, cpuEnvironmentData.FirstThreadId);
								FirstThreadNode = loaderMerger.FirstThreadNode;
								RootNode = loaderMerger.RootNode;
							}
							finally
							{
								foreach ( ThreadsLoaderAndMerger.ThreadReader threadReader in threadReaders )
									threadReader.Reader.Close();
							}

							pi.Stop();
							break;
						}

						case DataFormat.MemoryFormatSignature.SIGNATURE:
							throw new ApplicationException ( "Memory universal snapshot file format is not supported yet" );

						// These leading values are rejected with an old-version message.
						case 3213444:
						case 3213445:
						case 3213446:
						case 3213447:
						case 3213448:
						case 3213449:
							throw new ApplicationException ( "Cannot open snapshot because it was saved with an old version of dotTrace (EAP build 114 or earlier)" );

						default:
							throw new ApplicationException ( "File format was not recognized" );
					}
				}
			}
			catch ( Exception e )
			{
				// The exception is stored rather than rethrown, so the constructor completes and
				// the caller inspects LoadingException.
				LoadingException = e;
			}
		}
	}
}
