// Stand-in for DevExpress.Utils.FormatInfo of the third-party DevExpress.Utils library: how a
// value is turned into display text (none, numeric, date-time or custom format string).
using System;

namespace DevExpress.Utils {
	public enum FormatType { None, Numeric, DateTime, Custom }

	public class FormatInfo {
		FormatType formatType;
		string formatString = string.Empty;
		IFormatProvider format;
		public event EventHandler Changed;
		public FormatType FormatType { get { return formatType; } set { formatType = value; OnChanged(); } }
		public string FormatString { get { return formatString; } set { formatString = value == null ? string.Empty : value; OnChanged(); } }
		public IFormatProvider Format { get { return format; } set { format = value; OnChanged(); } }
		public bool IsEmpty { get { return formatType == FormatType.None && formatString.Length == 0; } }
		public virtual void Assign(FormatInfo info) {
			if(info == null) return;
			formatType = info.formatType; formatString = info.formatString; format = info.format;
			OnChanged();
		}
		public virtual void Reset() { formatType = FormatType.None; formatString = string.Empty; format = null; OnChanged(); }
		protected virtual void OnChanged() { if(Changed != null) Changed(this, EventArgs.Empty); }
		public virtual string GetDisplayText(object val) {
			if(val == null || val is DBNull) return string.Empty;
			if(formatType != FormatType.None && formatString.Length > 0) {
				IFormattable f = val as IFormattable;
				if(f != null) return f.ToString(formatString, format);
				return string.Format(format, "{0:" + formatString + "}", val);
			}
			return val.ToString();
		}
	}
}
