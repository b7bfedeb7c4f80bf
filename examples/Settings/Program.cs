using System.Windows.Forms;

// Opens the settings dialog; its changes are saved to Settings.exe.config beside the program.
static class Program
{
    static void Main()
    {
        Application.Run(new qrcode.Settings());
    }
}
