/*
 * Keeps the PDF header entries found in one folder and shows the selected one either in a FlipView
 * or in an ImageBrush, never both at once. The constructor checks its arguments and then reads the
 * folder: .sig files and png, jpg or jpeg images whose base name is a Guid are loaded as items,
 * while any other name is turned into a new Guid-named item and its source files are deleted.
 * SelectedIndex is the shared state. In flip-view mode the control's own index counts and its
 * SelectionChanged event copies it into m_nSelectedIndex; in image-brush mode the field holds it
 * and the setter pushes the entry's image to the brush. Adding and removing entries rebuild the
 * whole list and then select an entry again, while the edit methods find their entry by ItemId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using MahApps.Metro.Controls;

using Helpers;

namespace Talmevio.AppConstructionKit.AppControls
{
    /// <summary>
    /// Change notifications are raised with explicit property names, so bindings to
    /// PdfHeaderItemList, SelectedIndex and SelectedItem refresh when the setters or the flip
    /// view's event run.
    /// </summary>
    public class PdfHeaderItemHandler : INotifyPropertyChanged
    {
        /// <summary>
        /// Which of these two fields is non-null decides the display mode; SetPdfHeaderFlipView and
        /// SetPdfHeaderImageBrush each set one and clear the other.
        /// </summary>
        protected FlipView DisplayControl;
        protected System.Windows.Media.ImageBrush ImageControl;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName would supply the calling property's name, but every caller here passes
        /// the name itself; the null check skips raising when nothing is subscribed.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string m_pdfHeaderItemHandlerId = "";
        /// <summary>
        /// The constructor replaces this with a name prefixed by the handler id; for an id "A" it
        /// becomes "A_" followed by the resource value, and the folder read skips the image of that
        /// name.
        /// </summary>
        private string m_NoSelectionFileName = Properties.Resources.NoSelectionFileName;

        private string m_pdfHeaderFolder = "";
        private ObservableCollection<PdfHeaderItem> m_PdfHeaderItemList;

        /// <summary>
        /// Receives the old m_nSelectedIndex each time the SelectedIndex setter runs; -1 means no
        /// earlier selection.
        /// </summary>
        private int m_nPrevSelectedIndex = -1;
        /// <summary>
        /// In image-brush mode this is the selection; in flip-view mode it mirrors the control, so
        /// it still holds a valid index after switching to the brush.
        /// </summary>
        private int m_nSelectedIndex = -1;

        /// <summary>
        /// The id is stored and m_NoSelectionFileName built before RefreshItemList runs, because
        /// the folder read compares image names against that file name; empty arguments throw
        /// ArgumentException before any file is touched.
        /// </summary>
        public PdfHeaderItemHandler(string pdfHeaderItemHandlerId, string pdfHeaderFolder)
        {
            if (pdfHeaderItemHandlerId == null || pdfHeaderItemHandlerId == "")
            {
                throw new ArgumentException("Argument pdfHeaderItemHandlerId is null or empty!");
            }
            m_pdfHeaderItemHandlerId = pdfHeaderItemHandlerId;
            m_NoSelectionFileName = m_pdfHeaderItemHandlerId + "_" + Properties.Resources.NoSelectionFileName;

            if (pdfHeaderFolder == null || pdfHeaderFolder == "")
            {
                throw new ArgumentException("Argument pdfHeaderFolder is null or empty!");
            }
            m_pdfHeaderFolder = pdfHeaderFolder;
            // Reading the folder can create, load and delete files, so constructing a handler
            // already changes the folder's contents.
            RefreshItemList();
        }

        public void RefreshItemList()
        {
            // A new collection replaces the old one instead of being edited in place, so the
            // setter raises PdfHeaderItemList and bound views rebind; item objects taken from the
            // old collection are not in the new one.
            PdfHeaderItemList = new ObservableCollection<PdfHeaderItem>(ReadPdfHeaderFileList(m_pdfHeaderFolder));          
        }

        /// <summary>
        /// With neither control set, SelectedIndex reads -1 and SelectedItem reads null.
        /// </summary>
        private bool UseFlipView { get { return DisplayControl != null; } }
        private bool UseImageBrush { get { return ImageControl != null; } }

        public ObservableCollection<PdfHeaderItem> PdfHeaderItemList
        {
            get
            {
                return m_PdfHeaderItemList;
            }
            set
            {
                m_PdfHeaderItemList = value;
                NotifyPropertyChanged("PdfHeaderItemList");
            }
        }

        /// <summary>
        /// A flip view set here becomes the display and drops any image brush set before.
        /// </summary>
        public void SetPdfHeaderFlipView(FlipView displayControl)
        {
            // A flip view set before is no longer followed.
            if (DisplayControl != null)
            {
                DisplayControl.SelectionChanged -= DisplayControl_SelectionChanged;
            }
            DisplayControl = displayControl;

            // Removing before adding keeps the handler attached exactly once, even when the same
            // control is passed again.
            DisplayControl.SelectionChanged -= DisplayControl_SelectionChanged;
            DisplayControl.SelectionChanged += DisplayControl_SelectionChanged;

            // The flip view's own buttons are hidden; GoForward and GoBack move it from code.
            DisplayControl.HideControlButtons();

            // Clearing the brush makes UseImageBrush false, so every selection read and write goes
            // to the flip view.
            ImageControl = null;

            // The first entry is selected when the control holds items but none is selected;
            // writing SelectedIndex sets the control's index.
            if (DisplayControl.SelectedIndex < 0 && DisplayControl.Items.Count > 0)
                SelectedIndex = 0;
        }

        /// <summary>
        /// The brush becomes the display; the flip view is unhooked before it is dropped so its
        /// later selection changes no longer reach this handler.
        /// </summary>
        public void SetPdfHeaderImageBrush(System.Windows.Media.ImageBrush imageControl)
        {            
            ImageControl = imageControl;

            if (DisplayControl != null)
            {
                DisplayControl.SelectionChanged -= DisplayControl_SelectionChanged;
            }
            DisplayControl = null;

            // The first entry is shown automatically only when nothing is selected and the list is
            // not empty; an entry already selected is shown as it is.
            if (SelectedIndex < 0 && PdfHeaderItemList.Count > 0)
                SelectedIndex = 0;
            else if (SelectedItem != null)
                ImageControl.ImageSource = SelectedItem.Image;
        }

        /// <summary>
        /// With the flip view the control's index is returned directly; with the brush the stored
        /// field is returned.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (UseFlipView)
                {
                    return DisplayControl.SelectedIndex;
                }
                else if (UseImageBrush)
                {
                    return m_nSelectedIndex;
                }

                return -1;
            }
            // In image-brush mode the value indexes PdfHeaderItemList, so it must lie from 0 to
            // Count-1; a value of -1 would throw there. With neither control set, only the fields
            // change and the getter still returns -1.
            set
            {
                m_nPrevSelectedIndex = m_nSelectedIndex;
                m_nSelectedIndex = value;

                if (UseFlipView)
                {                    
                    DisplayControl.SelectedIndex = m_nSelectedIndex;
                }
                else if (UseImageBrush)
                {                
                    // SelectedIndex reads back m_nSelectedIndex here, the value just stored.
                    ImageControl.ImageSource = PdfHeaderItemList[SelectedIndex].Image;
                }

                NotifyPropertyChanged("SelectedIndex");
                NotifyPropertyChanged("SelectedItem");

                // Subscribers get the index just stored, not the value read back from the control.
                SelectionChanged?.Invoke(this, m_nSelectedIndex);
            }
        }

        /// <summary>
        /// Out-of-range indexes give null; in flip-view mode the control's item is cast, so a
        /// non-PdfHeaderItem also gives null.
        /// </summary>
        public PdfHeaderItem SelectedItem
        {
            get
            {
                if (UseFlipView)
                {                    
                    if (DisplayControl.SelectedIndex >= 0 && DisplayControl.SelectedIndex < DisplayControl.Items.Count)
                    {
                        return DisplayControl.SelectedItem as PdfHeaderItem;
                    }
                }
                else if (UseImageBrush)
                {
                    if (SelectedIndex >= 0 && SelectedIndex < PdfHeaderItemList.Count)
                    {
                        return PdfHeaderItemList[SelectedIndex];
                    }
                }

                return null;
            }
            set
            {
                // A null value changes nothing but still raises the notification; a non-null value
                // must be in PdfHeaderItemList, since IndexOf supplies the index.
                if (value != null)
                {
                    if (UseFlipView)
                    {                        
                        // The control is written directly, so the handler's notifications and
                        // SelectionChanged come from DisplayControl_SelectionChanged.
                        DisplayControl.SelectedIndex = PdfHeaderItemList.IndexOf(value);
                    }
                    else if (UseImageBrush)
                    {                        
                        SelectedIndex = PdfHeaderItemList.IndexOf(value);
                    }
                }

                NotifyPropertyChanged("SelectedItem");
            }
        }

        public event PdfItemSelectionChanged SelectionChanged;
        /// <summary>
        /// The int argument is the newly selected index, -1 meaning none.
        /// </summary>
        public delegate void PdfItemSelectionChanged(object sender, int newSelectionIndex);

        /// <summary>
        /// Runs for every selection change of the attached flip view, whether the user or this
        /// handler caused it, and copies its index into the field.
        /// </summary>
        private void DisplayControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {            
            m_nSelectedIndex = DisplayControl.SelectedIndex;

            NotifyPropertyChanged("SelectedIndex");
            NotifyPropertyChanged("SelectedItem");

            SelectionChanged?.Invoke(this, m_nSelectedIndex);
        }

        /// <summary>
        /// Reads only the folder's top level in two passes: first every .sig file with its paired
        /// image, then the images left over without a .sig.
        /// </summary>
        private List<PdfHeaderItem> ReadPdfHeaderFileList(string pdfHeaderFolder)
        {
            List<PdfHeaderItem> items = new List<PdfHeaderItem>();

            // Each semicolon-separated pattern is searched on its own and the results appended, so
            // imageFiles holds png files first, then jpg, then jpeg.
            string rexpFilter = "*.png;*.jpg;*.jpeg";

            List<string> signatureFiles = Helpers.FileAndFolderHelper.GetFilesWith(pdfHeaderFolder, "*.sig", SearchOption.TopDirectoryOnly);

            string[] filterTokens = rexpFilter.Split(';');            
            List<string> imageFiles = new List<string>();

            foreach (string token in filterTokens)
            {
                List<string> tmpFiles = Helpers.FileAndFolderHelper.GetFilesWith(pdfHeaderFolder, token, SearchOption.TopDirectoryOnly);
                imageFiles.AddRange(tmpFiles);
            }
                                
            foreach (string strSigFile in signatureFiles)
            {
                PdfHeaderItem itm = null;

                try
                {
                    string strSigFileName = System.IO.Path.GetFileNameWithoutExtension(strSigFile);

                    // already renamed
                    if (Guid.TryParse(strSigFileName, out Guid itemId))
                    {
                        itm = PdfHeaderItem.LoadFromFolder(pdfHeaderFolder, itemId);                        
                    }
                    else
                    {
                        // does not look renamed. move to new folder
                        string sigText = Properties.Resources.NoSelectionText;
                        if (System.IO.File.Exists(strSigFile))
                        {
                            sigText = System.IO.File.ReadAllText(strSigFile);
                        }

                        // The image is paired by base name, ignoring case, so "logo.sig" pairs
                        // with "Logo.PNG"; Find returns the first match or null, and File.Exists
                        // returns false for null, leaving img null.
                        string strImageFile = imageFiles.Find(
                            it =>
                            {
                                if (System.IO.Path.GetFileNameWithoutExtension(it).Equals(strSigFileName, StringComparison.OrdinalIgnoreCase))
                                {
                                    return true;
                                }
                                return false;
                            });

                        System.Windows.Media.Imaging.BitmapImage img = null;
                        if (System.IO.File.Exists(strImageFile))
                        {
                            img = (System.Windows.Media.Imaging.BitmapImage)Helpers.ImageUtil.GetImageSourceFromLocalFile(strImageFile);
                        }

                        // The pair is copied into a new Guid-named entry and loaded back; the
                        // source files are deleted only when that load returns an item, so a
                        // failed conversion leaves them for the next read.
                        Guid newItemId = PdfHeaderItem.CreateInFolder(pdfHeaderFolder, img, sigText);

                        itm = PdfHeaderItem.LoadFromFolder(pdfHeaderFolder, newItemId);
                        if (itm != null)
                        {
                            // remove origin file
                            if (System.IO.File.Exists(strSigFile)) { System.IO.File.Delete(strSigFile); }
                            if (System.IO.File.Exists(strImageFile)) { System.IO.File.Delete(strImageFile); }
                        }
                    }
                    
                    // The image paired with this .sig is taken out of imageFiles so the second
                    // pass does not load or convert it again; this also holds for Guid-named
                    // pairs.
                    if (itm != null)
                    {
                        items.Add(itm);

                        // remove origin file from list
                        string strRelatedImageFile = imageFiles.Find(
                            it =>
                            {
                                if (System.IO.Path.GetFileNameWithoutExtension(it).Equals(strSigFileName, StringComparison.OrdinalIgnoreCase))
                                {
                                    return true;
                                }
                                return false;
                            });
                        if (strRelatedImageFile != null) { imageFiles.Remove(strRelatedImageFile); }
                    }
                }
                catch (Exception ex)
                {
                    VisuPress.Logging.Logger.LogException("Adding pdf header item failed!", ex);
                }
            }

            // Only images without a processed .sig reach this loop.
            foreach (string strImageFile in imageFiles)
            {
                // The handler's own no-selection image is skipped; its file name, apart from case,
                // is the one built in the constructor.
                if (System.IO.Path.GetFileName(strImageFile).ToLower() == m_NoSelectionFileName.ToLower())
                {
                    continue;
                }

                PdfHeaderItem itm = null;
                try
                {
                    string strFilename = System.IO.Path.GetFileNameWithoutExtension(strImageFile);

                    // already renamed
                    if (Guid.TryParse(strFilename, out Guid itemId))
                    {
                        itm = PdfHeaderItem.LoadFromFolder(pdfHeaderFolder, itemId);
                    }
                    else
                    {
                        // does not look renamed. move to new folder
                        string sigText = Properties.Resources.NoSelectionText;
                        // The .sig is looked up by building its path from the image's base name
                        // rather than by searching the listing.
                        string strOriginSigFile = System.IO.Path.Combine(pdfHeaderFolder, strFilename + ".sig");
                        if (System.IO.File.Exists(strOriginSigFile))
                        {
                            sigText = System.IO.File.ReadAllText(strOriginSigFile);
                        }

                        System.Windows.Media.Imaging.BitmapImage img = null;
                        if (System.IO.File.Exists(strImageFile))
                        {
                            img = (System.Windows.Media.Imaging.BitmapImage)Helpers.ImageUtil.GetImageSourceFromLocalFile(strImageFile);
                        }

                        // The conversion works as in the first pass; the image is kept with the
                        // default text when no .sig exists.
                        Guid newItemId = PdfHeaderItem.CreateInFolder(pdfHeaderFolder, img, sigText);

                        itm = PdfHeaderItem.LoadFromFolder(pdfHeaderFolder, newItemId);
                        if (itm != null)
                        {
                            // remove origin file
                            if (System.IO.File.Exists(strOriginSigFile)) { System.IO.File.Delete(strOriginSigFile); }
                            if (System.IO.File.Exists(strImageFile)) { System.IO.File.Delete(strImageFile); }
                        }
                    }
                }
                catch (Exception ex)
                {
                    VisuPress.Logging.Logger.LogException("Adding pdf header item failed!", ex);
                }

                if (itm != null)
                {
                    items.Add(itm);
                }
            }

            // Items from .sig files come first in listing order, followed by those from lone
            // images.
            return items;
        }

        /// <summary>
        /// An empty path gives an entry without an image and empty text gives the default text; the
        /// method returns false when the folder is null or when any step throws, which is logged.
        /// </summary>
        public bool AddNewPdfHeaderItem(string srcImageFilepath, string signatureTxt)
        {
            try
            {
                System.Windows.Media.Imaging.BitmapImage img = null;

                if (srcImageFilepath != null && srcImageFilepath != "")
                {
                    img = (System.Windows.Media.Imaging.BitmapImage)ImageUtil.GetImageSourceFromLocalFile(srcImageFilepath);
                }


                if (signatureTxt == null || signatureTxt == "")
                    signatureTxt = Properties.Resources.NoSelectionText;

                if (m_pdfHeaderFolder == null)
                {
                    return false;
                }

                Guid newItemId = PdfHeaderItem.CreateInFolder(m_pdfHeaderFolder, img, signatureTxt);

                PdfHeaderItem tmpNewItem = PdfHeaderItem.LoadFromFolder(m_pdfHeaderFolder, newItemId);
                if (UseFlipView)
                {                    
                    DisplayControl.SelectedIndex = PdfHeaderItemList.IndexOf(tmpNewItem);
                }
                else if (UseImageBrush)
                {                    
                    ImageControl.ImageSource = tmpNewItem.Image;
                }

                // The list is rebuilt from the folder, so the new entry appears wherever the
                // folder listing puts it.
                RefreshItemList();

                // select the new item
                PdfHeaderItem itm = PdfHeaderItemList.SingleOrDefault(it => it.ItemId.Equals(tmpNewItem.ItemId));
                if (itm != null)
                {
                    int nIndex = PdfHeaderItemList.IndexOf(itm);
                    if (nIndex >= 0)
                    {
                        SelectedIndex = nIndex;
                    }
                }
                
                return true;
            }
            catch (Exception ex)
            {
                VisuPress.Logging.Logger.LogException("Could not save choosen image in pdfheader folder!", ex);
            }

            return false;
        }

        /// <summary>
        /// Deletes the selected entry's image and signature files, reloads the folder and selects a
        /// neighbour; it returns false when nothing is selected.
        /// </summary>
        public bool RemoveCurrentPdfHeaderItem()
        {
            try
            {                
                PdfHeaderItem itm = null;
                if (UseFlipView)
                {
                    if (DisplayControl.SelectedItem == null)
                    {
                        return false;
                    }
                    itm = DisplayControl.SelectedItem as PdfHeaderItem;
                }
                else if (UseImageBrush)
                {
                    if (SelectedItem == null)
                    {
                        return false;
                    }
                    itm = SelectedItem;
                }

                // The index is read before the list is rebuilt, because afterwards it can point at
                // a different entry.
                int lastIndex = SelectedIndex;

                // An entry with an empty ItemId is left on disk and reported as removed.
                if (itm.ItemId == Guid.Empty)
                {
                    return true;
                }                

                m_PdfHeaderItemList = new ObservableCollection<PdfHeaderItem>();

                if (System.IO.File.Exists(itm.ImageFilename))
                {
                    System.IO.File.Delete(itm.ImageFilename);
                }

                if (System.IO.File.Exists(itm.SignatureFilename))
                {
                    System.IO.File.Delete(itm.SignatureFilename);
                }

                RefreshItemList();
                                
                // The previous entry is selected, so removing index 3 selects 2; removing index 0
                // selects the new first entry when one is left, and removing the only entry leaves
                // the selection as it is.
                if (lastIndex - 1 >= 0)
                {
                    SelectedIndex = lastIndex - 1;
                }
                else if (lastIndex == 0 && m_PdfHeaderItemList.Count > 0)
                {                    
                    SelectedIndex = 0;
                }

                return true;
            }
            catch (Exception ex)
            {
                VisuPress.Logging.Logger.LogException("Could not delete choosen image in pdf header!", ex);                
                // Reloaded again only here: a second reload after the selection above would hand
                // the flip view new items, among which it cannot find the selected one.
                RefreshItemList();
            }
            
            return false;
        }

        /// <summary>
        /// Returns false for an empty or unknown id; otherwise clears the entry's image and, when
        /// that entry is shown in the brush, the brush as well.
        /// </summary>
        public bool ResetItemImage(Guid itemId)
        {
            if (itemId.Equals(Guid.Empty))
            {
                return false;
            }

            try
            {                
                // SingleOrDefault throws when two entries share the id; that is logged.
                PdfHeaderItem itm = PdfHeaderItemList.SingleOrDefault(it => it.ItemId.Equals(itemId));
                if (itm == null)
                {
                    return false;
                }

                int nIndex = PdfHeaderItemList.IndexOf(itm);
                PdfHeaderItemList[nIndex].Image = null;                
                if (UseImageBrush && nIndex == SelectedIndex)
                {
                    ImageControl.ImageSource = PdfHeaderItemList[nIndex].Image;
                }
            }
            catch (Exception ex)
            {
                VisuPress.Logging.Logger.LogException("ResetCurrentItemImage() failed!", ex);
            }

            return true;
        }

        /// <summary>
        /// Returns false for an empty or unknown id, and when the image cannot be loaded from
        /// srcImageFilepath; that failure is logged.
        /// </summary>
        public bool ChangeItemImage(Guid itemId, string srcImageFilepath)
        {
            if (itemId.Equals(Guid.Empty))
            {
                return false;
            }

            try
            {                
                PdfHeaderItem itm = PdfHeaderItemList.SingleOrDefault(it => it.ItemId.Equals(itemId));
                if (itm == null)
                {
                    return false;
                }

                int nIndex = PdfHeaderItemList.IndexOf(itm);                
                // The flip view is not touched here; only the brush is updated, and only when the
                // changed entry is the selected one.
                PdfHeaderItemList[nIndex].Image = (System.Windows.Media.Imaging.BitmapImage)ImageUtil.GetImageSourceFromLocalFile(srcImageFilepath);
                if (UseImageBrush && nIndex == SelectedIndex)
                {
                    ImageControl.ImageSource = PdfHeaderItemList[nIndex].Image;
                }
            }
            catch (Exception ex)
            {
                VisuPress.Logging.Logger.LogException("ResetCurrentItemImage() failed!", ex);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// The text is stored as given, so null or empty stays as it is, unlike
        /// AddNewPdfHeaderItem, which falls back to the default text.
        /// </summary>
        public bool ChangeItemSignature(Guid itemId, string signatureTxt)
        {
            if (itemId.Equals(Guid.Empty))
            {
                return false;
            }

            try
            {                
                PdfHeaderItem itm = PdfHeaderItemList.SingleOrDefault(it => it.ItemId.Equals(itemId));
                if (itm == null)
                {
                    return false;
                }

                int nIndex = PdfHeaderItemList.IndexOf(itm);
                PdfHeaderItemList[nIndex].SignatureText = signatureTxt;
            }
            catch (Exception ex)
            {
                VisuPress.Logging.Logger.LogException("ResetCurrentItemImage() failed!", ex);
            }

            return true;
        }

        /// <summary>
        /// Puts back the default text that new entries get when they have no signature.
        /// </summary>
        public bool ResetItemSignature(Guid itemId)
        {
            if (itemId.Equals(Guid.Empty))
            {
                return false;
            }

            try
            {                
                PdfHeaderItem itm = PdfHeaderItemList.SingleOrDefault(it => it.ItemId.Equals(itemId));
                if (itm == null)
                {
                    return false;
                }

                int nIndex = PdfHeaderItemList.IndexOf(itm);
                PdfHeaderItemList[nIndex].SignatureText = Properties.Resources.NoSelectionText;
            }
            catch (Exception ex)
            {
                VisuPress.Logging.Logger.LogException("ResetCurrentItemSignature() failed!", ex);
            }

            return true;
        }

        /// <summary>
        /// The flip view moves itself and reports through its SelectionChanged event; with the
        /// brush the index rises by one and stops at the last entry, so with 3 entries index 2
        /// stays 2, and -1 moves to 0.
        /// </summary>
        public void GoForward()
        {
            if (UseFlipView)
            {
                DisplayControl.GoForward();                
            }
            else if (UseImageBrush)
            {                
                if (SelectedIndex < PdfHeaderItemList.Count - 1)
                {                    
                    SelectedIndex++;
                }
            }
        }

        /// <summary>
        /// With the brush the index falls by one and stops at 0, so an index of 0 or -1 stays
        /// unchanged.
        /// </summary>
        public void GoBack()
        {
            if (UseFlipView)
            {
                DisplayControl.GoBack();                
            }
            else if (UseImageBrush)
            {                
                if (SelectedIndex >= 1)
                {                    
                    SelectedIndex--;
                }
            }
        }
    }
}
