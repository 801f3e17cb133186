/*
 * Holds two selected reference markers, A and B, and turns them into display values for a
 * comparison: each marker's sensor value, unit and colour, and the difference and percentage
 * difference between them. Each change of a selection moves a co-marker link that always starts
 * from A and points at the current B. It also raises change notifications for the values that
 * depend on that selection. Properties show "-" while a marker they need is missing.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using VisuPress.CoreTypes;
using VisuPress.Extensions;

namespace Talmevio.AppConstructionKit.AppControls
{
	/// <summary>
	///  this class allows to select to objects of type ReferenceMarker for comparison.
	///  marker do not need to be directly neighbored, but the assignment of a reference marker
	///  as compare object can only be performed by the owner of the performing action's frame  
	/// </summary>
	public class CompareModel : INotifyPropertyChanged, ICloneable
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected internal void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this,  new PropertyChangedEventArgs(propertyName));
		}
		
		/// <summary>
		/// Decimal places for the difference strings; the plain sensor value strings use one place
		/// through "F1" regardless.
		/// </summary>
		private int decimals = 1;

		private ReferenceMarkerItem m_SelectedA;
		private ReferenceMarkerItem m_SelectedB;

		public CompareModel()
		{
		}

		/// <summary>
		/// A null source leaves the defaults. The cloned markers go through the setters: A is set
		/// while B is still null, then setting B links the cloned A to the cloned B, so the copy
		/// holds its own linked pair.
		/// </summary>
		public CompareModel(CompareModel other)
		{
			if (other == null)
				return;

			decimals = other.decimals;
			SelectedA = other.SelectedA?.TypedClone();
			SelectedB = other.SelectedB?.TypedClone();
		}

		public object Clone()
		{
			return TypedClone();
		}

		public CompareModel TypedClone()
		{
			return new CompareModel(this);
		}

		public ReferenceMarkerItem SelectedA
		{
			get
			{
				return m_SelectedA;
			}
			// The old A is unlinked from B before the field changes, since afterwards it is no
			// longer reachable; the new A is then linked to the same B.
			set
			{
				// unlink current item pair, then link the new A to the selected B
				m_SelectedA?.UnlinkCoMarker(SelectedB);
				m_SelectedA = value;
				m_SelectedA?.LinkAsCoMarker(SelectedB);
				NotifyPropertyChanged("SelectedA");
				NotifyPropertyChanged("SensorValueA");
				NotifyPropertyChanged("ColorA");
				NotifyPropertyChanged("Diff");
				NotifyPropertyChanged("DiffPerc");
			}
		}

		public ReferenceMarkerItem SelectedB
		{
			get
			{
				return m_SelectedB;
			}
			// With no A selected, B is only stored, and the link is made once an A is set.
			set
			{
				// unlink current item pair
				SelectedA?.UnlinkCoMarker(m_SelectedB);
				m_SelectedB = value;
				SelectedA?.LinkAsCoMarker(m_SelectedB);
				NotifyPropertyChanged("SelectedB");
				NotifyPropertyChanged("SensorValueB");
				NotifyPropertyChanged("ColorB");
				NotifyPropertyChanged("Diff");
				NotifyPropertyChanged("DiffPerc");
			}
		}

		public void ClearCompareLinks()
		{
			SelectedA?.UnlinkCoMarker(SelectedB);
		}

		/// <summary>
		/// Red for a MaxSensor marker, blue for MinSensor, gray for any other type or no selection;
		/// a new brush is made on every read.
		/// </summary>
		public SolidColorBrush ColorA
		{
			get
			{
				if (SelectedA != null)
				{
					if (SelectedA.ReferenceMarkerType == ReferenceMarkerType.MaxSensor)
						return new SolidColorBrush(Colors.Red);
					if (SelectedA.ReferenceMarkerType == ReferenceMarkerType.MinSensor)
						return new SolidColorBrush(Colors.Blue);
				}
				
				// default
				return new SolidColorBrush(Colors.Gray);
			}
		}
		
		/// <summary>
		/// One decimal place in the current culture, so 23.456 gives "23.5".
		/// </summary>
		public string SensorValueA
		{
			get
			{
				if (SelectedA != null)
				{
					return SelectedA.SensorValue.ToString("F1");
				}
				return "-";
			}
		}

		public string SensorValueAWithUnit
		{
			get
			{
				if (SelectedA != null)
				{
					return SelectedA.SensorValue.ToString("F1") + SensorValueUnitA;
				}

				return "-";
			}
		}

		public SolidColorBrush ColorB
		{
			get
			{
				if (SelectedB != null)
				{
					if (SelectedB.ReferenceMarkerType == ReferenceMarkerType.MaxSensor)
						return new SolidColorBrush(Colors.Red);
					if (SelectedB.ReferenceMarkerType == ReferenceMarkerType.MinSensor)
						return new SolidColorBrush(Colors.Blue);
				}
				
				// default
				return new SolidColorBrush(Colors.Gray);
			}
		}
		
		public string SensorValueB
		{
			get
			{
				if (SelectedB != null)
				{
					return SelectedB.SensorValue.ToString("F1");
				}
				return "-";
			}
		}

		public string SensorValueBWithUnit
		{
			get
			{
				if (SelectedB != null)
				{
					return SelectedB.SensorValue.ToString("F1") + SensorValueUnitB;
				}

				return "-";
			}
		}

		/// <summary>
		/// B minus A: A = 20.0 and B = 23.5 give 3.5, which ToSignedString then formats with
		/// decimals places.
		/// </summary>
		public string Diff
		{
			get
			{
				if ((SelectedB != null) && (SelectedA != null))
				{
					return (SelectedB.SensorValue - SelectedA.SensorValue).ToSignedString(decimals);
				}
				return "-";
			}
		}

		/// <summary>
		/// The unit is appended only when both units match; for example, °C against K gives the
		/// bare number. Two missing units compare equal as empty strings and append nothing.
		/// </summary>
		public string DiffWithUnit
		{
			get
			{
				if ((SelectedB != null)  && (SelectedA != null))
				{
					string unit = "";
					if (SensorValueUnitA == SensorValueUnitB)
						unit = SensorValueUnitA;
					
					return (SelectedB.SensorValue - SelectedA.SensorValue).ToSignedString(decimals) + unit;
				}

				return "-";
			}
		}

		/// <summary>
		/// Both setters raise this alongside Diff, so bound views re-read it whenever either
		/// selection changes.
		/// </summary>
		public string DiffPerc
		{
			get
			{
				if ((SelectedB != null) && (SelectedA != null))
				{
					return MathExtension.PercDiff(SelectedA.SensorValue, SelectedB.SensorValue).ToSignedString(decimals);
				}
				return "-";
			}
		}
		
		public string DiffPercWithUnit
		{
			get
			{
				if ((SelectedB != null) && (SelectedA != null))
				{
					return MathExtension.PercDiff(SelectedA.SensorValue, SelectedB.SensorValue).ToSignedString(decimals) + "%";
				}
				return "-";
			}
		}
		
		/// <summary>
		/// Gives an empty string instead of null both without a selection and when the marker has
		/// no unit, so DiffWithUnit's comparison and the unit forms never see null.
		/// </summary>
		public string SensorValueUnitA
		{
			get{
				if (SelectedA != null)
				{
					if (SelectedA.SensorValueUnit != null)
						return SelectedA.SensorValueUnit;
				}
				return "";
			}
		}
		
		public string SensorValueUnitB
		{
			get{
				if (SelectedB != null)
				{
					if (SelectedB.SensorValueUnit != null)
						return SelectedB.SensorValueUnit;
				}
				return "";
			}
		}
	}
}
