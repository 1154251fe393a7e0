using System.Windows;

namespace Multi_Tool
{
    public partial class App : Application
    {
        /// <summary>
        /// Created with the class, before any window; Tweaker and TwrpInstr read it in field
        /// initialisers.
        /// </summary>
        public static ConnHelper connHelper = new ConnHelper();
    }
}
