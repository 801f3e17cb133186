/*
 * Stores one header entry as two files in a storage folder, named after the item's Guid: a PNG
 * image and a .sig file with the signature text. Image and SignatureText are backed by those
 * files: setters write or remove them, getters reread the file on each access and fall back to the
 * last cached value when it is missing or unreadable. StorageFolder derives both file names, so
 * the id must be set before the folder and the folder before any content. LoadFromFolder only
 * binds an id and a folder, while CreateInFolder writes both contents and checks that the files
 * exist.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace Talmevio.AppConstructionKit.AppControls
{
    public class PdfHeaderItem : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        private Guid m_ItemId = Guid.Empty;
        private string m_strStorageFolder = "";
        /// <summary>
        /// File names stay empty until an existing folder is assigned; content set before then is
        /// not written, and the error is swallowed.
        /// </summary>
        private string m_strImgFilename = "";
        private string m_strSignatureFilename = "";
        private string m_strSignatureText = "";
        private BitmapImage m_Image;

        public PdfHeaderItem()
        {
            // A fresh id; the factories that take an id replace it in their initializer before
            // StorageFolder is set, so the file names use the given id.
            m_ItemId = Guid.NewGuid();
        }

        public static PdfHeaderItem LoadFromFolder(string elementStorageFolder, Guid itemId)
        {
            // Touches no files: existing ones are read on first access to Image or SignatureText;
            // if the folder does not exist the names stay empty and the getters return null and an
            // empty string.
            return new PdfHeaderItem()
            {
                ItemId = itemId,
                StorageFolder = elementStorageFolder
            };
        }

        /// <summary>
        /// Object initializer order matters: StorageFolder must come before Image and SignatureText
        /// so their setters write into that folder. Throws an IOException when their files were not
        /// written, for example into a folder that does not exist.
        /// </summary>
        public static Guid CreateInFolder(string elementStorageFolder, BitmapImage signatureImage, string signatureText)
        {
            var newPdfHeader = new PdfHeaderItem()
            {
                StorageFolder = elementStorageFolder,
                Image = signatureImage,
                SignatureText = signatureText
            };
            // The .sig file must always exist, since the text setter writes it even for null text;
            // the PNG is checked only when an image was given. Example: a null image with text "x"
            // passes with only the .sig present.
            if (!File.Exists(newPdfHeader.SignatureFilename) || (signatureImage != null && !File.Exists(newPdfHeader.ImageFilename)))
            {
                throw new IOException("Could not store the pdf header item in " + elementStorageFolder);
            }

            return newPdfHeader.ItemId;
        }

        internal static Guid CreateInFolder(string elementStorageFolder, BitmapImage signatureImage, string signatureText, Guid specificGuid)
        {
            // Same as the public factory, but ItemId is set first in the initializer so both file
            // names are built from specificGuid.
            var newPdfHeader = new PdfHeaderItem()
            {
                ItemId = specificGuid,
                StorageFolder = elementStorageFolder,
                Image = signatureImage,
                SignatureText = signatureText
            };
            if (!File.Exists(newPdfHeader.SignatureFilename) || (signatureImage != null && !File.Exists(newPdfHeader.ImageFilename)))
            {
                throw new IOException("Could not store the pdf header item in " + elementStorageFolder);
            }

            return newPdfHeader.ItemId;
        }

        public Guid ItemId
        {
            get { return m_ItemId; }
            private set
            {
                m_ItemId = value;
                NotifyPropertyChanged("ItemId");
            }
        }

        public string StorageFolder
        {
            get { return m_strStorageFolder; }
            private set
            {
                // A folder that does not exist is ignored: folder and file names keep their old
                // values, though the change notification is still raised.
                if (Directory.Exists(value))
                {
                    m_strStorageFolder = value;

                    // For an id G in folder F this gives G.png and G.sig inside F.
                    ImageFilename = Path.Combine(m_strStorageFolder, ItemId.ToString() + ".png");
                    SignatureFilename = Path.Combine(m_strStorageFolder, ItemId.ToString() + ".sig");
                }
                NotifyPropertyChanged("StorageFolder");
            }
        }

        public string ImageFilename
        {
            get { return m_strImgFilename; }
            protected set
            {
                m_strImgFilename = value;
                NotifyPropertyChanged("ImageFilename");
            }
        }

        public string SignatureFilename
        {
            get { return m_strSignatureFilename; }
            protected set
            {
                m_strSignatureFilename = value;
                NotifyPropertyChanged("SignatureFilename");
            }
        }

        public BitmapImage Image
        {
            get
            {
                try
                {
                    // Reloaded from disk on every read so later changes to the file show up; a
                    // failed load keeps the previously cached image.
                    if (File.Exists(ImageFilename))
                    {
                        m_Image = (BitmapImage)Helpers.ImageUtil.GetImageSourceFromLocalFile(m_strImgFilename);
                    }
                }
                catch (Exception)
                {}

                return m_Image;
            }
            // A non-null image is written as PNG, overwriting the file. Null deletes the file; the
            // file name is kept, so a later image is written there again. I/O errors are swallowed.
            set
            {
                m_Image = value;
                try
                {
                    if (m_Image != null)
                    {
                        BitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(m_Image));

                        using (System.IO.FileStream stream = new System.IO.FileStream(ImageFilename, System.IO.FileMode.Create))
                        {
                            encoder.Save(stream);
                        }
                    }
                    else
                    {
                        if (File.Exists(ImageFilename))
                        {
                            File.Delete(ImageFilename);
                        }
                    }
                }
                catch (Exception)
                {}

                NotifyPropertyChanged("Image");
            }
        }

        public string SignatureText
        {
            get
            {
                try
                {
                    // Reread on every access; if the file is missing or unreadable, the last value
                    // set or read is returned.
                    if (File.Exists(SignatureFilename))
                    {
                        m_strSignatureText = File.ReadAllText(SignatureFilename);
                    }
                }
                catch (Exception)
                {}

                return m_strSignatureText;
            }
            set
            {
                m_strSignatureText = value;
                try
                {
                    // Null is written as an empty file, so after a successful write the .sig file
                    // exists whatever the text; CreateInFolder relies on that.
                    if (m_strSignatureText != null)
                    {
                        File.WriteAllText(SignatureFilename, m_strSignatureText);
                    }
                    else
                    {
                        File.WriteAllText(SignatureFilename, "");
                    }
                }
                catch (Exception)
                {}
                NotifyPropertyChanged("SignatureText");
            }
        }
    }
}
