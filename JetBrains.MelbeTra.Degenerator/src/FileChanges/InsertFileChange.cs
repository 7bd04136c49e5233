/*
 * Holds one pending insertion: the text, the offset kept by the base class, and the length of the
 * element it is anchored to, which orders inserts sharing an offset. The hash code uses only the
 * offset.
 */
namespace JetBrains.MelbeTra.Degenerator.FileChanges
{
    internal class InsertFileChange : FileChange
    {
        private readonly string myData;
        private readonly int myLength;

        public InsertFileChange(int offset, int length, string data)
            : base(offset)
        {
            myLength = length;
            myData = data;
        }

        public int Length
        {
            get { return myLength; }
        }

        public string Data
        {
            get { return myData; }
        }

        public override int GetHashCode()
        {
            return Offset.GetHashCode();
        }
    }
}
