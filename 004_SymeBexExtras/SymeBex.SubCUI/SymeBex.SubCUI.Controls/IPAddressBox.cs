using System.Windows.Controls;

namespace SymeBex.SubCUI.Controls
{
    /// <summary>
    /// A box to type an IP address in.
    /// </summary>
    public class IPAddressBox : TextBox
    {
    }
}
