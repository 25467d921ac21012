using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>Whether a page shows its window name (the main window hides it when it hosts the page).</summary>
    public class ShowWinName
    {
        public bool visibility = true;
    }

    /// <summary>The title row of a scene page: its window-name switch.</summary>
    public class StByMenuWindowLabel
    {
        public ShowWinName txtShowWinName = new ShowWinName();
    }

    /// <summary>
    /// The center control page the main window hosts while the device works without DSP: its title, the scene
    /// switching messages (labStByTitle, with labStByTitle2/3 below it until a switch starts) and the scene buttons.
    /// </summary>
    public class SceneShow : FrmBase
    {
        public readonly Label WindowName = new Label();
        public readonly Label labStByTitle = new Label();
        public readonly Label labStByTitle2 = new Label();
        public readonly Label labStByTitle3 = new Label();
        public readonly StackPanel StByMenuGrid = new StackPanel();
        public readonly SelectableButton RetryBtn = new SelectableButton { Content = "Retry", Visibility = Visibility.Hidden };
        public readonly SelectableButton fastSceneChangeBtn = new SelectableButton { Content = "Fast", Visibility = Visibility.Hidden };
        public readonly SelectableButton btnInSt6 = new SelectableButton { Content = "7" };
        public readonly ShowWinName txtShowWinName = new ShowWinName();
        public bool showVisibility = true;

        public SceneShow()
        {
            StByMenuGrid.Children.Add(labStByTitle);
            StByMenuGrid.Children.Add(labStByTitle2);
            StByMenuGrid.Children.Add(labStByTitle3);
            var panel = new StackPanel();
            panel.Children.Add(WindowName);
            panel.Children.Add(StByMenuGrid);
            panel.Children.Add(btnInSt6);
            panel.Children.Add(RetryBtn);
            panel.Children.Add(fastSceneChangeBtn);
            Content = panel;
        }

        /// <summary>Takes the page out of the panel that hosts it.</summary>
        public void Close()
        {
            (Parent as Panel)?.Children.Remove(this);
        }
    }

    /// <summary>The center control page the main window hosts while the device works in DSP mode.</summary>
    public class SS_DSP : FrmBase
    {
        public readonly Label StByTitle = new Label();
        public readonly SelectableButton btnInSt6 = new SelectableButton { Content = "7" };
        public readonly StByMenuWindowLabel StByMenuWindowLabel = new StByMenuWindowLabel();
        public bool showVisibility = true;

        public SS_DSP()
        {
            var panel = new StackPanel();
            panel.Children.Add(StByTitle);
            panel.Children.Add(btnInSt6);
            Content = panel;
        }

        /// <summary>Takes the page out of the panel that hosts it.</summary>
        public void Close()
        {
            (Parent as Panel)?.Children.Remove(this);
        }
    }
}
