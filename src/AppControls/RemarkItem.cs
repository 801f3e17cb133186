namespace Talmevio.AppConstructionKit.AppControls
{
    /// <summary>
    /// A plain remark; ReferenceMarkerItem converts one and tests its side from its Tag.
    /// </summary>
    public class RemarkItem : LiveMarkerItem
    {
        /// <summary>
        /// The version comes from the RemarkItemVersion setting, so every new remark carries the
        /// version the application is configured for.
        /// </summary>
        public RemarkItem()
        {
            m_Version = Properties.Settings.Default.RemarkItemVersion;
        }
    }
}
