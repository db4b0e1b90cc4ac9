/*
 * Shows a completion window that has no title-bar close button or system menu. When the window has
 * loaded and owns a Win32 handle, the Loaded handler reads the window style, clears the
 * system-menu bit and writes the style back.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
namespace UnitDisplay.Views
{
    /// <summary>
    /// Interaction logic for TestCompleteView.xaml
    /// </summary>
    public partial class TestCompleteView : Window
    {
        /// <summary>
        /// This index tells GetWindowLong and SetWindowLong to read or write the window style
        /// value.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x00080000;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(System.IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(System.IntPtr hWnd, int nIndex, int dwNewLong);

        public TestCompleteView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(HideSystemMenuOnLoaded);
        }

        /// <summary>
        /// This runs on Loaded because by then WindowInteropHelper returns the window's real
        /// handle.
        /// </summary>
        private void HideSystemMenuOnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle; int dwStyle = GetWindowLong(hwnd, GWL_STYLE);
            //Turn off system menu
            //This means we don't need to deal with overriding close events - no close window 
            SetWindowLong(hwnd, GWL_STYLE, dwStyle & ~WS_SYSMENU);
        }
    }
}
