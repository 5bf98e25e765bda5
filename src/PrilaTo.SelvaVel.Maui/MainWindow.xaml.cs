/*
 * Window whose constructor builds one MainPage, keeps it in a field and makes it the page.
 */
using Microsoft.UI.Windowing;

namespace PrilaTo.SelvaVel.Maui;

public partial class MainWindow : Window
{
    private MainPage _mainPage;

    public MainWindow()
    {
        InitializeComponent();

        _mainPage = new MainPage();
        Page = _mainPage;
    }
}
