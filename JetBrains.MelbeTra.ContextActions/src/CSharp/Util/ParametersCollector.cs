/*
 * Builds a text template with numbered placeholders, together with the list of values they stand
 * for. Each append adds its piece followed by one space. The parameter methods add their values to
 * the list and write "$0", "$1" and so on in the same order, so placeholder n is element n of
 * GetParams. GetTemplate trims the outer spaces, while ToString returns the raw text.
 */
using System;
using System.Text;
using System.Collections;

namespace JetBrains.MelbeTra.ContextActions.CSharp.Util
{
  internal class ParametersCollector
  {
    public string GetTemplate()
    {
      return myString.ToString().Trim(' ');
    }

    public object[] GetParams()
    {
      return myParams.ToArray();
    }

    public void AppendFormat(string format, params object[] args)
    {
      myString.AppendFormat(format, args);
      myString.Append(' ');
    }

    public void Append(string s)
    {
      myString.Append(s);
      myString.Append(' ');
    }

    public void AppendParameter(object param)
    {
      myParams.Add(param);
      // The index only ever grows, so placeholders stay unique and match positions in myParams.
      myString.Append("$" + myIndex++);
      myString.Append(' ');
    }

    /// <summary>
    /// Each value takes the next index and format's {0}, {1}… are replaced by those placeholders:
    /// with the index at 2, AppendParameterFormat("{0}.{1}", a, b) writes "$2.$3 " and adds a and
    /// b.
    /// </summary>
    public void AppendParameterFormat(string format, params object[] pars)
    {
      myParams.AddRange(pars);
      ArrayList parms = new ArrayList();
      foreach (object _ in pars)
      {
        parms.Add("$" + myIndex++);
      }
      myString.AppendFormat(format, parms.ToArray());
      myString.Append(' ');
    }

    public override string ToString()
    {
      return myString.ToString();
    }

    #region Fields

    private StringBuilder myString = new StringBuilder();
    private int myIndex = 0;
    private ArrayList myParams = new ArrayList();

    #endregion

  }
}
