using System.Windows.Controls;

namespace LoadingControl.Control
{
    public partial class Block : UserControl
    {
        /// <summary>
        /// Loads the small filled grid, one dot of the animation, declared for this block in its XAML.
        /// </summary>
        public Block()
        {
            this.InitializeComponent();
        }
    }
}
