using Xunit;

namespace RalreLor.Tests
{
    /// <summary>J1-J9: start, login and the account pages, run through the host program against the server replacement.</summary>
    public class AccountJobsTests
    {
        [Fact]
        public void J1_StartsOnTheLoginScreen()
        {
            using var app = new AppSession();
            Assert.Contains("== MainActivity", app.Screen);
            Assert.Contains("btnLogin Button", app.Screen);
        }

        [Fact]
        public void J2_LogsInAndLandsOnHome()
        {
            using var app = new AppSession();
            app.Do("type txtUserName anna");
            app.Do("type txtPassword anna-pass");
            var home = app.Do("tap btnLogin");
            Assert.Contains("== HomePage", home);
            Assert.Contains("/images/low/FNV1001.gif", home);
        }
    }
}
