/*
 * Declares an empty Form subclass that adds no behavior to Form.
 */
namespace MelbeTra
{
    using System.Windows.Forms;

    public class ModalFormBase : Form
    {
        public ModalFormBase()
        {
        }
    }
}
