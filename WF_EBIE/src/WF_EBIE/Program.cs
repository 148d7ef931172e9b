using System;
using System.IO;
using JALLELIX.Common;

namespace WF_EBIE
{
    /// <summary>
    /// Start kreatora: wczytuje conf.xml (brak pliku zostawia ustawienia domyślne), bierze tryb z
    /// pierwszego argumentu i pokazuje kreator, gdy ShouldRun na to pozwala.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if (File.Exists(Path.Combine(JallelixConf.WorkingFolder, "conf.xml")))
            {
                JallelixConf.LoadFromFile();
            }

            int mode;
            int? requestedMode = args.Length > 0 && int.TryParse(args[0], out mode) ? mode : (int?)null;
            if (JallelixSetupWizardForm.ShouldRun(requestedMode))
            {
                using (JallelixSetupWizardForm form = new JallelixSetupWizardForm(requestedMode))
                {
                    form.ShowDialog();
                }
            }
        }
    }
}
