/*
 * Contract for a display that exposes a settable title and hosted view element.
 */
using CurrentUnit;
using System.Windows;
using System.Windows.Controls;

namespace UnitDisplay
{
    public interface IUnitDisplay
    {
        string Title { get; set; }
        FrameworkElement ContentControlView { get; set; }
    }
}
