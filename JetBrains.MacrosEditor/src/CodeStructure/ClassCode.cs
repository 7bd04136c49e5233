/*
 * Holds one macro class's name and source text together with its ranges. It recomputes the derived
 * code through UpdateSourceCode whenever the name or the source is set, and again before the
 * source or the full class code is read.
 */
using System;
using System.Xml.Serialization;

using JetBrains.MacrosEditor.CodeStructure;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.UI.PopupWindowManager;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TextControl;


namespace JetBrains.MacrosEditor.CodeStructure {
	// class containing code and code ranges
	public partial class ClassCode {
	
		string myClassName;
		string myCurrentSourceCode;
		string myFullClassCode;
		TextRange myClassCodeRange;
		IDocument myAssociatedCodeDocument;

		public event ClassCodeChangedHandler ClassCodeChanged;

		public ClassCode(String name) {
			myClassName = name;
			// The class code range stays invalid until ClassCodeRange is set.
			myClassCodeRange = TextRange.InvalidRange;
			myCurrentSourceCode = "";

			myCurrentSourceCode = "";
			UpdateSourceCode();
		}

		public String ClassName {
			get {
				return myClassName;
			}
			set {
				myClassName = value;
				UpdateSourceCode();
			}
		}

		/// <summary>
		/// Unlike the ClassSourceCode setter, this raises ClassCodeChanged after refreshing, so
		/// listeners see the updated code.
		/// </summary>
		public void CodeChanged(String source) {
			myCurrentSourceCode = source;
			UpdateSourceCode();

			if (ClassCodeChanged != null) {
				ClassCodeChanged(this);
			}
		}

		public String ClassSourceCode {
			get {
				UpdateSourceCode();
				return myCurrentSourceCode;
			}

			set {
				myCurrentSourceCode = value;
				UpdateSourceCode();
			}
		}

		public int SourceLength {
			get {
				return myCurrentSourceCode.Length;
			}
		}

		public TextRange ClassCodeRange {
			get {
				return myClassCodeRange;
			}
			set {
				myClassCodeRange = value;
			}
		}

		/// <summary>
		/// Spans the whole stored source from zero: a 120-character source gives the range 0 to
		/// 120.
		/// </summary>
		public TextRange DocumentRange {
			get {
				return new TextRange(0, myCurrentSourceCode.Length);
			}
		}

		public IDocument AssociatedCodeDocument {
			set {
				myAssociatedCodeDocument = value;
			}
			get {
				return myAssociatedCodeDocument;
			}
		}

		/// <summary>
		/// Refreshes through UpdateSourceCode before returning, as the ClassSourceCode getter also
		/// does.
		/// </summary>
		public String GetFullClassSource() {
			UpdateSourceCode();
			return myFullClassCode;
		}
	}
}
