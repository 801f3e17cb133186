using Talmevio.AppConstructionKit.Navigation;
using Xunit;

namespace Tests
{
    public class NavigationMenuTests
    {
        [Fact]
        public void ManagesItemsAndTheStartItemWithoutListBoxes()
        {
            NavigationMenu menu = new NavigationMenu(null);
            NavigationMenuItem home = new NavigationMenuItem("Home", "Home", "", null);
            NavigationMenuItem details = new NavigationMenuItem("Details", "Details", "", null);

            Assert.True(menu.MainMenu.AddMenuItem(home));
            Assert.False(menu.MainMenu.AddMenuItem(new NavigationMenuItem("Home", "Other", "", null)));
            Assert.True(menu.SubMenu.AddMenuItem(details));
            Assert.Equal(MenuType.MainMenu, home.ItemIsPartOf);
            Assert.Equal(MenuType.SubMenu, details.ItemIsPartOf);

            Assert.True(menu.MainMenu.DefineAsStartItem("Home"));
            Assert.True(menu.SubMenu.DefineAsStartItem(details));
            Assert.Null(menu.MainMenu.MenuStartItem);
            Assert.Same(details, menu.MenuStartItem);

            Assert.True(menu.MainMenu.RemoveMenuItem("Home"));
            Assert.Null(menu.MainMenu.GetMenuItem("Home"));

            Assert.False(menu.SubMenu.Activate(details));
        }
    }
}
