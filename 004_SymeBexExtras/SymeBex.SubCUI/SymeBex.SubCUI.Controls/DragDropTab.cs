using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SymeBex.SubCUI.Controls
{
    /// <summary>
    /// A tab with a title and an icon that can be dragged onto a drop target (the tab itself is the dragged data).
    /// </summary>
    public class DragDropTab : Label
    {
        public string Title
        {
            get => Content as string;
            set => Content = value;
        }

        public ImageSource Icon { get; set; }

        public DragDropEffects DragDropEffect { get; set; } = DragDropEffects.Copy;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragDrop.DoDragDrop(this, new DataObject(typeof(DragDropTab), this), DragDropEffect);
            }
        }
    }
}
