/*
 * Shows one device tab in a drop area bound to a DeviceSettingsViewModel. Dropping a DragDropTab
 * writes its Tag into the view model's Device and runs DeviceChangedCmd. Any PropertyChanged from
 * the view model then searches the first merged resource dictionary for the tab whose Tag equals
 * Device and puts a copy of it into tabHost. Leaving tabHost with the left button held sets Device
 * to "NONE" and restores tabSelector. currentContext remembers the subscribed view model so the
 * handler can be moved when the DataContext changes.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SymeBex.SubCUI.Controls;
using System.ComponentModel;

namespace Views
{
    /// <summary>
    /// Interaction logic for DeviceTabView.xaml
    /// </summary>
    public sealed partial class DeviceTabView : UserControl
    {
        /// <summary>
        /// The view model whose PropertyChanged is subscribed; kept so the subscription can be
        /// removed before switching to a new one.
        /// </summary>
        DeviceSettingsViewModel currentContext;
        /// <summary>
        /// Background restored when a drag leaves or drops; read once from the application
        /// resources when the view is constructed.
        /// </summary>
        private Brush defaultBackground = Application.Current.Resources["DropTarget"] as Brush;

        public DeviceTabView()
        {
            // Subscribed before InitializeComponent so that a DataContext assigned while the XAML
            // loads is also handled.
            DataContextChanged += DeviceTabView_DataContextChanged;
            InitializeComponent();
        }

        #region Title property

        /// <summary>
        /// Titles the grid.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title",
            typeof(string),
            typeof(DeviceTabView),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets the title to be displayed in the GridHeader.
        /// The default value is string.Empty.
        /// </summary>
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }

            set
            {
                SetValue(TitleProperty, value);
            }
        }
        #endregion

        #region DataContextChanged Event Handler
        private void DeviceTabView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Unsubscribing first stops the previous view model from still raising updates
                // into this view after the switch.
                if (currentContext != null)
                {
                    currentContext.PropertyChanged -= CurrentContext_PropertyChanged;
                }
                // A DataContext of another type throws here; currentContext then keeps the
                // previous, already unsubscribed view model.
                currentContext = (DeviceSettingsViewModel)DataContext;
                if (currentContext != null)
                {
                    currentContext.PropertyChanged += CurrentContext_PropertyChanged;
                }
            }
            catch (InvalidCastException ex) { Console.WriteLine(ex.Message); }
        }
        #endregion
        #region PropertyChanged Event Handler
        private void CurrentContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DragDropTab deviceTab = null;
            try
            {
                // Only the first merged dictionary is searched, and with several matching tabs the
                // last one enumerated wins; any exception during the scan is swallowed, leaving
                // deviceTab as found so far.
                foreach (DictionaryEntry item in Resources.MergedDictionaries[0])
                {
                    if (item.Value.GetType() == typeof(DragDropTab) && (item.Value as DragDropTab).Tag.ToString() == currentContext.Device)
                    {
                        deviceTab = item.Value as DragDropTab;
                    }
                }
            }
            catch { }
            // With no tab tagged with the current Device, deviceTab is null and AddElement shows
            // tabSelector instead; this runs on every property change, not only Device.
            AddElement(deviceTab);
        }
        #endregion
        #region Drag Drop Handling
        private void Grid_DragEnter(object sender, DragEventArgs e)
        {

            // The highlight set here is removed again in DragLeave or Drop.
            if (sender is Grid dropTarget && e.Data != null)
            {
                dropTarget.Background = Application.Current.Resources["DropTargetActive"] as Brush;
            }
        }

        private void Grid_DragLeave(object sender, DragEventArgs e)
        {
            if (sender is Grid dropTarget)
            {
                dropTarget.Background = defaultBackground;
            }
        }
        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            // Defaulting to None shows the no-drop cursor for any payload that is not a
            // DragDropTab; Copy is offered only after the payload has been read without an
            // exception.
            e.Effects = DragDropEffects.None;
            if (e.Data.GetDataPresent(typeof(DragDropTab)))
            {
                try
                {
                    DragDropTab draggedTab = (DragDropTab)e.Data.GetData(typeof(DragDropTab));

                    e.Effects = DragDropEffects.Copy;
                }
                catch {}
            }
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            if (sender is Grid dropTarget)
            {
                dropTarget.Background = defaultBackground;
                if (e.Data.GetDataPresent(typeof(DragDropTab)))
                {
                    try
                    {
                        DragDropTab draggedTab = (DragDropTab)e.Data.GetData(typeof(DragDropTab));
                        // Tag is cast to string, so a tab with a non-string Tag throws and is only
                        // written to the console; the visible tab comes from the PropertyChanged
                        // path, not from this handler.
                        currentContext.Device = (string)draggedTab.Tag;
                        currentContext.DeviceChangedCmd.Execute(currentContext);

                    }
                    catch (Exception ex) { Console.WriteLine(ex.Message); };
                }

            }
        }

        private void tabHost_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving with the left button down is treated as dragging the tab out: the device is
            // cleared and the selector shown again.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                currentContext.Device = "NONE";
                currentContext.DeviceChangedCmd.Execute(currentContext);
                AddElement();
            }
        }
        /// <summary>
        /// tabHost is emptied first, so it holds exactly one child afterwards: a new DragDropTab
        /// copying title, icon, foreground and tag of the given tab, set to Move, or tabSelector
        /// when none is given.
        /// </summary>
        private void AddElement(DragDropTab draggedElement = null)
        {
            tabHost.Children.Clear();
            if (draggedElement != null)
            {
                DragDropTab newElement = new DragDropTab();
                newElement.Title = draggedElement.Title;
                newElement.Icon = draggedElement.Icon;
                newElement.Foreground = draggedElement.Foreground;
                newElement.Tag = draggedElement.Tag;
                newElement.DragDropEffect = DragDropEffects.Move;
                tabHost.Children.Add(newElement);
            }
            else
            {
                tabHost.Children.Add(tabSelector);
            }
        }
        #endregion

    }
}
