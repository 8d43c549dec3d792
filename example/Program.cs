// Does the host's part: launches MainActivity as Android's launcher would and plays the WebView.
// Each line typed is a link the user followed; "back" presses the back button.
using System;
using System.Collections.Generic;
using Quaretec.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

var activity = FormsAppCompatActivity.Launch<MainActivity>();
var browser = ((NavigationPage)Application.Current.MainPage).CurrentPage.FindByName<WebView>("Browser");
var controller = (IWebViewController)browser;
var history = new List<string>();
string replaced = null;
// A Source set while a link is being handled marks a redirect; Load follows that URL instead of
// showing the one requested.
browser.PropertyChanged += (sender, e) =>
{
    if (e.PropertyName == nameof(WebView.Source))
        replaced = ((UrlWebViewSource)browser.Source).Url;
};
// Back drops the current URL and shows the previous one; Show keeps CanGoBack true only while an
// earlier entry exists.
controller.GoBackRequested += (sender, e) =>
{
    history.RemoveAt(history.Count - 1);
    Show();
};

void Load(string url)
{
    // Each pass offers url to the page: a set Source loops again with that URL
    // (StudentIndex.aspx?Stdregno=123 turns into PlayerIdSave.aspx), a bare cancel drops it, and
    // otherwise it is recorded and shown.
    while (url != null)
    {
        replaced = null;
        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, url);
        controller.SendNavigating(navigating);
        if (!navigating.Cancel && replaced == null)
        {
            history.Add(url);
            Show();
        }
        url = replaced;
    }
}

void Show()
{
    controller.CanGoBack = history.Count > 1;
    Console.WriteLine("shown: " + history[history.Count - 1]);
}

Load(((UrlWebViewSource)browser.Source).Url);
string line;
while (!activity.IsFinishing && (line = Console.ReadLine()) != null)
{
    if (line == "back")
        activity.OnBackPressed();
    else
        Load(line);
}
if (activity.IsFinishing)
    Console.WriteLine("app closed");
