/*
 * One-way WPF converter whose Convert ignores the bound value and returns Data right-padded with
 * spaces to Width characters.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace UnitDisplay.Views
{
    public class PadConverter : IValueConverter
    {
        public int Width { get; set; }
        public string Data { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This throws if Data is null, and a Data string of Width or more characters comes back
            // unchanged.
            return Data.PadRight(Width);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
