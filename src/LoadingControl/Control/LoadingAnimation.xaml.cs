/*
 * Builds the animation's layout from its XAML; the code-behind adds no behaviour of its own.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace LoadingControl.Control
{
    public partial class LoadingAnimation : UserControl
    {
        public LoadingAnimation()
        {
            this.InitializeComponent();
        }
    }
}
