/*
 * File reader whose ReadToEnd joins lines with '\n' via TextUtil and closes itself.
 */
using System.IO;

namespace JetBrains.MelbeTra.Util {
    public class TextStreamReader : StreamReader {
        public TextStreamReader(string fileName) : base(fileName) { }

        public override string ReadToEnd() {
            return TextUtil.ReadToEnd(this);
        }
    }
}
