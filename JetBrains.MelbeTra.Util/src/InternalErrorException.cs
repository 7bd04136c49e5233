/*
 * Exception that captures a stack trace with file information when it is constructed, so it
 * records where it was created even if it is never thrown. StackTrace shows that formatted capture
 * first and the ordinary thrown trace after it. The captured StackTrace object is also stored in,
 * and read back from, serialized data under a fixed key.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Reflection;
using System.Text;

namespace JetBrains.MelbeTra.Util
{
  [Serializable]
  public class InternalErrorException : ApplicationException
  {
    private const string STACK_TRACE = "JetBrains.MelbeTra.Util.InternalErrorException.myStackTrace";

    private System.Diagnostics.StackTrace myStackTrace;

    public InternalErrorException(string details)
        : this(details, (Exception) null)
    {}

      /// <summary>
      /// Formats with string.Format, so a malformed format throws FormatException from the
      /// constructor.
      /// </summary>
      public InternalErrorException( string format, params object[] args )
          : this( string.Format( format, args ) )
      {
      }

      public InternalErrorException(string details, Exception innerException)
        : base(details, innerException)
    {
      myStackTrace = new StackTrace(true);
    }

    private static string GetStackTrace(StackTrace stackTrace)
    {
      StringBuilder sb = new StringBuilder(255);

      for (int i = 0; i < stackTrace.FrameCount; i++)
      {
        StackFrame sf = stackTrace.GetFrame(i);
        MethodBase mb = sf.GetMethod();
        if (mb != null)
        {
          Type type = mb.DeclaringType;
          if (type != null)
          {
            String namespaceTmp = type.Namespace;

            sb.Append(Environment.NewLine + "\tat ");

            // namespace
            if (namespaceTmp != null)
            {
              sb.Append(namespaceTmp);
              sb.Append(".");
            }

            // class
            sb.Append(type.Name);

            // function
            sb.Append(".");
            sb.Append(mb.Name);
            sb.Append("(");

            // add paramaters
            ParameterInfo[] pi = mb.GetParameters();
            for (int j = 0; j < pi.Length; j++)
            {
              if (j != 0)
                sb.Append(", ");
              type = pi[j].ParameterType;
              sb.Append(type.Name);
            }
            sb.Append(")");

            //add file name and line #
            string fname = sf.GetFileName();
            if (fname != null)
            {
              sb.Append(" in " + fname);
              sb.Append(":");
              sb.Append("line " + sf.GetFileLineNumber());
              sb.Append(" column " + sf.GetFileColumnNumber());
            }
          }
        }
      }
      sb.Append(Environment.NewLine);
      return sb.ToString();
    }

    public override string StackTrace
    {
      get
      {
        // Insert full info at the front and full stack after it, because
        // MelbeTra displays only the first several lines of error
        return GetStackTrace(myStackTrace) + "\r\n" + base.StackTrace;
      }
    }

    protected InternalErrorException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      myStackTrace = (StackTrace) info.GetValue(STACK_TRACE, typeof(StackTrace));
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);

      info.AddValue(STACK_TRACE, myStackTrace);
    }
  }
}
