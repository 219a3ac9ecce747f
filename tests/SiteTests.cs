/*
 * End-to-end tests that drive the running site over HTTP on port 8080. xUnit builds a new instance
 * for each test, so each test gets its own client and is logged in as the tests admin before it
 * runs. Cookies carry the session, and redirects are not followed so a POST's Location can be
 * checked directly. A random run tag keeps the movies and admins of each test apart from other
 * tests and earlier runs. Helpers build forms the way a browser does, and the facts cover pages,
 * feedback, movies, tickets, categories, search and admin management.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Xunit;

// Drives the running site (./run.sh test starts it) over HTTP.
public class SiteTests : IAsyncLifetime
{
    /// <summary>
    /// The cookie container keeps the login session across requests; with redirects off, Send can
    /// return a redirect's Location instead of the next page.
    /// </summary>
    readonly HttpClient site = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
    { BaseAddress = new Uri("http://127.0.0.1:8080/") };
    /// <summary>
    /// First eight hex digits of a new GUID, so names such as "Movie 1a2b3c4d" do not clash between
    /// tests or runs.
    /// </summary>
    readonly string run = Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>
    /// Runs before each test, so every test starts logged in; the password comes from the
    /// PROV2_ADMIN_PASSWORD environment variable.
    /// </summary>
    public Task InitializeAsync() => Login("tests", Environment.GetEnvironmentVariable("PROV2_ADMIN_PASSWORD"));
    public Task DisposeAsync() => Task.CompletedTask;

    Task<string> Get(string url) => site.GetStringAsync(url);

    // Answers the redirect's target, else the page.
    async Task<string> Send(string url, HttpContent content)
    {
        var response = await site.PostAsync(url, content);
        return response.Headers.Location?.ToString() ?? await response.Content.ReadAsStringAsync();
    }

    /// <summary>
    /// Pairs the flat list into fields, e.g. { "name", "a", "phone", "1" } becomes
    /// name=a&amp;phone=1; callers must pass an even count, since a lone last chunk has no f[1].
    /// </summary>
    static FormUrlEncodedContent Form(string[] fields) => new FormUrlEncodedContent(fields.Chunk(2).Select(f => KeyValuePair.Create(f[0], f[1])));

    Task<string> Post(string url, params string[] fields) => Send(url, Form(fields));

    // As a browser sends the movie form; no poster sends an empty file part.
    Task<string> PostMovie(string action, string title, string desc, string cate = "Action", string poster = null)
    {
        // With a poster name the file part carries three known bytes that
        // AddedMovieKeepsItsPosterAndDetails reads back; with none it is empty and its file name
        // is an empty quoted string.
        var file = new ByteArrayContent(poster == null ? new byte[0] : new byte[] { 1, 2, 3 });
        file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"poster\"", FileName = $"\"{poster}\"" };
        return Send("AdminPanel/" + action, new MultipartFormDataContent { { new StringContent(title), "title" },
            { new StringContent(desc), "desc" }, { new StringContent(cate), "cate" }, file });
    }

    async Task<string> NewMovie(string cate = "Action")
    {
        string title = "Movie " + run;
        // The poster is named after the run tag, so the site serves it at Images/<run>.png.
        Assert.Contains("Movie Added Successfully", await PostMovie("NewMovie", title, "First", cate, run + ".png"));
        return title;
    }

    /// <summary>
    /// The title holds a space, so it is escaped; the answer is the movie as JSON, or an empty
    /// string when no movie matches.
    /// </summary>
    Task<string> Details(string title) => Get("Home/GetMovieDetails?movie=" + Uri.EscapeDataString(title));

    async Task<string> NewAdmin(string password = "pw")
    {
        // The admin's name is the run tag itself, so a test can add only one admin this way.
        Assert.Contains("Added Succesfully", await Post("AdminPanel/NewAdmin", "Name", run, "Password", password));
        return run;
    }

    /// <summary>
    /// Success answers the redirect target "/AdminPanel"; a refused login answers the page
    /// containing "Login failed".
    /// </summary>
    Task<string> Login(string name, string password) => Post("Home/AdminPanel", "user", name, "pass", password);

    [Theory]
    [InlineData("", "Welcome to our cinema")]
    [InlineData("Home/AboutUs", "<title>About Us</title>")]
    public async Task PageOpens(string url, string text) => Assert.Contains(text, await Get(url));

    [Fact]
    public async Task FeedbackIsRecorded()
    {
        Assert.Contains("action=\"/Home/Feedback\"", await Get("Home/ContactUs"));
        Assert.Contains("Your Message is recorded", await Post("Home/Feedback", "name", run, "phone", "1", "email", "a@b.c", "subject", "Hi", "message", "Nice"));
    }

    [Fact]
    public async Task AddedMovieKeepsItsPosterAndDetails()
    {
        string title = await NewMovie();
        Assert.Equal(new byte[] { 1, 2, 3 }, await site.GetByteArrayAsync("Images/" + run + ".png"));
        // The JSON is matched as one run of properties in this exact order, so a change in
        // serialized field order fails this check.
        Assert.Contains($"\"Title\":\"{title}\",\"Description\":\"First\",\"Category\":\"Action\",\"FilePath\":\"{run}.png\"", await Details(title));
    }

    [Fact]
    public async Task TicketsCheckOpensTheTicketFormOnlyForAKnownMovie()
    {
        string title = await NewMovie();
        // Pulls the numeric Id from the details JSON, e.g. "Id":17 gives "17", to compare with the
        // ticket form's hidden mid field.
        string id = Regex.Match(await Details(title), "\"Id\":(\\d+)").Groups[1].Value;
        Assert.Contains("action=\"/Home/TicketsCheck\"", await Get("Home/Tickets"));
        Assert.Contains($"name=\"mid\" value=\"{id}\"", await Post("Home/TicketsCheck", "movie", title));
        Assert.Contains("Nothing was found", await Post("Home/TicketsCheck", "movie", "No " + run));
    }

    [Fact]
    public async Task BuyingATicketAnswersItsId()
    {
        Assert.Contains("name=\"mid\" value=\"42\"", await Get("Home/BuyTicket/42"));
        string first = await Post("Home/RegisterTickets", "name", run, "addr", "Here", "phone", "1", "mid", "42");
        string second = await Post("Home/RegisterTickets", "name", run, "addr", "Here", "phone", "1", "mid", "42");
        int Id(string page) => int.Parse(Regex.Match(page, "Your Ticket ID is :(\\d+)").Groups[1].Value);
        // Two buys in a row in one session must get consecutive ids, e.g. 41 then 42.
        Assert.Equal(Id(first) + 1, Id(second));
        // customers buying at once, each in a session of their own, get a ticket each
        var buying = Enumerable.Range(0, 10).Select(_ => new HttpClient().PostAsync(site.BaseAddress + "Home/RegisterTickets",
            Form(new[] { "name", run, "addr", "Here", "phone", "1", "mid", "42" })));
        var pages = await Task.WhenAll((await Task.WhenAll(buying)).Select(r => r.Content.ReadAsStringAsync()));
        Assert.Equal(10, pages.Select(Id).Distinct().Count());
    }

    [Fact]
    public async Task CategoriesListAMovieUnderItsCategory()
    {
        string title = await NewMovie("Animated");
        string page = await Get("Home/Categories");
        // Animated must come before Adventure on the page, so a title found between the two
        // headings lies under Animated; a missing title or Adventure heading gives -1 and fails
        // the check.
        int animated = page.IndexOf("<h2>Animated</h2>"), adventure = page.IndexOf("<h2>Adventure</h2>"), at = page.IndexOf(title);
        Assert.True(animated < at && at < adventure);
    }

    [Fact]
    public async Task SearchIgnoresCaseAndAnUnknownNameGivesError()
    {
        string title = await NewMovie();
        // The upper-cased title must still find the movie.
        Assert.Contains($"<h3>{title}</h3>", await Post("Home/Search", "name", title.ToUpper()));
        Assert.Contains("Nothing was found", await Post("Home/Search", "name", "No " + run));
    }

    [Fact]
    public async Task UpdatedMovieShowsItsNewDescription()
    {
        string title = await NewMovie();
        Assert.Contains("Movie Updated Successfully", await PostMovie("UpMovie", title, "Second", "Adventure", run + "b.png"));
        Assert.Contains("\"Description\":\"Second\",\"Category\":\"Adventure\"", await Details(title));
        // A title no movie has is refused even with a valid poster.
        Assert.Contains("Movie Not Updated", await PostMovie("UpMovie", "No " + run, "Second", poster: run + "c.png"));
    }

    [Fact]
    public async Task MoviePostedWithoutAnImageIsNotAddedNorUpdated()
    {
        // Refused both with no file and with a name lacking an image extension; Details then
        // answers an empty string, showing nothing was stored.
        Assert.Contains("Movie Not added", await PostMovie("NewMovie", "Movie " + run, "First"));
        Assert.Contains("Movie Not added", await PostMovie("NewMovie", "Movie " + run, "First", poster: run + ".aspx"));
        Assert.Equal("", await Details("Movie " + run));
        string title = await NewMovie();
        // An update with no poster is refused and leaves the first description in place.
        Assert.Contains("Movie Not Updated", await PostMovie("UpMovie", title, "Second"));
        Assert.Contains("\"Description\":\"First\"", await Details(title));
    }

    [Fact]
    public async Task DeletedMovieIsNoLongerFound()
    {
        string title = await NewMovie();
        Assert.Contains("Deleted Succesfully", await Post("AdminPanel/DelMovie", "title", title));
        Assert.Contains("Nothing was found", await Post("Home/Search", "name", title));
        // Deleting the same title a second time finds nothing.
        Assert.Contains("Movie Not Found", await Post("AdminPanel/DelMovie", "title", title));
    }

    [Fact]
    public async Task LoginRedirectsToThePanelOnlyWithTheRightPassword()
    {
        string name = await NewAdmin();
        Assert.Contains("Login failed", await Login(name, "wrong"));
        // Success shows as the redirect target, not as a page.
        Assert.Equal("/AdminPanel", await Login(name, "pw"));
    }

    [Fact]
    public async Task DashboardAndLogout()
    {
        Assert.Contains("<h1>Dashboard</h1>", await Get("AdminPanel/Index"));
        Assert.Equal("/", (await site.GetAsync("AdminPanel/Logout")).Headers.Location.ToString());
        // After logout the session no longer opens admin actions, so posting NewAdmin redirects to
        // the login page.
        Assert.Equal("/Home/Login", await Post("AdminPanel/NewAdmin", "Name", run, "Password", "pw"));
    }

    [Fact]
    public async Task AddedAdminIsTaken()
    {
        // CheckAdmin answers the bare text true or false.
        Assert.Equal("false", await Get("AdminPanel/CheckAdmin?user=" + run));
        await NewAdmin();
        Assert.Equal("true", await Get("AdminPanel/CheckAdmin?user=" + run));
    }

    [Fact]
    public async Task ChangedPasswordAloneLogsIn()
    {
        string name = await NewAdmin("old");
        Assert.Contains("Password Updated Succesfully", await Post("AdminPanel/UpAdmin", "Name", name, "Password", "new"));
        Assert.Contains("Login failed", await Login(name, "old"));
        Assert.Equal("/AdminPanel", await Login(name, "new"));
        Assert.Contains("Admin Not Found", await Post("AdminPanel/UpAdmin", "Name", "No " + run, "Password", "new"));
    }

    [Fact]
    public async Task DeletedAdminIsGone()
    {
        string name = await NewAdmin();
        Assert.Contains("Deleted Succesfully", await Post("AdminPanel/DelAdmin", "Name", name));
        Assert.Equal("false", await Get("AdminPanel/CheckAdmin?user=" + name));
        Assert.Contains("Admin Not Found", await Post("AdminPanel/DelAdmin", "Name", name));
    }

    [Fact]
    public async Task LoggedInAdminCannotBeDeleted()
    {
        string name = await NewAdmin();
        // Logging in moves this client's session from the tests admin to the new one.
        await Login(name, "pw");
        // The admin logged in on this session is refused deletion and remains known afterwards.
        Assert.Contains("Cannot delete Already Loged in user", await Post("AdminPanel/DelAdmin", "Name", name));
        Assert.Equal("true", await Get("AdminPanel/CheckAdmin?user=" + name));
    }
}
