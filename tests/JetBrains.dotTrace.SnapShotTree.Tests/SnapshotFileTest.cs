/*
 * Loads hand-built snapshot files through the program's own loader, then checks the call tree's
 * times, call counts and parent links, and how signature strings parse. Each test writes its bytes
 * with Write into the temp file made in SetUp, using Header and thread records from
 * SnapshotWriter. It then calls Load, which runs the real loader while a timer closes any dialog
 * and notes its caption. TearDown deletes the file and clears the captions, so each test sees only
 * its own dialogs.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile;
using JetBrains.MelbeTra.Shell.Progress;
using NUnit.Framework;
using SnapshotFile = JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile.UniversalSnapShotFile;
using static JetBrains.dotTrace.SnapShotTree.Tests.SnapshotWriter;

namespace JetBrains.dotTrace.SnapShotTree.Tests
{
  /// <summary>
  /// Loads .jbprof files written byte by byte (SnapshotWriter).
  /// </summary>
  [TestFixture]
  public class SnapshotFileTest
  {
    /// <summary>
    /// A flag bit OR'd onto a node's time; the loader keeps it out of the time and marks
    /// TimeIsValid false.
    /// </summary>
    private const ulong InvalidTime = 0x4000000000000000;
    private string myPath;

    [SetUp]
    public void SetUp () { myPath = Path.GetTempFileName (); }

    [TearDown]
    public void TearDown () { File.Delete (myPath); myCaptions.Clear (); }

    [Test]
    public void LoadsThreadsSignaturesAndProperties ()
    {
      // The unknown record must be passed over whole so the thread record after it is still read.
      // Times are ticks at 1000 a second, so 5000 reads as 5 seconds; ids 1 and 2 are Main and Run
      // from Header.
      Write (Header (), Record (0x0200, 0, new byte[] {1, 2, 3}), // a record type the reader does not know
        Thread (7, w => { Node (w, 1, 9000, 1); Node (w, 1, 5000, 1, 1); Node (w, 2, 3000, 0, 2); }), End ());

      SnapshotFile file = Load ();

      Assert.AreEqual ("/work", file.SnapshotProperties.EnvironmentData.WorkingDirectory);
      Assert.AreEqual (1000, file.SnapshotProperties.CPUEnvironmentData.CPUSpeed);
      Assert.AreEqual (1, file.RootNode.Children.Length);
      SnapShotNode thread = file.FirstThreadNode;
      Assert.AreSame (file.RootNode.Children[0], thread);
      Assert.AreEqual ("Thread #7", thread.Data.Signature.ToString ());
      // The root's own 9000 ticks are ignored; the thread gets Main's 5000, that is 5 seconds.
      Assert.AreEqual (5f, thread.Time, "a thread takes its children's time");
      Assert.AreEqual (5f, file.RootNode.Time);
      // Four nodes: the snapshot root, the thread, Main and Run.
      Assert.AreEqual (4, file.RootNode.SubTreeSize);

      SnapShotNode main = thread.Children[0];
      Assert.AreEqual ("Void Demo.App.Main(String[])", main.Data.Signature.ToString ());
      // Main's 5 seconds less Run's 3.
      Assert.AreEqual (2f, main.OwnTime);
      SnapShotNode run = main.Children[0];
      Assert.AreEqual ("Demo", run.Data.Signature.NamespaceName);
      Assert.AreEqual ("App.Worker", run.Data.Signature.ClassName);
      Assert.AreEqual (2, run.Data.NumberOfCalls);
      Assert.AreSame (main, run.Parent);
    }

    [Test]
    public void RecordsOfOneThreadMerge ()
    {
      // Thread 7 comes in two records; Main and Run meet in both, Helper only in the second.
      // Thread 9 holds its root alone and is left out.
      Write (Header (),
        Thread (7, w => { Node (w, 1, 0, 1); Node (w, 1, 5000, 1, 1); Node (w, 2, 3000, 0, 2); }),
        Thread (9, w => Node (w, 1, 0, 0)),
        Thread (7, w => { Node (w, 1, 0, 1); Node (w, 1, 4000, 2, 1); Node (w, 1, 1000 | InvalidTime, 0, 2); Node (w, 1, 500, 0, 3); }),
        End ());

      SnapShotNode root = Load ().RootNode;

      Assert.AreEqual (1, root.Children.Length);
      SnapShotNode main = root.Children[0].Children[0];
      Assert.AreEqual (1, root.Children[0].Children.Length);
      // Calls add across the two records: Main 1+1 = 2, Run 2+1 = 3; Main's time is 5000+4000
      // ticks, 9 seconds.
      Assert.AreEqual (2, main.Data.NumberOfCalls);
      Assert.AreEqual (9f, main.Time);
      Assert.AreEqual (2, main.Children.Length);
      SnapShotNode run = main.Children[0];
      Assert.AreEqual ("Run", run.Data.Signature.FunctionName);
      Assert.AreEqual (3, run.Data.NumberOfCalls);
      Assert.AreEqual (4f, run.Time, "the invalid-time bit is no part of the time");
      Assert.IsFalse (run.Data.TimeIsValid, "one invalid part makes the merged time invalid");
      Assert.AreSame (main, main.Children[1].Parent);
      // Root, thread 7, Main, Run and Helper; thread 9 adds nothing.
      Assert.AreEqual (5, root.SubTreeSize);
    }

    [Test]
    public void InvalidTimeBitIsMaskedAndMarked ()
    {
      Write (Header (), Thread (7, w => { Node (w, 1, 0, 1); Node (w, 1, 2000 | InvalidTime, 0, 1); }), End ());

      ProfData data = Load ().FirstThreadNode.Children[0].Data;

      Assert.IsFalse (data.TimeIsValid);
      Assert.AreEqual (2f, data.Time);
    }

    [Test]
    public void FileOfAnotherFormatIsRefused ()
    {
      File.WriteAllBytes (myPath, Encoding.ASCII.GetBytes ("JBMS and more"));

      // The first bytes are not "JBCS", so the loader shows an error box, which Load's timer
      // closes, and returns null.
      Assert.IsNull (Load ());
      Assert.AreEqual (new[] {"Cannot open snapshot"}, myCaptions);
    }

    [Test]
    public void SignatureStringGivesTheSignature ()
    {
      FunctionSignature made = new FunctionSignature ("System.Int32", "Robot.Bobot.Blam", "Blas.Rulezz", "Par1.Par11, Par2.Par21", 1, true);
      FunctionSignature read = FunctionSignature.FromString (new StringSigExtractor (), "System.Int32 Robot.Bobot+Blam::Blas.Rulezz*(Par1.Par11, Par2.Par21)");

      Assert.AreEqual (made.ToString (), read.ToString ());
      Assert.AreEqual ("Robot", read.NamespaceName);
      Assert.AreEqual (made.ClassName, read.ClassName);
      Assert.AreEqual ("Blas", read.InterfaceName);
      Assert.IsTrue (read.IsUnmanaged);
      Assert.AreEqual (".ctor", FunctionSignature.FromString (new StringSigExtractor (), "System.Void A.B::.ctor()").FunctionName);
      // The dotted form that ToString gives, without "::" between type and member, is refused.
      Assert.Throws<ApplicationException> (() => FunctionSignature.FromString (new StringSigExtractor (), "Void A.B.Run()"));
    }

    private readonly ArrayList myCaptions = new ArrayList ();

    /// <summary>Loads the file as the program does; an error box is noted and closed.</summary>
    private SnapshotFile Load ()
    {
      // A Windows Forms timer ticks through the thread's message loop, so it still fires while the
      // loader's modal error box pumps messages.
      using (Timer timer = new Timer ())
      {
        timer.Interval = 200;
        timer.Tick += delegate
        {
          // Closing a form changes Application.OpenForms, so the loop runs over a copy.
          foreach (Form form in new ArrayList (Application.OpenForms))
          {
            myCaptions.Add (form.Text);
            form.Close ();
          }
        };
        timer.Start ();
        // Leaving the using block disposes the timer once loading returns, so it stops ticking.
        return SnapshotFile.LoadWithProgressWindow (NullProgressIndicator.INSTANCE, myPath);
      }
    }

    private void Write (params byte[][] parts)
    {
      SnapshotWriter.Write (myPath, parts);
    }

    private static byte[] Header ()
    {
      // The signatures get ids 1, 2 and 3 in this order, which the tests' Node calls refer to.
      return SnapshotWriter.Header (7, "System.Void Demo.App::Main(System.String[])", "System.Int32 Demo.App+Worker::Run()", "System.Void Demo.App::Helper()");
    }
  }
}
