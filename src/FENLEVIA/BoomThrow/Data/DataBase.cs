/*
 * Abstract base for stored data sets. Subclasses load and save their fields by tag and build the
 * storage identifiers. ES2_LOAD returns the stored value for an identifier when ES2 reports that
 * it exists, and otherwise returns the given default.
 */
namespace FENLEVIA.BoomThrow.Data
{
    public abstract class DataBase
    {
        public bool isLoaded;
        protected CommonSetting commonSetting;

        protected DataBase(CommonSetting commonSetting)
        {
        }

        public abstract void LoadData();
        public abstract void SaveData(params string[] tags);
        protected abstract string GetTagInIdentifier(string tag);

        protected T ES2_LOAD<T>(string identifier, T defaultValue)
        {
            T result = defaultValue;
            if (ES2.Exists(identifier))
            {
                result = ES2.Load<T>(identifier);
            }

            return result;
        }
    }
}
