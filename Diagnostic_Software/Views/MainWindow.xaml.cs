using System.Windows;
using System.Windows.Input;

namespace Diagnostic_Software.Views
{
    /// <summary>
    /// The shell: the control panel, the current screen and the help button. Key presses go to the
    /// view model's barcode command.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            (DataContext as ViewModels.MainWindowViewModel)?.TypesPreviewKeyDownCommand.Execute(e);
        }
    }
}
