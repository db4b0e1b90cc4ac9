using System.Windows.Controls;

namespace RalviRen.Configuration.Views
{
    /// <summary>
    /// The configuration screen's user list; its view model (UserConfigViewModel) is autowired.
    /// </summary>
    public partial class UserConfigView : UserControl
    {
        public UserConfigView()
        {
            InitializeComponent();
        }
    }
}
