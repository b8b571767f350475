// Stand-in for the Extended WPF Toolkit's DropDownButton: a button that opens its DropDownContent in a popup below it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class DropDownButton : Button
    {
        private readonly Popup popup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };

        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register("DropDownContent", typeof(object), typeof(DropDownButton),
            new PropertyMetadata(null, (d, e) => ((DropDownButton)d).popup.Child = new Border { Child = e.NewValue as UIElement, Background = System.Windows.SystemColors.ControlBrush }));

        public DropDownButton()
        {
            popup.PlacementTarget = this;
            // A click on any button inside the drop-down closes it.
            popup.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) => popup.IsOpen = false));
        }

        public object DropDownContent
        {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            popup.IsOpen = !popup.IsOpen;
        }
    }
}
