/*
 * Shows a popup menu of code-generation choices for the class or struct at the caret and runs the
 * one the user picks. Execute finds the enclosing declaration and builds a GenerateModel that
 * holds the caret offset, the declaration and the editor, then hands it to MultipleAlternativesUI.
 * The model turns each choice into a menu entry tied to a GeneratorContainer, which creates its
 * Generator up front, and entries whose generator is not applicable are drawn in gray. When an
 * entry is chosen, Action makes the document writable and calls the container's Generate. Generate
 * passes the generator an IndicesSelector callback that shows a list or tree dialog and maps the
 * user's selection back to member indices.
 */
using JetBrains.MelbeTra;
using Psi = JetBrains.MelbeTra.Psi;
using Resources = JetBrains.MelbeTra.Resources;
namespace MelbeTra
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
	using JetBrains.MelbeTra.Actions;
	using JetBrains.MelbeTra.CodeInsight;
	using JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate;
	using JetBrains.MelbeTra.Editor;
	using JetBrains.MelbeTra.Shell;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.Tips;
	using JetBrains.MelbeTra.UI;
	using JetBrains.MelbeTra.Util;
	using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;
	using JetBrains.UI.RichText;

	internal class GenerateAction : JetBrains.MelbeTra.Actions.Action
	{
		public override bool IsAvailable (IDataContext context)
		{
			// Uses the same declaration lookup as Execute; it yields null when there is no editor,
			// no token at the caret or no enclosing class or struct.
			return GenerateModel.GetClassOrStructDeclaration (context) != null; 
		}

		public override string Description
		{
			get { return Resources.ResourcesMessages.GetActionGenerate (); }
		}

		public override void Execute(IDataContext invocationContext)
		{
			TipsManager.Instance.FeatureIsUsed ("Generate");
			Point point 		   = (Point)invocationContext.GetData ("screenPoint");
			IEditor editor 		   = (IEditor)invocationContext.GetData ("editor");
			if (editor == null)
				return;

			IMemberOwnerDeclaration tdecl = GenerateModel.GetClassOrStructDeclaration (invocationContext);
			if (tdecl == null)
				return;

			// The caret offset is read once here and copied into every container as the insertion
			// point, so later caret moves do not change where code is generated.
			GenerateModel model = new GenerateModel (Description, editor.CaretModel.GetOffset (), tdecl, editor);
			// The menu assigns mnemonics automatically, lets them work without Ctrl, and has quick
			// search turned off.
			MultipleUIContext context = new MultipleUIContext (model);
			context.Point = point;
			context.UseAutoMnemonics = true;
			context.UseMnemonicsNoCtrl = true;
			context.QuickSearchEnabled = false;

			MultipleAlternativesUI.ShowMultipleAlternatives (context);
		}

		/// <summary>
		/// Supplies the menu entries and performs the chosen one through ICustomActionPerformer.
		/// </summary>
		internal class GenerateModel : ICustomActionPerformer
		{
			private string						myActionDescription;
			private int							myOffset;
			private IMemberOwnerDeclaration		myTypeDeclaration;
			private IEditor						myEditor;
			private IListItemDescriptor[]		myDescriptors;
			/// <summary>
			/// Stays null until MakeDescriptors runs and is recreated on each call, so
			/// MakeDescriptor and GrayedDescriptors depend on MakeDescriptors having run first.
			/// </summary>
			private ArrayList					myGrayedDescriptors;

			public GenerateModel (string actionDescription, int offset, IMemberOwnerDeclaration typeDeclaration, IEditor editor)
			{
				myActionDescription  = actionDescription;
				myOffset			 = offset;
				myTypeDeclaration    = typeDeclaration;
				myEditor			 = editor;
			}

			/// <summary>
			/// Goes from editor to the token at the caret to its enclosing class or struct, and
			/// returns null as soon as any step yields nothing.
			/// </summary>
			public static IMemberOwnerDeclaration GetClassOrStructDeclaration (IDataContext context)
			{
				IEditor editor		 = (IEditor)context.GetData ("editor");
				if (editor == null)
					return null;

				ITokenNode source    = DataContextUtil.GetSourceTokenFromEditor (editor);
				if (source == null)
					return null;

				return JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate.Generator.GetClassOrStructDeclaration (source);
			}

			/// <summary>
			/// Capitalizes the label, creates the entry and records entry to container in the
			/// shared map; each descriptor is a new object, so Hashtable.Add never sees a duplicate
			/// key here. Entries whose generator is not applicable get gray-on-window colors and
			/// are also kept in myGrayedDescriptors.
			/// </summary>
			IListItemDescriptor MakeDescriptor (Hashtable descriptorToElementMap, GeneratorContainer container, string actualString, NodeType nodeType)
			{
				string text		    = StringUtil.Capitalize (actualString);
				NameListItemDescriptor descriptor = new NameListItemDescriptor (new StringPair (text, null), nodeType, true);
				descriptorToElementMap.Add (descriptor, container);
				if (!container.IsApplicable)
				{
					RichText rt = descriptor.RichText;
					rt.SetColors (SystemColors.GrayText, SystemColors.Window);
					descriptor.RichText = rt;
					myGrayedDescriptors.Add (descriptor);

				}
				return descriptor;
			}

			public IListItemDescriptor[] GrayedDescriptors ()
			{
				return (IListItemDescriptor[])myGrayedDescriptors.ToArray (typeof(IListItemDescriptor));

			}

			/// <summary>
			/// Builds seven entries in a fixed order: constructor, getter, setter, getter and
			/// setter, implement, override and delegation. Each container's constructor calls
			/// GetGenerator at once, so building the menu creates all seven generators and asks
			/// each whether it is applicable.
			/// </summary>
			public IListItemDescriptor[] MakeDescriptors (out Hashtable descriptorToElementMap)
			{
				descriptorToElementMap = new Hashtable (5);
				myGrayedDescriptors = new ArrayList ();
				this.myDescriptors = new IListItemDescriptor[]
					{
						MakeDescriptor (descriptorToElementMap, GeneratorContainer.CreateContainer (this, GenerateChoice.Constructor, myOffset), Resources.ResourcesMessages.GetActionGenerateConstructor (), NodeType.Method),
						MakeDescriptor(descriptorToElementMap, GeneratorContainer.CreateContainer(this,GenerateChoice.Getter, myOffset), Resources.ResourcesMessages.GetGetter (), NodeType.PROPERTY),
						MakeDescriptor(descriptorToElementMap, GeneratorContainer.CreateContainer(this,GenerateChoice.Setter, myOffset), Resources.ResourcesMessages.GetSetter (), NodeType.PROPERTY),
						MakeDescriptor(descriptorToElementMap, GeneratorContainer.CreateContainer(this, GenerateChoice.GetterAndSetter, myOffset), Resources.ResourcesMessages.GetActionGenerateGetterandsetter (), NodeType.PROPERTY),
						MakeDescriptor(descriptorToElementMap, GeneratorContainer.CreateContainer(this, GenerateChoice.Implement, myOffset), Resources.ResourcesMessages.GetActionGenerateImplement (), NodeType.FIELD),
						MakeDescriptor(descriptorToElementMap, GeneratorContainer.CreateContainer(this, GenerateChoice.Override, myOffset), Resources.ResourcesMessages.GetActionGenerateOverride (), NodeType.FIELD),
						MakeDescriptor(descriptorToElementMap, GeneratorContainer.CreateContainer(this, GenerateChoice.Delegation, myOffset), Resources.ResourcesMessages.GetActionDelegateMembers (), NodeType.FIELD)
					};

				return myDescriptors;
			}

			public string ActionCaption
			{
				get { return Resources.ResourcesMessages.GetActionGenerate (); }
			}

			/// <summary>
			/// Constructor and delegation generators get a UserChoiceHandler when they are created.
			/// For constructors it is a single-select list without checkboxes for choosing a base
			/// constructor, and for delegation a multi-select tree for choosing members. Every
			/// other choice gets a plain generator, and its selector is supplied only when Generate
			/// runs.
			/// </summary>
			private Generator GetGenerator (GenerateChoice choice)
			{
				if (choice == GenerateChoice.Constructor)
					return GeneratorFactory.GetGenerator (GenerateChoice.Constructor, myTypeDeclaration, myEditor, new UserChoiceHandler (new IndicesSelector (Resources.ResourcesMessages.GetActionGenerateConstructor (), Resources.ResourcesMessages.GetActionGenerateChooseBaseConstructor (), false, false, null, true).Indices));
				else
					if (choice == GenerateChoice.Delegation)
						return GeneratorFactory.GetGenerator (GenerateChoice.Delegation, myTypeDeclaration, myEditor, new UserChoiceHandler (new IndicesSelector (Resources.ResourcesMessages.GetActionDelegateMembers (), Resources.ResourcesMessages.GetActionDelegateMembersChooseMembersToDelegate (), false, true, null, false).Indices));
					else
						return GeneratorFactory.GetGenerator (choice, myTypeDeclaration, myEditor);
			}

			internal bool Complete
			{
				get {return false; }
			}

			public void Action (MultipleUIContext context, object obj)
			{
				// If the document cannot be made writable, the method returns without generating
				// anything and without any message.
				EnsureWritableResult ewr = Shell.Instance.DocumentManager.EnsureWritable (myEditor.Document);
				if (ewr != EnsureWritableResult.SUCCESS)
					return;
				// The object is cast to GeneratorContainer, matching the values MakeDescriptors
				// stores for each menu entry.
				GeneratorContainer container = (GeneratorContainer)obj;
				container.Generate ();
			}

			public GeneratorContainer MakeContainer (GenerateChoice choice)
			{
				return GeneratorContainer.CreateContainer (this, choice, myOffset);
			}


			/// <summary>
			/// Pairs a choice with its generator and the insertion offset captured when the menu
			/// was built.
			/// </summary>
			internal class GeneratorContainer
			{
				private Generator					myGenerator;
				private GenerateModel				myModel;
				private GenerateChoice				myChoice;
				private int							myOffset;
				
				private GeneratorContainer (GenerateModel model, GenerateChoice choice, int offset)
				{
					// GetGenerator reads only the model's declaration and editor, so it can run
					// before the container's own fields are assigned.
					myGenerator = model.GetGenerator (choice);
					myModel		= model;
					myChoice	= choice;
					myOffset	= offset;
						
				}

				public static GeneratorContainer CreateContainer (GenerateModel model, GenerateChoice choice, int offset)
				{
					return new GeneratorContainer (model, choice, offset);
				}

				public bool IsApplicable
				{
					// MakeDescriptor reads this to decide whether to gray an entry.
					get { return myGenerator.IsApplicable (); }
				}

				public void Generate ()
				{
					// Dispatches on the stored choice; a choice without a case here does nothing.
					switch (myChoice)
					{
						case GenerateChoice.Constructor:
							GenerateConstructor ();
							break;
						case GenerateChoice.Getter:
							GenerateGetter ();
							break;
						case GenerateChoice.Setter:
							GenerateSetter ();
							break;
						case GenerateChoice.GetterAndSetter:
							GenerateGetterSetter ();
							break;
						case GenerateChoice.Implement:
							GenerateImplement ();
							break;
						case GenerateChoice.Override:
							GenerateOverride ();
							break;
						case GenerateChoice.Equals:
							GenerateEquals ();
							break;
						case GenerateChoice.Delegation:
							DelegateMembers ();
							break;
					}
				}

				/// <summary>
				/// Shared by the property, override and implement choices: no checkboxes,
				/// multi-select allowed, with the model's action description passed to the
				/// generator.
				/// </summary>
				private void DoAction (string caption, string label, string comboText, bool showList)
				{
					myGenerator.Generate (myOffset, new UserChoiceHandler (new IndicesSelector (caption, label, false, true, comboText, showList).Indices), myModel.myActionDescription);
				}

				/// <summary>
				/// This dialog picks the delegation target as a single selection in a list, and the
				/// caption is passed as the generator's description in place of the model's. The
				/// members to delegate are chosen by the handler attached in GetGenerator.
				/// </summary>
				private void DelegateMembers ()
				{
					string caption = Resources.ResourcesMessages.GetActionDelegateMembers ();

					myGenerator.Generate (myOffset, new UserChoiceHandler(new IndicesSelector(caption, 
						Resources.ResourcesMessages.GetActionDelegateMembersChooseDelegationTarget (), 
						false, 
						false, 
						null, 
						true).Indices), caption);
				}

				/// <summary>
				/// Constructors use a checkbox list with multi-select and a combo box labelled with
				/// the constructor combo text.
				/// </summary>
				private void GenerateConstructor ()
				{
					myGenerator.Generate (myOffset, new UserChoiceHandler(new IndicesSelector(Resources.ResourcesMessages.GetActionGenerateConstructor (), 
						Resources.ResourcesMessages.GetActionGenerateChooseConstructor (), true, true,
						Resources.ResourcesMessages.GetActionGenerateConstructorComboText (), true).Indices), 
						myModel.myActionDescription);
				}

				/// <summary>
				/// The getter, setter and getter-and-setter choices all show a list with the
				/// property combo text and differ only in caption and label.
				/// </summary>
				private void GenerateSetter ()
				{
					DoAction (Resources.ResourcesMessages.GetActionGenerateSetters (),
						Resources.ResourcesMessages.GetActionGenerateChooseGetters (), 
						Resources.ResourcesMessages.GetActionGeneratePropertyComboText (), true);
				}

				private void GenerateGetter ()
				{
					DoAction (Resources.ResourcesMessages.GetActionGenerateGetters (), 
						Resources.ResourcesMessages.GetActionGenerateChooseGetters (),
						Resources.ResourcesMessages.GetActionGeneratePropertyComboText (), true);

				}

				private void GenerateGetterSetter ()
				{
					DoAction (Resources.ResourcesMessages.GetActionGenerateGettersAndSetters (),
						Resources.ResourcesMessages.GetActionGenerateChooseGettersAndSetters (),
						Resources.ResourcesMessages.GetActionGeneratePropertyComboText (), true);
				}

				/// <summary>
				/// Override and implement pass no combo text and list=false, so Indices shows a
				/// tree grouped by containing type.
				/// </summary>
				private void GenerateOverride ()
				{
					DoAction (Resources.ResourcesMessages.GetActionGenerateOverride (),
						Resources.ResourcesMessages.GetActionGenerateChooseOverride (), null, false);
				}

				private void GenerateImplement ()
				{
					DoAction (Resources.ResourcesMessages.GetActionGenerateImplement (),
						Resources.ResourcesMessages.GetActionGenerateChooseImplement (), null, false);
				}
	
				private void GenerateEquals ()
				{
					MessageBox.Show ("Sorry. Not implemented yet");
				}
			
			}

			/// <summary>
			/// Holds the dialog settings; its Indices method is handed to UserChoiceHandler as a
			/// callback. It returns positions in the members array that the generator passes in,
			/// sets data to the dialog's combo selection, and sets cancelled when the dialog does
			/// not return OK.
			/// </summary>
			internal class IndicesSelector
			{
				private string					myComboText;
				private string					myCaption;
				private string					myLabel;
				private bool					myCheckBoxes;
				private bool					myAllowMultiSelect;
				private bool					myList;
				public IndicesSelector (string caption, string label, bool checkBoxes, bool allowMultiSelect, string comboText, bool list)
				{
					myCaption = caption;
					myLabel   = label;
					myCheckBoxes = checkBoxes;
					myAllowMultiSelect = allowMultiSelect;
					myComboText = comboText;
					myList    = list;
				}

				IListItemDescriptor MakeDescriptor (IDeclaredElement element, bool extend)
				{
					string actualString = FileStructurePopupModel.Presenter.Format (element);
					NameListItemDescriptor descriptor = new NameListItemDescriptor (new StringPair(actualString, null), element, extend);
					return descriptor;
				}

				public int[] Indices (IDeclaredElement[] members, out string data, ref bool cancelled)
				{
					// Maps each shown descriptor to its index in members; class header nodes in
					// the tree map to -1.
					Hashtable indexToElement = new Hashtable (members.Length);
					IListItemDescriptor[] selected;
					DialogResult result;
					if (this.myList == true)
					{
						// The last argument turns the combo box on only when combo text was given.
						GenerateListViewForm form = new GenerateListViewForm (this.myCaption, this.myLabel, this.myCheckBoxes, this.myAllowMultiSelect, this.myComboText != null);
						if (this.myComboText != null)
						{
							form.ComboText = this.myComboText;
						}
						ArrayList list = new ArrayList ();
						for (int i = 0; i < members.Length; i++)
						{
							IListItemDescriptor descriptor = this.MakeDescriptor (members[i], true);
							list.Add (descriptor);
							indexToElement [descriptor] = i;
						}
						result   = form.ShowList ((IListItemDescriptor[])list.ToArray (typeof(IListItemDescriptor)));
						selected = form.GetCheckedIndices ();
						data	 = form.ComboSelection;
					}
					else
					{
						GenerateOverridableListViewForm form = new GenerateOverridableListViewForm(this.myCaption, this.myLabel);
						form.KeepXMLDocChecked = OverridesUtil.KeepXmlDocs;
						// Groups members under one header node per containing type, using the fact
						// that Hashtable's indexer returns null for a missing key. For members
						// A.f, B.g and A.h this gives headers A and B, with A holding f and h
						// (indices 0 and 2) and B holding g (index 1).
						Hashtable indexToClass  = new Hashtable (members.Length);
						Hashtable classToMemberList = new Hashtable (members.Length * 2);
						ArrayList classList = new ArrayList ();
						for (int i = 0; i < members.Length; i++)
						{
							ITypeElement type	    = members[i].GetContainingType ();
							IListItemDescriptor classDescriptor = (IListItemDescriptor)indexToClass[type];
							if (classDescriptor == null)
							{
								classDescriptor = MakeDescriptor (type, false);
								indexToElement [classDescriptor] = -1;
								classList.Add (classDescriptor);
								indexToClass [type] = classDescriptor;
								classToMemberList [classDescriptor] = new ArrayList ();
							}
							IListItemDescriptor memberDescriptor = this.MakeDescriptor (members[i], false);
							indexToElement [memberDescriptor] = i;
							((ArrayList)classToMemberList [classDescriptor]).Add (memberDescriptor);
						}

						// The tree is shown with headers in first-seen order and members in input
						// order under each header.
						result   = form.ShowTree (classToMemberList, classList);
						selected = form.SelectedLeafs ();
						data	 = form.ComboSelection;
						if (result == DialogResult.OK)
						{
							// The keep-XML-docs preference is saved only when the dialog returns
							// OK.
							OverridesUtil.KeepXmlDocs = form.KeepXMLDocChecked;
						}
					}
				
					// The selection is still read and returned after a cancel, so callers must
					// check cancelled.
					cancelled = (result != DialogResult.OK);

					int[] selectedArray = new int[selected.Length];
					for (int i = 0; i < selected.Length; ++i)
					{
						// Turns each selected descriptor back into its index in members; the
						// result follows the order the dialog returns.
						selectedArray[i] = (int)indexToElement [selected[i]];
					}
					return selectedArray;
				}
			}

		}
	}
}
