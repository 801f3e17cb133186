/*
 * Defines a marker item that both building constructors set to SensorMarker. It has a copy
 * constructor that carries over another item's identity and state, and a load hook that fills in
 * the same defaults for stored data.
 */
using System;
using System.Runtime.Serialization;

namespace Talmevio.AppConstructionKit.AppControls
{
	public class AnalyseMarkerItem : LiveMarkerItem, VisuPress.CoreTypes.IMarkerItem
	{
		public AnalyseMarkerItem()
		{
			this.MarkerType = VisuPress.CoreTypes.MarkerType.SensorMarker;
		}

		public AnalyseMarkerItem(string strLabel, string strText) : base(strLabel, strText)
		{
			this.MarkerType = VisuPress.CoreTypes.MarkerType.SensorMarker;
		}
		
		/// <summary>
		/// Assigns the source's Id and Version to the fields, so the copy shares the original's
		/// identity rather than getting its own.
		/// </summary>
		public AnalyseMarkerItem(AnalyseMarkerItem other) : base(other)
		{
			// base class constructor
			m_guid = other.Id;
			m_Version = other.Version;
			CreationDateTime = other.CreationDateTime;
			LastChangedDateTime = other.LastChangedDateTime;
			RemoveIconVisibility = other.RemoveIconVisibility;
			IsRemoveable = other.IsRemoveable;

			IsMarker = other.IsMarker;
			MarkerType = other.MarkerType;
			SymbolText = other.SymbolText;
		}
		
		[OnSerializing]
		void OnSerializing(StreamingContext context)
		{

		}

		/// <summary>
		/// Both checks run on every load, so an item saved with an empty symbol text also gets the
		/// default symbol, not only data that lacks the field.
		/// </summary>
		[OnDeserialized]
		void OnDeserialized(StreamingContext sc)
		{
			// if we load an older version, which does not contain this property
			if ((m_SymbolText == null) || (m_SymbolText == "")) 
				m_SymbolText = "\uE840";
			
			// set marker type if not constructed using the predefined constructors
			if (m_MarkerType == VisuPress.CoreTypes.MarkerType.Undefined)
				this.MarkerType = VisuPress.CoreTypes.MarkerType.SensorMarker;
		}
	}
}
