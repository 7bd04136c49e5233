/*
 * Holds a declared element's short name and a type's long presentable name and renders them as a
 * one-line public field declaration.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Degenerator.Delegates
{
    public class DelegateField
    {
        string myType;
        string myName;

        public DelegateField(IDeclaredElement element,IType type)
        {
            myName = element.ShortName;
            myType = type.GetLongPresentableName();
        }

        public string Name
        {
            get
            {
                return myName;
            }
        }

        public string GetText()
        {
            // For name count and a type presented as T this yields "  public T count;", with two
            // leading spaces.
            return string.Format("  public {0} {1};", myType, myName);
        }
    }
}
