/*
 * Keeps the snippet registry in a list, finds a snippet from the word before the caret, runs
 * snippets in the editor under a write lock, and loads and saves them as XML. Built-in settings
 * come in through ConfigureFromXml and user settings through ReadFromXml. Both go through one
 * loader, which replaces an existing snippet matched by ID or by shortcut. Removing a built-in
 * snippet records its ID in a second list; registering it again clears that entry, and saving
 * writes each entry as a removed marker so the next load drops the snippet again.
 */
using System;
using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class TemplateManagerImpl : TemplateManager, IShellComponent, IXmlExternalizableComponent, IXmlConfigurable
	{
		/// <summary>
		/// Registration order matters: lookups return the first match, and a replaced snippet is
		/// re-added at the end.
		/// </summary>
		private ArrayList myTemplates = new ArrayList();
		/// <summary>
		/// Boxed long IDs of removed built-in snippets. ArrayList.Remove compares boxed longs by
		/// value, so the Remove call in RegisterTemplate finds an entry added by RemoveTemplate or
		/// by the loader.
		/// </summary>
		private ArrayList myRemovedSystemTemplateIDs = new ArrayList();

	  public TemplateManagerImpl()
	  {
	  }

		public override ITemplate[] Templates
		{
			get { return (ITemplate[])myTemplates.ToArray(typeof (ITemplate)); }
		}

		/// <summary>
		/// Adds without checking for duplicates. A built-in snippet that comes back leaves the
		/// removed list, so the next save no longer marks it removed.
		/// </summary>
		public override void RegisterTemplate(ITemplate template)
		{
			myTemplates.Add(template);

			Template localTemplate = template as Template;
			if (localTemplate != null && localTemplate.IsSystem)
			{
				myRemovedSystemTemplateIDs.Remove(localTemplate.ID);
			}
		}

		/// <summary>
		/// Removal uses the item's Equals. For a built-in snippet the ID is recorded, so saving
		/// writes a removed marker for it.
		/// </summary>
		public override void RemoveTemplate(ITemplate template)
		{
			myTemplates.Remove(template);

			Template localTemplate = template as Template;
			if (localTemplate != null && localTemplate.IsSystem)
			{
				myRemovedSystemTemplateIDs.Add(localTemplate.ID);
			}
		}

		/// <summary>
		/// Builds a snippet with an empty shortcut and description and with reformatting on, and
		/// copies the given fields in order. The snippet is not registered, so GetTemplate cannot
		/// find it until RegisterTemplate is called.
		/// </summary>
		public override ITemplate CreateTemplate(string text, TemplateField[] templateFields, TemplateKind kind)
		{
			Template template = new Template("", "", text, kind, true);
			foreach (TemplateField templateField in templateFields)
			{
				template.AddField(templateField);
			}
			return template;
		}

		public override TemplateFieldInfo CreateTemplateFieldInfo(TemplateField templateField, TextRange[] textRanges)
		{
			return new TemplateFieldInfo(templateField, textRanges);
		}

		/// <summary>
		/// Scans in registration order and compares the shortcut exactly, case-sensitively.
		/// Surround snippets never match, and null means no match.
		/// </summary>
		public override ITemplate GetTemplate(string shortcut)
		{
			foreach (ITemplate template in myTemplates)
			{
				if ((template.Kind == TemplateKind.LiveTemplate) && template.Abbreviation.Equals(shortcut))
				{
					return template;
				}
			}
			return null;
		}

		/// <summary>
		/// Looks the prefix up through the shared TemplateManager.Instance, not through this
		/// object, then deletes the typed shortcut. Example: with the caret at 12 after "prop", the
		/// prefix length is 4, so text 8..12 is deleted and the caret moves to 8. With no match the
		/// document is left untouched.
		/// </summary>
		public override ITemplate GetTemplateAndRemoveShortcut(IEditor editor)
		{
			String prefix = GetPossiblePrefix(editor);
			ITemplate template = TemplateManager.Instance.GetTemplate(prefix);
			if (template != null)
			{
				int endOffset = editor.CaretModel.GetOffset();
				editor.Document.DeleteText(new TextRange(endOffset - prefix.Length, endOffset));
				editor.CaretModel.MoveToOffset(endOffset - prefix.Length);
			}
			return template;
		}

		/// <summary>
		/// A null editor or a null field list gives null instead of a result. Otherwise the result
		/// is built from the given field ranges and run inside the using block, and the write lock
		/// cookie is disposed when the block ends.
		/// </summary>
		public override ITemplateResult ExecuteOver(TemplateFieldInfo[] templateFieldInfos, TextRange endSelectionRange, IEditor editor)
		{
			if (editor == null)
				return null;

			if (templateFieldInfos == null)
				return null;

			ITemplateResult templateResult;

			using (WriteLockCookie.Create())
			{
				templateResult = new TemplateResult(templateFieldInfos, editor, endSelectionRange);
				templateResult.Execute();
			}

			return templateResult;
		}

		/// <summary>
		/// Unlike ExecuteOver, here the snippet builds its own result from a context over the
		/// editor. Building and running happen under one write lock, and a null editor or snippet
		/// gives null.
		/// </summary>
		public override ITemplateResult Execute(ITemplate template, IEditor editor)
		{
			if (editor == null)
				return null;

			if (template == null)
				return null;

			ITemplateResult templateResult;

			using (WriteLockCookie.Create())
			{
				ITemplateContext templateContext = new TemplateContext(editor);
				templateResult = template.GetResult(templateContext);
				templateResult.Execute();
			}

			return templateResult;
		}

		/// <summary>
		/// Reads the copy returned by the shared instance's Templates and keeps the live templates
		/// the acceptor allows for this editor. Surround snippets are always left out.
		/// </summary>
		public override ITemplate[] GetTemplates(IEditor editor)
		{
			ArrayList list = new ArrayList();
			TemplateContextAcceptor templateContextAcceptor = new TemplateContextAcceptor(editor);
			foreach (ITemplate template in TemplateManager.Instance.Templates)
			{
				if (template.Kind == TemplateKind.LiveTemplate && templateContextAcceptor.IsAccepted(template))
				{
					list.Add(template);
				}
			}
			return (ITemplate[])list.ToArray(typeof (ITemplate));
		}

		/// <summary>
		/// Walks left from the character before the caret while it is a letter, digit or
		/// underscore, prepending each one. Example: in the buffer "x = foo_1" with the caret at 9,
		/// it collects 1, _, o, o, f, stops at the space and gives "foo_1". A caret at 0 or right
		/// after a space gives an empty string.
		/// </summary>
		public override string GetPossiblePrefix(IEditor editor)
		{
			int pos = editor.CaretModel.GetOffset() - 1;
			IBuffer buffer = editor.Document.Buffer;
			String prefix = "";
			// The upper-bound check also ends the loop when the caret is past the buffer end,
			// which gives an empty prefix.
			while (pos >= 0 && pos < buffer.Length)
			{
				char ch = buffer[pos];
				if (!Char.IsLetterOrDigit(ch) && ch != '_')
				{
					break;
				}
				pos--;
				prefix = ch + prefix;
			}
			return prefix;
		}

		#region IShellComponent Members

		public void OnShellStartup()
		{
		}

		#endregion

		#region IComponent Members

		public void Init()
		{
		}

		public void Dispose()
		{
		}

		#endregion

		#region IXmlConfigurable Members

		/// <summary>
		/// User settings: snippets loaded here are not built-in unless they replace a built-in one.
		/// </summary>
		public void ReadFromXml(XmlElement element)
		{
			LoadFromXml(element, false);
		}

		/// <summary>
		/// Removed built-in IDs are written first. Built-in snippets appear only if changed, since
		/// unchanged ones come from the built-in set.
		/// </summary>
		/// <summary>
		/// The form the component container calls: writes through the method below and tells
		/// whether anything was written.
		/// </summary>
		public bool WriteToXml(System.Xml.XmlElement element)
		{
			// The inner call always appends a Templates element before anything else, so
			// HasChildNodes is true whenever it returns.
			WriteToXml(element.OwnerDocument, element);
			return element.HasChildNodes || element.Attributes.Count > 0;
		}

		/// <summary>
		/// Each removed ID becomes an element with only id and removed attributes. LoadFromXml
		/// creates nothing from such an element because it has no shortcut, description or text.
		/// </summary>
		public void WriteToXml(XmlDocument document, XmlElement element)
		{
			XmlElement templatesNode = document.CreateElement("Templates");
			element.AppendChild(templatesNode);

			foreach (long removedSystemTemplateID in myRemovedSystemTemplateIDs)
			{
				XmlElement templateNode = document.CreateElement("Template");
				templatesNode.AppendChild(templateNode);

				XmlAttribute idattr = document.CreateAttribute("id");
				idattr.Value = removedSystemTemplateID.ToString();

				XmlAttribute removedattr = document.CreateAttribute("removed");
				removedattr.Value = "true";

				templateNode.Attributes.Append(idattr);
				templateNode.Attributes.Append(removedattr);
			}

			// The foreach casts every registered snippet to Template, so an ITemplate of another
			// class in the list throws here.
			foreach (Template template in myTemplates)
			{
				if (!template.IsSystem || template.IsChanged)
				{
					XmlElement templateNode = document.CreateElement("Template");
					templatesNode.AppendChild(templateNode);

					XmlAttribute shortcutattr = document.CreateAttribute("shortcut");
					shortcutattr.Value = template.Abbreviation;

					XmlAttribute descattr = document.CreateAttribute("description");
					descattr.Value = template.Description;

					XmlAttribute textattr = document.CreateAttribute("text");
					textattr.Value = template.Text;

					XmlAttribute kindattr = document.CreateAttribute("kind");
					// Any kind other than Surround is written as livetemplate, and the loader
					// turns only the exact value surround back into Surround.
					kindattr.Value = (template.Kind == TemplateKind.Surround) ? "surround" : "livetemplate";

					XmlAttribute reformatattr = document.CreateAttribute("reformat");
					// Written as lowercase true or false, while enabled uses Boolean.ToString and
					// gives True or False. bool.Parse on load accepts both casings.
					reformatattr.Value = (template.Reformat) ? "true" : "false";

					XmlAttribute filetypemaskattr = document.CreateAttribute("fileMask");
					filetypemaskattr.Value = template.FileMask;

					XmlAttribute contextattr = document.CreateAttribute("context");
					// Enum names are written here and parsed back case-insensitively. A name the
					// loader cannot parse falls back to the default without notice.
					contextattr.Value = template.Context.ToString();

					XmlAttribute filecontextattr = document.CreateAttribute("fileContext");
					filecontextattr.Value = template.FileContext.ToString();

					XmlAttribute enabledattr = document.CreateAttribute("enabled");
					enabledattr.Value = template.Enabled.ToString();

					XmlAttribute idattr = document.CreateAttribute("id");
					idattr.Value = template.ID.ToString();

					templateNode.Attributes.Append(textattr);
					templateNode.Attributes.Append(shortcutattr);
					templateNode.Attributes.Append(descattr);
					templateNode.Attributes.Append(kindattr);
					templateNode.Attributes.Append(reformatattr);
					templateNode.Attributes.Append(filetypemaskattr);
					templateNode.Attributes.Append(contextattr);
					templateNode.Attributes.Append(filecontextattr);
					templateNode.Attributes.Append(enabledattr);
					templateNode.Attributes.Append(idattr);

					XmlElement fields = document.CreateElement("Variables");
					templateNode.AppendChild(fields);

					foreach (TemplateField templateField in template.Fields)
					{
						XmlElement variableNode = document.CreateElement("Variable");
						fields.AppendChild(variableNode);

						XmlAttribute nameattr = document.CreateAttribute("name");
						nameattr.Value = templateField.Name;

						ITemplateExpression expression = templateField.Expression;
						XmlAttribute expressionattr = document.CreateAttribute("expression");
						// A field without an expression gets an empty expression attribute, so all
						// three attributes are always written. The loader needs this because it
						// reads each one without a null check.
						expressionattr.Value = (expression != null) ? expression.Serialize() : "";

						XmlAttribute initialRangeattr = document.CreateAttribute("initialRange");
						initialRangeattr.Value = templateField.InitialRange.ToString();

						variableNode.Attributes.Append(nameattr);
						variableNode.Attributes.Append(expressionattr);
						variableNode.Attributes.Append(initialRangeattr);
					}
				}
			}
		}

		public string TagName
		{
			get { return "TemplateManager"; }
		}

		#endregion

		#region Loading from configuration

		/// <summary>
		/// Used for both user settings and built-in settings; isSystem marks every snippet created
		/// by this call, and a user's snippet that replaces a built-in one stays built-in.
		/// </summary>
		private void LoadFromXml(XmlElement element, bool isSystem)
		{
			if (element == null)
			{
				return;
			}

			// GetElementsByTagName searches all descendants, and its indexer gives null when the
			// list is empty, so a missing Templates element ends the load here.
			XmlElement templatesNode = (XmlElement) element.GetElementsByTagName("Templates")[0];
			if (templatesNode == null)
			{
				return;
			}
			XmlNodeList templates = templatesNode.GetElementsByTagName("Template");
			if (templates == null)
			{
				return;
			}

			// Template elements are matched at any depth under the Templates element, not only as
			// direct children.
			foreach (XmlElement templateNode in templates)
			{
				XmlAttribute templateidattr = templateNode.Attributes["id"];

				// A removed entry takes effect only if a snippet with that ID is already loaded. A
				// missing or unparsable id throws inside the try and is logged, and the entry is
				// skipped.
				if (templateNode.HasAttribute("removed"))
				{
					//if the template has been marked removed, we remove it from the existing list and remember that it needs to be removed on next save
					try
					{
						long tempid = Int64.Parse(templateidattr.Value);
						foreach (Template template in myTemplates)
						{
							if (template.ID == tempid)
							{
								// The break is needed because after removing from the list during
								// the foreach, the next step of the loop would throw.
								myTemplates.Remove(template);
								myRemovedSystemTemplateIDs.Add(template.ID);
								break;
							}
						}
					}
					catch (Exception ex)
					{
						Logger.LogException(ex);
					}
				}

				XmlAttribute shortcutattr = templateNode.Attributes["shortcut"];
				XmlAttribute descattr = templateNode.Attributes["description"];
				XmlAttribute textattr = templateNode.Attributes["text"];
				XmlAttribute kindattr = templateNode.Attributes["kind"];
				XmlAttribute reformatattr = templateNode.Attributes["reformat"];
				XmlAttribute contextattr = templateNode.Attributes["context"];
				XmlAttribute filemaskattr = templateNode.Attributes["fileMask"];
				XmlAttribute filecontextattr = templateNode.Attributes["fileContext"];
				XmlAttribute enabledattr = templateNode.Attributes["enabled"];

				// These defaults apply when an attribute is missing or its value does not parse;
				// every parse failure below is swallowed.
				TemplateKind kind = TemplateKind.LiveTemplate;
				TemplateExecutionContext context = TemplateExecutionContext.Everywhere;
				TemplateFileContext fileContext = TemplateFileContext.AnyFile;
				string fileMask = "";
				bool reformat = false;
				bool enabled = true;
				long id = -1;

				// Entries without shortcut, description and text, such as removed markers, create
				// nothing.
				if (shortcutattr != null && descattr != null && textattr != null)
				{
					if (kindattr != null)
					{
						string kindvalue = kindattr.Value;
						if (kindvalue == "surround")
						{
							kind = TemplateKind.Surround;
						}
					}

					if (reformatattr != null)
					{
						try
						{
							reformat = bool.Parse(reformatattr.Value);
						}
						catch (Exception)
						{
						}
					}

					if (enabledattr != null)
					{
						try
						{
							enabled = bool.Parse(enabledattr.Value);
						}
						catch (Exception)
						{
						}
					}

					if (contextattr != null)
					{
						try
						{
							context = (TemplateExecutionContext) Enum.Parse(typeof (TemplateExecutionContext), contextattr.Value, true);
						}
						catch (Exception)
						{
						}
					}

					if (filecontextattr != null)
					{
						try
						{
							fileContext = (TemplateFileContext) Enum.Parse(typeof (TemplateFileContext), filecontextattr.Value, true);
						}
						catch (Exception)
						{
						}
					}

					if (filemaskattr != null)
					{
						try
						{
							fileMask = filemaskattr.Value;
						}
						catch (Exception)
						{
						}
					}

					if (templateidattr != null)
					{
						try
						{
							id = Int64.Parse(templateidattr.Value);
						}
						catch (Exception)
						{
						}
					}

					string abbreviation = shortcutattr.Value;
					string description = descattr.Value;
					string text = textattr.Value;

					bool exists = false;
					ITemplate oldTemplate = null;
					// Without an id, a snippet with the same shortcut is replaced and its ID
					// reused, so user entries without ids still override built-in ones. With an
					// id, only a snippet with that ID is replaced.
					if (id == -1)
					{
						foreach (Template template in myTemplates)
						{
							if (template.Abbreviation.Equals(abbreviation))
							{
								oldTemplate = template;
								id = template.ID;
								break;
							}
						}
					}
					else
					{
						foreach (Template template in myTemplates)
						{
							if (template.ID == id)
							{
								oldTemplate = template;
								break;
							}
						}
					}

					// Only reached when neither the file nor a shortcut match gave an ID; the
					// random value is non-negative and comes from the templates' one generator.
					if (id == -1)
					{
						id = Template.NextID();
					}

					if (!exists)
					{
						Template template = new Template(abbreviation, description, text, kind, reformat);
						// A snippet that replaces a built-in one keeps built-in status even when
						// it comes from user settings.
						template.IsSystem = isSystem || (oldTemplate is Template && ((Template) oldTemplate).IsSystem);
						template.Context = context;
						template.FileContext = fileContext;
						template.FileMask = fileMask;
						template.Enabled = enabled;
						template.ID = id;

						// Registration happens only inside this block, so an entry without a
						// Variables element is never added.
						XmlElement fields = (XmlElement) templateNode.GetElementsByTagName("Variables")[0];
						if (fields != null)
						{
							try
							{
								foreach (XmlElement el in fields.GetElementsByTagName("Variable"))
								{
									// A Variable missing any of its three attributes, or with a
									// non-integer initialRange, throws. The catch below then drops
									// the whole snippet, and the old one stays registered.
									string name = el.Attributes["name"].Value;
									string expressionText = el.Attributes["expression"].Value;
									int initialRange = int.Parse(el.Attributes["initialRange"].Value);
									TemplateFieldData templateFieldData = new TemplateFieldData(name, expressionText, initialRange);
									TemplateField field = new TemplateField(templateFieldData);
									template.AddField(field);
								}

								// Cleared after loading so an unchanged built-in snippet is not
								// written back to user settings on save; a built-in one that the user's
								// settings replace stays changed, so its change is saved again.
								template.IsChanged = template.IsSystem && !isSystem;
								if (ValidateTemplate(template))
								{
									if (oldTemplate != null)
									{
										// The replaced snippet is removed by reference and the new
										// one is appended, so a replacement moves to the end of
										// lookup order. RegisterTemplate also clears a built-in
										// snippet's ID from the removed list.
										myTemplates.Remove(oldTemplate);
									}
									this.RegisterTemplate(template);
								}
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Passes only if every field whose expression is a macro call gives exactly as many
		/// parameters as the macro describes, and every variable parameter names a field of the
		/// same snippet. Example: typeMember describes no parameters, so a call to it with one
		/// parameter fails. Fields with other expressions are not checked.
		/// </summary>
		private bool ValidateTemplate(Template template)
		{
			//Check that all macros have the required parameters
			foreach (TemplateField field in template.Fields)
			{
				ITemplateExpression expr = field.Expression;
				MacroCallExpression macroCallExpression = expr as MacroCallExpression;
				if (macroCallExpression != null)
				{
					IMacroParameter[] parameters = macroCallExpression.Parameters;
					MacroParameterDescription[] macroParameterDescriptions = macroCallExpression.Macro.ParameterDescriptions;
					if (macroParameterDescriptions.Length != parameters.Length)
					{
						return false;
					}

					foreach (IMacroParameter parameter in parameters)
					{
						VariableMacroParameter variableMacroParameter = parameter as VariableMacroParameter;
						if (variableMacroParameter != null && template.GetFieldByName(variableMacroParameter.VariableName) == null)
						{
							return false;
						}
					}
				}
			}

			return true;
		}

		#endregion

		#region IOptions Members

		/// <summary>
		/// Built-in settings: every snippet loaded here is marked built-in.
		/// </summary>
		public void ConfigureFromXml(XmlElement element)
		{
			LoadFromXml(element, true);
		}

		#endregion
	}
}
