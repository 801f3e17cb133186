using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.IconPacks;

namespace Talmevio.AppConstructionKit.AppControls
{
    /// <summary>
    /// Event data for an action on one sensor cell.
    /// </summary>
    public class SensorCellActionEventArgs : EventArgs
    {
        /// <summary>
        /// -1 means no cell index was given.
        /// </summary>
        private int m_nSensorCellIndex = -1;

        public SensorCellActionEventArgs(int sensorCellIndex)
            : base()
        {
            m_nSensorCellIndex = sensorCellIndex;
        }

        public int SensorCellIndex
        {
            get { return m_nSensorCellIndex; }
        }
    }
}
