/*
 * Sets the first screen: a SchoolPage at the root of a NavigationPage.
 */
using Xamarin.Forms;

namespace Quaretec
{
    public class App : Application
    {
        public App()
        {
            MainPage = new NavigationPage(new SchoolPage());
        }
    }
}
