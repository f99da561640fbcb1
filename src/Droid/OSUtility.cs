/*
 * Holds a static OS name that SetupDeviceConstants sets to "Android".
 */
namespace RalreLor.Droid
{
  

    public class OSUtility
    {
        public static string AOSVersion;
        public static void SetupDeviceConstants()
        {
            AOSVersion = "Android";
            
        }
    }
}
