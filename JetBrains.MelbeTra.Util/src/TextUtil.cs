using System.IO;
using System.Text;

namespace JetBrains.MelbeTra.Util {
    public class TextUtil {
        /// <summary>Reads all lines of the reader, joins them with '\n' and closes the reader.</summary>
        public static string ReadToEnd(TextReader reader) {
            StringBuilder builder = new StringBuilder();
            string line = reader.ReadLine();
            if (line != null)
                builder.Append(line);

            while ((line = reader.ReadLine()) != null) {
                builder.Append('\n');
                builder.Append(line);
            }

            reader.Close();
            return builder.ToString();
        }
    }
}
