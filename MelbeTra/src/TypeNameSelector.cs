/*
 * Keeps a type combo and a name combo in step with an ITypeNameSuggester: the types come from its
 * Types and the names from its Names. Selecting a type writes it to the suggester's Type and then
 * refills the names from the suggester. Setting Suggester refills both lists and keeps the chosen
 * type if the new list still has it.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;

namespace MelbeTra
{
	public class TypeNameSelector
	{
		readonly NamingEntityKind myNamingEntityKind;
		ComboBox myTypeCombo;
		ComboBox myNameCombo;
		ITypeNameSuggester mySuggester;

		public ITypeNameSuggester Suggester
		{
			get
			{
				return mySuggester;
			}
			set
			{
				mySuggester = value;
				PopulateTypesCombo();
				PopulateNamesCombo();
			}
		}

		public IType Type
		{
			get
			{
				return GetCurrentType();
			}
			set
			{
				// Selects the first item whose type equals the value; a type not in the list
				// leaves the selection unchanged.
				for (int i = 0; i < myTypeCombo.Items.Count; i++)
				{
					TypeListItem item = (TypeListItem) myTypeCombo.Items[i];
					if (item.Type.Equals(value))
					{
						myTypeCombo.SelectedIndex = i;
						break;
					}
				}
			}
		}

		public string Name
		{
			get
			{
				return myNameCombo.Text;
			}
		}

		public TypeNameSelector(ComboBox typeCombo, ComboBox nameCombo, ITypeNameSuggester suggester)
		{
			// The suggester is not checked, but it is read at once, so a null one throws.
			Logger.Assert(typeCombo != null, "typeCombo != null");
			Logger.Assert(nameCombo != null, "nameCombo != null");

			myTypeCombo = typeCombo;
			// The handler is attached before the first fill, so selecting index 0 during the fill
			// already pushes that type to the suggester and refills the names.
			myTypeCombo.SelectedIndexChanged += new EventHandler(MyTypeCombo_OnSelectedIndexChanged);

			myNameCombo = nameCombo;

			mySuggester = suggester;

			PopulateTypesCombo();
			PopulateNamesCombo();

		}

		private void MyTypeCombo_OnSelectedIndexChanged(object sender, EventArgs e)
		{
			IType type = GetCurrentType();
			mySuggester.Type = type;
			PopulateNamesCombo();
		}

		private void PopulateTypesCombo()
		{
			// The previous type is read before Clear. Index 0 is selected first, then replaced by
			// that type if it is still listed, and each change raises SelectedIndexChanged. A null
			// Types leaves the combo empty and keeps its enabled state.
			IType selectedType = GetCurrentType();
			myTypeCombo.Items.Clear();
			if (mySuggester.Types == null)
				return;
			foreach (IType type in mySuggester.Types)
			{
				myTypeCombo.Items.Add(new TypeListItem(type));
			}
			if (myTypeCombo.Items.Count > 0)
				myTypeCombo.SelectedIndex = 0;
			foreach (TypeListItem item in myTypeCombo.Items)
			{
				if (item.Type.Equals(selectedType))
				{
					myTypeCombo.SelectedItem = item;
					break;
				}
			}
			// A single choice disables the combo; other counts enable it again.
			myTypeCombo.Enabled = myTypeCombo.Items.Count != 1;
		}

		private void PopulateNamesCombo()
		{
			// Text the user typed is kept unless it equals the earlier or the new first
			// suggestion; SelectedIndex = 0 already shows the new one.
			string currentName = myNameCombo.Text;
			// Example: the earlier items are "count" and "index", and the typed text is "count".
			// The new list "size" then shows "size", while typed text "total" would be put back
			// over it.
			string previousFirstName = myNameCombo.Items.Count > 0 ? myNameCombo.Items[0].ToString() : "";
			myNameCombo.Items.Clear();
			if (mySuggester.Names == null)
				return;
			foreach (string name in mySuggester.Names)
			{
				myNameCombo.Items.Add(name);
			}

			if (myNameCombo.Items.Count > 0)
			{
				myNameCombo.SelectedIndex = 0;
				if (myNameCombo.Items[0].ToString().Equals(currentName) || previousFirstName.Equals(currentName))
					currentName = "";
			}
			
			if (!currentName.Equals(""))
				myNameCombo.Text = currentName;
		}

		private IType GetCurrentType()
		{
			// Returns null when nothing is selected or the selected item is not a TypeListItem.
			if (myTypeCombo.SelectedIndex < 0)
				return null;
			TypeListItem typeItem = myTypeCombo.Items[myTypeCombo.SelectedIndex] as TypeListItem;
			if (typeItem != null)
				return typeItem.Type;
			return null;
		}

		private class TypeListItem
		{
			IType myType;

			public IType Type
			{
				get
				{
					return myType;
				}
			}

			public TypeListItem(IType type)
			{
				myType = type;
			}

			public override string ToString()
			{
				// The combo shows each type by its PresentableName.
				return myType.PresentableName;
			}
		}
	}
}
