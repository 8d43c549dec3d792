/*
 * Hosts a WebView named Browser and steers each of its navigations. Some URLs are handed to the
 * operating system, login pages are diverted after sign-in, and student or dashboard pages cause a
 * user id to be sent to the portal. The static IsAppStart flag carries sign-in state between
 * navigations. PlayerIdIOS and FilePath are static values read during navigation. A lost
 * connection raises an alert.
 */
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quaretec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolPage : ContentPage
    {
        /// <summary>
        /// Appended as the playerId query value when a signed-in user id is sent to the portal.
        /// </summary>
        public static string PlayerIdIOS;
        /// <summary>
        /// Set to 1 after a StudentIndex or DashBoard navigation and to 0 on a Thanks page. While
        /// it is 1, login pages are diverted to the Thanks page.
        /// </summary>
        public static int IsAppStart;
        /// <summary>
        /// Compared by exact string equality with each navigating URL.
        /// </summary>
        public static string FilePath;

        public SchoolPage()
        {
            InitializeComponent();
            // Each SchoolPage instance subscribes at construction, so each one shows its own
            // alert.
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
        }

        private async void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // Only disconnections produce an alert; reconnecting is silent.
            if (!e.IsConnected)
            {
                await DisplayAlert("Warning Message", "Please check your Internet connection", "OK");
            }
        }

        protected async void WebOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // The reset runs before the IsAppStart test, so a Thanks URL is never itself diverted.
            if (e.Url.Contains("Thanks.aspx"))
            {
                IsAppStart = 0;
            }
            if (IsAppStart == 1)
            {
                if (e.Url.Contains("Login.aspx") || e.Url.Contains("StudentLogin.aspx"))
                {
                    Browser.Source = new Uri("https://portal.example/School/Student/Thanks.aspx");
                    // There is no return here, so the checks below still test the original login
                    // URL.
                    e.Cancel = true;
                }
            }
            // A file URL equal to FilePath stays in the WebView, but /DownloadTempPdf/
            // URLs always go out.
            if (FilePath != e.Url || e.Url.Contains("/DownloadTempPdf/"))
            {
                // These are substring matches. ".xls" already covers ".xlsx", and an extension
                // anywhere in the URL counts, so "/a/report.pdf?x=1" opens externally.
                if (e.Url.Contains(".pdf") || e.Url.Contains(".xls") || e.Url.Contains(".xlsx") || e.Url.Contains(".doc") || e.Url.Contains(".docx") || e.Url.Contains(".jpg") || e.Url.Contains(".jpeg") || e.Url.Contains(".png") || e.Url.Contains(".gif") || e.Url.Contains(".ppt") || e.Url.Contains(".pptx"))
                {
                    Device.OpenUri(new Uri(e.Url));
                    // Cancelling keeps the WebView on its current page, and the return skips the
                    // chain below.
                    e.Cancel = true;
                    return;
                }
            }
            // Only the first matching branch of this chain runs, and each branch hands the URL to
            // the system.
            if (e.Url.Contains("Report_ViewerStd.aspx"))
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }
            else if (e.Url.Contains("meet.google.com/"))
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }
            else if (e.Url.Contains("us02web.zoom.us/j/"))
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }
            else if (e.Url.Contains("FeeReceipt.aspx"))
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }
            else if (e.Url.Contains("ReceiptGenerate.aspx"))
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }
            else if (e.Url.Contains("upi://pay?pa"))
            {
                try
                {
                    Device.OpenUri(new Uri(e.Url));
                    e.Cancel = true;
                }
                catch (Exception)
                {

                    // The navigation is cancelled even if opening throws, so the WebView never
                    // loads the upi scheme itself.
                    e.Cancel = true;
                }

            }
            else if (e.Url.Contains("StudentIndex.aspx"))
            {
                IsAppStart = 1;
                // The page address and the "?Stdregno=" prefix are stripped, so
                // "…StudentIndex.aspx?Stdregno=123" yields "123".
                string userid = e.Url.Replace("https://portal.example/School/Student/StudentIndex.aspx", "").Replace("https://portal.example/School/Student/StudentIndex.aspx", "").Replace("?Stdregno=", "");
                // With no query there is no id, and nothing is sent.
                if (userid != "")
                {
                    try
                    {
                        string playerId = "";
                        if (playerId == "")
                        {
                            playerId = PlayerIdIOS;
                            Browser.Source = new Uri("https://portal.example/School/Student/PlayerIdSave.aspx?stdregno=" + userid + "&playerId=" + playerId);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else if (e.Url.Contains("DashBoard.aspx?Id="))
            {
                IsAppStart = 1;
                // Stripping works as above, so "…DashBoard.aspx?Id=45" yields "45".
                string userid = e.Url.Replace("https://portal.example/School/PageContent/DashBoard.aspx", "").Replace("https://portal.example/School/PageContent/DashBoard.aspx", "").Replace("https://portal.example/School/PageContent/DashBoard.aspx", "").Replace("https://portal.example/School/PageContent/DashBoard.aspx", "").Replace("?Id=", "");
                if (userid != "")
                {
                    try
                    {
                        string playerId = "";
                        // Source is set here with an empty playerId, then set again below with
                        // PlayerIdIOS because playerId is still empty at the check.
                        Browser.Source = new Uri("https://portal.example/School/PageContent/PlayerIdSave.aspx?Id=" + userid + "&playerId=" + playerId);
                        if (playerId == "")
                        {
                            playerId = PlayerIdIOS;
                            Browser.Source = new Uri("https://portal.example/School/PageContent/PlayerIdSave.aspx?Id=" + userid + "&playerId=" + playerId);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Back first walks the WebView history, and returning true marks the press as handled.
            if (Browser.CanGoBack)
            {
                Browser.GoBack();
                return true;
            }
            base.OnBackButtonPressed();
            // With no history left, returning false lets the platform's default back action
            // proceed.
            return false;
        }
        public static Action BackPressed;
    }
}
