// Stand-in for the Extended WPF Toolkit's DateTimeUpDown: a date field (a DatePicker inside)
// with the Value, Format and ValueChanged members that src/ uses.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat { ShortDate }

    public class DateTimeUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?), typeof(DateTimeUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimeUpDown));

        public DateTimeUpDown()
        {
            DatePicker picker = new DatePicker();
            picker.SetBinding(DatePicker.SelectedDateProperty, new Binding("Value") { Source = this, Mode = BindingMode.TwoWay });
            Content = picker;
        }

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Format is stored but never read here, so the inner DatePicker shows dates in its own
        /// form; in the Xceed toolkit, Format sets how the value is displayed.
        /// </summary>
        public DateTimeFormat Format { get; set; }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTimeUpDown control = (DateTimeUpDown)d;
            control.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }
}
