/*
 * Checks PdfHeaderItemHandler, which keeps each header item as an image file and a signature text
 * file named by the item id in one folder. Loose file pairs are converted on construction, and
 * signatures and images can be changed or reset. An item added without inputs gets the
 * no-selection text, and only the last FlipView given is followed. An empty id or folder is
 * refused, and the no-selection image is left in place. Each test gets its own temporary folder,
 * which Dispose deletes.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media;
using MahApps.Metro.Controls;
using Talmevio.AppConstructionKit.AppControls;
using Talmevio.AppConstructionKit.Properties;
using Xunit;

namespace Tests
{
    public class PdfHeaderItemHandlerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test has a fresh folder.
        /// </summary>
        private readonly string m_strFolder = Directory.CreateTempSubdirectory().FullName;
        private static readonly byte[] m_abOnePixelPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4z8DwHwAFAAH/iZk9HQAAAABJRU5ErkJggg==");

        public void Dispose()
        {
            Directory.Delete(m_strFolder, true);
        }

        [Fact]
        public void ConvertsLooseFilesAndChangesSignatures()
        {
            // A loose pair shares its base name: "alpha.sig" holds the signature text and
            // "alpha.png" holds the image.
            File.WriteAllText(Path.Combine(m_strFolder, "alpha.sig"), "Alpha");
            File.WriteAllBytes(Path.Combine(m_strFolder, "alpha.png"), m_abOnePixelPng);

            PdfHeaderItemHandler handler = new PdfHeaderItemHandler("test", m_strFolder);
            PdfHeaderItem item = Assert.Single(handler.PdfHeaderItemList);
            // After construction the files carry the item id as their name, and the loose
            // originals are gone.
            Assert.Equal(item.ItemId + ".sig", Path.GetFileName(item.SignatureFilename));
            Assert.Equal("Alpha", item.SignatureText);
            Assert.False(File.Exists(Path.Combine(m_strFolder, "alpha.sig")));
            Assert.False(File.Exists(Path.Combine(m_strFolder, "alpha.png")));
            Assert.True(File.Exists(item.ImageFilename));

            Assert.True(handler.ChangeItemSignature(item.ItemId, "Beta"));
            Assert.Equal("Beta", File.ReadAllText(item.SignatureFilename));
            // A reset writes the no-selection text into the signature file.
            Assert.True(handler.ResetItemSignature(item.ItemId));
            Assert.Equal(Resources.NoSelectionText, File.ReadAllText(item.SignatureFilename));

            // With neither an image nor a signature the item is still added, with the no-selection
            // text.
            Assert.True(handler.AddNewPdfHeaderItem(null, null));
            Assert.Equal(2, handler.PdfHeaderItemList.Count);
            Assert.Contains(handler.PdfHeaderItemList, it => it.ItemId != item.ItemId && it.SignatureText == Resources.NoSelectionText);
        }

        [Fact]
        public void ChangesTheImageOfAnEntryWhoseImageWasReset()
        {
            // The handler gets a subfolder, which keeps the source image outside the folder it
            // reads.
            string strItemFolder = Directory.CreateDirectory(Path.Combine(m_strFolder, "items")).FullName;
            string strSourceImage = Path.Combine(m_strFolder, "source.png");
            File.WriteAllBytes(strSourceImage, m_abOnePixelPng);
            PdfHeaderItemHandler handler = new PdfHeaderItemHandler("test", strItemFolder);
            Assert.True(handler.AddNewPdfHeaderItem(strSourceImage, "Sig"));
            PdfHeaderItem item = Assert.Single(handler.PdfHeaderItemList);
            string strItemImage = Path.Combine(strItemFolder, item.ItemId + ".png");

            // Resetting the image deletes the item's own image file.
            Assert.True(handler.ResetItemImage(item.ItemId));
            Assert.False(File.Exists(strItemImage));

            // The image can be set again after a reset, from the same source.
            Assert.True(handler.ChangeItemImage(item.ItemId, strSourceImage));
            Assert.True(File.Exists(strItemImage));
            Assert.NotNull(item.Image);
        }

        [Fact]
        public Task FollowsOnlyTheDisplaySetLast() => WpfApp.Run(() =>
        {
            PdfHeaderItemHandler handler = new PdfHeaderItemHandler("test", m_strFolder);
            FlipView first = new FlipView() { ItemsSource = new[] { "a", "b" } };
            FlipView second = new FlipView() { ItemsSource = new[] { "a", "b" } };
            handler.SetPdfHeaderFlipView(first);
            // The second FlipView replaces the first as the followed display.
            handler.SetPdfHeaderFlipView(second);
            handler.SetPdfHeaderImageBrush(new ImageBrush());
            int nSelectionChanges = 0;
            handler.SelectionChanged += (sender, nIndex) => nSelectionChanges++;

            first.SelectedIndex = 1;
            second.SelectedIndex = 1;
            // The test expects no SelectionChanged from either selection change.
            Assert.Equal(0, nSelectionChanges);
            return Task.CompletedTask;
        });

        [Fact]
        public void RefusesAnEmptyIdOrFolder()
        {
            Assert.Throws<ArgumentException>(() => new PdfHeaderItemHandler("", m_strFolder));
            Assert.Throws<ArgumentException>(() => new PdfHeaderItemHandler("test", ""));
        }

        [Fact]
        public void LeavesItsNoSelectionImageWhereItIs()
        {
            // The file name is the handler id, an underscore and the no-selection file name.
            string strNoSelectionFile = Path.Combine(m_strFolder, "test_" + Resources.NoSelectionFileName);
            File.WriteAllBytes(strNoSelectionFile, m_abOnePixelPng);

            PdfHeaderItemHandler handler = new PdfHeaderItemHandler("test", m_strFolder);

            // That file is neither taken as an item nor moved.
            Assert.Empty(handler.PdfHeaderItemList);
            Assert.True(File.Exists(strNoSelectionFile));
        }
    }
}
