/*
 * Carries the index of the sensor cell an action applies to, passed to SensorCellActionHandler
 * subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Talmevio.AppConstructionKit.AppControls
{
    /// <summary>
    /// Handles an action on one sensor cell, such as SensorCellsCtrl.OnSensorCellClicked.
    /// </summary>
    public delegate void SensorCellActionHandler(object sender, SensorCellActionEventArgs e);

    public class SensorCellActionEventArgs : EventArgs
    {
        /// <summary>
        /// The -1 initializer is always overwritten by the constructor, which keeps any value
        /// given.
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
