/*
 * Application type that loads its XAML resources and answers each window request with a new
 * MainWindow.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;


namespace PrilaTo.SelvaVel.Maui
{
    public partial class App : Microsoft.Maui.Controls.Application
    {
        public App()
        {
            InitializeComponent();
        }

        protected override Microsoft.Maui.Controls.Window CreateWindow(IActivationState activationState)
        {
            return new MainWindow();
        }
    }
}
