/*
 * A cloneable live template with an id, abbreviation, description, text and kind, its fields, and
 * where it may run: execution context, file context and file mask. It has reformat and enabled
 * flags, and GetResult builds a template result for a given context.
 */
using System;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public interface ITemplate : ICloneable
	{
		long ID
		{
			set; get; 
		}

		string Abbreviation
		{
			get; set; 
		}

		string Description
		{
			get; set;
		}

		string Text
		{
			get; set;
		}

		TemplateKind Kind { get; }

		ITemplateResult GetResult(ITemplateContext context);

		TemplateField[] Fields { set; get; }
		TemplateField GetFieldByName(string name);

		bool Reformat { set; get; }

		TemplateExecutionContext Context { set; get; }

		TemplateFileContext FileContext { set; get; }

		string FileMask { set; get; }

		bool Enabled { set; get; }

		ITemplate Copy();
	}
}
