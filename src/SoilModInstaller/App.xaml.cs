namespace SoilModInstaller {
    public partial class App : System.Windows.Application
    {
    }
}
