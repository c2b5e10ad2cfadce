using System.Drawing;
using System.Reflection;

namespace App_ezConfigS160.Properties
{
    //images de l'application, lues dans les ressources incorporees
    internal class Resources
    {
        internal static Bitmap RedPlot
        {
            get { return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("App_ezConfigS160.Properties.RedPlot.png")); }
        }
    }
}
