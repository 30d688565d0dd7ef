/*
 * Maps a culture to its resource set by exact, case-sensitive name match: only "ja" and "ja-JP"
 * get Japanese text, and all others get DefaultResources.
 */
using System.Globalization;
using System.Linq;

namespace Installer.MyResources
{
    static class ResourceFactory
    {
        public static IMyResources Get(CultureInfo culture)
        {
            string[] japaneseCodes = { "ja", "ja-JP" };

            string name = culture.Name;
            if (japaneseCodes.Contains(name))
            {
                return new JapaneseResources();
            }
            else 
            {
                return new DefaultResources();
            }
        }
    }
}
