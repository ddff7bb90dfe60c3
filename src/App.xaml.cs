/*
 * Empty application class that Program.Main creates, initializes and runs.
 */
using System.Windows;

namespace PDFCombiner
{
    public partial class App : Application
    {

        public App()
        {
            
        }
    }
}
