using System.Windows.Controls;
using System.Windows.Input;

namespace UnitDisplay.Views
{
    /// <summary>
    /// The unit screen: command buttons, the unit's own view, its history, the report button and
    /// the error text. Key presses go to the view model's barcode command.
    /// </summary>
    public partial class MainWindow : UserControl
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            (DataContext as ViewModels.UnitViewModel)?.TypesPreviewKeyDownCommand.Execute(e);
        }
    }
}
