/*
 * Checks NavigationMenu in two setups. Without list boxes, items can be added, removed and chosen
 * as start item but not activated. With list boxes, at most one item across both menus is
 * activated.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using Talmevio.AppConstructionKit.Navigation;
using Xunit;

namespace Tests
{
    public class NavigationMenuTests
    {
        [Fact]
        public void ManagesItemsAndTheStartItemWithoutListBoxes()
        {
            // No list boxes are passed, so only the item bookkeeping works.
            NavigationMenu menu = new NavigationMenu(null);
            NavigationMenuItem home = new NavigationMenuItem("Home", "Home", "", null);
            NavigationMenuItem details = new NavigationMenuItem("Details", "Details", "", null);

            Assert.True(menu.MainMenu.AddMenuItem(home));
            // A second item with the name "Home" is refused.
            Assert.False(menu.MainMenu.AddMenuItem(new NavigationMenuItem("Home", "Other", "", null)));
            Assert.True(menu.SubMenu.AddMenuItem(details));
            Assert.Equal(MenuType.MainMenu, home.ItemIsPartOf);
            Assert.Equal(MenuType.SubMenu, details.ItemIsPartOf);

            // The start item can be given by name or as the item itself.
            Assert.True(menu.MainMenu.DefineAsStartItem("Home"));
            Assert.True(menu.SubMenu.DefineAsStartItem(details));
            // The sub menu's start item replaces the main menu's, so the menu holds one start item
            // in all.
            Assert.Null(menu.MainMenu.MenuStartItem);
            Assert.Same(details, menu.MenuStartItem);

            Assert.True(menu.MainMenu.RemoveMenuItem("Home"));
            Assert.Null(menu.MainMenu.GetMenuItem("Home"));

            // Without list boxes, activation fails but deactivation still succeeds.
            Assert.False(menu.SubMenu.Activate(details));
            Assert.True(menu.SubMenu.DeactivateAll());
        }

        [Fact]
        public Task ActivatesAtMostOneItemAcrossTheListBoxes() => WpfApp.Run(async () =>
        {
            ListBox mainList = new ListBox();
            ListBox subList = new ListBox();
            await WpfApp.Show(new StackPanel() { Children = { mainList, subList } });
            NavigationMenu menu = new NavigationMenu(mainList, subList);
            NavigationMenuItem about = new NavigationMenuItem("About", "About", "", null);
            NavigationMenuItem details = new NavigationMenuItem("Details", "Details", "", null);

            menu.MainMenu.AddMenuItem(new NavigationMenuItem("Home", "Home", "", null));
            menu.MainMenu.AddMenuItem(about);
            menu.SubMenu.AddMenuItem(details);
            Assert.Null(menu.MainMenu.ActivatedMenuItem);
            Assert.Null(menu.SubMenu.ActivatedMenuItem);

            Assert.True(menu.SubMenu.Activate(details));
            // Activating in the main menu clears the sub menu's activated item.
            Assert.True(menu.MainMenu.Activate(about));
            Assert.Same(about, menu.MainMenu.ActivatedMenuItem);
            Assert.Null(menu.SubMenu.ActivatedMenuItem);

            menu.MainMenu.DeactivateAll();
            Assert.Null(menu.MainMenu.ActivatedMenuItem);
        });
    }
}
