/*
 * Splits text into frames. A frame starts at a line whose first non-blank word is "at" followed by
 * whitespace and runs to the next such marker or the end of the text, so a frame wrapped across
 * lines is joined. Each frame is parsed as "Type.Method(args) in path:line N [column M]". Link
 * offsets found in the joined text are mapped back to the raw text. The class also supplies the
 * line-separator replacement used for HTML output.
 */
using System;
using System.Collections;
using System.Text;

namespace MelbeTra
{
	internal class StackTraceParser
	{
		private readonly string myText;
		private ArrayList myLines;

		public StackTraceParser(string text)
		{
			myText = text;
		}

		public StackLineInfo[] Execute()
		{
			myLines = new ArrayList();

			int stackLineStart, stackLineEnd;
			// Text with no "at" marker yields an empty array.
			if (!FindAt(0, out stackLineStart, out stackLineEnd)) return new StackLineInfo[0];
			while(true)
			{
				int nextStackLineStart;
				// The current frame ends where the next marker begins, or at the end of the text
				// when there is none.
				if (!FindAt(stackLineEnd, out stackLineStart, out nextStackLineStart))
				{
					stackLineStart = myText.Length;
					nextStackLineStart = -1;
				}

				string lineWithLineBreaks = myText.Substring(stackLineEnd, stackLineStart-stackLineEnd);
				// CR and LF are stripped so a wrapped frame parses as one line; the offsets are
				// mapped back below.
				string lineText = RemoveLineBreaks(lineWithLineBreaks);
				StackLineInfo lineInfo = AnalizeLine(lineText);
				if (lineInfo != null)
				{
					lineInfo.LinkStartOffset = stackLineEnd + ConvertOffsetFromRemovedLineBreaks(lineWithLineBreaks, lineInfo.LinkStartOffset);
					lineInfo.LinkEndOffset = stackLineEnd + ConvertOffsetFromRemovedLineBreaks(lineWithLineBreaks, lineInfo.LinkEndOffset);
					myLines.Add(lineInfo);
				}

				if (nextStackLineStart < 0) break;
				stackLineEnd = nextStackLineStart;
			}

			return (StackLineInfo[]) myLines.ToArray( typeof(StackLineInfo) );
		}


		private static StackLineInfo AnalizeLine(string lineText)
		{
			StackLineInfo info = new StackLineInfo();
			int currentOffset = 0;

			int classNameStart = currentOffset;
			int paranthesisOffset = lineText.IndexOf('(', currentOffset);
			if (paranthesisOffset < 0) return null;
			// The method name starts after the last '.' before '('; e.g. "N.C.M(x)" has '(' at 7
			// and the '.' at 3, giving ClassName "N.C".
			int methodNameStart = lineText.LastIndexOf('.', paranthesisOffset-1);
			if (methodNameStart < currentOffset) return null;
			// Handles constructor names: in "N.C..ctor()" the last '.' is preceded by another '.',
			// so stepping back still gives "N.C".
			if (lineText[methodNameStart-1] == '.') --methodNameStart;
			info.ClassName = lineText.Substring(classNameStart, methodNameStart-currentOffset);

			int paranthesisEnd = lineText.IndexOf(')', paranthesisOffset+1);
			if (paranthesisEnd < 0) return null;
			currentOffset = paranthesisEnd+1;
			SkipWhiteSpaces(lineText, ref currentOffset);

			// Frames without source information have no "in" after the arguments and are dropped.
			if (!SubstringMatches(lineText, currentOffset, "in")) return null;
			currentOffset += "in".Length;
			if (currentOffset == lineText.Length) return null;
			SkipWhiteSpaces(lineText, ref currentOffset);

			int fileNameStart = currentOffset;
			// The path is everything between "in " and ":line", which allows the drive-letter
			// colon inside it.
			int lineWord = lineText.IndexOf(":line", fileNameStart);
			if (lineWord < 0) return null;
			info.FilePath = lineText.Substring(fileNameStart, lineWord-fileNameStart);

			int lineNumberStart = lineWord+":line".Length;
			SkipWhiteSpaces(lineText, ref lineNumberStart);
			currentOffset = lineNumberStart;
			while(currentOffset < lineText.Length && char.IsDigit(lineText[currentOffset])) ++ currentOffset;
			if (currentOffset == lineNumberStart) return null;
			string lineNumber = lineText.Substring(lineNumberStart, currentOffset-lineNumberStart);
			info.Line = int.Parse(lineNumber);

			// Without a column, the link ends right after the line digits.
			int linkEndOffset = currentOffset;

			SkipWhiteSpaces(lineText, ref currentOffset);
			// The column is optional; "column" with no digits keeps Column at 1 but still extends
			// the link past the word.
			if (SubstringMatches(lineText, currentOffset, "column"))
			{
				currentOffset += "column".Length;
				SkipWhiteSpaces(lineText, ref currentOffset);
				int columnStart = currentOffset;
				while(currentOffset < lineText.Length && char.IsDigit(lineText[currentOffset])) ++ currentOffset;
				if (currentOffset > columnStart)
				{
					string columnNumber = lineText.Substring(columnStart, currentOffset-columnStart);
					info.Column = int.Parse(columnNumber);
				}
				linkEndOffset = currentOffset;
			}

			int shortFileNameStart = lineText.LastIndexOf('\\', lineWord-1);
			if (shortFileNameStart < fileNameStart) shortFileNameStart = fileNameStart-1;
			info.LinkText = lineText.Substring(shortFileNameStart+1, linkEndOffset-shortFileNameStart-1);

			info.LinkStartOffset = fileNameStart;
			info.LinkEndOffset = linkEndOffset;

			return info;
		}

		/// <summary>
		/// Finds the next "at" that begins a line after leading whitespace, at or after offset. It
		/// returns the position of "at" and the position of the text after its whitespace. An
		/// offset in mid-line first skips to just past the next CR or LF.
		/// </summary>
		private bool FindAt(int offset, out int offsetBeforeAt, out int offsetAfterAt)
		{
			bool isAtLineStart = offset == 0 || myText[offset-1] == '\n' || myText[offset-1] == '\r';
			if (!isAtLineStart)
			{
				offset = myText.IndexOfAny( new []{'\r', '\n'}, offset);
				if (offset < 0)
				{
					offsetBeforeAt = offsetAfterAt = -1;
					return false;
				}
				++offset;
			}

			if (offset == myText.Length)
			{
				offsetBeforeAt = offsetAfterAt = -1;
				return false;
			}

			SkipWhiteSpaces(myText, ref offset);

			// offset+1 is mid-line here, because offset rests on a non-blank character, so the
			// recursive call moves on to the next line.
			if (!SubstringMatches(myText, offset, "at"))
			{
				if (offset == myText.Length)
				{
					offsetBeforeAt = offsetAfterAt = -1;
					return false;
				}
				return FindAt(offset+1, out offsetBeforeAt, out offsetAfterAt);
			}
			offsetBeforeAt = offset;
			offset += "at".Length;

			int newOffset = offset;
			SkipWhiteSpaces(myText, ref newOffset);
			// A word like "atom" is not a marker; recursing from mid-line skips the rest of that
			// line.
			if (newOffset == offset)
			{
				return FindAt(offset, out offsetBeforeAt, out offsetAfterAt);
			}
			offsetAfterAt = newOffset;

			return true;
		}

		private static bool SubstringMatches(string text, int startOffset, string pattern)
		{
			if (text.Length < startOffset + pattern.Length) return false;
			for(int i=0; i < pattern.Length; ++i)
				if (pattern[i] != text[startOffset+i]) return false;
			return true;
		}

		private static void SkipWhiteSpaces(string text, ref int offset)
		{
			while(offset < text.Length)
			{
				char ch = text[offset];
				if (!char.IsWhiteSpace(ch)) return;
				++offset;
			}
		}

		private static string RemoveLineBreaks(string text)
		{
			StringBuilder removedEndlText = new StringBuilder(text.Length);
			foreach(char ch in text)
				if (ch != '\r' && ch != '\n') removedEndlText.Append(ch);
			return removedEndlText.ToString();
		}

		/// <summary>
		/// Maps an offset in the text with CR/LF stripped back to the raw text. For raw "ab\r\ncd",
		/// stripped offset 3 ('d') maps to 5, and stripped offset 2 maps to 2, before the break. An
		/// offset equal to the stripped length maps to the raw length; a larger one throws.
		/// </summary>
		private static int ConvertOffsetFromRemovedLineBreaks(string originalText, int offset) // only characters
		{
			int originalOffset;
			int newLength = 0;
			for(originalOffset = 0; originalOffset < originalText.Length; ++originalOffset)
			{
				if (newLength == offset) return originalOffset;
				char ch = originalText[originalOffset];
				if (ch != '\r' && ch != '\n') ++newLength;
			}
			if (newLength == offset) return originalOffset;
			throw new IndexOutOfRangeException();
		}

		/// <summary>
		/// Every line, including the last, gets the replacement appended: "a\r\nb" gives
		/// "a&lt;br&gt;b&lt;br&gt;", "a\n" gives "a&lt;br&gt;", and "" gives "".
		/// </summary>
		public static string ReplaceLineSeparators(string text, string replacement)
		{
			StringBuilder sb = new StringBuilder();
			int lineStart = 0;
			while(lineStart < text.Length)
			{
				string line = FetchLine(text, ref lineStart);
				sb.Append(line);
				sb.Append(replacement);
			}
			return sb.ToString();
		}

		/// <summary>
		/// CR LF counts as one separator, and a lone CR or LF counts as one each; lineStart is
		/// moved past the separator.
		/// </summary>
		private static string FetchLine(string text, ref int lineStart)		
		{
			int lineEnd = text.IndexOfAny( new []{'\r','\n'}, lineStart );
			if (lineEnd < 0)
			{
				string s = text.Substring(lineStart);
				lineStart = text.Length;
				return s;
			}
			string line = text.Substring(lineStart, lineEnd-lineStart);
			char sep = text[lineEnd];
			if (sep == '\n')
				lineStart = lineEnd+1;
			else if (lineEnd+1 < text.Length && text[lineEnd+1] == '\n')
				lineStart = lineEnd+2; // '\r\n'
			else
				lineStart = lineEnd+1; // '\r'

			return line;
		}
	}
}
