/*
 * A cloneable surround action that runs against an editor, with an id, a description, a settable
 * shortcut character and a settable enabled flag.
 */
using System;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Surround
{
	public interface ISurround: ICloneable
	{		
		long ID { get; }
		string Description{get;}
		char Shortcut{get; set;}
		void Execute(IEditor editor);
		bool Enabled{get; set;}
		ISurround Copy();
	}
}
