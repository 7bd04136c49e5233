/*
 * Creates label instructions and caches them, so each name, each source-code label and each switch
 * label maps to one label instance. The three keys live in separate tables. New makes a label with
 * a numbered name that is not cached, so each call returns a distinct instance.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Impl
{
  internal class LabelInstructionCollection
  {
    private class LabelInstruction : SimpleInstruction, ILabelInstruction
    {
      private string myName;
      private IElement myElement;

      public LabelInstruction(string name, IElement element)
      {
        myName = name;
        myElement = element;
      }

      /// <summary>
      /// Only a label built for a label declaration counts as matching code.
      /// </summary>
      public override bool CorrespondsToCodeElement { get { return myElement is ILabelDeclaration; } }

      public override IElement[] CodeElements
      {
        get 
        { 
          return new IElement[] { myElement }; 
        }
      }

      public override string ToString()
      {
        return Name + ": EMPTY";
      }

      public string Name { get { return myName; } }

      public IElement Element
      {
        get { return myElement; }
      }
    }

    private Hashtable myLabelsByName = new Hashtable();

    internal ILabelInstruction ByName(string name, IElement element)
    {
      // The element from the first call for a name is kept; later calls with the same name get the
      // original label, whatever element they pass.
      ILabelInstruction labelInstruction = (ILabelInstruction)myLabelsByName[name];
      if (labelInstruction == null)
      {
        labelInstruction = new LabelInstruction(name, element);
        myLabelsByName[name] = labelInstruction;
      }
      return labelInstruction;
    }
    
    private Hashtable myLabelsByCodeLabel = new Hashtable();

    internal ILabelInstruction ByCodeLabel(ILabel codeLabel)
    {
      ILabelInstruction labelInstruction = (ILabelInstruction)myLabelsByCodeLabel[codeLabel];
      if (labelInstruction == null)
      {
        // The label is named by the source label's short name and tied to its first declaration.
        labelInstruction = new LabelInstruction(codeLabel.ShortName, codeLabel.GetDeclarations()[0]);
        myLabelsByCodeLabel[codeLabel] = labelInstruction;
      }
      return labelInstruction;
    }

    Hashtable myLabelsBySwitchLabel = new Hashtable();

    internal ILabelInstruction BySwitchLabel(ISwitchLabelStatement switchLabel, uint switchConstructionNumber)
    {
      ILabelInstruction labelInstruction = (ILabelInstruction)myLabelsBySwitchLabel[switchLabel];
      if (labelInstruction == null)
      {
        // For construction 2, case 5 becomes "*SwitchLabel2*5" and default becomes
        // "*SwitchLabel2*DEFAULT*". The cache key is the switch label alone, so the number from
        // the first call stays.
        string name = "*SwitchLabel" + switchConstructionNumber + "*";
        if (switchLabel.IsDefault)
          name += "DEFAULT*";
        else
          name += switchLabel.LabelValue;
          
        labelInstruction = new LabelInstruction(name, switchLabel);
        myLabelsBySwitchLabel[switchLabel] = labelInstruction;
      }
      return labelInstruction;
    }

    private int myCounter = 0;
    internal ILabelInstruction New(IElement element)
    {
      // Gives names "*0", "*1" and so on, one per call.
      return new LabelInstruction("*" + (myCounter++), element);
    }
  }
}
