using System;
using DevOperate;

namespace WpfApp.Homepage
{
    /// <summary>The home page's view of the program: the selected device and the pages its blocks open.</summary>
    public class ViewModel
    {
        private static readonly ViewModel instance = new ViewModel();

        public static ViewModel GetInstance()
        {
            return instance;
        }

        public DevMess CurDevice
        {
            get { return CSysMess.CurDm; }
        }

        public ViewLocator Locator { get; } = new ViewLocator();
    }

    /// <summary>The pages the home page's blocks open.</summary>
    public class ViewLocator
    {
        public PageLocator FIR { get; } = new PageLocator();
    }

    /// <summary>Opens a page for a channel: the main window shows the page when Opened is raised.</summary>
    public class PageLocator
    {
        public event Action<string, bool> Opened;

        public void SetMess(string chan, bool show)
        {
            if (chan != null) Opened?.Invoke(chan, show);
        }
    }
}
