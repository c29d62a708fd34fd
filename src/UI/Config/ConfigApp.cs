/*
 * Writes the desktop shortcuts for the path of the running executable, then tells the user in a
 * message box.
 */
using System.Reflection;
using System.Windows.Forms;
using telverio.helper.Resources;

namespace telverio.helper.UI.Config
{
    public class ConfigApp
    {
        public void Run()
        {
            Program.SaveShortcuts(Assembly.GetExecutingAssembly().Location);
            MessageBox.Show(Strings.Str_ShortcutsSavedInfo);
        }
    }
}
