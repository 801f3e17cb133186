using System;
using System.IO;
using Talmevio.AppConstructionKit.AppControls;
using Talmevio.AppConstructionKit.Properties;
using Xunit;

namespace Tests
{
    public class PdfHeaderItemHandlerTests : IDisposable
    {
        private readonly string m_strFolder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(m_strFolder, true);
        }

        [Fact]
        public void ConvertsLooseFilesAndChangesSignatures()
        {
            File.WriteAllText(Path.Combine(m_strFolder, "alpha.sig"), "Alpha");

            PdfHeaderItemHandler handler = new PdfHeaderItemHandler("test", m_strFolder);
            PdfHeaderItem item = Assert.Single(handler.PdfHeaderItemList);
            Assert.Equal(item.ItemId + ".sig", Path.GetFileName(item.SignatureFilename));
            Assert.Equal("Alpha", item.SignatureText);
            Assert.False(File.Exists(Path.Combine(m_strFolder, "alpha.sig")));

            Assert.True(handler.ChangeItemSignature(item.ItemId, "Beta"));
            Assert.Equal("Beta", File.ReadAllText(item.SignatureFilename));
            Assert.True(handler.ResetItemSignature(item.ItemId));
            Assert.Equal(Resources.NoSelectionText, File.ReadAllText(item.SignatureFilename));

            Assert.True(handler.AddNewPdfHeaderItem(null, null));
            Assert.Equal(2, handler.PdfHeaderItemList.Count);
            Assert.Contains(handler.PdfHeaderItemList, it => it.ItemId != item.ItemId && it.SignatureText == Resources.NoSelectionText);
        }

        [Fact]
        public void RefusesAnEmptyIdOrFolder()
        {
            Assert.Throws<ArgumentException>(() => new PdfHeaderItemHandler("", m_strFolder));
            Assert.Throws<ArgumentException>(() => new PdfHeaderItemHandler("test", ""));
        }

        [Fact]
        public void LeavesItsNoSelectionImageWhereItIs()
        {
            string strNoSelectionFile = Path.Combine(m_strFolder, "test_" + Resources.NoSelectionFileName);
            File.WriteAllBytes(strNoSelectionFile, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4z8DwHwAFAAH/iZk9HQAAAABJRU5ErkJggg=="));

            PdfHeaderItemHandler handler = new PdfHeaderItemHandler("test", m_strFolder);

            Assert.Empty(handler.PdfHeaderItemList);
            Assert.True(File.Exists(strNoSelectionFile));
        }
    }
}
