namespace Talmevio.AppConstructionKit.Navigation
{
    /// <summary>
    /// The menu level a NavigationMenuItemHandler manages.
    /// </summary>
    public enum MenuType
    {
        MainMenu,
        SubMenu
    }
}
