using System.Windows.Controls;

namespace SymeBex.SubCUI.Controls
{
    /// <summary>
    /// A box to type a whole number in.
    /// </summary>
    public class SoldeNiaIntUpDown : TextBox
    {
    }
}
