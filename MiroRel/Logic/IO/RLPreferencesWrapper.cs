/*
 * Offers the helper through an instance: Read copies session values out, and Write stores them in
 * the session and then saves the file.
 */
namespace MiroRel.Logic.IO
{
    public class RLPreferencesWrapper : IRLPreferencesWrapper
    {
        public RLPreferences Read()
        {
            return RLPreferencesHelper.LoadFromSession();
        }

        public void Write(RLPreferences preferences)
        {
            RLPreferencesHelper.SaveSession(preferences);
            RLPreferencesHelper.SaveAllPreferences();
        }
    }
}
