/*
 * Manages a two-level navigation menu, a main menu and a sub menu, each kept by its own handler
 * that stores items by name and can drive a WPF ListBox. Init binds each given list box's
 * ItemsSource to its handler's MenuItemsSource, so raising that property's change hands the list a
 * fresh collection. Selection lives only in the list boxes: activating an item in one level clears
 * the other's selection, and the activation queries read SelectedIndex back. Defining a start item
 * in either handler first clears both, so at most one is set, and it is mirrored in the outer
 * menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Data;

namespace Talmevio.AppConstructionKit.Navigation
{
    public class NavigationMenu : INotifyPropertyChanged
	{
		private NavigationMenuItem m_MenuStartItem;
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged([CallerMemberName]string propertyName = null)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		private bool m_NavigationMenuIsEnabled = true;

		/// <summary>
		/// The sub menu list box is optional; both handlers are created regardless, so MainMenu and
		/// SubMenu are never null after construction.
		/// </summary>
		public NavigationMenu(ListBox boundMainMenuListBoxInGui, ListBox boundSubMenuListBoxInGui = null)
		{
			Init(boundMainMenuListBoxInGui, boundSubMenuListBoxInGui);
		}

		private void Init(ListBox boundMainMenuListBoxInGui, ListBox boundSubMenuListBoxInGui = null)
		{
			m_MainMenuHandler = new NavigationMenuItemHandler(this, boundMainMenuListBoxInGui, MenuType.MainMenu);
			if (boundMainMenuListBoxInGui != null)
			{
				// Bound to the handler by path, so every PropertyChanged("MenuItemsSource") reads the
				// new collection again.
				BindingOperations.SetBinding(
					boundMainMenuListBoxInGui,
						ListBox.ItemsSourceProperty,
							new Binding
							{
								Source = m_MainMenuHandler,
								Path = new System.Windows.PropertyPath("MenuItemsSource"),
								Mode = BindingMode.OneWay,
								UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
							});

				// Not synchronized with the current item: each change of a level hands the list a new
				// collection, and a synchronized list would then select that collection's first item.
				// Unsynchronized, it keeps a selected item that is still there, or none.
				boundMainMenuListBoxInGui.IsSynchronizedWithCurrentItem = false;
			}

			m_SubMenuHandler = new NavigationMenuItemHandler(this, boundSubMenuListBoxInGui, MenuType.SubMenu);
			if (boundSubMenuListBoxInGui != null)
			{
				BindingOperations.SetBinding(
					boundSubMenuListBoxInGui,
						ListBox.ItemsSourceProperty,
							new Binding
							{
								Source = m_SubMenuHandler,
								Path = new System.Windows.PropertyPath("MenuItemsSource"),
								Mode = BindingMode.OneWay,
								UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
							});

				boundSubMenuListBoxInGui.IsSynchronizedWithCurrentItem = false;
			}
		}

		/// <summary>
		/// Mirrors the start item of whichever handler last set or reset it; it has no setter of
		/// its own.
		/// </summary>
		public NavigationMenuItem MenuStartItem
		{
			get => m_MenuStartItem;
		}

		/// <summary>
		/// Also sets both handlers' IsEnabled; both exist after Init, even without list boxes.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return m_NavigationMenuIsEnabled;
			}
			set
			{
				m_NavigationMenuIsEnabled = value;
				MainMenu.IsEnabled = m_NavigationMenuIsEnabled;
				SubMenu.IsEnabled = m_NavigationMenuIsEnabled;

				NotifyPropertyChanged("IsEnabled");
			}
		}

		/// <summary>
		/// Only stored and announced; nothing here applies it to the list boxes. Starts as Visible,
		/// the enum's zero value.
		/// </summary>
		private System.Windows.Visibility m_NavigationMenuVisibility;
		public System.Windows.Visibility Visibility
		{
			get
			{
				return m_NavigationMenuVisibility;
			}
			set
			{
				m_NavigationMenuVisibility = value;
				NotifyPropertyChanged("Visibility");
			}
		}

		private NavigationMenuItemHandler m_MainMenuHandler;
		public NavigationMenuItemHandler MainMenu
		{
			get => m_MainMenuHandler;
		}

		private NavigationMenuItemHandler m_SubMenuHandler;
		public NavigationMenuItemHandler SubMenu
		{
			get => m_SubMenuHandler;
		}

		/// <summary>
		/// Keeps one menu level: items keyed by Name, the optional bound list box, and a back
		/// reference to the owning menu, used to reach the other level and the shared start item.
		/// </summary>
		public class NavigationMenuItemHandler : INotifyPropertyChanged
		{
			#region INotifyPropertyChanged Members

			public event PropertyChangedEventHandler PropertyChanged;

			protected void NotifyPropertyChanged([CallerMemberName]string propertyName = null)
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}

			#endregion

			private bool m_NavigationMenuItemsAreEnabled = true;

			private MenuType m_eMenuType;

			private NavigationMenu m_MenuHandler;

			private Dictionary<string, NavigationMenuItem> m_dictMenuItems =
				new Dictionary<string, NavigationMenuItem>();

			private ListBox m_BoundListBoxInGui;

			public NavigationMenuItemHandler(NavigationMenu menuHandler, ListBox boundListBoxInGui, MenuType menuType)
			{
				m_MenuHandler = menuHandler;
				m_BoundListBoxInGui = boundListBoxInGui;

				m_eMenuType = menuType;
			}

			public MenuType MenuType
			{
				get => m_eMenuType;
			}

			/// <summary>
			/// Builds a new collection from the dictionary's values on every read, in the
			/// dictionary's enumeration order. The item objects themselves are shared, which lets
			/// the list's Items.IndexOf find them.
			/// </summary>
			public System.Collections.ObjectModel.ObservableCollection<NavigationMenuItem> MenuItemsSource
			{
				get
				{
					if (m_dictMenuItems == null)
						return null;

					return new System.Collections.ObjectModel.ObservableCollection<NavigationMenuItem>(
						m_dictMenuItems.Values.ToList()
							.OfType<NavigationMenuItem>()
								.ToList());
				}
			}

			public bool IsEnabled
			{
				get
				{
					return m_NavigationMenuItemsAreEnabled;
				}
				set
				{
					m_NavigationMenuItemsAreEnabled = value;
					NotifyPropertyChanged("IsEnabled");
				}
			}

			private NavigationMenuItem m_MenuStartItem;
			public NavigationMenuItem MenuStartItem
			{
				get => m_MenuStartItem;
				// Set only through DefineAsStartItem and ResetStartItemDefinition, and each set
				// also writes the outer menu's field.
				private set
				{
					m_MenuStartItem = value;
					m_MenuHandler.m_MenuStartItem = m_MenuStartItem;
					NotifyPropertyChanged("MenuStartItem");
				}
			}

			/// <summary>
			/// Also nulls the outer menu's start item, and raises a notification named after this
			/// method in addition to MenuStartItem.
			/// </summary>
			public void ResetStartItemDefinition()
			{
				MenuStartItem = null;
				NotifyPropertyChanged("ResetStartItemDefinition");
			}

			public bool DefineAsStartItem(string menuItemName)
			{
				var item = GetMenuItem(menuItemName);
				return DefineAsStartItem(item);
			}

			/// <summary>
			/// The item must be registered here by name. Both handlers are reset before the new
			/// item is set, so defining one in the sub menu removes one defined in the main menu.
			/// The final notification carries the name DefineAsStartItem.
			/// </summary>
			public bool DefineAsStartItem(NavigationMenuItem menuItem)
			{
				if (menuItem == null)
					return false;

				if (!HasMenuItem(menuItem))
					return false;

				m_MenuHandler.m_MainMenuHandler.ResetStartItemDefinition();
				m_MenuHandler.m_SubMenuHandler.ResetStartItemDefinition();
				MenuStartItem = menuItem;

				NotifyPropertyChanged();

				return true;
			}

			public ListBoxItem GetBoundListBoxItem(string menuItemName)
			{
				var item = GetMenuItem(menuItemName);
				return GetBoundListBoxItem(item);
			}

			/// <summary>
			/// Null when there is no list box, the item is unknown, or no container exists yet;
			/// ContainerFromItem returns null for items whose container has not been generated.
			/// </summary>
			public ListBoxItem GetBoundListBoxItem(NavigationMenuItem menuItem)
			{
				if (m_BoundListBoxInGui == null)
					return null;

				if (!HasMenuItem(menuItem))
					return null;

				if (menuItem == null)
					return null;

				return m_BoundListBoxInGui.ItemContainerGenerator.ContainerFromItem(menuItem) as ListBoxItem;
			}

			/// <summary>
			/// Clears the selection, then re-raises MenuItemsSource so the list is handed a new
			/// collection. Always returns true.
			/// </summary>
			public bool DeactivateAll()
			{
				// A handler built without a list box has nothing selected to clear.
				if (m_BoundListBoxInGui != null)
					m_BoundListBoxInGui.SelectedIndex = -1;

				NotifyPropertyChanged("MenuItemsSource");

				return true;
			}

			public bool Activate(string menuItemName)
			{
				var item = GetMenuItem(menuItemName);
				return Activate(item);
			}

			/// <summary>
			/// The other level's list is cleared first, even when this handler has no list box and
			/// then returns false. An item found by name but absent from the list's Items gives
			/// index -1, which clears this list's selection too and returns false.
			/// </summary>
			public bool Activate(NavigationMenuItem menuItem)
			{
				if (menuItem == null)
					return false;

				if (!HasMenuItem(menuItem))
					return false;

				if (this.MenuType == MenuType.MainMenu)
				{
					if ((m_MenuHandler.SubMenu != null) && (m_MenuHandler.SubMenu.m_BoundListBoxInGui != null))
					{
						m_MenuHandler.SubMenu.m_BoundListBoxInGui.UnselectAll();
					}
				}
				else
				{
					if ((m_MenuHandler.MainMenu != null) && (m_MenuHandler.MainMenu.m_BoundListBoxInGui != null))
					{
						m_MenuHandler.MainMenu.m_BoundListBoxInGui.UnselectAll();
					}
				}

				if (m_BoundListBoxInGui == null)
					return false;

				int nNewSelectionIndex = m_BoundListBoxInGui.Items.IndexOf(menuItem);
				m_BoundListBoxInGui.SelectedIndex = nNewSelectionIndex;
				if (nNewSelectionIndex == -1)
					return false;

				return true;
			}

			public bool IsActivated(string menuItemName)
			{
				var item = GetMenuItem(menuItemName);
				return IsActivated(item);
			}

			/// <summary>
			/// Reads the index from the outer menu's handler of the same MenuType, which for
			/// handlers made by Init is this handler; true only when that index equals this list's
			/// SelectedIndex.
			/// </summary>
			public bool IsActivated(NavigationMenuItem menuItem)
			{
				if (menuItem == null)
					return false;

				if (!HasMenuItem(menuItem))
					return false;

				int nItemIndexInBoundMenu = -1;
				if (this.MenuType == MenuType.MainMenu)
				{
					if ((m_MenuHandler.MainMenu != null) && (m_MenuHandler.MainMenu.m_BoundListBoxInGui != null))
					{
						nItemIndexInBoundMenu = m_MenuHandler.MainMenu.m_BoundListBoxInGui.Items.IndexOf(menuItem);
					}
				}
				else
				{
					if ((m_MenuHandler.SubMenu != null) && (m_MenuHandler.SubMenu.m_BoundListBoxInGui != null))
					{
						nItemIndexInBoundMenu = m_MenuHandler.SubMenu.m_BoundListBoxInGui.Items.IndexOf(menuItem);
					}
				}

				if ((m_BoundListBoxInGui == null) || (nItemIndexInBoundMenu == -1))
					return false;

				if (nItemIndexInBoundMenu != m_BoundListBoxInGui.SelectedIndex)
					return false;

				return true;
			}

			/// <summary>
			/// Null when the list box is missing or nothing is selected; otherwise the selected
			/// item, if it is a NavigationMenuItem.
			/// </summary>
			public NavigationMenuItem ActivatedMenuItem
			{
				get
				{
					if (this.MenuType == MenuType.MainMenu)
					{
						if (((m_MenuHandler.MainMenu != null) && (m_MenuHandler.MainMenu.m_BoundListBoxInGui != null)) &&
							(m_MenuHandler.MainMenu.m_BoundListBoxInGui.SelectedIndex > -1))
						{
							return m_MenuHandler.MainMenu.m_BoundListBoxInGui.SelectedItem as NavigationMenuItem;
						}
					}
					else
					{
						if (((m_MenuHandler.SubMenu != null) && (m_MenuHandler.SubMenu.m_BoundListBoxInGui != null))
							&& (m_MenuHandler.SubMenu.m_BoundListBoxInGui.SelectedIndex > -1))
						{
							return m_MenuHandler.SubMenu.m_BoundListBoxInGui.SelectedItem as NavigationMenuItem;
						}
					}

					return null;
				}
			}

			/// <summary>
			/// Dictionary.Add throws for a duplicate or null name, and a null item throws on the
			/// Name read. Either is caught and gives false with nothing changed. On success the
			/// item records this handler's MenuType.
			/// </summary>
			public bool AddMenuItem(NavigationMenuItem newMenuItem)
			{
				try
				{
					m_dictMenuItems.Add(newMenuItem.Name, newMenuItem);
					newMenuItem.m_ItemMenuType = m_eMenuType;
					NotifyPropertyChanged("MenuItemsSource");
					return true;
				}
				catch (Exception)
				{
				}

				return false;
			}

			public bool HasMenuItem(string menuItemName)
			{
				if (menuItemName == null)
					return false;

				return m_dictMenuItems.ContainsKey(menuItemName);
			}

			/// <summary>
			/// Compares by Name only, so a different instance with a registered name counts as
			/// present.
			/// </summary>
			public bool HasMenuItem(NavigationMenuItem menuItem)
			{
				if (menuItem == null)
					return false;

				return HasMenuItem(menuItem.Name);
			}

			public NavigationMenuItem GetMenuItem(string menuItemName)
			{
				NavigationMenuItem menuItem = null;

				if (menuItemName == null)
					return null;

				try
				{
					m_dictMenuItems.TryGetValue(menuItemName, out menuItem);
				}
				catch (Exception)
				{
				}

				return menuItem;
			}

			public bool RemoveMenuItem(string menuItemName)
			{
				var item = GetMenuItem(menuItemName);
				return RemoveMenuItem(item);
			}

			/// <summary>
			/// Removes whatever item is stored under this item's Name and returns false when the
			/// name is absent, yet MenuItemsSource is raised either way.
			/// </summary>
			public bool RemoveMenuItem(NavigationMenuItem menuItem)
			{
				if (menuItem == null)
					return false;

				try
				{
					var result = m_dictMenuItems.Remove(menuItem.Name);
					NotifyPropertyChanged("MenuItemsSource");
					return result;
				}
				catch (Exception)
				{
				}

				return false;
			}
		}
    }
}
