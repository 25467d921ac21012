using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Operation
{
    /// <summary>The amplifier pages' captions: their OFF / ON pairs and the language file's texts.</summary>
    public static class ValidateClassProperty
    {
        /// <summary>Gives captions[i] (OFF, ON) to the page's elements (_)btn / (_)txt + names[i] + "OFF" / "ON".</summary>
        public static void ValidateText(FrameworkElement page, string[] names, string[][] captions)
        {
            for (int i = 0; i < names.Length; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    foreach (string prefix in new[] { "_btn", "btn", "_txt", "txt" })
                        SetText(page.FindName(prefix + names[i] + (j == 0 ? "OFF" : "ON")), captions[i][j]);
                }
            }
        }

        /// <summary>The page's labels and buttons from the language file (keys "PageType:txtName", element names without "_") where it has them.</summary>
        public static void ValidateUserControl(UserControl page)
        {
            foreach (var text in AppHelper.Language.Instance().GetTexts(page.GetType().Name))
                SetText(page.FindName("_" + text.Key) ?? page.FindName(text.Key), text.Value);
        }

        private static void SetText(object element, string text)
        {
            if (element is TextBlock txt) txt.Text = text;
            else if (element is ContentControl ctl) ctl.Content = text;
        }
    }
}
