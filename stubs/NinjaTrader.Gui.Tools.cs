// Stand-in for the NinjaTrader platform (a host program, not rebuilt here): only the window, tab
// and workspace members that this project's code calls, enough for it to build and run.
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace NinjaTrader.Gui.Tools
{
    /// <summary>The platform's window; Caption is its title.</summary>
    public class NTWindow : Window
    {
        public string Caption
        {
            get { return Title; }
            set { Title = value; }
        }
    }

    /// <summary>The platform's tab content; the tab control asks it for its header.</summary>
    public abstract class NTTabPage : ContentControl
    {
        internal string Header => GetHeaderPart(string.Empty);

        protected abstract string GetHeaderPart(string headerText);
        protected abstract void Restore(XElement element);
        protected abstract void Save(XElement element);
    }

    public static class TabControlExtensions
    {
        public static void AddNTTabPage(this TabControl tabControl, NTTabPage page)
        {
            tabControl.Items.Add(new TabItem { Header = page.Header, Content = page });
        }
    }

    /// <summary>Attached settings the platform reads to let tabs be dragged, added or closed.</summary>
    public static class TabControlManager
    {
        public static readonly DependencyProperty IsMovableProperty = DependencyProperty.RegisterAttached("IsMovable", typeof(bool), typeof(TabControlManager));
        public static readonly DependencyProperty CanAddTabsProperty = DependencyProperty.RegisterAttached("CanAddTabs", typeof(bool), typeof(TabControlManager));
        public static readonly DependencyProperty CanRemoveTabsProperty = DependencyProperty.RegisterAttached("CanRemoveTabs", typeof(bool), typeof(TabControlManager));

        public static void SetIsMovable(TabControl tabControl, bool value) { tabControl.SetValue(IsMovableProperty, value); }
        public static void SetCanAddTabs(TabControl tabControl, bool value) { tabControl.SetValue(CanAddTabsProperty, value); }
        public static void SetCanRemoveTabs(TabControl tabControl, bool value) { tabControl.SetValue(CanRemoveTabsProperty, value); }
    }

    /// <summary>A window that the platform saves and restores with the workspace.</summary>
    public interface IWorkspacePersistence
    {
        void Restore(XDocument document, XElement element);
        void Save(XDocument document, XElement element);
        WorkspaceOptions WorkspaceOptions { get; set; }
    }

    public class WorkspaceOptions
    {
        public WorkspaceOptions(string id, IWorkspacePersistence persistence)
        {
            Id = id;
            Persistence = persistence;
        }

        public string Id { get; }
        public IWorkspacePersistence Persistence { get; }
    }
}
