/*
 * Reads a Themes XML resource into a map from theme name to an AppThemes, whose PathList maps an
 * index to a ColorDefinePath. CurrentTheme holds the theme picked at startup. AppThemeMap parses
 * the embedded resource on its first read and then caches it, so GetTheme and later reads return
 * the same objects.
 */
using System.Collections.Generic;
using DevOperate;
using AppHelper;

namespace WpfApp.Operation
{
    public class AppThemes
    {
        private string _Name;

        private Dictionary<int, string> _PathList = new Dictionary<int, string>();

        public Dictionary<int, string> PathList
        {
            get { return _PathList; }
            set { _PathList = value; }
        }



        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public static AppThemes CurrentTheme
        {
            get { return _CurrentTheme; }

            set { _CurrentTheme = value; }
        }
        static AppThemes _CurrentTheme;

        /// <summary>
        /// Uses the Dictionary indexer, so an unknown name throws KeyNotFoundException.
        /// </summary>
        public static AppThemes GetTheme(string name)
        {
            return AppThemeMap[name];
        }

        private static Dictionary<string, AppThemes> _appThemeMap;

        /// <summary>Built once, on first use, from the embedded Themes XML.</summary>
        public static Dictionary<string, AppThemes> AppThemeMap
        {
            get { return _appThemeMap ?? (_appThemeMap = Parse(Properties.Resources.Themes)); }
        }

        /// <summary>The theme map of a Themes XML.</summary>
        public static Dictionary<string, AppThemes> Parse(string themeString)
        {
            var AppThemeMap = new Dictionary<string, AppThemes>();
            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
            xDoc.LoadXml(themeString);
            System.Xml.XmlNode xn = xDoc.SelectSingleNode("Themes");

            // The root element must be Themes; otherwise SelectSingleNode returns null and this
            // line fails. Each Theme element needs both Name and ColorDefinePath.
            System.Xml.XmlNodeList xList = xn.SelectNodes("Theme");

            for (int i = 0; i < xList.Count; i++)
            {
                string name = xList[i].Attributes["Name"].Value;
                string path = xList[i].Attributes["ColorDefinePath"].Value;
                string index = (xList[i].Attributes["Index"] == null) ? "1" : xList[i].Attributes["Index"].Value;

                // Theme elements that share one Name share one entry. Name "A" with Index 1 and
                // Index 2 gives one theme that holds two paths, and a repeated index keeps the
                // last path.
                if (!AppThemeMap.ContainsKey(name))
                {
                    AppThemes theme = new AppThemes()
                    {
                        Name = name
                    };

                    AppThemeMap[name] = theme;
                }
                AppThemeMap[name].PathList[DataOpr.ToInt32(index, 0)] = path;
            }
            return AppThemeMap;
        }
    }
}
