/*
 * Declares an empty Windows Forms window class with no members.
 */
namespace Spider {
    using System.Windows.Forms;

    internal class Form1 : Form {
    }
}
