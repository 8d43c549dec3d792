/*
 * Drives SchoolPage through MainActivity, raising the WebView's Navigating event as a followed
 * link would and checking the resulting Source or console text. Each test gets a fresh instance
 * whose constructor resets SchoolPage's statics and captures Console before launching. Parallelism
 * is off because all tests share those statics and Console.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Quaretec;
using Quaretec.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SchoolPageTests
{
    const string Student = "https://portal.example/School/Student/";
    readonly StringWriter output = new StringWriter();
    readonly MainActivity activity;
    readonly WebView browser;

    public SchoolPageTests()
    {
        SchoolPage.IsAppStart = 0;
        SchoolPage.FilePath = null;
        // Set before Launch so messages printed during start-up are captured too.
        Console.SetOut(output);
        activity = FormsAppCompatActivity.Launch<MainActivity>();
        browser = ((NavigationPage)Application.Current.MainPage).CurrentPage.FindByName<WebView>("Browser");
    }

    string Source => ((UrlWebViewSource)browser.Source).Url;

    // Follows a link as the WebView does.
    WebNavigatingEventArgs Follow(string url)
    {
        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, url);
        ((IWebViewController)browser).SendNavigating(navigating);
        return navigating;
    }

    // True when the link is cancelled and opened outside the app.
    bool Leaves(string url) => Follow(url).Cancel && output.ToString().Contains("opened outside the app: " + new Uri(url));

    [Fact]
    public void StartShowsSchoolPageOnStudentLogin()
    {
        Assert.IsType<SchoolPage>(((NavigationPage)Application.Current.MainPage).CurrentPage);
        Assert.Equal(Student + "StudentLogin.aspx", Source.Trim());
    }

    [Fact]
    public void FileLinksLeaveUnlessTheyAreTheFilePath()
    {
        // A file link leaves; one equal to FilePath stays inside, except under DownloadTempPdf,
        // which leaves even when it is FilePath.
        Assert.True(Leaves(Student + "Homework.pdf?id=1"));
        SchoolPage.FilePath = Student + "Notes.docx";
        Assert.False(Leaves(Student + "Notes.docx"));
        SchoolPage.FilePath = Student + "DownloadTempPdf/Fee.pdf";
        Assert.True(Leaves(Student + "DownloadTempPdf/Fee.pdf"));
    }

    [Theory]
    [InlineData(Student + "Report_ViewerStd.aspx?r=1")]
    [InlineData("https://meet.google.com/abc-defg-hij")]
    [InlineData("https://us02web.zoom.us/j/123")]
    [InlineData(Student + "FeeReceipt.aspx?no=7")]
    [InlineData(Student + "ReceiptGenerate.aspx?no=7")]
    [InlineData("upi://pay?pa=school@bank&am=100")]
    public void ExternalTargetsLeave(string url)
    {
        Assert.True(Leaves(url));
    }

    [Fact]
    public void StudentLoginReportsPlayerIdWithTheNumber()
    {
        // Without Stdregno the page returns to StudentLogin; with Stdregno=123 it moves to
        // PlayerIdSave with stdregno=123 and an empty playerId.
        Leaves(Student + "StudentIndex.aspx");
        Assert.StartsWith(Student + "StudentLogin.aspx", Source);
        Leaves(Student + "StudentIndex.aspx?Stdregno=123");
        Assert.Equal(Student + "PlayerIdSave.aspx?stdregno=123&playerId=", Source);
    }

    [Fact]
    public void DashboardLoginReportsPlayerId()
    {
        Leaves("https://portal.example/School/PageContent/DashBoard.aspx?Id=45");
        Assert.Equal("https://portal.example/School/PageContent/PlayerIdSave.aspx?Id=45&playerId=", Source);
    }

    [Fact]
    public void LoginPageGoesToThanksUntilThanksIsShown()
    {
        Leaves(Student + "StudentIndex.aspx?Stdregno=123");
        // Once logged in, StudentLogin is redirected to Thanks; after Thanks is followed it no
        // longer redirects, so Source stays at the Notice page set directly.
        Assert.True(Follow(Student + "StudentLogin.aspx").Cancel);
        Assert.Equal(Student + "Thanks.aspx", Source);
        Leaves(Student + "Thanks.aspx");
        browser.Source = Student + "Notice.aspx";
        Leaves(Student + "StudentLogin.aspx");
        Assert.Equal(Student + "Notice.aspx", Source);
    }

    [Fact]
    public void BackWalksWebHistoryThenFinishes()
    {
        var controller = (IWebViewController)browser;
        var wentBack = false;
        controller.GoBackRequested += (sender, e) => wentBack = true;
        // CanGoBack true: back becomes a web step and the activity stays; false: nothing handles
        // back and the stub marks the activity finishing.
        controller.CanGoBack = true;
        activity.OnBackPressed();
        Assert.True(wentBack && !activity.IsFinishing);
        controller.CanGoBack = false;
        activity.OnBackPressed();
        Assert.True(activity.IsFinishing);
    }

    [Fact]
    public void LostConnectionShowsWarning()
    {
        const string warning = "Warning Message: Please check your Internet connection";
        // Needs a link named v0 and rights to run ip; taking it down can raise
        // NetworkAvailabilityChanged, which the connectivity stub forwards.
        Process.Start("ip", "link set v0 down").WaitForExit();
        // Polls up to 50 times 100 ms, about 5 s.
        for (var i = 0; i < 50 && !output.ToString().Contains(warning); i++)
            Thread.Sleep(100);
        Process.Start("ip", "link set v0 up").WaitForExit();
        Assert.Contains(warning, output.ToString());
    }
}
