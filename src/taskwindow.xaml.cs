/*
 * Hosts a TaskViewModel. The constructor creates one instance after loading the XAML and makes it
 * the DataContext, so the window's bindings resolve against it, and the close button only closes
 * the window.
 */
using System.Windows;
using ProcessGoWithDrag.ViewModels;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// TaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TaskWindow : Window
    {
        public TaskViewModel ViewModel { get; }

        public TaskWindow()
        {
            InitializeComponent();
            ViewModel = new TaskViewModel();
            DataContext = ViewModel;
        }

        /// <summary>
        /// 关闭按钮点击事件
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
