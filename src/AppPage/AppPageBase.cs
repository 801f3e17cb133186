/*
 * Provides a WPF Page base class that connects a page to the application's main window and to
 * page-specific string resources. Init, called by a derived page, sets the window title, resolves
 * a ResourceManager, creates the highlight blink timer and switches images found in the visual
 * tree to high-quality scaling. The async Loading and Unloading events let subscribers refuse a
 * page change through NotifyForLoading and NotifyForUnloading, which run on the page's dispatcher.
 * Button toggling and blink highlighting share a name-keyed dictionary of original and highlight
 * looks. The wait-screen helpers forward to the main window through an IWindow cast, and the
 * nested ExtPopupBehavior aligns an attached Popup with a header height and closes it when its
 * window moves or is deactivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Resources;
using System.Threading.Tasks;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Reflection;
using VisuPress.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Runtime.Serialization;
using IPoint = System.Drawing.Point;
using WpfPoint = System.Windows.Point;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using VisuPress.Logging;
using Microsoft.Xaml.Behaviors;
using Talmevio.AppConstructionKit.AppControls;
using Popup = System.Windows.Controls.Primitives.Popup;

namespace Talmevio.AppConstructionKit.AppPage
{
    #region AppPageBase class 

    /// <summary>
    /// Derived pages must call Init before UseHighlightning has any effect, because the blink timer
    /// is only created there. String lookups work without Init, because GetPageStringResource
    /// builds the ResourceManager on demand.
    /// </summary>
    public class AppPageBase : Page, INotifyPropertyChanged
    {
        /// <summary>
        /// Created lazily by InitResourceManager and left null when the resource type can't be
        /// resolved. While it is null, every later lookup retries the resolution and returns an
        /// empty string.
        /// </summary>
        protected ResourceManager m_RM;

        /// <summary>
        /// necessary for alarm animation
        /// </summary>
        private DispatcherTimer HighlightBlinkTicker;

        #region INotifyPropertyChanged

        public virtual event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            // Raised before the title update, so subscribers are notified even when the page has
            // no main window or isn't an ILoadFiles.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            // Only a page implementing ILoadFiles reacts to a CurrentLoadedFilename change, by
            // rebuilding the title from InitialWindowsTitle, the file name and the entry
            // assembly's AssemblyTitle. For example, "Setup - a.xml - Tool" is built, and an empty
            // file name drops the middle part to give "Setup - Tool".
            if ((this is ILoadFiles) && (propertyName== "CurrentLoadedFilename"))
            {
                String sTitle = ((ILoadFiles)this).CurrentLoadedFilename;

                // Application.MainWindow can still be null during startup; the title is then left
                // alone. When it is set, it must implement IWindow or the cast throws.
                if (MainWindow != null)
                {
                    if (sTitle!="")
                    {
                        ((IWindow)MainWindow).WindowTitle = InitialWindowsTitle + " - " + sTitle + " - " + ((AssemblyTitleAttribute)Attribute.GetCustomAttributes(Assembly.GetEntryAssembly(), typeof(AssemblyTitleAttribute)).SingleOrDefault())?.Title;
                    }
                    else
                    {
                        ((IWindow)MainWindow).WindowTitle = InitialWindowsTitle + " - " + ((AssemblyTitleAttribute)Attribute.GetCustomAttributes(Assembly.GetEntryAssembly(), typeof(AssemblyTitleAttribute)).SingleOrDefault())?.Title;
                    }
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged with a caller-supplied sender, so another object can report its
        /// properties through this page's event. It skips the window-title logic of the other
        /// overload.
        /// </summary>
        protected virtual void NotifyPropertyChanged(object sender, [CallerMemberName] String propertyName = null)
        {
            PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        #region When page gets (un)loaded

        /// <summary>
        /// Loading event Delegate 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="newPageName"></param>
        /// <returns>bool: false = not loadable</returns>
        public delegate Task<bool> NotifyLoading(AppPageBase sender, String newPageName);

        /// <summary>
        /// Occurs when page is about loaded
        /// </summary>
        public event NotifyLoading Loading;

        /// <summary>
        /// Indicates whether the Loading event has subscribers
        /// </summary>
        public bool IsLoadingSubscribed { get { return Loading != null; } }

        /// <summary>
        /// Function for an external class to notify, that page is about to load.
        /// The system gives the page its last chance for preperations
        /// </summary>
        /// <param name="pageName">pagename</param>
        public virtual async Task<bool> NotifyForLoading(string pageName)
        {
            bool bRes = true;
            // InvokeAsync with an async lambda returns a DispatcherOperation whose result is the
            // lambda's Task. The first await gets that Task and the second waits for it, so bRes
            // holds the subscriber's answer before the method returns. With a single await the
            // method would return true while the handler was still running.
            await await Dispatcher.InvokeAsync(async () =>
            {
                if (IsLoadingSubscribed)
                {
                    // With several handlers subscribed, invoking the multicast delegate returns
                    // only the last handler's Task, so only that handler's result decides whether
                    // the page may load.
                    bool bPageIsLoadable = await Loading?.Invoke(this, pageName);
                    bRes = bPageIsLoadable;
                }
            }, DispatcherPriority.Normal);

            // With no subscribers the result stays true, which means the page is loadable.
            return bRes;
        }


        /// <summary>
        /// Unloading event Delegate 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="newPageName"></param>
        /// <returns>bool: false = not unloadable</returns>
        public delegate Task<bool> NotifyUnloading(AppPageBase sender, String newPageName);

        /// <summary>
        /// Occurs when page is about unloaded
        /// </summary>
        public event NotifyUnloading Unloading;

        /// <summary>
        /// Indicates whether the Unloading event has subscribers
        /// </summary>
        public bool IsUnloadingSubscribed { get { return Unloading != null; } }

        /// <summary>
        /// Function for an external class to notify, that page is about to unload.
        /// The system gives the page its last chance before unloading.
        /// </summary>
        /// <param name="pageName">pagename</param>
        public virtual async Task<bool> NotifyForUnloading(string pageName)
        {
            bool bRes = true;
            // Uses the same double await as NotifyForLoading: the outer await yields the handler's
            // Task and the inner one waits for its bool. With no subscribers, true is returned.
            await await Dispatcher.InvokeAsync(async () =>
            {
                if (IsUnloadingSubscribed)
                {
                    // A multicast Unloading delegate hands back only the last handler's Task, so
                    // only that handler's answer is used.
                    bool bPageIsUnloadable = await Unloading?.Invoke(this, pageName);
                    bRes = bPageIsUnloadable;
                }
            }, DispatcherPriority.Normal);

            return bRes;
        }

        #endregion When page gets (un)loaded

        #region AppPageBase Signals / IsDirty

        /// <summary>
        /// store initial windows title to select correct resourcestring when
        /// MainWindow is not available at programm startup.
        /// Later MainWindow is used to get real title!
        /// </summary>
        protected String m_InitialWindowsTitle = "";

        #endregion

        #region AppPageBase Constructor

        /// <summary>
        /// Sets default render settings on the page. Layout rounding and pixel snapping keep edges
        /// on device pixels, nearest-neighbour scaling keeps bitmaps unsmoothed, and ClearType is
        /// enabled for text. Init later sets HighQuality on the images it finds.
        /// </summary>
        public AppPageBase()
        {
            UseLayoutRounding = true;
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
            SnapsToDevicePixels = true;
            RenderOptions.SetClearTypeHint(this, ClearTypeHint.Enabled);
        }

        protected virtual void InitResourceManager()
        {
            // Once m_RM is set, later calls return immediately without resolving the type again.
            if (m_RM == null)
            {
                // Without ITranslation the resource name falls back to the element's Name
                // property.
                String strResName = Name; //class name
                ITranslation page = this as ITranslation;
                if (page != null)
                {
                    // Only the bare file name is kept, so "Resources/Setup.resx" becomes "Setup".
                    strResName = System.IO.Path.GetFileNameWithoutExtension(page.TranslationResourceName);
                }

                String app_ns = CurrentApp.GetType().Namespace;
                String othernamespace = this.GetType().Assembly.FullName;
                // The type name combines the application's namespace with the page's own assembly,
                // for example "MyApp.Properties.Setup,<page assembly full name>". The generated
                // resource class must therefore sit under Properties in the application namespace
                // inside the page's assembly. Type.GetType returns null when the type isn't found
                // there.
                Type resType = Type.GetType(app_ns + ".Properties." + strResName + "," + othernamespace);

                if (resType == null)
                {
                    VisuPress.Logging.Logger.LogWarn($"Page specific RessourceLoader would not be initialized! Maybe IVisuPressTranslation is not implemented (page name is not equal translation resource file) or TranslationResourceName is set with wrong name?");
                    return;
                }

                // ResourceManager(Type) takes the type's full name as base name and its assembly
                // as the source, so strings come from that class's embedded resources.
                m_RM = new ResourceManager(resType);

            }
        }


        /// <summary>
        /// Thin accessors over Application.Current. MainWindow is cast to IWindow wherever the
        /// title or the wait screen is touched, so the main window has to implement that interface.
        /// </summary>
        public Application CurrentApp { get { return Application.Current; } }
        public Window MainWindow { get { return CurrentApp.MainWindow; } }


        /// <summary>
        /// Kept so NotifyPropertyChanged can rebuild the title prefix whenever the loaded file
        /// changes.
        /// </summary>
        protected String InitialWindowsTitle
        {
            get
            {
                return m_InitialWindowsTitle;
            }
            set
            {
                m_InitialWindowsTitle = value;
                // The property name differs from CurrentLoadedFilename, so this notification
                // doesn't trigger the title rebuild.
                NotifyPropertyChanged("InitialWindowsTitle");
            }
        }

        protected void Init(String strWindowTitle)
        {
            // The title takes the shape "<page title> - <assembly title>", the same shape
            // NotifyPropertyChanged uses when no file is loaded.
            InitialWindowsTitle = strWindowTitle;
            if (MainWindow != null)
            {
               ((IWindow)MainWindow).WindowTitle = strWindowTitle + " - " + ((AssemblyTitleAttribute)Attribute.GetCustomAttributes(Assembly.GetEntryAssembly(), typeof(AssemblyTitleAttribute)).SingleOrDefault())?.Title;
            }
            
            // A failure to build the resource manager is logged and swallowed, so Init still
            // creates the timer and sets image quality. String lookups then return empty strings.
            try
            {
                InitResourceManager();
            }
            catch(Exception ex)
            {
                VisuPress.Logging.Logger.LogException("Page specific RessourceLoader could not be initialized! Maybe there is no page specific resource file or IVisuPressTranslation is not used correctly?", ex);
            }

            // The timer is created stopped and ticks every 100 ms once UseHighlightning is set. On
            // each tick, every button decides for itself whether its blink period has passed.
            HighlightBlinkTicker = new DispatcherTimer();
            HighlightBlinkTicker.Tick += OnHighlightBlinkTicker;
            HighlightBlinkTicker.Interval = TimeSpan.FromMilliseconds(100);

            // Only elements present in the visual tree when Init runs are found. The list is
            // appended to, not replaced, so calling Init again adds the same elements once more.
            HighQualityUIElements.AddRange(FindVisualChildren<Image>(this).ToList<DependencyObject>());
            HighQualityUIElements.AddRange(FindVisualChildren<ImageBrush>(this).ToList<DependencyObject>());

            SetHighQualityUIElements(HighQualityUIElements);
        }

        /// <summary>
        /// Walks the tree depth-first in pre-order: each child is yielded before its own
        /// descendants. Evaluation is lazy through yield, so the tree is read as the caller
        /// enumerates, and a null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // GetChildrenCount is read again on every pass of the loop.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }

        /// <summary>
        /// Returns the first match in depth-first order. With a childName, the match must be a
        /// FrameworkElement of type T with that Name; without one, the first T is returned. Returns
        /// null when nothing matches or the parent is null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
                return null;

            T foundChild = null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // Children of a non-matching type are searched recursively, and the loop stops at
                // the first hit found below them.
                if (!(child is T))
                {
                    foundChild = FindVisualChild<T>(child, childName);
                    if (foundChild != null) break;
                }
                else
                {
                    if (!string.IsNullOrEmpty(childName))
                    {
                        var frameworkElement = child as FrameworkElement;
                        if (frameworkElement != null && frameworkElement.Name == childName)
                        {
                            foundChild = (T)child;
                            break;
                        }
                        else
                        {
                            // A T whose name differs is searched further down. If T isn't a
                            // FrameworkElement, the cast gives null and the recursive call returns
                            // null immediately.
                            foundChild = FindVisualChild<T>(frameworkElement, childName);
                            if (foundChild != null) break;
                        }
                    }
                    else
                    {
                        foundChild = (T)child;
                        break;
                    }
                }
            }

            return foundChild;
        }
        #endregion

        #region HighQualityUIElements

        /// <summary>
        /// variable for the collection containing all dependend objects (ui elements) which are resized for best quality presentation.
        /// </summary>
        protected List<DependencyObject> m_lstHighQualityUIElements = new List<DependencyObject>();

        /// <summary>
        /// list containing all dependend objects (ui elements) which are resized for best quality presentation.
        /// </summary>
        protected List<DependencyObject> HighQualityUIElements
        {
            get
            {
                return m_lstHighQualityUIElements;
            }
            set
            {
                m_lstHighQualityUIElements = value;
                NotifyPropertyChanged("HighQualityUIElements");
            }
        }

        /// <summary>
        /// sets high quality bitmap scaling for all elements specified as parameter lstOfHighQualityElements.
        /// </summary>
        /// <param name="lstOfHighQualityElements">list of elements to render in high quality</param>
        public void SetHighQualityUIElements(List<DependencyObject> lstOfHighQualityElements)
        {
            try
            {
                // A null list is ignored. Any exception from setting the attached property is
                // logged rather than thrown.
                if (lstOfHighQualityElements == null)
                    return;

                foreach(DependencyObject depObj in lstOfHighQualityElements)
                {
                    // Sets HighQuality directly on each listed element, in contrast to the
                    // NearestNeighbor mode the constructor sets on the page itself.
                    RenderOptions.SetBitmapScalingMode(depObj, BitmapScalingMode.HighQuality);
                }


            }
            catch(Exception ex)
            {
                VisuPress.Logging.Logger.LogException("SetHighQualityUIElements(...) failed!", ex);
            }
        }

        #endregion HighQualityUIElements

        #region Toggle Buttons

        /// <summary>
        /// enumarator for setting the button style to toogle button.
        ///     used in ToggleButton method
        /// </summary>
        [DataContract]
        public enum ToggleStatus
        {
            /// <summary>
            /// EnumMember marks each value for DataContract serialization. ButtonDown is 0 and
            /// ButtonUp is 1.
            /// </summary>
            [EnumMember]
            [System.ComponentModel.Description("ButtonDown")]
            ButtonDown = 0x00,

            [EnumMember]
            [System.ComponentModel.Description("ButtonDown")]
            ButtonUp = 0x01,
        }

        /// <summary>
        /// Sets button to button down or button up style
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="newBtnStatus"></param>
        public void ToggleButton(Button btn, ToggleStatus newBtnStatus)
        {
            // A null button is ignored without an error.
            if (btn == null)
                return;

            try
            {

                // Runs synchronously on the page's dispatcher at Render priority, so the caller
                // may be on another thread and the style is applied before ToggleButton returns.
                Dispatcher.Invoke(() =>
                {
                    // The down state uses the CmdBarBtnDown brushes, disables the button and sets
                    // Tag to true. The up state makes the background transparent, re-enables the
                    // button and sets Tag to false, so callers can read Tag to learn the current
                    // state.
                    if (newBtnStatus == ToggleStatus.ButtonDown)
                    {
                        btn.Foreground = (SolidColorBrush)FindResource("CmdBarBtnDownForeground");
                        btn.Background = (SolidColorBrush)FindResource("CmdBarBtnDownBackground");
                        btn.IsEnabled = false;
                        btn.Tag = true;
                    }
                    else
                    {
                        btn.Foreground = (SolidColorBrush)FindResource("CmdBarBtnUpForeground");
                        btn.Background = new SolidColorBrush(Colors.Transparent);
                        btn.IsEnabled = true;
                        btn.Tag = false;
                    }
            }, DispatcherPriority.Render);
            }
            catch (Exception ex)
            {
                // FindResource throws when a brush key isn't found, and Dispatcher.Invoke passes
                // that exception back here. It is logged and rethrown as a plain Exception whose
                // message includes the original message.
                VisuPress.Logging.Logger.LogException("Error: Unknown app ressource: Error while set button style!", ex);
                throw new Exception("Error: Unknown app ressource: Error while set button style!\n" + ex.Message);
            }
        }

        #endregion Toggle Buttons

        #region Alarm Animation

        /// <summary>
        /// Reads true only while the timer exists and is running. Setting it before Init has no
        /// effect because the timer is still null, and setting the current value again does
        /// nothing.
        /// </summary>
        public bool UseHighlightning
        {
            get
            {
                return ( HighlightBlinkTicker != null ) && ( HighlightBlinkTicker.IsEnabled );
            }
            set
            {
                if ( HighlightBlinkTicker != null)
                {
                    if ( (value) && ( HighlightBlinkTicker.IsEnabled == false ) )
                    {
                        HighlightBlinkTicker.Start();
                    }
                    else if ( ( value == false) &&  ( HighlightBlinkTicker.IsEnabled) )
                    {
                        HighlightBlinkTicker.Stop();
                    }
                }
            }

        }

        /// <summary>
        /// Each 100 ms tick walks all highlighted buttons. A button whose BlinkPeriodInSec is above
        /// zero, and whose last flip is older than that period, switches between its two stored
        /// looks. For example, with a period of 2 a button flips on the first tick after 2 s have
        /// passed, so roughly every 2.0 to 2.1 s.
        /// </summary>
        private void OnHighlightBlinkTicker(object sender, object e)
        {

            // Invoke runs the work inline when the tick arrives on the page's dispatcher thread;
            // otherwise it marshals there synchronously at Render priority.
            Dispatcher.Invoke(() =>
            {
                if (dictHiglightedButtons == null)
                    return;
                if (dictHiglightedButtons.Count == 0)
                    return;

                // Any exception, for example a name that resolves to an element that isn't a
                // Button, ends the pass for this tick silently. The remaining buttons wait for the
                // next tick.
                try
                {
                    foreach (var highlightedButton in dictHiglightedButtons)
                    {
                        KeyValuePair<ButtonHighlightProperties, ButtonHighlightProperties> btnHightlightProps =
                            highlightedButton.Value;

                        // LastCheckTime starts at DateTime's default, so the first tick after
                        // highlighting always passes this check. A period of 0 keeps the highlight
                        // static.
                        if ((btnHightlightProps.Value.BlinkPeriodInSec > 0) && (DateTime.Now - btnHightlightProps.Value.LastCheckTime > TimeSpan.FromSeconds(btnHightlightProps.Value.BlinkPeriodInSec)))
                        {
                            // The dictionary key is the button's Name, so FindName must resolve it
                            // in this page's name scope. A button that isn't found is skipped, and
                            // its timestamp stays unchanged.
                            Button btn = (Button)FindName(highlightedButton.Key);
                            if (btn != null)
                            {
                                // HasBlinkState on the highlight entry (Value) starts false, so
                                // the first flip applies the highlight look again; after that,
                                // flips alternate between the original and highlight looks.
                                // ButtonHighlightProperties is a class, so setting the flag
                                // through the KeyValuePair changes the stored object.
                                if (btnHightlightProps.Value.HasBlinkState)
                                {
                                    btn.BorderBrush = btnHightlightProps.Key.BorderBrush;
                                    btn.BorderThickness = btnHightlightProps.Key.BorderThickness;
                                    btn.Background = btnHightlightProps.Key.Background;
                                    btn.Foreground = btnHightlightProps.Key.Foreground;

                                    btnHightlightProps.Value.HasBlinkState = false;

                                }
                                else
                                {
                                    btn.BorderBrush = btnHightlightProps.Value.BorderBrush;
                                    btn.BorderThickness = btnHightlightProps.Value.BorderThickness;
                                    btn.Background = btnHightlightProps.Value.Background;
                                    btn.Foreground = btnHightlightProps.Value.Foreground;
                                    btnHightlightProps.Value.HasBlinkState = true;
                                }

                                // The timestamp is reset only when the button was found, so the
                                // period counts from the last actual flip.
                                btnHightlightProps.Value.LastCheckTime = DateTime.Now;
                            }

                        }
                    }
                }
                catch (Exception)
                {}
            }, DispatcherPriority.Render);
        }

        /// <summary>
        /// Maps a button name to a pair: Key holds the look the button had before highlighting, and
        /// Value holds the highlight look plus blink timing and state. HighlightingButton,
        /// DehighlightingButton, IsButtonHighlighted and the blink ticker all read or change it.
        /// </summary>
        private Dictionary<String, KeyValuePair<ButtonHighlightProperties, ButtonHighlightProperties>>
            dictHiglightedButtons = new Dictionary<string, KeyValuePair<ButtonHighlightProperties, ButtonHighlightProperties>>();


        /// <summary>
        /// A snapshot of a button's look plus its blink state. It is a reference type, so the
        /// ticker can update LastCheckTime and HasBlinkState in place while the object sits inside
        /// a KeyValuePair.
        /// </summary>
        public class ButtonHighlightProperties
        {
            public Brush BorderBrush { get; set; }
            public Thickness BorderThickness { get; set; }
            public Brush Background { get; set; }
            public Brush Foreground { get; set; }
            public int BlinkPeriodInSec { get; set; }
            public DateTime LastCheckTime { get; set; }
            public bool HasBlinkState { get; set; }

            /// <summary>
            /// LastCheckTime is left at its default, which makes the first blink check due
            /// immediately.
            /// </summary>
            public ButtonHighlightProperties(Brush borderColor, Thickness borderThickness,
                                             Brush backgroundColor, Brush foregroundColor, int blinkPeriodInSec)
            {
                BorderBrush = borderColor;
                BorderThickness = borderThickness;
                Background = backgroundColor;
                Foreground = foregroundColor;
                BlinkPeriodInSec = blinkPeriodInSec;
                HasBlinkState = false;
            }


        }

        /// <summary>
        /// Looks the button up by Name, the same key HighlightingButton stores under. A null button
        /// returns false.
        /// </summary>
        public bool IsButtonHighlighted(Button btn)
        {

            if (btn == null)
                return false;

            if (dictHiglightedButtons == null)
                return false;

            return dictHiglightedButtons.ContainsKey(btn.Name);
        }

        /// <summary>
        /// Applies the highlight look at once and records both looks. Returns false when the button
        /// is null or already highlighted, so a second call never overwrites the saved original
        /// look.
        /// </summary>
        public bool HighlightingButton(Button btn, Brush borderColor, Double borderThickness,
                                       Brush backgroundColor, Brush foregroundColor, int blinkPeriodInSec)
        {

            if (btn == null)
                return false;

            if (dictHiglightedButtons == null)
                return false;

            if (dictHiglightedButtons.ContainsKey(btn.Name))
                return false; //already highlighted!

            // Missing arguments fall back to the button's current values, so a null colour keeps
            // the present brush. A thickness of zero or less uses the Top of the current border
            // for all four sides: a button with Thickness(1,2,3,4) called with 0 gets a uniform 1.
            // Negative blink periods are clamped to 0, which means no blinking.
            if (borderColor == null) borderColor = btn.BorderBrush;
            if (borderThickness <= 0.0f) borderThickness = btn.BorderThickness.Top;
            if (backgroundColor == null) backgroundColor = btn.Background;
            if (foregroundColor == null) foregroundColor = btn.Foreground;
            if (blinkPeriodInSec < 0) blinkPeriodInSec = 0;

            // The original look is captured before any property changes; DehighlightingButton and
            // the blink ticker restore from it.
            ButtonHighlightProperties origState =
                new ButtonHighlightProperties(btn.BorderBrush, btn.BorderThickness, btn.Background, btn.Foreground, blinkPeriodInSec);

            ButtonHighlightProperties highlightProps =
                new ButtonHighlightProperties(borderColor, new Thickness(borderThickness), backgroundColor, foregroundColor, blinkPeriodInSec);

            origState.HasBlinkState = true;

            // A colour is still null here only when the button itself had no brush. The button
            // then gets a transparent brush, while the stored entries keep null.
            if (borderColor == null)
                btn.BorderBrush = new SolidColorBrush(Colors.Transparent);
            else
                btn.BorderBrush = borderColor;

            btn.BorderThickness = new Thickness(borderThickness);

            if (backgroundColor == null)
                btn.Background = new SolidColorBrush(Colors.Transparent);
            else
                btn.Background = backgroundColor;

            if (foregroundColor == null)
                btn.Foreground = new SolidColorBrush(Colors.Transparent);
            else
                btn.Foreground = foregroundColor;

            // Add can't hit a duplicate key here, because ContainsKey was checked above. The
            // method sets button properties on the caller's thread without dispatcher marshalling,
            // so it has to run on the thread that owns the button.
            dictHiglightedButtons.Add(btn.Name, new KeyValuePair<ButtonHighlightProperties, ButtonHighlightProperties>(origState, highlightProps));

            // After a successful Add this is always true.
            return dictHiglightedButtons.ContainsKey(btn.Name);
        }

        public bool DehighlightingButton(Button btn)
        {
            if (btn == null)
                return false;
            if (dictHiglightedButtons == null)
                return false;

            KeyValuePair<ButtonHighlightProperties, ButtonHighlightProperties> value;

            // Restores all four properties from the saved original look and removes the entry.
            // When the button wasn't highlighted, it returns false and changes nothing.
            if (dictHiglightedButtons.TryGetValue(btn.Name, out value))
            {
                btn.BorderBrush = value.Key.BorderBrush;
                btn.BorderThickness = value.Key.BorderThickness;
                btn.Background = value.Key.Background;
                btn.Foreground = value.Key.Foreground;

                dictHiglightedButtons.Remove(btn.Name);
                return true;
            }

            return false;
        }

        #endregion Alarm Animation

        #region get page specific translation resources

        /// <summary>
        /// get string resource, which is stored in the page resource file with resource id resId
        /// </summary>
        /// <param name="resId">resource id</param>
        /// <returns>string resource, return String.Empty if resource file is not accessible or string is not contained inside</returns>
        public virtual String GetPageStringResource(string resId)
        {
            // An empty string is the result of every failure: no resource manager, an unknown id,
            // or an exception, which is logged rather than thrown.
            String strRes = "";

            try
            {
                // Builds the ResourceManager on first use, so lookups work even if Init didn't run
                // or failed earlier.
                InitResourceManager();
                if (m_RM == null)
                {
                    VisuPress.Logging.Logger.LogError("Page specific RessourceLoader is not initialized! Maybe there is no page specific resource file or IVisuPressTranslation is not used correctly?");
                    return "";
                }

                // GetString uses the current UI culture, falls back to neutral resources, and
                // returns null for an unknown id.
                strRes = m_RM.GetString(resId);
                if (strRes == null)
                {
                    VisuPress.Logging.Logger.LogError($"String with id='{resId}' not found in resource file");
                    return "";
                }
            }
            catch (Exception ex)
            {
                VisuPress.Logging.Logger.LogException("Page specific RessourceLoader is not initialized! Maybe there is no page specific resource file or IVisuPressTranslation is not used correctly? ", ex);
            }
            return strRes;
        }

        /// <summary>
        /// This method gets string resource from page specific resource file.
        /// The stored string is split by character "," and each parsed string is returned as a list.
        /// </summary>
        /// <param name="resId">string resource id to load</param>
        /// <returns>list of strings</returns>
        public virtual List<String> GetPageStringListResource(string resId)
        {
            List<String> lstRes = new List<string>();
            // An empty result covers both a missing string and a stored empty string. Both give an
            // empty list and an error log entry.
            String pageTranslation = GetPageStringResource(resId);
            if (pageTranslation.Length==0)
            {
                VisuPress.Logging.Logger.LogError("Page specific RessourceLoader is not initialized! Maybe there is no page specific resource file or IVisuPressTranslation is not used correctly? ");
                return lstRes;
            }

            // Items aren't trimmed: "Auto, Manual" yields "Auto" and " Manual".
            lstRes = pageTranslation.Split(',').ToList<string>();
            return lstRes;
        }

        /// <summary>
        /// This method gets string resource from page specific resource file.
        /// The stored string is split first by character ",". The resulting string is then split by character ":".
        /// The resulting is parsed to a dictionary (one word like "AppActive" serves as key and the word after ":" serves as value in the string).
        /// </summary>
        /// <param name="resId">string resource id to load</param>
        /// <returns>string dictionary</returns>
        public virtual Dictionary<String, String> GetPageStringStringDictResource(string resId)
        {
            Dictionary<String, String> dictRes = new Dictionary<String, String>();

            String pageTranslation = GetPageStringResource(resId);
            if (pageTranslation.Length == 0)
            {
                VisuPress.Logging.Logger.LogError("Page specific RessourceLoader is not initialized! Maybe there is no page specific resource file or IVisuPressTranslation is not used correctly? ");
                return dictRes;
            }

            // For example, "AppActive:On,AppIdle:Off" gives AppActive → On and AppIdle → Off. The
            // parts aren't trimmed.
            List<String> lstColonSeparatedStrings = pageTranslation.Split(',').ToList<string>();
            foreach(var colonSeparatedString in lstColonSeparatedStrings)
            {
                List<String> keyValueStr = colonSeparatedString.Split(':').ToList<string>();
                // Parts with no colon or more than one colon, such as "a:b:c", are skipped. A
                // repeated key makes Add throw ArgumentException, which isn't caught here.
                if (keyValueStr.Count == 2)
                {
                    dictRes.Add(keyValueStr[0], keyValueStr[1]);
                }
            }

            return dictRes;
        }

        /// <summary>
        /// This method gets string resource from page specific resource file.
        /// The stored string is split first by character ",". The resulting string is then split by character ":".
        /// The resulting is parsed to a dictionary (one word like "AppActive" serves as key and the number after ":" serves as value in the string).
        /// </summary>
        /// <param name="resId">string resource id to load</param>
        /// <returns>string to int dictionary</returns>
        public virtual Dictionary<String, int> GetPageStringIntDictResource(string resId)
        {
            Dictionary<String, int> dictRes = new Dictionary<String, int>();

            String pageTranslation = GetPageStringResource(resId);
            if (pageTranslation.Length == 0)
            {
                VisuPress.Logging.Logger.LogError("Page specific RessourceLoader is not initialized! Maybe there is no page specific resource file or IVisuPressTranslation is not used correctly? ");
                return dictRes;
            }

            List<String> lstColonSeparatedStrings = pageTranslation.Split(',').ToList<string>();
            foreach (var colonSeparatedString in lstColonSeparatedStrings)
            {
                List<String> keyValueStr = colonSeparatedString.Split(':').ToList<string>();
                if (keyValueStr.Count == 2)
                {
                    // For example, "AppActive:1,AppIdle:0" gives 1 and 0. A non-numeric value
                    // throws FormatException, a value outside the int range throws
                    // OverflowException, and a repeated key throws ArgumentException; all of these
                    // pass to the caller.
                    dictRes.Add(keyValueStr[0], Convert.ToInt32(keyValueStr[1]));
                }
            }

            return dictRes;
        }
        #endregion get page specific translation resources

        #region waitscreen

        /// <summary>
        /// The task is passed in already created, so its work may start before the wait screen
        /// appears. The screen is shown first, and the method then waits for the task's result.
        /// HideWaitScreen is called in finally on success and on failure, and any exception reaches
        /// the caller.
        /// </summary>
        public async Task<T> DoWaitScreenAction<T>(Task<T> actionTask, String msgToDisplay = "", int minimumDisplayTimeInMS = 0, NotifyWaitScreenAbort abortCallback = null)
        {
            T t = default(T);
            try
            {
                await ShowWaitScreen(msgToDisplay, minimumDisplayTimeInMS, abortCallback);
                t = await actionTask;
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                HideWaitScreen();
            }

            return t;
        }

        public async Task ShowWaitScreen(String msgToDisplay = "", int minimumDisplayTimeInMS = 0, NotifyWaitScreenAbort abortCallback = null)
        {
            // Dispatched through the application's dispatcher, so callers on any thread can use
            // it. Awaiting the operation waits until the main window's ShowWaitScreen call has run
            // on the UI thread.
            await Application.Current?.Dispatcher?.InvokeAsync(() => ((IWindow)MainWindow).ShowWaitScreen(msgToDisplay, minimumDisplayTimeInMS, abortCallback), DispatcherPriority.Normal);

            //give cpu a moment
            await Task.Delay(50);

        }

        public void HideWaitScreen(bool ignoreMinimumDisplayTime=false)
        {
            // A synchronous Invoke, so it returns only after the main window has handled the hide.
            // ignoreMinimumDisplayTime is passed to the window unchanged.
            Application.Current?.Dispatcher?.Invoke(() => ((IWindow)MainWindow).HideWaitScreen(ignoreMinimumDisplayTime), DispatcherPriority.Normal);
        }

        public async Task ChangeWaitScreenMessage(String msgToDisplay, int minimumDisplayTimeInMS = 0, NotifyWaitScreenAbort abortCallback = null)
        {
            // Unlike the show and hide helpers, this calls the main window directly, without going
            // through the dispatcher.
            await ((IWindow)MainWindow).ChangeWaitScreenMessage(msgToDisplay, minimumDisplayTimeInMS, abortCallback);

            // Any non-negative minimum time adds a 1 ms delay before the caller continues; a
            // negative value returns right after the window's call.
            if (minimumDisplayTimeInMS >= 0)
            {
                await Task.Delay(1);
            }
        }

        #endregion waitscreen

        #region Helper classes

        /// <summary>
        /// A Behavior for a Popup that adds a vertical offset based on a header height. It gives
        /// focus to a Border child so the popup closes when focus leaves, and hooks the owning
        /// window's messages to close the popup when that window moves or loses activation.
        /// </summary>
        public class ExtPopupBehavior : Behavior<Popup>
        {
            #region MethodInfo
            /**
             * MethodInfo "Reposition" to update popup window position when popup is open
             */
            private MethodInfo updateMethod;

            public ExtPopupBehavior()
            {
                // Popup.Reposition is non-public, so it is fetched by reflection once per behavior
                // instance. UpdateVerticalOffset uses it to force a re-placement when the offset
                // value itself doesn't change.
                updateMethod = typeof(Popup).GetMethod("Reposition", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            }
            #endregion

            /// <summary>
            /// Set only when the popup's child is exactly a Border. Focus tracking and closing on
            /// lost focus depend on it.
            /// </summary>
            private Border PopupContentBorder = null;

            #region Behavior Override Methods

            protected override void OnAttached()
            {
                base.OnAttached();
                // The window hook needs the placement target's window, which PopupBehavior_Loaded
                // looks up once the popup has loaded.
                AssociatedObject.Loaded += PopupBehavior_Loaded;
                // GetType().Equals matches only the Border type itself, not types derived from it.
                if ((PopupContentBorder == null) && AssociatedObject.Child.GetType().Equals(typeof(Border)))
                {
                    PopupContentBorder = AssociatedObject.Child as Border;
                    // Making the border focusable lets IsShown give it focus, so its LostFocus can
                    // fire. Unsubscribing first keeps a single handler even if OnAttached runs
                    // again.
                    PopupContentBorder.Focusable = true;
                    PopupContentBorder.LostFocus -= PopUp_LostFocus;
                    PopupContentBorder.LostFocus += PopUp_LostFocus;
                }

                // A DependencyPropertyDescriptor callback reports every IsOpen change to
                // IsOpenChanged, which drives IsShown.
                DependencyPropertyDescriptor popUpIsOpenPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(Popup.IsOpenProperty, typeof(Popup));
                popUpIsOpenPropertyDescriptor.AddValueChanged(AssociatedObject, IsOpenChanged);
            }

            #endregion

            #region Dependency Properties
            /**
             * HeaderHeightProperty to get height of header (e.g topnavigationwindow)
             */
            public static readonly DependencyProperty HeaderHeightProperty =
                DependencyProperty.Register(
                    "HeaderHeight",
                        typeof(double),
                        typeof(ExtPopupBehavior),
                            new FrameworkPropertyMetadata(0.0d, HeaderHeightChanged));
            /**
             * HeaderDefaultHeightProperty gets set to actual Header Height when popup isn't shown.
             * can be used to get notice of height change when menu got hidden.
             */
            public static readonly DependencyProperty HeaderDefaultHeightProperty =
                DependencyProperty.Register(
                    "HeaderDefaultHeight",
                        typeof(double),
                        typeof(ExtPopupBehavior),
                            new FrameworkPropertyMetadata(0.0d));

            /**
             * PopupConnectionOffsetProperty specifies an offset between Popup and placement target.
             */
            public static readonly DependencyProperty PopupConnectionOffsetProperty =
                DependencyProperty.Register(
                    "PopupConnectionOffset",
                        typeof(double),
                        typeof(ExtPopupBehavior),
                            new FrameworkPropertyMetadata(0.0d));

            /**
             * Get or set HeaderHeight property
             */
            public double HeaderHeight
            {
                // Setting HeaderHeight runs HeaderHeightChanged, which recomputes InitialOffset
                // and can move the popup.
                get { return (double)GetValue(HeaderHeightProperty); }
                set { SetValue(HeaderHeightProperty, value); }
            }
            /**
             * Get or set HeaderDefaultHeight property
             */
            public double HeaderDefaultHeight
            {
                get { return (double)GetValue(HeaderDefaultHeightProperty); }
                set { SetValue(HeaderDefaultHeightProperty, value); }
            }
            /**
             * Get or set PopupConnectionOffset property
             */
            public double PopupConnectionOffset
            {
                get { return (double)GetValue(PopupConnectionOffsetProperty); }
                set { SetValue(PopupConnectionOffsetProperty, value); }
            }
            #endregion

            #region Private Properties
            /// <summary>
            /// The difference between the latest header height and the placement target's height,
            /// recomputed on every HeaderHeight change.
            /// </summary>
            private double m_InitialOffset = 0.0d;
            /**
             * inital offset between popup and placement target
             */
            private double InitialOffset { get { return m_InitialOffset; } set { m_InitialOffset = value; } }
            #endregion

            #region Event Handlers
            /**
            * Sets initial offset between popup and placementtarget.
            */
            private static void HeaderHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                // If d isn't an ExtPopupBehavior, nothing happens.
                ExtPopupBehavior popupBehavior = d as ExtPopupBehavior;
                if(popupBehavior != null)
                {
                    var element = popupBehavior.AssociatedObject.PlacementTarget as FrameworkElement;
                    if(element != null)
                    {
                        // For example, a header height of 80 on a target 60 high gives an initial
                        // offset of 20. If the target isn't a FrameworkElement, the previous
                        // offset stays.
                        popupBehavior.InitialOffset = (double)e.NewValue - element.ActualHeight;
                    }
                    // The first change away from the default 0 only records the offset; later
                    // changes also move the popup. For example, a change from 80 to 100 with a
                    // 60-high target sets InitialOffset to 40 and then calls
                    // UpdateVerticalOffset(20), giving 60 plus PopupConnectionOffset.
                    if ((double)e.OldValue != 0.0d )
                    {
                        popupBehavior.UpdateVerticalOffset((double)e.NewValue - (double)e.OldValue);
                    }
                }
            }

            /**
             * Calculates popup height
             */
            private double GetPopupHeight()
            {
                // Returns the child's ActualHeight, which is 0 until the child has been laid out.
                FrameworkElement child = AssociatedObject.Child as FrameworkElement;
                if(child != null)
                {
                    return child.ActualHeight;
                }
                throw new InvalidOperationException("Child of Popup is not derived from FrameworkElement");
            }

            /**
            * IsShown variable to determine if popup is shown
            */
            private bool m_bIsShown = false;
            /**
             * Gets and sets IsShown, calls UpdateVerticalOffset and sets Focus
             */
            public bool IsShown
            {
                get
                {
                    return m_bIsShown;
                }
                set
                {
                    m_bIsShown = value;
                    // Each open or close recomputes the offset with no height difference, that is,
                    // InitialOffset plus PopupConnectionOffset.
                    UpdateVerticalOffset();
                    // Focusing the border lets its later LostFocus close the popup. The focus call
                    // runs on close as well as on open.
                    if (PopupContentBorder != null )
                    { 
                        PopupContentBorder.Focus();
                    }
                }
            }
            /**
             * handler for popup IsOpenChanged event
             */
            private void IsOpenChanged(object sender, EventArgs e)
            {
                // Mirrors IsOpen into IsShown, so the setter's offset and focus logic runs on
                // every open and close.
                if (AssociatedObject.IsOpen)  {
                    IsShown = true;
                }  else  {
                    IsShown = false;
                }
            }

            /**
             * closes the popup when its content loses focus and the popup should not stay open
             */
            private void PopUp_LostFocus(object sender, RoutedEventArgs e)
            {
                // Closes the popup only when it is shown and its StaysOpen is false.
                if (IsShown && !AssociatedObject.StaysOpen)
                {
                    AssociatedObject.IsOpen = false;
                }
            }
            #endregion

            #region Update Methods
            /**
             * Updates position of popup when top navigation opens or closes
             */
            private void UpdateVerticalOffset(double diffInHeight = 0)
            {
                // The three parts are added: with InitialOffset 20, PopupConnectionOffset 5 and no
                // difference, the offset is 25.
                double offset = InitialOffset + PopupConnectionOffset + diffInHeight;

                // Setting VerticalOffset to its current value would raise no change, so Reposition
                // is invoked instead to make the popup place itself again.
                if (AssociatedObject.VerticalOffset == offset)
                {
                    updateMethod.Invoke(AssociatedObject, null);
                }
                else
                {
                    AssociatedObject.VerticalOffset = offset;
                }
            }
            #endregion

            #region Helper Methods
            /**
             * get the actual topmost object in the visual tree
             */
            private DependencyObject GetTopmostParent(DependencyObject element)
            {
                DependencyObject prev = element;
                DependencyObject parent = element;
                while (parent != null)
                {
                    prev = parent;
                    // Visual and Visual3D parents come from the visual tree, and anything else
                    // from the logical tree. The walk stops when no parent is left and returns the
                    // last element reached, or null for a null input.
                    parent = prev is Visual || prev is Visual3D ? VisualTreeHelper.GetParent(prev) : LogicalTreeHelper.GetParent(prev);
                }
                return prev;
            }

            private void PopupBehavior_Loaded(object sender, System.Windows.RoutedEventArgs e)
            {
                // Only a Window at the top of the target's tree is hooked; if the top element
                // isn't a Window, no hook is added.
                Window parentWindow = GetTopmostParent(AssociatedObject.PlacementTarget) as Window;
                if (parentWindow != null)
                {
                    WindowInteropHelper interopHelper = new WindowInteropHelper(parentWindow);
                    // HwndSource.FromHwnd returns the WPF source for the window's handle, or null
                    // when none matches, in which case nothing is hooked.
                    HwndSource src = HwndSource.FromHwnd(interopHelper.Handle);
                    if (src != null)
                    {
                        // Removed before it is added, so a popup loaded again hooks the window once.
                        src.RemoveHook(HwndMessageHook);
                        src.AddHook(HwndMessageHook);
                    }
                }
            }
            #endregion

            #region HwndMessage Hook stuff
            /// <summary>
            /// Watches the owning window's messages. It never sets bHandled and always returns
            /// zero, so the window's normal processing continues.
            /// </summary>
            private IntPtr HwndMessageHook(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool bHandled)
            {
                // Win32 message identifiers compared against msg.
                const int WM_MOVING = 0x0216;
                const int WM_SIZING = 0x0214;
                const int WM_WINDOWPOSCHANGING = 0x0046;
                const int WM_ACTIVATE = 0x0006;

                // Only moving, sizing, position-changing and deactivation messages are examined,
                // and only while the popup is shown.
                if (
                    (msg == WM_MOVING) ||
                    (msg == WM_SIZING) ||
                    (msg == WM_WINDOWPOSCHANGING) ||
                    ((msg == WM_ACTIVATE) && ((int)wParam == (int)wm_active_states.WA_INACTIVE))
                )
                {
                    if (IsShown)
                    {
                        // WM_MOVING and WM_SIZING pass the outer test but match neither branch
                        // below, so they leave the popup open. A move also sends
                        // WM_WINDOWPOSCHANGING, and that message does the closing.
                        if (msg == WM_WINDOWPOSCHANGING)
                        {
                            if (lParam != IntPtr.Zero)
                            {
                                // lParam points to a WINDOWPOS, which PtrToStructure copies into
                                // the managed struct in declaration order.
                                WINDOWPOS pos = (WINDOWPOS)Marshal.PtrToStructure(lParam, typeof(WINDOWPOS));
                                const int SWP_NOMOVE = 0x0002;
                                // When SWP_NOMOVE is set the position stays, as in a pure resize
                                // or z-order change, and the popup stays open; any real move
                                // closes it.
                                if ((pos.flags & SWP_NOMOVE) == 0)
                                {
                                    AssociatedObject.IsOpen = false;
                                }
                            }
                        }
                        else if ((msg == WM_ACTIVATE) && ((int)wParam == (int)wm_active_states.WA_INACTIVE))
                        {
                            // Deactivating the window closes the popup, for example when the user
                            // switches to another application.
                            AssociatedObject.IsOpen = false;
                        }

                    }
                }
                return IntPtr.Zero;
            }

            /**
             * enumeration for wm_active states :
             * WA_INACTIVE -> the window is being deactivated, the window is not active
             * WA_ACTIVE -> the window is being activated, but activation was not initiated by a mouse click
             * WA_CLICKACTIVE -> the window is being activated, but activation was initiated by a mouse click
             */
            private enum wm_active_states
            {
                /// <summary>
                /// These values match the Win32 WA_ constants carried in WM_ACTIVATE's wParam.
                /// </summary>
                WA_INACTIVE = 0,
                WA_ACTIVE = 1,
                WA_CLICKACTIVE = 2,
            }

            /**
             * The WINDOWPOS structure contains information about the position and size of a window.
             * https://docs.microsoft.com/en-us/windows/win32/api/winuser/ns-winuser-windowpos
             */
            internal struct WINDOWPOS
            {
                /// <summary>
                /// Field order and types must match the native WINDOWPOS layout, because the
                /// default sequential layout maps memory in declaration order. flags is the only
                /// field the hook reads.
                /// </summary>
                public IntPtr hwnd;
                public IntPtr hwndInsertAfter;
                public int x;
                public int y;
                public int cx;
                public int cy;
                public int flags;
            }
            #endregion
        }
        #endregion


    }

    #endregion AppPageBase class

}
