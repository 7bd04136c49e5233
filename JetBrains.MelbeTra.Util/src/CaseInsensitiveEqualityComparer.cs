/*
 * Compares strings ignoring case under the invariant culture, and hashes the lower-cased invariant
 * form so strings equal here, such as "ABC" and "abc", hash alike.
 */
using System;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
    public class CaseInsensitiveEqualityComparer : IEqualityComparer<string>
    {
        #region IEqualityComparer<string> Members

        public bool Equals(string x, string y)
        {
            return string.Compare(x, y, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
        }

        public int GetHashCode(string s)
        {
            return s.ToLower(System.Globalization.CultureInfo.InvariantCulture).GetHashCode();
        }

        #endregion
    }
}
