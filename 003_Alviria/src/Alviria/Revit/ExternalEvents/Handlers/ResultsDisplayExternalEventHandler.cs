/*
 * Carries out requests queued by the results panels: Execute runs when Revit raises the external
 * event, takes the sender and request id from the shared request object, and routes them to one
 * method. Most work starts from RefreshResults. It calls UpdateResultsData, which rebuilds
 * per-face values only when the panel reports a changed selection and stores them in
 * _currentValuesStorage. RefreshResults then samples those values at the slider time, colours the
 * faces through up to two result layers and, while an animation is recording, exports the frame.
 * Animation, mesh and table requests read their state from the calculation panel in
 * ManagePanelHolder, and every model change runs inside its own Revit transaction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Alviria.Revit.Analysis;
using Alviria.Revit.Dialogs;
using Alviria.Revit.ExternalEvents.Requests;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.Dialogs;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;
using Document = Autodesk.Revit.DB.Document;
using View = Autodesk.Revit.DB.View;

namespace Alviria.Revit.ExternalEvents.Handlers
{
	public partial class ResultsDisplayExternalEventHandler : IExternalEventHandlerBase
	{
		#region Constructors

		/// <summary>
		/// Registers this handler with Revit through ExternalEvent.Create, so Execute runs later on
		/// Revit's API thread whenever the event is raised. The one animation worker created here
		/// is reused for every play, pause, record and stop request.
		/// </summary>
		public ResultsDisplayExternalEventHandler()
		{
			_name = "Results display handler";
			_request = new Request();
			_event = ExternalEvent.Create(this);
			_animationBackgroundWorker = new AnimationBackgroundWorker();
		}

		#endregion

		#region Fields

		/// <summary>
		/// Single worker shared by all animation requests; its IsBusy, IsPaused and Locker state
		/// decide whether a play request starts, pauses or resumes, and RefreshResults uses Locker
		/// to hold it while a frame is drawn.
		/// </summary>
		private AnimationBackgroundWorker _animationBackgroundWorker = null;

		/// <summary>
		/// Per-face value storage for the active view, replaced by UpdateResultsData after each
		/// rebuild and read by RefreshResults when it samples values at the slider time.
		/// </summary>
		private ResultsDisplayItem _currentValuesStorage = null;

		#endregion

		#region IExternalEventHandler Implementation

		public override void Execute(UIApplication uiapp)
		{
			// Without an active document nothing is dispatched and the queued request is not
			// taken.
			if (uiapp.ActiveUIDocument != null && uiapp.ActiveUIDocument.Document != null)
			{
				try
				{
					// The sender is taken before the id; handlers that need the panel receive it
					// from here.
					var sender = _request.TakeSender();
					var requestId = _request.Take();

					// The stored int is cast to RequestIds, so the ids the panels raise must match
					// this enum's numbering.
					switch ((RequestIds)requestId)
					{
						case RequestIds.RefreshResults:
						{
							// Only senders whose direct base type is AnalysisManagePanel are
							// accepted: an AnalysisManagePanel instance itself, or a class two
							// levels down, is ignored silently.
							if (sender != null && sender.GetType().BaseType == typeof(AnalysisManagePanel))
							{
								RefreshResults(uiapp, (AnalysisManagePanel) sender);
							}
							break;
						}
						case RequestIds.ResultsAnimation:
						{
							RunResultsAnimation(uiapp, false, false);
							break;
						}
						case RequestIds.ResultsAnimationRecordToFile:
						{
							RunResultsAnimation(uiapp, true, false);
							break;
						}
						case RequestIds.ResultsAnimationRecordToModel:
						{
							RunResultsAnimation(uiapp, true, true);
							break;
						}
						case RequestIds.StopResultsAnimation:
						{
							StopResultsAnimation(uiapp);
							break;
						}
						case RequestIds.SelectRegion:
						{
							if (sender != null && sender.GetType().BaseType == typeof(AnalysisManagePanel))
							{
								SelectRegion(uiapp, (AnalysisManagePanel)sender);
							}
							break;
						}
						// Runs the same steps as ResetRegionView: clearing the region list before
						// RefreshResults makes every face with values take part again.
						case RequestIds.ResetRegionView:
						{
							if (sender != null && sender.GetType().BaseType == typeof(AnalysisManagePanel))
							{
								var managePanel = (AnalysisManagePanel)sender;
								if (managePanel != null)
								{
									managePanel.ClearRegionObjects();
									RefreshResults(uiapp, managePanel);
								}
							}
							break;
						}
						case RequestIds.DrawMesh:
						{
							DrawMesh(uiapp);
							break;
						}
						case RequestIds.HideMesh:
						{
							HideMesh(uiapp);
							break;
						}
						case RequestIds.ShowMValuesTable:
						{
							ShowMValuesTable(uiapp);
							break;
						}
						case RequestIds.OpenSlicesTable:
						{
							OpenSlicesTable(uiapp);
							break;
						}
						case RequestIds.SetupAnimationParameters:
						{
							SetupAnimationParameters(uiapp);
							break;
						}
						case RequestIds.ShowReport:
						{
							ShowReport(uiapp);
							break;
						}
						case RequestIds.LoadSourceModelResults:
						{
							LoadSourceModelResults(uiapp);
							break;
						}
						case RequestIds.RefreshScale:
						{
							if (sender != null && sender.GetType().BaseType == typeof (AnalysisManagePanel))
							{
								RefreshScale(uiapp, (AnalysisManagePanel) sender);
							}
							break;
						}

						// RefreshResults2 has no handler of its own and gets the same
						// unknown-request message as any unlisted id.
						case RequestIds.RefreshResults2:
						default:
						{
							MessageBox.Show(string.Format("{0}:\r\n{1}", "EUR001", "Unknown request"));
							break;
						}
					}
				}
				catch (Exception ex)
				{
					string stackTrace = ex.StackTrace;
					string message = ex.Message;
					MessageBox.Show(string.Format("{0}:\r\n{1}", message, stackTrace));
				}
				// Keeps the handler reachable until the request is finished, on both branches.
				GC.KeepAlive(this);
			}
			else
			{
				GC.KeepAlive(this);
			}
		} 

		#endregion

		#region Public methods

		public void ResetRegionView(UIApplication uiapp, AnalysisManagePanel managePanel)
		{
			if (managePanel != null)
			{
				managePanel.ClearRegionObjects();
				RefreshResults(uiapp, managePanel);
			}
		}

		public void SetupAnimationParameters(UIApplication uiapp)
		{
			new SetupAnimationDialog().ShowDialog();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Pushes titles, palettes and min/max ranges to the colour scales: slot 1 for the primary
		/// layer and slot 2 for the second layer, each only when that layer shows results.
		/// </summary>
		public void RefreshScale(UIApplication uiapp, AnalysisManagePanel managePanel)
		{
			ResultsViewType viewType = managePanel.GetViewType();
			ResultsViewType viewType2 = managePanel.GetViewType2();
			if (viewType != ResultsViewType.RVT_NO_RESULTS)
			{
				PaletteControlsHolder paletteControlsHolder = managePanel.GetPaletteControlsHolder();
				Tuple<double, double> minMaxValues = managePanel.GetMinMaxValues();
				string title;
				// With ScaleTitleType 1 the title is the generic value-type label followed by the
				// slot number, for example the label then "-1"; any other setting uses the
				// selected value type's name.
				if (MainCfg.Instance.ScaleTitleType != 1)
				{
					title = managePanel.GetValueTypeName();
				}
				else
				{
					title = string.Format("{1}-{0}", 1,
						StringConstants.CALC_MANAGE_PANEL_VALUETYPE_MENU_LABEL);
				}
				string activePalette = managePanel.GetActivePalette();
				paletteControlsHolder.Update(1, activePalette, title, minMaxValues);
			}
			if (viewType2 != ResultsViewType.RVT_NO_RESULTS)
			{
				// Both slots are written through the same holder returned by
				// GetPaletteControlsHolder; the slot number passed to Update tells them apart.
				PaletteControlsHolder paletteControlsHolder2 = managePanel.GetPaletteControlsHolder();
				Tuple<double, double> minMaxValues2 = managePanel.GetMinMaxValues2();
				string title2;
				if (MainCfg.Instance.ScaleTitleType != 1)
				{
					title2 = managePanel.GetValueTypeName2();
				}
				else
				{
					title2 = string.Format("{1}-{0}", 2,
						StringConstants.CALC_MANAGE_PANEL_VALUETYPE_MENU_LABEL);
				}
				string activePalette2 = managePanel.GetActivePalette2();
				paletteControlsHolder2.Update(2, activePalette2, title2, minMaxValues2);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Redraws the results for the current slider time. Without imported results the view is
		/// put back to its plain analytical state. Otherwise the values are refreshed, each results
		/// face in the view is sampled, and up to two coloured layers are built.
		/// </summary>
		public void RefreshResults(UIApplication uiapp, AnalysisManagePanel managePanel)
		{
			if (managePanel != null)
			{
				IxnotecModel importedResults = managePanel.GetImportedResults();
				if (importedResults == null)
				{
					RegenerateModelView(uiapp);
				}
				else
				{
					// Resetting Locker is how a pause is made in RunResultsAnimation, so a running
					// animation is held here until this frame has been built and, when recording,
					// exported; Locker is set again near the end.
					if (_animationBackgroundWorker.IsBusy)
					{
						_animationBackgroundWorker.Locker.Reset();
					}
					Document document = uiapp.ActiveUIDocument.Document;
					View view = document.ActiveView;
					// Configuration is re-initialised before the builders and the recording step
					// read colours, coefficients and the animation folder.
					MainCfg.Instance.Init();
					int modeling = managePanel.GetModeling();
					int @case = managePanel.GetCase();
					int valueType = managePanel.GetValueType();
					ResultsViewType viewType = managePanel.GetViewType();
					// The data-type and display-style getters here are called for their effect on
					// the panel only; their results are not used.
					managePanel.GetDataType();
					int valueType2 = managePanel.GetValueType2();
					ResultsViewType viewType2 = managePanel.GetViewType2();
					managePanel.GetDataType2();
					managePanel.GetDisplayStyle2();
					double sliderValue = managePanel.GetSliderValue();
					// The slider value is divided by this step to pick a stored frame index.
					double frameTimeStep = importedResults.GetDTimeStep(modeling);
					// This must run before the loop: it may rebuild the faces and replace
					// _currentValuesStorage, which the loop reads.
					UpdateResultsData(uiapp, managePanel);
					// Collects the shapes that carry a TargetView property so they get the
					// no-results material. They are added before the region filter, so shapes
					// outside a selected region are collected as well.
					LinkedList<Element> removeBackgroundList = new LinkedList<Element>();
					// Primary-layer values go into scalarValues or vectorValues and second-layer
					// values into the two slice maps. All four are keyed by the DirectShape id, so
					// each shape appears at most once per map and Add cannot meet a duplicate.
					Dictionary<int, List<Tuple<XYZ, double>>> scalarValues = new Dictionary<int, List<Tuple<XYZ, double>>>();
					Dictionary<int, List<Tuple<XYZ, double>>> scalarSlicesValues = new Dictionary<int, List<Tuple<XYZ, double>>>();
					Dictionary<int, List<Tuple<XYZ, XYZ>>> vectorValues = new Dictionary<int, List<Tuple<XYZ, XYZ>>>();
					Dictionary<int, List<Tuple<XYZ, XYZ>>> slicesVectorsValues = new Dictionary<int, List<Tuple<XYZ, XYZ>>>();
					using (FilteredElementCollector elementCollector =
						new FilteredElementCollector(document, view.Id).WhereElementIsNotElementType().OfClass(typeof (DirectShape)))
					{
						foreach (DirectShape item in elementCollector.ToElements())
						{
							if (AnalyticalModelElementBase.GetIntProperty(item, "TargetView").HasValue)
							{
								removeBackgroundList.AddLast(item);
							}
							ResultsFace face = new ResultsFace(item);
							// Shapes that are not results faces are skipped. When a region has
							// been selected, faces outside it are skipped too; an empty region
							// list means every face is drawn.
							if (face.RevitElement == null || (managePanel.GetRegionObjects().Count > 0 && !managePanel.GetRegionObjects().Contains(face.RevitElement.Id)))
							{
								continue;
							}
							if (viewType != ResultsViewType.RVT_NO_RESULTS)
							{
								ValuesStorage storage;
								if ((storage = _currentValuesStorage.GetStorage(face.RevitElement.Id)) != null)
								{
									switch (viewType)
									{
									// The three vector view types all read vector data; every
									// other view type reads scalar data.
									case ResultsViewType.RVT_VECTOR_FIELD:
									case ResultsViewType.RVT_EPIURE:
									case ResultsViewType.RVT_SLICE_VECTORS:
									{
										VectorValueData vectorValue;
										HashSet<VectorValuePoint> vectorPoints;
										if ((vectorValue = storage.GetVectorValue(modeling, @case, valueType)) != null && (vectorPoints = vectorValue.GetValuePoints()).Count > 0)
										{
											List<Tuple<XYZ, XYZ>> valueResults2 = new List<Tuple<XYZ, XYZ>>();
											foreach (VectorValuePoint valuePoint2 in vectorPoints)
											{
												ValuePoint valuePoint;
												// The frame index is truncated toward zero: a slider
												// value of 12.5 with a step of 5 gives frame 2.
												// Points without a value at that frame are left out.
												if ((valuePoint = valuePoint2.GetValueAtTime((int)(sliderValue / frameTimeStep))) != null)
												{
													XYZ xyz2 = new XYZ(valuePoint.X, valuePoint.Y, valuePoint.Z);
													XYZ xyz3 = new XYZ(valuePoint2.X, valuePoint2.Y, valuePoint2.Z);
													// Each tuple pairs the point's position with its
													// vector value at that frame.
													valueResults2.Add(Tuple.Create<XYZ, XYZ>(xyz3, xyz2));
												}
											}
											if (valueResults2.Count > 0)
											{
												// A face is added only if at least one of its points
												// has a value at this frame, so faces with none keep
												// their current look.
												vectorValues.Add(item.Id.IntegerValue, valueResults2);
											}
										}
										break;
									}
									default:
									{
										ScalarValueData scalarValue;
										HashSet<ScalarValuePoint> scalarPoints;
										if ((scalarValue = storage.GetScalarValue(modeling, @case, valueType)) != null && (scalarPoints = scalarValue.GetValuePoints()).Count > 0)
										{
											List<Tuple<XYZ, double>> valueResults = new List<Tuple<XYZ, double>>();
											foreach (ScalarValuePoint valuePoint in scalarPoints)
											{
												double? valueAtTime;
												if ((valueAtTime = valuePoint.GetValueAtTime((int)(sliderValue / frameTimeStep))).HasValue)
												{
													double num = valueAtTime.Value;
													XYZ xyz = new XYZ(valuePoint.X, valuePoint.Y, valuePoint.Z);
													valueResults.Add(Tuple.Create<XYZ, double>(xyz, num));
												}
											}
											if (valueResults.Count > 0)
											{
												scalarValues.Add(item.Id.IntegerValue, valueResults);
											}
										}
										break;
									}
									}
								}
							}
							// The second layer is sampled the same way, but with valueType2 and
							// the separate slice maps, so the two layers never mix.
							if (viewType2 == ResultsViewType.RVT_NO_RESULTS)
							{
								continue;
							}
							ValuesStorage storage2;
							if ((storage2 = _currentValuesStorage.GetStorage(face.RevitElement.Id)) == null)
							{
								continue;
							}
							switch (viewType2)
							{
							case ResultsViewType.RVT_VECTOR_FIELD:
							case ResultsViewType.RVT_EPIURE:
							case ResultsViewType.RVT_SLICE_VECTORS:
							{
								VectorValueData vectorValue2;
								HashSet<VectorValuePoint> vectorPoints2;
								if ((vectorValue2 = storage2.GetVectorValue(modeling, @case, valueType2)) != null && (vectorPoints2 = vectorValue2.GetValuePoints()).Count > 0)
								{
									List<Tuple<XYZ, XYZ>> valueResults4 = new List<Tuple<XYZ, XYZ>>();
									foreach (VectorValuePoint valuePoint6 in vectorPoints2)
									{
										ValuePoint valuePoint5;
										if ((valuePoint5 = valuePoint6.GetValueAtTime((int)(sliderValue / frameTimeStep))) != null)
										{
											XYZ xyz5 = new XYZ(valuePoint5.X, valuePoint5.Y, valuePoint5.Z);
											XYZ xyz6 = new XYZ(valuePoint6.X, valuePoint6.Y, valuePoint6.Z);
											valueResults4.Add(Tuple.Create<XYZ, XYZ>(xyz6, xyz5));
										}
									}
									if (valueResults4.Count > 0)
									{
										slicesVectorsValues.Add(item.Id.IntegerValue, valueResults4);
									}
								}
								break;
							}
							default:
							{
								ScalarValueData scalarValue2;
								HashSet<ScalarValuePoint> scalarPoints2;
								if ((scalarValue2 = storage2.GetScalarValue(modeling, @case, valueType2)) == null || (scalarPoints2 = scalarValue2.GetValuePoints()).Count <= 0)
								{
									continue;
								}
								List<Tuple<XYZ, double>> valueResults3 = new List<Tuple<XYZ, double>>();
								foreach (ScalarValuePoint valuePoint4 in scalarPoints2)
								{
									double? valueAtTime2;
									if ((valueAtTime2 = valuePoint4.GetValueAtTime((int)(sliderValue / frameTimeStep))).HasValue)
									{
										double num2 = valueAtTime2.Value;
										XYZ xyz4 = new XYZ(valuePoint4.X, valuePoint4.Y, valuePoint4.Z);
										valueResults3.Add(Tuple.Create<XYZ, double>(xyz4, num2));
									}
								}
								if (valueResults3.Count > 0)
								{
									scalarSlicesValues.Add(item.Id.IntegerValue, valueResults3);
								}
								break;
							}
							}
						}
					}
					// Backgrounds and layers are drawn only when at least one layer is active;
					// with both layers off, UpdateResultsData has already restored the plain
					// model.
					if (viewType != ResultsViewType.RVT_NO_RESULTS || viewType2 != ResultsViewType.RVT_NO_RESULTS)
					{
						SetNoResultsElementsBackground(uiapp, removeBackgroundList);
						if (viewType != ResultsViewType.RVT_NO_RESULTS)
						{
							// The colour scheme comes from the palette and the min/max range that
							// UpdateResultsData stored on the panel, so the colours line up with
							// the scale legend.
							Autodesk.Revit.DB.Analysis.AnalysisDisplayColorSettings analyticalModelScheme = ScalesCfg.Instance.CreateColorSettings(managePanel.GetActivePalette(), managePanel.GetMinMaxValues());
							CalculationResults calculationResults = new CalculationResults();
							// Layer names end in 1 or 2, matching the scale slots used by
							// RefreshScale.
							calculationResults.SetName(string.Format("{0}-{1}", managePanel.GetValueTypeName(), 1));
							calculationResults.SetDataType((int)viewType);
							calculationResults.SetScalarsMap(scalarValues);
							calculationResults.SetVectorsMap(vectorValues);
							calculationResults.SetColorSettings(analyticalModelScheme);
							CalculationResultsBuilder calculationResultsBuilder = new CalculationResultsBuilder();
							// If the builder cannot use the active view, that layer is not drawn
							// and no transaction is opened.
							if (calculationResultsBuilder.SetView(view))
							{
								Transaction transaction = new Transaction(document, "ResultsBuild");
								transaction.Start();
								// Only the primary builder clears what was drawn before. The
								// second builder runs after it without clearing, so both layers
								// stay visible together.
								calculationResultsBuilder.Clear();
								calculationResultsBuilder.Build(calculationResults, (int)viewType);
								transaction.Commit();
							}
						}
						if (viewType2 != ResultsViewType.RVT_NO_RESULTS)
						{
							Autodesk.Revit.DB.Analysis.AnalysisDisplayColorSettings analyticaModelScheme2 = ScalesCfg.Instance.CreateColorSettings(managePanel.GetActivePalette2(), managePanel.GetMinMaxValues2());
							CalculationResults calculationResults2 = new CalculationResults();
							calculationResults2.SetName(string.Format("{0}-{1}", managePanel.GetValueTypeName2(), 2));
							calculationResults2.SetDataType((int)viewType2);
							calculationResults2.SetScalarsMap(scalarSlicesValues);
							calculationResults2.SetVectorsMap(slicesVectorsValues);
							calculationResults2.SetColorSettings(analyticaModelScheme2);
							CalculationResultsBuilder calculationResultsBuilder2 = new CalculationResultsBuilder();
							// Only the second layer applies the configured coefficient to its
							// display scale.
							calculationResultsBuilder2.ScaleCoef = MainCfg.Instance.AdditionalValueCoef;
							if (calculationResultsBuilder2.SetView(view))
							{
								Transaction transaction2 = new Transaction(document, "ResultsBuild");
								transaction2.Start();
								calculationResultsBuilder2.Build(calculationResults2, (int)viewType2);
								transaction2.Commit();
							}
						}
					}
					// While recording, each refresh writes one frame: the frame counter names the
					// file, so frame 7 becomes "7.jpg" in the animation folder, with the slot-1
					// scale image at 600 DPI passed along with the view export.
					if (_animationBackgroundWorker.IsBusy && _animationBackgroundWorker.IsRecord)
					{
						byte[] byteImage = ManagePanelHolder.Instance.Calculation.GetScaleImage(1, ImageResolution.DPI_600);
						string arg = string.Format("{0}.jpg", _animationBackgroundWorker.FramesCount);
						string filename = Path.Combine(MainCfg.Instance.AnimationFolder, arg);
						ImageUtils.ExportViewAsImage(document, filename, AnimationCfg.Instance.ImageWidth, byteImage);
					}
					if (_animationBackgroundWorker.IsBusy && !_animationBackgroundWorker.IsPaused)
					{
						// Releases the animation worker held at the start of this method.
						_animationBackgroundWorker.Locker.Set();
					}
					GC.KeepAlive(this);
				}
			}
		}


		/// <summary>
		/// Lets the user pick a face and then limits the display to that face's object and its
		/// neighbours.
		/// </summary>
		public void SelectRegion(UIApplication uiapp, AnalysisManagePanel managePanel)
		{
			if (managePanel != null)
			{
				IxnotecModel importedResults = managePanel.GetImportedResults();
				if (importedResults == null)
				{
					GC.KeepAlive(this);
					return;
				}
				try
				{
					// The filter limits which faces can be picked; pressing Escape makes
					// PickObject throw the cancel exception caught below, which leaves the current
					// region unchanged.
					RegionSelectionFilter filter = new RegionSelectionFilter(uiapp.ActiveUIDocument.Document);
					Reference reference = uiapp.ActiveUIDocument.Selection.PickObject(ObjectType.Face, filter);
					int @case = managePanel.GetCase();
					int modeling = managePanel.GetModeling();
					int regionSize = managePanel.GetRegionSize();
					int modelingType = managePanel.GetModelingType();
					int valueType = managePanel.GetValueType();
					double sliderValue = managePanel.GetSliderValue();
					ResultsViewType viewType = managePanel.GetViewType();
					Link link;
					// The picked element is matched to a link in the imported results by its
					// integer id; a pick without a link changes nothing and does not redraw.
					if ((link = importedResults.GetLink(reference.ElementId.IntegerValue)) != null)
					{
						// The region is rebuilt from scratch: the linked object first, then every
						// neighbour id returned for the panel's region size, case and modeling.
						managePanel.ClearRegionObjects();
						managePanel.AddRegionObject(new ElementId(link.ObjectId));
						IObjectBase @object;
						if ((@object = importedResults.GetObject(link)) != null)
						{
							using (List<int>.Enumerator enumerator = @object.GetNeighbourIds(regionSize, @case, modeling).GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									int current = enumerator.Current;
									managePanel.AddRegionObject(new ElementId(current));
								}
							}
						}
						// Redraws with the new region, so only faces whose ids are in the region
						// list are coloured.
						RefreshResults(uiapp, managePanel);
					}
				}
				catch (Autodesk.Revit.Exceptions.OperationCanceledException)
				{
				}
			}
		}

		/// <summary>
		/// Play requests act as a toggle. When the worker is idle it starts a run in the requested
		/// mode; when it is running it pauses; when it is paused it resumes. isRecord and
		/// saveToModel only take effect when a run starts.
		/// </summary>
		public void RunResultsAnimation(UIApplication uiapp, [MarshalAs(UnmanagedType.U1)] bool isRecord, [MarshalAs(UnmanagedType.U1)] bool saveToModel)
		{
			const bool runWorker = true;
			CalculationManagePanel calculation = ManagePanelHolder.Instance.Calculation;
			IxnotecModel importedResults = calculation.GetImportedResults();
			if (importedResults == null)
			{
				GC.KeepAlive(this);
				return;
			}
			// runWorker is true, so this branch runs only when the worker is not busy; this also
			// keeps RunWorkerAsync from being called on a worker that is still running.
			if (_animationBackgroundWorker.IsBusy != runWorker)
			{
				// Starting a recording deletes the whole animation folder so numbered frames from
				// an earlier run cannot mix with the new ones.
				if (isRecord && Directory.Exists(MainCfg.Instance.AnimationFolder))
				{
					Directory.Delete(MainCfg.Instance.AnimationFolder, true);
				}
				_animationBackgroundWorker.SetManagePanel(calculation);
				_animationBackgroundWorker.SetIsRecord(isRecord, saveToModel);
				_animationBackgroundWorker.SetPyrotextModel(importedResults);
				_animationBackgroundWorker.RunWorkerAsync();
				_animationBackgroundWorker.SetIsPaused(false);
			}
			else if (!_animationBackgroundWorker.IsPaused)
			{
				// Pausing resets Locker, the same step RefreshResults uses to hold the worker.
				_animationBackgroundWorker.Locker.Reset();
				_animationBackgroundWorker.SetIsPaused(true);
			}
			else if (_animationBackgroundWorker.IsPaused)
			{
				_animationBackgroundWorker.Locker.Set();
				_animationBackgroundWorker.SetIsPaused(false);
			}
			// The play button shows the paused or playing state after each toggle.
			if (calculation != null)
			{
				calculation.ChangePlayButtonIco(_animationBackgroundWorker.IsPaused);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Requests cancellation of the running animation; without imported results it does
		/// nothing.
		/// </summary>
		public void StopResultsAnimation(UIApplication uiapp)
		{
			var calculation = ManagePanelHolder.Instance.Calculation;
			if (calculation.GetImportedResults() == null)
			{
				GC.KeepAlive(this);
				return;
			}
			_animationBackgroundWorker.CancelAsync();
			// A paused worker is held by Locker, so Locker is set to let it continue and reach the
			// cancellation; the button icon is then updated to show it as not paused.
			if (_animationBackgroundWorker.IsPaused)
			{
				_animationBackgroundWorker.Locker.Set();
				_animationBackgroundWorker.SetIsPaused(false);
				if (calculation != null)
				{
					calculation.ChangePlayButtonIco(_animationBackgroundWorker.IsPaused);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws the calculation mesh as coloured model lines, once. Later calls only unhide the
		/// lines that were stored earlier.
		/// </summary>
		public void DrawMesh(UIApplication uiapp)
		{
			Document doc = uiapp.ActiveUIDocument.Document;
			Transaction transaction = new Transaction(doc, "Mesh creation");
			IxnotecModel importedResults = ManagePanelHolder.Instance.Calculation.GetImportedResults();
			CalculationManagePanel calculationManagePanel = ManagePanelHolder.Instance.Calculation;
			if (importedResults != null && calculationManagePanel != null)
			{
				// Stored mesh ids mean the lines already exist; they were only hidden in the
				// active view, so unhiding them is enough.
				if (calculationManagePanel.GetMeshes() != null)
				{
					transaction.Start();
					doc.ActiveView.UnhideElements(calculationManagePanel.GetMeshes());
					transaction.Commit();
				}
				else
				{
					int modeling = calculationManagePanel.GetModeling();
					int num = calculationManagePanel.GetCase();
					SSimItem activeFaceSystem;
					// The mesh is found through the SSims entry for the selected case; the first
					// parameter of that entry picks the partition type. Without an entry nothing
					// is drawn and no transaction is opened.
					if (importedResults.SSims.Items.TryGetValue(num, out activeFaceSystem))
					{
						int partionType = (int)activeFaceSystem.Params[0];
						transaction.Start();
						SMeshScheldue mesh = importedResults.GetSMeshScheldue(partionType, num);
						List<ElementId> list = new List<ElementId>();
						// Colours cycle over the configured list: with 3 colours, mesh items 0 to
						// 4 get colours 0, 1, 2, 0, 1.
						int colorIndex = -1;
						int colorsCount = MeshCfg.Instance.Colors.Count;
						foreach (var kvp in mesh.Items)
						{
							colorIndex++;
							if (colorIndex == colorsCount)
							{
								colorIndex = 0;
							}
							Alviria.Revit.Ixnotec.Color myColor = MeshCfg.Instance.Colors[colorIndex];
							Autodesk.Revit.DB.Color primaryColor = new Autodesk.Revit.DB.Color((byte)myColor.R, (byte)myColor.G, (byte)myColor.B);
							// Both override colours are made from the same RGB values.
							Autodesk.Revit.DB.Color opositeColor = new Autodesk.Revit.DB.Color((byte)myColor.R, (byte)myColor.G, (byte)myColor.B);
							// Alpha is turned into Revit transparency percent: 0 gives 100, 255
							// gives 0, and 128 gives (255 − 128) / 255 × 100 = 49.8, truncated to
							// 49.
							int transparency;
							if (myColor.A == 0)
							{
								transparency = 100;
							}
							else if (myColor.A == 255)
							{
								transparency = 0;
							}
							else
							{
								transparency = (int) (Math.Abs(myColor.A - 255d) / 255d * 100d);
							}
							SMeshItem valueItem = kvp.Value;
							// Each mesh item is a box from the L point to the R point, given in
							// metres and converted to Revit internal units.
							double startX = UnitConverter.ToInternalFromMeters(valueItem.PointL_X);
							double startY = UnitConverter.ToInternalFromMeters(valueItem.PointL_Y);
							double startZ = UnitConverter.ToInternalFromMeters(valueItem.PointL_Z);
							double endX = UnitConverter.ToInternalFromMeters(valueItem.PointR_X);
							double endY = UnitConverter.ToInternalFromMeters(valueItem.PointR_Y);
							double endZ = UnitConverter.ToInternalFromMeters(valueItem.PointR_Z);
							// U, V and W are the number of divisions along X, Y and Z. For
							// example, a 2 m wide box with U = 4 gives a 0.5 m step and grid lines
							// at 0, 0.5, 1, 1.5 and 2 m.
							int ownerPosition = valueItem.U;
							double deltaX = (endX - startX) / ownerPosition;
							double deltaY = (endY - startY) / valueItem.V;
							double deltaZ = (endZ - startZ) / valueItem.W;
							double tempX = startX;
							// A tolerance of 0.0001 m is added to the end so the last grid line is
							// still drawn when adding up the steps falls slightly past the end.
							while (tempX <= UnitConverter.ToInternalFromMeters(0.0001) + endX)
							{
								// First family: lines along Y, one at each X and Z grid node. The
								// sketch plane has normal Z, so the line lies in it.
								double tempZ = startZ;
								while (tempZ <= UnitConverter.ToInternalFromMeters(0.0001) + endZ)
								{
									XYZ origin = new XYZ(tempX, startY, tempZ);
									XYZ zAxis = XYZ.BasisZ;
									SketchPlane sketchPlane = SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(zAxis, origin));
									XYZ pointEnd = new XYZ(tempX, endY, tempZ);
									// Each line gets the cycled colour and transparency as a
									// graphic override in the active view, and its id is kept so
									// the mesh can later be hidden or unhidden.
									ModelLine curve = doc.Create.NewModelCurve(Line.CreateBound(new XYZ(tempX, startY, tempZ), pointEnd), sketchPlane) as ModelLine;
									list.Add(curve.Id);
									ElementsPaintingUtils.OverrideElementGraphic(curve, doc.ActiveView, primaryColor, opositeColor, transparency, 1);
									tempZ += deltaZ;
								}
								tempX += deltaX;
							}
							// Second family: lines along X, one at each Y and Z grid node, again
							// on a plane with normal Z.
							double tempY = startY;
							while (tempY <= UnitConverter.ToInternalFromMeters(0.0001) + endY)
							{
								double tempZ2 = startZ;
								while (tempZ2 <= UnitConverter.ToInternalFromMeters(0.0001) + endZ)
								{
									XYZ origin2 = new XYZ(startX, tempY, tempZ2);
									XYZ zAxis2 = XYZ.BasisZ;
									SketchPlane sketchPlane2 = SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(zAxis2, origin2));
									XYZ pointEnd2 = new XYZ(endX, tempY, tempZ2);
									ModelLine curve2 = doc.Create.NewModelCurve(Line.CreateBound(new XYZ(startX, tempY, tempZ2), pointEnd2), sketchPlane2) as ModelLine;
									list.Add(curve2.Id);
									ElementsPaintingUtils.OverrideElementGraphic(curve2, doc.ActiveView, primaryColor, opositeColor, transparency, 1);
									tempZ2 += deltaZ;
								}
								tempY += deltaY;
							}
							// Third family: lines along Z, one at each X and Y grid node. The
							// plane normal is X here because a plane with normal Z cannot contain
							// a vertical line.
							double tempX2 = startX;
							while (tempX2 <= UnitConverter.ToInternalFromMeters(0.0001) + endX)
							{
								double tempY2 = startY;
								while (tempY2 <= UnitConverter.ToInternalFromMeters(0.0001) + endY)
								{
									XYZ origin3 = new XYZ(tempX2, tempY2, startZ);
									XYZ zAxis3 = XYZ.BasisX;
									SketchPlane sketchPlane3 = SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(zAxis3, origin3));
									XYZ pointEnd3 = new XYZ(tempX2, tempY2, endZ);
									ModelLine curve3 = doc.Create.NewModelCurve(Line.CreateBound(new XYZ(tempX2, tempY2, startZ), pointEnd3), sketchPlane3) as ModelLine;
									list.Add(curve3.Id);
									ElementsPaintingUtils.OverrideElementGraphic(curve3, doc.ActiveView, primaryColor, opositeColor, transparency, 1);
									tempY2 += deltaY;
								}
								tempX2 += deltaX;
							}
						}
						// The ids are stored on the calculation panel so HideMesh and later
						// DrawMesh calls reuse these lines instead of drawing new ones.
						ManagePanelHolder.Instance.Calculation.SetMeshes(list);
						// Hiding the lines in every other view happens inside the same open
						// transaction, so the mesh only ever shows in the view it was drawn for.
						HideElementsFromOtherView(doc, list);
						transaction.Commit();
					}
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Hides the stored mesh lines in the active view without deleting them, so DrawMesh can
		/// bring them back by unhiding.
		/// </summary>
		public void HideMesh(UIApplication uiapp)
		{
			Document document = uiapp.ActiveUIDocument.Document;
			Transaction transaction = new Transaction(document, "Mesh hide");
			CalculationManagePanel calculation = ManagePanelHolder.Instance.Calculation;
			if (calculation != null && calculation.GetMeshes() != null)
			{
				transaction.Start();
				document.ActiveView.HideElements(calculation.GetMeshes());
				transaction.Commit();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Opens the slice table on the panel's slices; the dialog hands the edited list back to
		/// the panel, which then asks for a redraw.
		/// </summary>
		public unsafe void OpenSlicesTable(UIApplication uiApplication)
		{
			CalculationManagePanel panel = ManagePanelHolder.Instance.Calculation;
			bool draw;
			List<SliceInfo> slices = panel.GetSliceInfos(&draw) ?? new List<SliceInfo>();
			new SliceTableDialog(slices, panel).ShowDialog();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills the table dialog with the M values for the selected case and modeling, naming each
		/// row by its value type.
		/// </summary>
		public void ShowMValuesTable(UIApplication uiApplication)
		{
			IxnotecModel importedResults = ManagePanelHolder.Instance.Calculation.GetImportedResults();
			if (importedResults == null) return;

			int @case = ManagePanelHolder.Instance.Calculation.GetCase();
			int modeling = ManagePanelHolder.Instance.Calculation.GetModeling();
			ShowTableDialog showTableDialog = new ShowTableDialog();
			Dictionary<int, string> valueTypesNames = new Dictionary<int, string>();
			// Builds a map from value type to display name using the VNames entries of the
			// selected modeling. When a value type appears more than once, the first comment found
			// is kept.
			foreach (VNameScheldue valueName in importedResults.VNames)
			{
				if (modeling != valueName.Modeling) continue;

				foreach (var kvp in valueName.Items)
				{
					if (valueTypesNames.ContainsKey(kvp.Value.ValueType))
						continue;

					string calculationName = kvp.Value.Comment;
					int valueType = kvp.Value.ValueType;
					valueTypesNames.Add(valueType, calculationName);
				}
			}
			foreach (MValueScheldue mss in importedResults.MValues)
			{
				// Only schedules for both the selected case and the selected modeling are listed.
				if (mss.Case != @case || mss.Modeling != modeling)
				{
					continue;
				}
				foreach (var kvp in mss.Items)
				{
					string data = string.Empty;
					foreach (double num2 in kvp.Value.Params)
					{
						object arg = num2;
						// Parameters are written with en-US formatting, at most three decimals,
						// each followed by a space, so 1.23456 and 2 give "1.235 2 " whatever the
						// user's locale.
						data = string.Concat(data, string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", new object[]
						{
							arg
						}));
					}
					// When no name is known for a value type, its number is shown instead.
					string calcName = kvp.Value.ValueType.ToString();
					if (valueTypesNames.ContainsKey(kvp.Value.ValueType))
					{
						calcName = valueTypesNames[kvp.Value.ValueType];
					}
					showTableDialog.AddValue(calcName, kvp.Value.ValueType, data);
				}
			}
			showTableDialog.Update();
			showTableDialog.ShowDialog();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Opens the first report found in the calculation work directory, searching all
		/// subfolders, with the program Windows associates with that file type.
		/// </summary>
		public void ShowReport(UIApplication uiApplication)
		{
			CalculationService calculationService;
			if ((calculationService = ServiceProvider.Instance.GetService<CalculationService>()) != null)
			{
				string workDirectory = calculationService.GetWorkDirectory();
				if (Directory.Exists(workDirectory))
				{
					foreach (string filename in Directory.EnumerateFiles(workDirectory, "*.*", SearchOption.AllDirectories))
					{
						string fileName = Path.GetFileName(filename);
						string item = fileName.ToLower();

						// A file qualifies when its lower-cased name contains "report" and
						// contains ".html" or ".pdf"; the search stops at the first match in
						// enumeration order.
						if (!item.Contains("report")) continue;
						if (!item.Contains(".html") && !item.Contains(".pdf")) continue;

						Process.Start(filename);
						break;
					}
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Rebuilds the results model from the data stored in the analytical model and hands it to
		/// the source-data panel.
		/// </summary>
		public void LoadSourceModelResults(UIApplication uiApplication)
		{
			View3D view3D;
			var doc = uiApplication.ActiveUIDocument.Document;
			// The exact type is compared, so only a plain View3D passes; any other view type gets
			// the message. A 3D view that is not analytical gets no message and changes nothing.
			if (doc.ActiveView.GetType() != typeof(View3D))
			{
				ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
			}
			else if (AnalyticalModel.IsAnalytical((view3D = doc.ActiveView as View3D)))
			{
				FireAnalyticalModel fireAnalyticalModel = new FireAnalyticalModel(view3D);
				if (fireAnalyticalModel.IsValid())
				{
					IxnotecModel ixnotecModel = IxnotecModel.Create(fireAnalyticalModel);
					// The model is filled from the model's property element, then its comments and
					// source values are prepared before the source-data panel receives it.
					ixnotecModel.loadFromModelPropertyObject(fireAnalyticalModel.GetModelPropertyElement());
					ixnotecModel.UpdateComments();
					ixnotecModel.CreateSourceDataValues();
					ManagePanelHolder.Instance.SourceData.SetImportedResults(ixnotecModel);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Puts the active analytical 3D view back to its plain state in one transaction: materials
		/// reapplied, original pass geometry restored and the results display cleared.
		/// RefreshResults uses this when no results are imported.
		/// </summary>
		public void RegenerateModelView(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;
			if (document.ActiveView.GetType() != typeof(View3D))
			{
				GC.KeepAlive(this);
				return;
			}
			View3D view;
			if (AnalyticalModel.IsAnalytical(view = (document.ActiveView as View3D)))
			{
				FireAnalyticalModel fireAnalyticalModel;
				if ((fireAnalyticalModel = new FireAnalyticalModel(view)).IsValid())
				{
					Transaction transaction = new Transaction(document, "ALVIRIA:Ixnotec - Results Clear");
					transaction.Start();
					IxnotecModel model = IxnotecModel.Create(fireAnalyticalModel);
					model.loadFromModelPropertyObject(fireAnalyticalModel.GetModelPropertyElement());
					using (IEnumerator<KeyValuePair<ElementId, IAnalyticalModelElement>> enumerator = fireAnalyticalModel.Database.Get().GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							// Only elements based on AnalyticalModelElementBase get their
							// analytical material back; other database entries are skipped.
							if (enumerator.Current.Value.isInstance(typeof(AnalyticalModelElementBase)))
							{
								((AnalyticalModelElementBase)enumerator.Current.Value).ApplyAnalyticalMaterial();
							}
						}
					}
					foreach (KeyValuePair<int, Pass> pass in model.Passes.Items)
					{
						pass.Value.SetOriginalGeometry(document);
					}
					CalculationResultsBuilder calculationResultsBuilder = new CalculationResultsBuilder();
					if (calculationResultsBuilder.SetView(view))
					{
						calculationResultsBuilder.Clear();
					}
					transaction.Commit();
				}
			}
			GC.KeepAlive(this);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Prepares results faces in the active view for a rebuild. Faces marked generated are
		/// deleted; the others stay but have their stored values emptied.
		/// </summary>
		private void RemoveResultFaces(UIApplication uiapp)
		{
			LinkedList<ElementId> linkedList = new LinkedList<ElementId>();
			LinkedList<ElementId> linkedList2 = new LinkedList<ElementId>();
			using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(uiapp.ActiveUIDocument.Document, uiapp.ActiveUIDocument.Document.ActiveView.Id).WhereElementIsNotElementType().OfClass(typeof(DirectShape)))
			{
				using (IEnumerator<Element> enumerator = filteredElementCollector.ToElements().GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ResultsFace resultsFace = new ResultsFace(enumerator.Current as DirectShape);
						if (resultsFace.RevitElement != null)
						{
							Entity entity;
							// Only shapes whose results-face entity is valid are touched; any
							// other DirectShape in the view is left alone.
							if ((entity = resultsFace.RevitElement.GetEntity(ResultsFace.s_ResultsFaceEntitySchema)).IsValid())
							{
								if (entity.Get<bool>("generated"))
								{
									linkedList2.AddLast(resultsFace.RevitElement.Id);
								}
								else
								{
									linkedList.AddLast(resultsFace.RevitElement.Id);
								}
							}
						}
					}
				}
			}
			// The transaction is opened only when there is something to clear.
			if (linkedList2.Count > 0 || linkedList.Count > 0)
			{
				Transaction transaction = new Transaction(uiapp.ActiveUIDocument.Document, "ResultsClear");
				transaction.Start();
				using (LinkedList<ElementId>.Enumerator enumerator2 = linkedList.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						ElementId id = enumerator2.Current;
						Element element = uiapp.ActiveUIDocument.Document.GetElement(id);
						Entity entity2;
						if ((entity2 = element.GetEntity(ResultsFace.s_ResultsFaceEntitySchema)).IsValid())
						{
							// The values_storage field is overwritten with an empty byte list and
							// the entity is written back with SetEntity, because changes to an
							// Entity are not stored on the element until then.
							List<byte> value = new List<byte>();
							entity2.Set<IList<byte>>("values_storage", value);
						}
						element.SetEntity(entity2);
					}
				}
				if (linkedList2.Count > 0)
				{
					uiapp.ActiveUIDocument.Document.Delete(linkedList2);
				}
				transaction.Commit();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Rebuilds the per-face result data, but only when the panel reports that its selection
		/// changed; otherwise _currentValuesStorage is left as it is. It also switches pass
		/// geometry when the display turns results on or off.
		/// </summary>
		private void UpdateResultsData(UIApplication uiapp, AnalysisManagePanel managePanel)
		{
			if (managePanel != null)
			{
				IxnotecModel importedResults = managePanel.GetImportedResults();
				if (importedResults == null)
				{
					GC.KeepAlive(this);
					return;
				}
				Document document = uiapp.ActiveUIDocument.Document;
				View activeView = document.ActiveView;
				ResultsDisplayService service = ServiceProvider.Instance.GetService<ResultsDisplayService>();
				// Returns early when the active view is not analytical or its analytical model is
				// not valid; in that case _currentValuesStorage is not replaced.
				if (!AnalyticalModel.IsAnalytical(activeView))
				{
					GC.KeepAlive(this);
					return;
				}
				FireAnalyticalModel fireAnalyticalModel = new FireAnalyticalModel(activeView as View3D);
				if (!fireAnalyticalModel.IsValid())
				{
					GC.KeepAlive(this);
					return;
				}
				IxnotecModel model = IxnotecModel.Create(fireAnalyticalModel);
				model.loadFromModelPropertyObject(fireAnalyticalModel.GetModelPropertyElement());
				int modeling = managePanel.GetModeling();
				int @case = managePanel.GetCase();
				int populationGroup = managePanel.GetPopulationGroup();
				int viewOption = managePanel.GetViewOption();
				int valueType = managePanel.GetValueType();
				int valueType2 = managePanel.GetValueType2();
				ResultsViewType viewType = managePanel.GetViewType();
				ResultsViewType viewType2 = managePanel.GetViewType2();
				int dataType = managePanel.GetDataType();
				int dataType2 = managePanel.GetDataType2();
				ResultsViewType previousViewType = managePanel.GetPreviousViewType();
				ResultsViewType previousViewType2 = managePanel.GetPreviousViewType2();
				if (managePanel.NeedUpdateResults())
				{
					// Runs in its own transaction before the one below is started, since Revit
					// allows only one open transaction per document.
					RemoveResultFaces(uiapp);
					// True while either layer shows results; it decides below whether the
					// analytical groups are hidden.
					bool doGeometryClear = viewType != ResultsViewType.RVT_NO_RESULTS || viewType2 != ResultsViewType.RVT_NO_RESULTS;
					Transaction transaction = new Transaction(document, "Results data creation");
					transaction.Start();
					// Switching from both layers off to any layer on replaces pass geometry with
					// the simple form. Switching to both layers off clears the display and
					// restores materials and original geometry. Changes between two results views
					// touch neither.
					if (previousViewType == ResultsViewType.RVT_NO_RESULTS && previousViewType2 == ResultsViewType.RVT_NO_RESULTS && doGeometryClear)
					{
						foreach (KeyValuePair<int, Pass> kvp in model.Passes.Items)
						{
							kvp.Value.SetSimpleGeometry(document);
						}
					}
					else if (viewType == ResultsViewType.RVT_NO_RESULTS && viewType2 == ResultsViewType.RVT_NO_RESULTS)
					{
						CalculationResultsBuilder calculationResultsBuilder = new CalculationResultsBuilder();
						if (calculationResultsBuilder.SetView(activeView))
						{
							calculationResultsBuilder.Clear();
						}
						using (IEnumerator<KeyValuePair<ElementId, IAnalyticalModelElement>> enumerator2 = fireAnalyticalModel.Database.Get().GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								if (enumerator2.Current.Value.isInstance(typeof(AnalyticalModelElementBase)))
								{
									((AnalyticalModelElementBase)enumerator2.Current.Value).ApplyAnalyticalMaterial();
								}
							}
						}
						using (IEnumerator<KeyValuePair<int, Pass>> enumerator3 = model.Passes.Items.GetEnumerator())
						{
							while (enumerator3.MoveNext())
							{
								KeyValuePair<int, Pass> kvp2 = enumerator3.Current;
								kvp2.Value.SetOriginalGeometry(document);
							}
						}
					}
					// While results are shown, segments, branches, passes, vents and links are
					// hidden; with both layers off they are shown again.
					fireAnalyticalModel.HideGroup(AnalyticalModelElementReferenceGroup.GroupType.SEGMENTS, doGeometryClear);
					fireAnalyticalModel.HideGroup(AnalyticalModelElementReferenceGroup.GroupType.BRANCHES, doGeometryClear);
					fireAnalyticalModel.HideGroup(AnalyticalModelElementReferenceGroup.GroupType.PASS, doGeometryClear);
					fireAnalyticalModel.HideGroup(AnalyticalModelElementReferenceGroup.GroupType.VENT, doGeometryClear);
					fireAnalyticalModel.HideGroup(AnalyticalModelElementReferenceGroup.GroupType.LINK, doGeometryClear);
					ManagePanelHolder.Instance.Properties.UpdateListViewWithEventsBlock(fireAnalyticalModel);

					if (viewType != ResultsViewType.RVT_NO_RESULTS)
					{
						// Only the primary layer gets the panel's view option. Each layer's
						// creator reports its own min and max, which become that layer's scale
						// range and colour limits.
						ResultsDataCreator resultsDataCreator = new ResultsDataCreator();
						resultsDataCreator.UnitVectorLength = UnitConverter.ToInternalFromMeters(managePanel.GetUnitVectorLength());
						resultsDataCreator.ViewOption = viewOption;
						resultsDataCreator.CreateResultsData(document, importedResults, modeling, @case, valueType, dataType, (int)viewType, populationGroup);
						double maxValue = resultsDataCreator.MaxValue;
						double minValue = resultsDataCreator.MinValue;
						managePanel.SetMinMaxValues(Tuple.Create<double, double>(minValue, maxValue));
					}
					if (viewType2 != ResultsViewType.RVT_NO_RESULTS)
					{
						ResultsDataCreator resultsDataCreator2 = new ResultsDataCreator();
						resultsDataCreator2.UnitVectorLength = UnitConverter.ToInternalFromMeters(managePanel.GetUnitVectorLength2());
						resultsDataCreator2.CreateResultsData(document, importedResults, modeling, @case, valueType2, dataType2, (int)viewType2, populationGroup);
						double maxValue2 = resultsDataCreator2.MaxValue;
						double minValue2 = resultsDataCreator2.MinValue;
						managePanel.SetMinMaxValues2(Tuple.Create<double, double>(minValue2, maxValue2));
					}
					if (viewType != ResultsViewType.RVT_NO_RESULTS || viewType2 != ResultsViewType.RVT_NO_RESULTS)
					{
						// Scales are refreshed inside the open transaction, right after the new
						// ranges are stored.
						RefreshScale(uiapp, managePanel);
					}
					transaction.Commit();
					// Records the selection that was just applied as the previous one; the
					// previous view types read above come from here on the next call.
					managePanel.SetPreviousModeling(modeling);
					managePanel.SetPreviousCase(@case);
					managePanel.SetPreviousGroup(populationGroup);
					managePanel.SetPreviousValue(valueType);
					managePanel.SetPreviousValue2(valueType2);
					managePanel.SetPreviousViewType(viewType);
					managePanel.SetPreviousViewType2(viewType2);
					// Fetches the value storage the service holds for the active view;
					// RefreshResults samples from it.
					_currentValuesStorage = service.GetResults(activeView.Id);
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Paints the given elements with a shared no-results material, using the configured colour
		/// and transparency.
		/// </summary>
		private void SetNoResultsElementsBackground(UIApplication uiapp, LinkedList<Element> elements)
		{
			Material material = null;
			using (var fec = new FilteredElementCollector(uiapp.ActiveUIDocument.Document).WhereElementIsNotElementType().OfClass(typeof(Material)))
			{
				foreach (Element current in fec.ToElements())
				{
					Material material2 = (Material)current;
					// Reuses the first material whose name contains "noresults" in any letter
					// case; a new one is created only inside the transaction when none exists.
					if (material2.Name.ToLower().Contains("noresults"))
					{
						material = material2;
						break;
					}
				}
			}
			Transaction transaction = new Transaction(uiapp.ActiveUIDocument.Document, "ResultsCreation");
			transaction.Start();
			if (material == null)
			{
				ElementId typeId = Material.Create(uiapp.ActiveUIDocument.Document, "Alviria.Ixnotec.NoResults");
				material = (Material)uiapp.ActiveUIDocument.Document.GetElement(typeId);
			}
			// Colour and transparency are rewritten on every call, so configuration changes reach
			// an existing material too.
			material.Color = new Autodesk.Revit.DB.Color((byte)MainCfg.Instance.NoResultsObjectColorR, (byte)MainCfg.Instance.NoResultsObjectColorG, (byte)MainCfg.Instance.NoResultsObjectColorB);
			material.Transparency = MainCfg.Instance.NoResultsObjectColorTransparency;
			foreach (Element current2 in elements)
			{
				ElementsPaintingUtils.ApplyMaterial(current2, material);
			}
			transaction.Commit();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Hides the given elements in every view except the active one. Must be called inside an
		/// open transaction, as DrawMesh does.
		/// </summary>
		private void HideElementsFromOtherView(Document doc, List<ElementId> list)
		{
			using (var fec = new FilteredElementCollector(doc).OfClass(typeof(View)))
			{
				foreach (Element current in fec.ToElements())
				{
					View view = (View)current;
					// Views are compared by name, so any other view with the same name as the
					// active view is skipped too.
					if (view.Name != doc.ActiveView.Name)
					{
						List<ElementId> list2 = new List<ElementId>();
						foreach (ElementId current2 in list)
						{
							// Each view only gets the ids it reports as hideable, and HideElements
							// is called only when that list is not empty.
							if (doc.GetElement(current2).CanBeHidden(view))
							{
								list2.Add(current2);
							}
						}
						if (list2.Count > 0)
						{
							view.HideElements(list2);
						}
					}
				}
			}
			GC.KeepAlive(this);
		}
		#endregion

		#region Enums

		/// <summary>
		/// Request ids raised by the panels; each member after the first takes the next number in
		/// declaration order, so inserting or reordering members changes the ids of all later ones.
		/// </summary>
		public enum RequestIds
		{
			RefreshResults = 4000,
			ResultsAnimation,
			ResultsAnimationRecordToFile,
			ResultsAnimationRecordToModel,
			StopResultsAnimation,
			SelectRegion,
			ResetRegionView,
			DrawMesh,
			HideMesh,
			ShowMValuesTable,
			OpenSlicesTable,
			SetupAnimationParameters,
			ShowReport,
			LoadSourceModelResults,
			RefreshResults2,
			RefreshScale
		}

		#endregion
	}
}
