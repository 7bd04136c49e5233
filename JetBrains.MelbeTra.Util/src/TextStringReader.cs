/*
 * String reader whose ReadToEnd rejoins lines with '\n' via TextUtil, then closes itself.
 */
using System.IO;

namespace JetBrains.MelbeTra.Util {
    public class TextStringReader : StringReader {
        public TextStringReader(string buffer) : base(buffer) { }

        public override string ReadToEnd() {
            return TextUtil.ReadToEnd(this);
        }
    }
}
