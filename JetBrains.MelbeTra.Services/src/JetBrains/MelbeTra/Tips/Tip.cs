/*
 * Unpacks a feature's tip resources into a fresh temporary directory and returns a file URL to its
 * HTML page; ReleaseUrl later deletes that directory recursively, ignoring IO errors, and forgets
 * its path.
 */
using System.IO;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Tips {
  public class Tip {
    private readonly string myFeatureId;
    private string myTempDirPath;

    internal Tip(string featureId) {
      this.myFeatureId = featureId;
    }

    public string FeatureId {
      get {
        return myFeatureId;
      }
    }

    public string FetchUrl() {
      // A unique temp file name is turned into a directory by deleting the file and creating a
      // directory with the same path.
      myTempDirPath = Path.GetTempFileName();
      File.Delete(myTempDirPath);
      Directory.CreateDirectory(myTempDirPath);

      string fileName = myFeatureId + ".html";
      string filePath = Path.Combine(myTempDirPath, fileName);

      using(Stream stream = ResourceLoader.GetFileAsStream("tips." + fileName)) {
        if (stream == null) {
          Logger.LogError("Could not find resource file {0}", fileName);
        }
        else {
          CopyStreamTo(stream, filePath);
        }
      }

      fileName = myFeatureId + ".gif";
      using(Stream stream = ResourceLoader.GetFileAsStream("tips." + fileName)) {
        if (stream != null) {
          CopyStreamTo(stream, Path.Combine(myTempDirPath, fileName));
        }
      }

      // Numbered images are copied from 1 upward until the first missing number, so a gap ends the
      // series: for id x this tries tips.x1.gif, tips.x2.gif and so on.
      for(int index = 1;;index++) {
        fileName = myFeatureId + index + ".gif";
        Stream stream = ResourceLoader.GetFileAsStream("tips." + fileName);
        if (stream == null) break;
        using(stream) {
          CopyStreamTo(stream, Path.Combine(myTempDirPath, fileName));
        }
      }

      // The URL points at the HTML path even when its resource was missing and nothing was written
      // there.
      return @"file://" + filePath;
    }

    private void CopyStreamTo(Stream stream, string filePath) {
      byte[] data = new byte[stream.Length];
      stream.Read(data, 0, data.Length);
      using(FileStream fileStream = new FileStream(filePath, FileMode.Create))
        fileStream.Write(data, 0, data.Length);
    }

    public void ReleaseUrl() {
      if (myTempDirPath != null) {
        try {
          Directory.Delete(myTempDirPath, true);
        }
        catch(IOException) {}
      }
      myTempDirPath = null;
    }
  }
}
