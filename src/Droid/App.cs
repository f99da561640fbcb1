namespace RalreLor.Droid
{
    /// <summary>
    /// Holds the running application, set by MainActivity, and reaches the media service through it.
    /// </summary>
    public class App
    {
        public static App Current { get; } = new App();

        public QUATELORMusicApplication QUATELORMusicApplication { get; set; }

        public QUATELORMediaService QUATELORMediaService => QUATELORMusicApplication.QUATELORMediaService;
    }
}
