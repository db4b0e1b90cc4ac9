/*
 * Code-behind whose constructor only builds the tab and button declared in XAML; it holds no other
 * logic.
 */
using System.Windows.Controls;

namespace RalviRen.Services.Comms.Views
{
    /// <summary>
    /// Interaction logic for Gen5View.xaml
    /// </summary>
    public partial class Gen5View : UserControl
    {
        public Gen5View() : base()
        {
            // Until this runs, the named elements eeprom and getEepromBtn are still null.
            InitializeComponent();
        }
    }
}
