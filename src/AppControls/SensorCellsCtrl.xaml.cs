/*
 * Draws one clickable ellipse per sensor cell on PresentationCanvas over a background image, and
 * can mirror both the image and the cell positions. Most property changes, a new coordinate
 * collection, and edits to that collection all end by setting IsDirty. Its setter runs
 * UpdateControl at once. UpdateControl swaps the TransparentColor pixels of the image for
 * transparent ones, lets MirrorChanged recompute MirroredSensorCellCoordinates and the image flip,
 * and rebuilds the ellipses when needed. CellVisuals, DisabledCells and the mirrored list share
 * one index per cell, used by clicks and by the fill, enable and disable calls. Static helpers
 * read the coordinates from a binary file of floats.
 */
using Helpers;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

using VisuPress.Logging;

using static VisuPress.Logging.Logger;

namespace Talmevio.AppConstructionKit.AppControls
{
	/// <summary>
	/// Interaction logic for SensorCellsCtrl.xaml
	/// </summary>
	public partial class SensorCellsCtrl : UserControl, INotifyPropertyChanged
	{
		#region define Events

		public event PropertyChangedEventHandler PropertyChanged;
		protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion define Events


		#region Member Variables

		/// <summary>
		/// Backing flag for IsDirty. Because that setter clears it right after updating, it is true
		/// only while an update is running.
		/// </summary>
		private bool m_bIsDirty;
		/// <summary>
		/// The copy of BackgroundImage that is shown, with the TransparentColor pixels replaced by
		/// transparent ones once UpdateControl has run.
		/// </summary>
		protected WriteableBitmap m_CurrentBackgroundImage;
		/// <summary>
		/// One flag per sensor cell, by the same index as SensorCellCoordinates and CellVisuals;
		/// true means that cell's ellipse is collapsed.
		/// </summary>
		private bool[] m_arrDisabledCells;
		/// <summary>
		/// Within this class, only CreateSensorCellVisualObjects takes this lock, around clearing
		/// and refilling the cell visuals.
		/// </summary>
		private Object AsyncDirtyLock = new Object();
		/// <summary>
		/// Mirror flags as of the last time MirrorChanged recomputed the coordinates; comparing
		/// against them detects a flip.
		/// </summary>
		protected bool OldMirrorStateX = false;
		protected bool OldMirrorStateY = false;

		#endregion Member Variables


		#region Member Lists

		/// <summary>
		/// SensorCellCoordinates after mirroring, in the same order. An empty list is treated as
		/// stale, and the next MirrorChanged refills it.
		/// </summary>
		protected List<Point> MirroredSensorCellCoordinates = new List<Point>();

		#endregion Member Lists


		#region Constructors

		public SensorCellsCtrl()
		{
			InitializeComponent();
			CellVisuals = new ObservableCollection<Ellipse>();
		}

		#endregion Constructors


		#region GUI-Events

		/// <summary>
		/// The first full update, including mirroring and building the cells, happens here once the
		/// control is loaded.
		/// </summary>
		private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			IsDirty = true;
		}

		protected override void OnInitialized(EventArgs e)
		{
			if (BackgroundImageProperty == null && !DesignerProperties.GetIsInDesignMode(this))
			{
				throw new Exception("BackgroundImage must be explicitly set!");
			}

			if (SensorCellCoordinatesProperty == null)
			{
				if (!DesignerProperties.GetIsInDesignMode(this))
				{
					throw new Exception("SensorCellCoordinates must be explicitly set!");
				}
			}
			else
			{
				if (SensorCellCoordinates != null)
				{
					// Removing before adding keeps the handler from being attached twice, as
					// OnVisualStateChanged has already attached it to the collection present now.
					SensorCellCoordinates.CollectionChanged -= SensorCellCoordinates_CollectionChanged;
					SensorCellCoordinates.CollectionChanged += SensorCellCoordinates_CollectionChanged;
				}
			}

			base.OnInitialized(e);
		}

		#endregion GUI-Events


		#region Control Updates

		/// <summary>
		/// Setting true runs UpdateControl synchronously and then clears the flag, so each
		/// assignment of true is an immediate update and not a deferred mark. Setting false only
		/// stores the value.
		/// </summary>
		protected bool IsDirty
		{
			get { return m_bIsDirty; }
			set
			{
				m_bIsDirty = value;
				if (m_bIsDirty)
				{
					UpdateControl();
					m_bIsDirty = false;
				}
			}
		}

		/// <summary>
		/// Shared change callback for BackgroundImage, SensorCellCoordinates, MirrorX, MirrorY,
		/// SizeX, SizeY and TransparentColor. It also runs when XAML or bindings set these, which
		/// go straight to SetValue and skip the CLR setters.
		/// </summary>
		private static void OnVisualStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var ctrl = d as SensorCellsCtrl;
			if (e.Property == SensorCellCoordinatesProperty)
			{
				// Edits of a collection assigned later are followed too, and those of the one it
				// replaces no longer; the new coordinates are mirrored afresh.
				if (e.OldValue != null)
				{
					((ObservableCollection<Point>)e.OldValue).CollectionChanged -= ctrl.SensorCellCoordinates_CollectionChanged;
				}
				if (e.NewValue != null)
				{
					((ObservableCollection<Point>)e.NewValue).CollectionChanged += ctrl.SensorCellCoordinates_CollectionChanged;
				}
				// Emptying the mirrored list makes the next MirrorChanged return true, so the
				// cells are rebuilt from the new collection.
				ctrl.MirroredSensorCellCoordinates.Clear();
			}
			if (e.NewValue != e.OldValue)
			{
				ctrl.IsDirty = true;
			}
		}

		/// <summary>
		/// SensorCellCoordinates.Clear() empties the caller's own collection and raises its
		/// CollectionChanged. That already triggers one update, and the last line triggers another.
		/// With DisabledCells null, UpdateControl allocates a fresh, empty array.
		/// </summary>
		public void Reset()
		{
			DisabledCells = null;
			CellVisuals.Clear();
			MirroredSensorCellCoordinates.Clear();
			SensorCellCoordinates.Clear();
			IsDirty = true;
		}

		public void ForceUpdate()
		{
			IsDirty = true;
		}

		/// <summary>
		/// The early return needs BackgroundImage or both SizeX and SizeY, because cell positions
		/// are scaled by XDim and YDim. Any exception, including a TransparentColor that is not a
		/// SolidColorBrush, is logged and swallowed.
		/// </summary>
		protected void UpdateControl()
		{
			try
			{
				if (IsDirty)
				{
					//  resize disabled cells array
					if (DisabledCells == null || DisabledCells.Length != SensorCellCount)
					{
						// A new array is all false, so whenever the cell count changes every cell
						// becomes enabled again.
						m_arrDisabledCells = new bool[SensorCellCount];
					}

					if (BackgroundImage == null)
					{
						if (Double.IsNaN(SizeX) || Double.IsNaN(SizeY))
						{
							return;
						}
					}

					//  change color of every pixel 'TransparentColor' --> transparent
					if (BackgroundImage != null)
					{
						m_CurrentBackgroundImage = new WriteableBitmap(ChangeBackgroundImageColor((BitmapSource)BackgroundImage, ((SolidColorBrush)TransparentColor).Color, Colors.Transparent));
						// MirrorChanged sits left of the || so it always runs and applies its side
						// effects. If it returns false, the cells are still built when neither
						// CellVisuals nor the canvas holds anything yet.
						if (MirrorChanged(MirrorX, MirrorY) || ((CellVisuals.Count == 0) && (PresentationCanvas.Children.Count == 0)))
						{
							if (BackgroundImage != null)
							{
								CreateSensorCellVisualObjects();
							}
						}
						else
						{
							// Existing ellipses are kept. Their size, stroke and position come
							// from bindings, so they only need a new layout pass.
							foreach (var cellVisual in CellVisuals)
							{
								cellVisual.UpdateLayout();
							}
						}
						NotifyPropertyChanged(nameof(CurrentBackgroundImage));
					}
					else
					{
						if (MirrorChanged(MirrorX, MirrorY) || ((CellVisuals.Count == 0) && (PresentationCanvas.Children.Count == 0)))
						{
							CreateSensorCellVisualObjects();
						}
						else
						{
							foreach (var cellVisual in CellVisuals)
							{
								cellVisual.UpdateLayout();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogException($"CreateSensorCellVisualObjects(...) failed!", ex);
			}
		}

		#endregion Control Updates


		protected ObservableCollection<Ellipse> CellVisuals { get; set; }

		/// <summary>
		/// Each sensor cell gets one ellipse, added to CellVisuals and the canvas in the same
		/// order, so list index equals cell index. Positions come from
		/// MirroredSensorCellCoordinates, so MirrorChanged must have filled it first, as
		/// UpdateControl ensures. A cell shows or hides according to DisabledCells at the same
		/// index.
		/// </summary>
		protected void CreateSensorCellVisualObjects()
		{
			try
			{
				lock (AsyncDirtyLock)
				{
					#region cleanup

					CellVisuals.Clear();
					PresentationCanvas.Children.Clear();

					#endregion cleanup

					//  create one visual (ellipse) for each sensor cell
					for (int nSensorCellIndex = 0; nSensorCellIndex < MirroredSensorCellCoordinates.Count; nSensorCellIndex++)
					{
						var vSensorPos = MirroredSensorCellCoordinates[nSensorCellIndex];

						Ellipse currentVisualCell = new Ellipse()
						{
							Width = CellSize,
							Height = CellSize,
							Fill = CellFill,
							Stroke = CellStroke,
							StrokeThickness = CellStrokeThickness,
							ToolTip = $"Sensorzelle {nSensorCellIndex}"
						};
						currentVisualCell.PreviewMouseLeftButtonDown += OnClickVisualCellPreviewMouseLeftButtonDown;
						currentVisualCell.Cursor = Cursors.Hand;

						#region Bindings (for native WPF drawing visuals)

						currentVisualCell.SetBinding(Ellipse.WidthProperty,
							new Binding()
							{
								Path = new PropertyPath(nameof(SensorCellsCtrl.CellSize)),
								Source = this,
								UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
								Mode = BindingMode.OneWay
							}
						);
						currentVisualCell.SetBinding(Ellipse.HeightProperty,
							new Binding()
							{
								Path = new PropertyPath(nameof(SensorCellsCtrl.CellSize)),
								Source = this,
								UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
								Mode = BindingMode.OneWay
							}
						);
						currentVisualCell.SetBinding(Ellipse.StrokeProperty,
							new Binding()
							{
								Path = new PropertyPath(nameof(SensorCellsCtrl.CellStroke)),
								Source = this,
								UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
								Mode = BindingMode.OneWay
							}
						);
						currentVisualCell.SetBinding(Ellipse.StrokeThicknessProperty,
							new Binding()
							{
								Path = new PropertyPath(nameof(SensorCellsCtrl.CellStrokeThickness)),
								Source = this,
								UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
								Mode = BindingMode.OneWay
							}
						);
						// CellTransformCenter shifts the ellipse by half its size, so Canvas.Left
						// and Top mark its centre rather than its corner.
						currentVisualCell.SetBinding(Ellipse.RenderTransformProperty,
							new Binding()
							{
								Path = new PropertyPath(nameof(SensorCellsCtrl.CellTransformCenter)),
								Source = this,
								UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
								Mode = BindingMode.OneWay
							}
						);
						PercentageConverter pc = new PercentageConverter();
						// The pixel coordinate is passed as text formatted with the current
						// culture, and the same culture goes to the converter. The result is
						// computed once per cell and then serves as the parameter of the position
						// bindings.
						double dX = (double)pc.ConvertBack(XDim, typeof(double), vSensorPos.X.ToString(), System.Threading.Thread.CurrentThread.CurrentCulture);
						double dY = (double)pc.ConvertBack(YDim, typeof(double), vSensorPos.Y.ToString(), System.Threading.Thread.CurrentThread.CurrentCulture);
						// Left is bound to the canvas ActualWidth, so it is re-evaluated through
						// the converter whenever the canvas is resized, and the cells follow the
						// scaled image.
						currentVisualCell.SetBinding(Canvas.LeftProperty, new Binding()
						{
							Converter = new PercentageConverter(),   // converts pixel position to percenatge.
							ConverterParameter = dX,
							Source = this.PresentationCanvas,
							Path = new PropertyPath(nameof(Canvas.ActualWidth)),
							UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
						});
						currentVisualCell.SetBinding(Canvas.TopProperty, new Binding()
						{
							Converter = new PercentageConverter(),   // converts pixel position to percenatge.
							ConverterParameter = dY,
							Source = this.PresentationCanvas,
							Path = new PropertyPath(nameof(Canvas.ActualHeight)),
							UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
						});

						#endregion Bindings (for native WPF drawing visuals)

						//  disable cell if it is in the DisabledCells array
						if (DisabledCells[nSensorCellIndex])
						{
							currentVisualCell.Visibility = System.Windows.Visibility.Collapsed;
						}
						else
						{
							currentVisualCell.Visibility = System.Windows.Visibility.Visible;
						}
						CellVisuals.Add(currentVisualCell);
						PresentationCanvas.Children.Add(currentVisualCell);
						// The z-index is read after adding, so the first cell gets 2, the second 3
						// and so on; later cells draw on top of earlier ones.
						Panel.SetZIndex(currentVisualCell, PresentationCanvas.Children.Count + 1);
					}
				}
			}
			catch (Exception ex)
			{
				LogException($"CreateSensorCellVisualObjects(...) failed!", ex);
			}
		}

		#region Event OnSensorCellClicked

		public event SensorCellActionHandler OnSensorCellClicked;
		bool IsOnSensorCellClickedSubscribed
		{
			get { return OnSensorCellClicked != null; }
		}

		/// <summary>
		/// Only an exact Ellipse sender is accepted. The index comes from CellVisuals and is -1 for
		/// an ellipse that is no longer in the list. Raising the event is queued on the dispatcher
		/// at Normal priority and awaited, so subscribers run after the mouse-down handling
		/// returns.
		/// </summary>
		private async void OnClickVisualCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			if (sender.GetType() != typeof(Ellipse))
			{
				return;
			}
			Ellipse clickedEllipse = (Ellipse)sender;
			int nSensorCellIndex = CellVisuals.IndexOf(clickedEllipse);
			await Dispatcher.InvokeAsync(
				() =>
				{
					//  inform all singleton event subscribers ...
					if (IsOnSensorCellClickedSubscribed)
					{
						OnSensorCellClicked?.Invoke(this, new SensorCellActionEventArgs(nSensorCellIndex));
					}
				}, DispatcherPriority.Normal);
		}

		#endregion Event OnSensorCellClicked

		#region backgroundimage

		/// <summary>
		/// Gets the current background image.
		/// </summary>
		/// <value>
		/// The current background image.
		/// </value>
		public ImageSource CurrentBackgroundImage
		{
			get { return m_CurrentBackgroundImage; }
		}

		public static readonly DependencyProperty BackgroundImageProperty = DependencyProperty.Register(nameof(BackgroundImage), typeof(ImageSource), typeof(SensorCellsCtrl),
			new PropertyMetadata(null, new PropertyChangedCallback(OnVisualStateChanged)));

		/// <summary>
		/// From code, SetValue already updates through OnVisualStateChanged. The next line then
		/// overwrites the image with a plain copy, and the IsDirty assignment after it runs the
		/// colour replacement again. Without that second update, CurrentBackgroundImage would keep
		/// the unprocessed copy.
		/// </summary>
		public ImageSource BackgroundImage
		{
			get => (ImageSource)GetValue(BackgroundImageProperty);
			set
			{
				SetValue(BackgroundImageProperty, value);
				m_CurrentBackgroundImage = (value != null) ? new WriteableBitmap((BitmapSource)value) : null;
				IsDirty = true;
				NotifyPropertyChanged(nameof(BackgroundImage));
				NotifyPropertyChanged(nameof(CurrentBackgroundImage));
			}
		}

		/// <summary>
		/// The coordinate space cells live in: the image's pixel width, or SizeX truncated to int
		/// when there is no image. For example, SizeX 640.7 gives 640.
		/// </summary>
		protected int XDim
		{
			get
			{
				if (BackgroundImage != null)
				{
					return ((BitmapSource)BackgroundImage).PixelWidth;
				}
				else
				{
					return (int)SizeX;
				}
			}
		}

		protected int YDim
		{
			get
			{
				if (BackgroundImage != null)
				{
					return ((BitmapSource)BackgroundImage).PixelHeight;
				}
				else
				{
					return (int)SizeY;
				}
			}
		}

		#endregion backgroundimage

		#region SensorCellCoordinates

		/// <summary>
		/// Zero when no collection is set, so DisabledCells becomes an empty array in that case.
		/// </summary>
		public int SensorCellCount
		{
			get
			{
				if (SensorCellCoordinates == null)
				{
					return 0;
				}
				return SensorCellCoordinates.Count;
			}
		}


		public static readonly DependencyProperty SensorCellCoordinatesProperty = DependencyProperty.Register(nameof(SensorCellCoordinates), typeof(ObservableCollection<Point>), typeof(SensorCellsCtrl), new PropertyMetadata(null, new PropertyChangedCallback(OnVisualStateChanged)));

		public ObservableCollection<Point> SensorCellCoordinates
		{
			get => (ObservableCollection<Point>)GetValue(SensorCellCoordinatesProperty);
			set
			{
				SetValue(SensorCellCoordinatesProperty, value);
				// Reallocating resets every cell to enabled whenever a collection is assigned
				// through this setter.
				m_arrDisabledCells = new bool[SensorCellCount];
				NotifyPropertyChanged(nameof(SensorCellCoordinates));
				IsDirty = true;
			}
		}

		#endregion SensorCellCoordinates

		#region DisabledCells

		protected bool[] DisabledCells
		{
			get { return m_arrDisabledCells; }
			set { m_arrDisabledCells = value; }
		}

		#endregion DisabledCells

		#region Event Handler

		private void SensorCellCoordinates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// An empty mirrored list makes the update mirror the changed coordinates and rebuild
			// the cells.
			MirroredSensorCellCoordinates.Clear();
			IsDirty = true;
		}

		#endregion Event Handler


		#region mirrors

		#region protected

		/// <summary>
		/// Returns true when either flag differs from the last recompute or the mirrored list is
		/// empty. In that case it refills MirroredSensorCellCoordinates and resets the image flip.
		/// Exceptions are logged, and the result is then false.
		/// </summary>
		protected bool MirrorChanged(bool doMirrorX, bool doMirrorY)
		{
			try
			{
				if ((doMirrorX != OldMirrorStateX) || (doMirrorY != OldMirrorStateY) || (MirroredSensorCellCoordinates.Count == 0))
				{
					// With the values UpdateControl passes, MirrorX and MirrorY already hold these
					// values.
					SetValue(MirrorXProperty, doMirrorX);
					SetValue(MirrorYProperty, doMirrorY);

					if (SensorCellCoordinates != null)
					{
						MirroredSensorCellCoordinates.Clear();
						for (int i = 0; i < SensorCellCoordinates.Count; i++)
						{
							MirroredSensorCellCoordinates.Add(CorrectPixelOrientation(SensorCellCoordinates[i]));
						}
					}

					//  mirror background image
					SensorImage.RenderTransformOrigin = new Point(0.5, 0.5);
					ScaleTransform scaleTransform = new ScaleTransform();
					if (MirrorX)
					{
						scaleTransform.ScaleX = -1;
					}
					if (MirrorY)
					{
						scaleTransform.ScaleY = -1;
					}
					SensorImage.RenderTransform = scaleTransform;

					PresentationCanvas.RenderTransformOrigin = new Point(0.5, 0.5);

					OldMirrorStateX = doMirrorX;
					OldMirrorStateY = doMirrorY;

					return true;
				}
			}
			catch (Exception ex)
			{
				LogException($"MirrorChanged(...) failed!", ex);
			}
			return false;
		}

		#endregion protected

		#region dp "MirrorX"

		public static readonly DependencyProperty MirrorXProperty = DependencyProperty.Register(nameof(MirrorX), typeof(bool), typeof(SensorCellsCtrl), new PropertyMetadata(false, new PropertyChangedCallback(OnVisualStateChanged)));

		public bool MirrorX
		{
			get => (bool)GetValue(MirrorXProperty);
			set
			{
				SetValue(MirrorXProperty, value);
				NotifyPropertyChanged(nameof(MirrorX));
				IsDirty = true;
			}
		}

		#endregion dp "MirrorX"

		#region dp "MirrorY"

		public static readonly DependencyProperty MirrorYProperty = DependencyProperty.Register(nameof(MirrorY), typeof(bool), typeof(SensorCellsCtrl), new PropertyMetadata(false, new PropertyChangedCallback(OnVisualStateChanged)));

		public bool MirrorY
		{
			get => (bool)GetValue(MirrorYProperty);
			set
			{
				SetValue(MirrorYProperty, value);
				NotifyPropertyChanged(nameof(MirrorY));
				IsDirty = true;
			}
		}

		#endregion dp "MirrorY"

		#endregion mirrors


		#region SizeX, SizeY

		public static readonly DependencyProperty SizeXProperty = DependencyProperty.Register(nameof(SizeX), typeof(double), typeof(SensorCellsCtrl), new PropertyMetadata(Double.NaN, new PropertyChangedCallback(OnVisualStateChanged)));

		public double SizeX
		{
			get => (double)GetValue(SizeXProperty);
			set
			{
				SetValue(SizeXProperty, value);
				NotifyPropertyChanged(nameof(SizeX));
				IsDirty = true;
			}
		}

		public static readonly DependencyProperty SizeYProperty = DependencyProperty.Register(nameof(SizeY), typeof(double), typeof(SensorCellsCtrl), new PropertyMetadata(Double.NaN, new PropertyChangedCallback(OnVisualStateChanged)));

		public double SizeY
		{
			get => (double)GetValue(SizeYProperty);
			set
			{
				SetValue(SizeYProperty, value);
				NotifyPropertyChanged(nameof(SizeY));
				IsDirty = true;
			}
		}

		#endregion SizeX, SizeY


		#region TransparentColor

		public static readonly DependencyProperty TransparentColorProperty = DependencyProperty.Register(nameof(TransparentColor), typeof(Brush), typeof(SensorCellsCtrl),
			new PropertyMetadata(new SolidColorBrush(Colors.Transparent), new PropertyChangedCallback(OnVisualStateChanged)));

		public Brush TransparentColor
		{
			get => (Brush)GetValue(TransparentColorProperty);
			set
			{
				SetValue(TransparentColorProperty, value);
				NotifyPropertyChanged(nameof(TransparentColor));
				IsDirty = true;
			}
		}

		#endregion TransparentColor


		#region Control Outputs

		/// <summary>
		/// Fill is not bound to CellFill, so a colour set here stays on that ellipse until the
		/// cells are rebuilt, when every cell starts again from CellFill. Returns false when the
		/// cells have not been built yet or the index is too large.
		/// </summary>
		public bool SetSensorCellFillColor(int sensorCellIndex, Color newColor)
		{
			if (CellVisuals == null)
			{
				return false;
			}
			// Negative indices are not rejected here. They reach the indexer, which throws, and
			// the exception is logged.
			if (sensorCellIndex >= CellVisuals.Count)
			{
				return false;
			}
			try
			{
				CellVisuals[sensorCellIndex].Fill = new SolidColorBrush(newColor);
				CellVisuals[sensorCellIndex].UpdateLayout();
				return true;
			}
			catch (Exception ex)
			{
				LogException($"SetSensorCellFillColor(...) failed!", ex);
			}
			return false;
		}


		/// <summary>
		/// Returns Colors.Transparent both for an index out of range and for a cell with that
		/// colour, so callers cannot tell these apart. A Fill that is not a SolidColorBrush makes
		/// the cast throw; that is logged and also yields transparent.
		/// </summary>
		public Color GetSensorCellFillColor(int sensorCellIndex)
		{
			if (CellVisuals == null)
			{
				return Colors.Transparent;
			}
			if (sensorCellIndex >= CellVisuals.Count)
			{
				return Colors.Transparent;
			}
			try
			{
				return ((SolidColorBrush)CellVisuals[sensorCellIndex].Fill).Color;
			}
			catch (Exception ex)
			{
				LogException($"GetSensorCellFillColor(...) failed!", ex);
			}
			return Colors.Transparent;
		}


		/// <summary>
		/// DisabledCells keeps the state, so a disabled cell stays hidden after a rebuild. A change
		/// in cell count reallocates that array, though, and clears the state.
		/// </summary>
		public void DisableSensorCell(int sensorCellIndex)
		{
			if (CellVisuals == null)
			{
				return;
			}
			if (sensorCellIndex >= CellVisuals.Count)
			{
				return;
			}
			try
			{
				DisabledCells[sensorCellIndex] = true;
				CellVisuals[sensorCellIndex].Visibility = Visibility.Collapsed;
				CellVisuals[sensorCellIndex].UpdateLayout();
			}
			catch (Exception ex)
			{
				LogException($"DisableSensorCell(...) failed!", ex);
			}
		}


		public void EnableSensorCell(int sensorCellIndex)
		{
			if (CellVisuals == null)
			{
				return;
			}

			if (sensorCellIndex >= CellVisuals.Count)
			{
				return;
			}

			try
			{
				DisabledCells[sensorCellIndex] = false;
				CellVisuals[sensorCellIndex].Visibility = Visibility.Visible;
				CellVisuals[sensorCellIndex].UpdateLayout();
			}
			catch (Exception ex)
			{
				LogException($"EnableSensorCell(...) failed!", ex);
			}
		}


		/// <summary>
		/// False for any index without a built ellipse, the same answer as for a disabled cell.
		/// </summary>
		public bool IsSensorCellEnabled(int sensorCellIndex)
		{
			if (CellVisuals == null)
			{
				return false;
			}
			if (sensorCellIndex >= CellVisuals.Count)
			{
				return false;
			}
			try
			{
				return !DisabledCells[sensorCellIndex];
			}
			catch (Exception ex)
			{
				LogException($"IsSensorCellEnabled(...) failed!", ex);
			}
			return false;
		}

		/// <summary>
		/// False until both the visuals and a non-empty DisabledCells array exist. Only then is the
		/// array itself examined.
		/// </summary>
		public bool AreSensorCellsDisabled
		{
			get
			{
				if (CellVisuals == null)
				{
					return false;
				}
				if (DisabledCells == null)
				{
					return false;
				}
				if (DisabledCells.Length == 0)
				{
					return false;
				}
				return (DisabledCells.IfAny(true));
			}
		}

		#endregion Control Outputs


		#region Cells

		#region CellSize

		public static readonly DependencyProperty CellSizeProperty = DependencyProperty.Register(nameof(CellSize), typeof(double), typeof(SensorCellsCtrl), new PropertyMetadata(10.0));

		/// <summary>
		/// Width and Height follow CellSize through their bindings. CellTransformCenter is a plain
		/// property, so its offset is refreshed only by the notification this setter raises.
		/// </summary>
		public double CellSize
		{
			get => (double)GetValue(CellSizeProperty);
			set
			{
				SetValue(CellSizeProperty, value);
				NotifyPropertyChanged(nameof(CellSize));
				NotifyPropertyChanged(nameof(CellTransformCenter));
				IsDirty = true;
			}
		}

		#endregion CellSize

		#region CellStrokeThickness

		public static readonly DependencyProperty CellStrokeThicknessProperty = DependencyProperty.Register(nameof(CellStrokeThickness), typeof(double), typeof(SensorCellsCtrl), new PropertyMetadata(2.0));

		public double CellStrokeThickness
		{
			get => (double)GetValue(CellStrokeThicknessProperty);
			set
			{
				SetValue(CellStrokeThicknessProperty, value);
				NotifyPropertyChanged(nameof(CellStrokeThickness));
				IsDirty = true;
			}
		}

		#endregion CellStrokeThickness

		#region CellFill

		public static readonly DependencyProperty CellFillProperty = DependencyProperty.Register(nameof(CellFill), typeof(Brush), typeof(SensorCellsCtrl), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

		public Brush CellFill
		{
			get => (Brush)GetValue(CellFillProperty);
			set
			{
				SetValue(CellFillProperty, value);
				NotifyPropertyChanged(nameof(CellFill));
				IsDirty = true;
			}
		}

		#endregion CellFill		

		#region CellStroke

		public static readonly DependencyProperty CellStrokeProperty = DependencyProperty.Register(nameof(CellStroke), typeof(Brush), typeof(SensorCellsCtrl));

		public Brush CellStroke
		{
			get => (Brush)GetValue(CellStrokeProperty);
			set
			{
				SetValue(CellStrokeProperty, value);
				NotifyPropertyChanged(nameof(CellStroke));
				IsDirty = true;
			}
		}

		/// <summary>
		/// A new transform on every read. For example, CellSize 10 gives a shift of (-5, -5), which
		/// puts the centre of a 10×10 ellipse on its Left and Top point.
		/// </summary>
		public TranslateTransform CellTransformCenter
		{
			get
			{
				return new TranslateTransform(-1.0 * (CellSize / 2.0), -1.0 * (CellSize / 2.0));
			}
		}

		#endregion CellStroke

		#endregion Cells


		#region Helper Methods

		/// <summary>
		/// Mirrors within an explicit size with X' = Width - 1 - X, so for Width 100, X 0 becomes
		/// 99 and X 10 becomes 89. Applying it twice gives back the original point.
		/// </summary>
		public Point CorrectPixelOrientation(bool bMirrorX, bool bMirrorY, Point orgPixel, System.Windows.Size size)
		{
			Point mirroredPixel = new Point(orgPixel.X, orgPixel.Y);
			if (bMirrorX)
			{
				mirroredPixel.X = size.Width - 1 - orgPixel.X;
			}
			if (bMirrorY)
			{
				mirroredPixel.Y = size.Height - 1 - orgPixel.Y;
			}
			return mirroredPixel;
		}

		public Point CorrectPixelOrientation(Point orgPixel, System.Windows.Size size)
		{
			Point mirroredPixel = new Point(orgPixel.X, orgPixel.Y);
			if (MirrorX)
			{
				mirroredPixel.X = size.Width - 1 - orgPixel.X;
			}
			if (MirrorY)
			{
				mirroredPixel.Y = size.Height - 1 - orgPixel.Y;
			}
			return mirroredPixel;
		}

		public Point CorrectPixelOrientation(bool bMirrorX, bool bMirrorY, Point orgPixel)
		{
			Point mirroredPixel = new Point(orgPixel.X, orgPixel.Y);
			if (bMirrorX)
			{
				mirroredPixel.X = XDim - 1 - orgPixel.X;
			}
			if (bMirrorY)
			{
				mirroredPixel.Y = YDim - 1 - orgPixel.Y;
			}
			return mirroredPixel;
		}

		/// <summary>
		/// The form used by MirrorChanged: the flags come from MirrorX and MirrorY and the size
		/// from XDim and YDim. For example, a 200-pixel-wide image with MirrorX set maps X 50 to
		/// 149.
		/// </summary>
		public Point CorrectPixelOrientation(Point orgPixel)
		{
			Point mirroredPixel = new Point(orgPixel.X, orgPixel.Y);
			if (MirrorX)
			{
				mirroredPixel.X = XDim - 1 - orgPixel.X;
			}
			if (MirrorY)
			{
				mirroredPixel.Y = YDim - 1 - orgPixel.Y;
			}
			return mirroredPixel;
		}

		/// <summary>
		/// Pixels must equal oldColor exactly, alpha included. The result is a new bitmap and the
		/// input is left unchanged. With the default TransparentColor, matching pixels are
		/// rewritten with the same value. Returns null for a null image or when the conversion
		/// fails.
		/// </summary>
		public static BitmapSource ChangeBackgroundImageColor(BitmapSource image, Color oldColor, Color newColor)
		{
			if (image == null)
			{
				return null;
			}

			try
			{
				//  change color of every pixel 'oldColor' --> 'newColor'
				// Converted to 32-bit BGRA first, the pixel format that GetPixel/SetPixel work on.
				WriteableBitmap writableBitmap = new WriteableBitmap(new FormatConvertedBitmap(image, PixelFormats.Bgra32, null, 0));
				for (int i = 0; i < writableBitmap.PixelWidth; i++)
				{
					for (int j = 0; j < writableBitmap.PixelHeight; j++)
					{
						if (oldColor == writableBitmap.GetPixel(i, j))
						{
							writableBitmap.SetPixel(i, j, newColor);
						}
					}
				}

				return writableBitmap;
			}
			catch (Exception ex)
			{
				LogException($"SetSensorCellColor(...) failed!", ex);
			}
			return null;
		}

		#endregion Helper Methods


		#region Static Helpers

		/// <summary>
		/// Returns null when the file cannot be read or its layout is invalid. An empty list is
		/// logged but still returned. For example, an empty path yields an empty array and then an
		/// empty list.
		/// </summary>
		public static List<Point> ReadSensorCoordinatesFile(string sensorCoordinatesFilePath)
		{
			List<Point> sensorCellCoordinates = null;
			try
			{
				float[] arrSensorCoordinates = ReadSensorsCoordinatesArray(sensorCoordinatesFilePath);
				if (arrSensorCoordinates == null)
				{
					return null;
				}
				sensorCellCoordinates = CreateSensorCoordinatesList(arrSensorCoordinates);
				if ((sensorCellCoordinates == null) || (sensorCellCoordinates.Count == 0))
				{
					LogError($"CreateSensorCoordinatesList(...): No sensor coordinates found!");
				}
			}
			catch (Exception ex)
			{
				LogException($"ReadSensorCoordinatesFile(...) failed! Can not load resource file '{sensorCoordinatesFilePath}' !", ex);
				return null;
			}
			return sensorCellCoordinates;
		}

		protected static float[] ReadSensorsCoordinatesArray(string strFilename)
		{

			return ReadFloatEqualizedGrid(strFilename);
		}

		/// <summary>
		/// An empty or null name gives an empty array, not null. A missing or unreadable file is
		/// logged and gives null.
		/// </summary>
		protected static float[] ReadFloatEqualizedGrid(string strFilename)
		{
			float[] buffer = null;

			if ((strFilename == null) || strFilename.Length == 0)
			{
				return new float[] { };
			}

			try
			{
				using (BinaryReader r = new BinaryReader(File.Open(strFilename, FileMode.Open, FileAccess.Read)))
				{
					// Each float takes 4 bytes, so a 14-byte file yields 3 floats and the 2
					// trailing bytes are ignored.
					int arrLength = (int)(r.BaseStream.Length / 4);
					buffer = new float[arrLength];
					try
					{
						r.BaseStream.Position = 0;
						for (long i = 0; i < arrLength; i++)
						{
							buffer[i] = r.ReadSingle();
						}
					}
					catch (EndOfStreamException ex)
					{
						LogException($"ReadFloatEqualizedGrid(...) failed! unexpected end of file !", ex);
						return null;
					}
				}
			}
			catch (Exception ex)
			{
				LogException($"ReadFloatEqualizedGrid(...) failed! Can not load resource file '{strFilename}' !", ex);
				return null;
			}

			return buffer;
		}

		/// <summary>
		/// The array holds three equal blocks: sensor IDs, then X values, then Y values. For
		/// example, [0, 1, 10, 20, 5, 7] gives n = 2 and the points (10, 5) and (20, 7). A length
		/// that is not a multiple of 3 gives null.
		/// </summary>
		protected static List<Point> CreateSensorCoordinatesList(float[] sensorCoordinatesArray)
		{
			if (sensorCoordinatesArray == null)
			{
				return null;
			}

			List<Point> sensorCellCoordinates = new List<Point>();
			try
			{
				int nNoSensorsY = sensorCoordinatesArray.Length / 3;
				if (sensorCoordinatesArray != null && (sensorCoordinatesArray.Length == (3 * nNoSensorsY)))
				{
					for (int i = 0; i < nNoSensorsY; i++)
					{
						int nSensorID = (int)sensorCoordinatesArray[i];
						// IDs are truncated to int and only range-checked; points stay in array
						// order. An out-of-range ID throws, is logged, and the method returns
						// null.
						if ((nSensorID < 0) || (nSensorID >= nNoSensorsY))
						{
							throw new Exception("Unexpected sensor index!");
						}

						Point pos = new Point(sensorCoordinatesArray[i + nNoSensorsY], sensorCoordinatesArray[i + (2 * nNoSensorsY)]);
						sensorCellCoordinates.Add(pos);
					}
					return sensorCellCoordinates;
				}
			}
			catch (Exception ex)
			{
				LogException($"CreateSensorCoordinatesList(...) failed!", ex);
			}
			return null;
		}

		#endregion Static Helpers
	}
}
