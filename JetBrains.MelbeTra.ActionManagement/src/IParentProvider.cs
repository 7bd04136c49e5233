/*
 * Supplies a Windows Forms Control that serves as a parent.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
	public interface IParentProvider
	{
		Control GetParent();
	}
}
